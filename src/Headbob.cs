/*
 * Bobs the child camera up and down around a fixed height while grid movement is active, scaled by
 * how far the movement input is pressed.
 */
using UnityEngine;

public class Headbob : MonoBehaviour
{
    private float bobbingSpeed = 0.18f;
    private float bobbingAmount = 0.02f;
    private float midpoint = 2.0f;
    private GridMovement gridMovement;
    private GameObject mainCamera;

    private float timer = 0.0f;

    private void Awake()
    {
        // Needs a scene object named exactly PlayerPrefab and a child of this object named Main
        // Camera.
        gridMovement = GameObject.Find("PlayerPrefab").GetComponent<GridMovement>();
        mainCamera = this.gameObject.transform.Find("Main Camera").gameObject;
    }

    private void Update()
    {
        float waveslice = 0.0f;
        float horizontal = Input.GetAxis("Horizontal");
        float vertical = Input.GetAxis("Vertical");

        Vector3 cSharpConversion = transform.localPosition;

        if (!gridMovement.IsMoving)
        {
            timer = 0.0f;
        }
        else
        {
            // Advances a fixed 0.18 radians per frame, so bob speed follows frame rate.
            waveslice = Mathf.Sin(timer);
            timer = timer + bobbingSpeed;
            if (timer > Mathf.PI * 2)
            {
                timer = timer - (Mathf.PI * 2);
            }
        }
        if (waveslice != 0)
        {
            float translateChange = waveslice * bobbingAmount;
            // Full input gives up to 0.02 around midpoint 2.0, e.g. sine 1 gives y 2.02; without
            // input, no bob.
            float totalAxes = Mathf.Clamp(Mathf.Abs(horizontal) + Mathf.Abs(vertical), 0.0f, 1.0f);
            translateChange = totalAxes * translateChange;
            cSharpConversion.y = midpoint + translateChange;
        }
        else
        {
            cSharpConversion.y = midpoint;
        }

        // Camera local x and z come from this object's own local position.
        mainCamera.transform.localPosition = cSharpConversion;
    }
}
