/*
 * Moves this object on a grid with the arrow keys, one gridSize step or one 90 degree turn per key
 * press. Each frame both player models slide toward their target transforms at speed units per
 * second and copy this object's rotation. Both animators switch between Walk and Idle together.
 * Facing holds a heading from 0 to 3 that the turn methods keep in step with the rotation, and
 * that GoForward and GoBack use to pick an axis.
 */
using UnityEngine;

public class PvpPlayer : MonoBehaviour
{
    float gridSize = 6f;
    float speed = 16f;
    /// <summary>
    /// Starts at 2, which GoForward treats as moving toward +z.
    /// </summary>
    int Facing = 2;
    public Transform player1TagetPosition;
    public Transform player2TagetPosition;
    public Animator player1Animator;
    public Animator player2Animator;
    public GameObject player1Model;
    public GameObject player2Model;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // At speed 16 a model covers one 6 unit grid cell in 0.375 seconds.
        float step = speed * Time.deltaTime;

        player1Model.transform.position = Vector3.MoveTowards (player1Model.transform.position, player1TagetPosition.position, step);
        player2Model.transform.position = Vector3.MoveTowards (player2Model.transform.position, player2TagetPosition.position, step);

        // Only player 1's distance is checked, and the result drives both animators at once.
        if(Vector3.Distance(player1Model.transform.position, player1TagetPosition.position) < 0.001f)
        {
            player1Animator.SetBool("Walk", false);
            player2Animator.SetBool("Walk", false);
            player1Animator.SetBool("Idle", true);
            player2Animator.SetBool("Idle", true);
        }
        else
        {
            player1Animator.SetBool("Walk", true);
            player2Animator.SetBool("Walk", true);
            player1Animator.SetBool("Idle", false);
            player2Animator.SetBool("Idle", false);
        }

        player1Model.transform.rotation = transform.rotation;
        player2Model.transform.rotation = transform.rotation;

        if(Input.GetKeyDown(KeyCode.UpArrow))
        {
            GoForward();
        }
        if(Input.GetKeyDown(KeyCode.DownArrow))
        {
            GoBack();
        }
        if(Input.GetKeyDown(KeyCode.RightArrow))
        {
            TurnRight();
        }
        if(Input.GetKeyDown(KeyCode.LeftArrow))
        {
            TurnLeft();
        }
    }

    void TurnRight()
    {
        transform.Rotate(0, 90, 0);
        // Wrapping from 3 to 0 keeps Facing within the four values that GoForward and GoBack test.
        Facing++;
        if(Facing > 3)
        {
            Facing = 0;
        }
    }

    void TurnLeft()
    {
        transform.Rotate(0, -90, 0);
        Facing--;
        if(Facing < 0)
        {
            Facing = 3;
        }
    }

    void GoForward()
    {
        if(Facing == 0)
        {
            // Each branch subtracts a vector, so Facing 0 moves toward -z, 1 toward -x, 2 toward
            // +z and 3 toward +x.
            transform.position -= new Vector3(0, 0, gridSize);
        }

        if(Facing == 1)
        {
            transform.position -= new Vector3(gridSize, 0, 0);
        }

        if(Facing == 2)
        {
            transform.position -= new Vector3(0, 0, -gridSize);
        }

        if(Facing == 3)
        {
            transform.position -= new Vector3(-gridSize, 0, 0);
        }
    }

    void GoBack()
    {
        if(Facing == 0)
        {
            // Each case moves opposite to the matching case in GoForward.
            transform.position -= new Vector3(0, 0, -gridSize);
        }

        if(Facing == 1)
        {
            transform.position -= new Vector3(-gridSize, 0, 0);
        }

        if(Facing == 2)
        {
            transform.position -= new Vector3(0, 0, gridSize);
        }

        if(Facing == 3)
        {
            transform.position -= new Vector3(gridSize, 0, 0);
        }
    }
}
