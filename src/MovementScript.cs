using UnityEngine;

public class MovementScript : MonoBehaviour {
    public float speed = 10.0f;
    private CharacterController cc;

    private void Awake() {
        cc = GetComponent<CharacterController>();
    }

    /// <summary>
    /// SimpleMove takes a speed in units per second and applies gravity itself, so there is no
    /// deltaTime here. Axes are not normalized, so diagonals reach about 14.1 at speed 10.
    /// </summary>
    private void FixedUpdate() {
        //get the Input from Horizontal axis
        var horizontalInput = Input.GetAxis("Horizontal") * speed;
        //get the Input from Vertical axis
        var verticalInput = Input.GetAxis("Vertical") * speed;


        var velocity = Vector3.zero;
        velocity.x = horizontalInput;
        velocity.z = verticalInput;

        // Move The Player Usin CC
        cc.SimpleMove(velocity);
    }
}
