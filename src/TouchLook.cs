/*
 * Rotates this object's local angles while the first touch drags across the screen.
 */
using UnityEngine;

[AddComponentMenu("Camera-Control/Touch Look")]
public class TouchLook : MonoBehaviour {
    public float sensitivityX = 5;
    public float sensitivityY = 5;
    public bool invertX;
    public bool invertY;

    void Start() {
    }

    // Update is called once per frame
    void Update() {
        if (Input.touches.Length > 0) {
            if (Input.touches[0].phase == TouchPhase.Moved) {
                Vector2 touchDeltaPosition = Input.touches[0].deltaPosition;

                // Drag is scaled by sensitivity and frame time, then negated unless inverted; e.g.
                // 10 pixels × 5 × 0.02 s gives −1 degree. Horizontal drag turns the object around
                // Y, vertical drag around X.
                float xMovement = touchDeltaPosition.x * sensitivityX * Time.deltaTime;
                xMovement = invertX ? xMovement : xMovement * -1;

                float yMovement = touchDeltaPosition.y * sensitivityY * Time.deltaTime;
                yMovement = invertY ? yMovement : yMovement * -1;

                transform.localEulerAngles += new Vector3(yMovement, xMovement, 0);
            }
        }
    }
}
