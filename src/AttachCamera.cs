/*
 * Each physics step, places this object at the target's position plus offset and aims it at the
 * target; it is skipped while target is null.
 */
using UnityEngine;

public class AttachCamera : MonoBehaviour {
    public Vector3 offset = new Vector3(0, 5, -5);
    private Transform myTransform;
    public Transform target;

    private void Start() {
        myTransform = transform;
    }

    private void FixedUpdate() {
        if (target != null) {
            myTransform.position = target.position + offset;

            myTransform.LookAt(target.position, Vector3.up);
        }
    }
}
