using UnityEngine;

public class EnemyCollisionCheckV2 : MonoBehaviour {
    //How far the box should be cast
    private float m_MaxDistance;
    private float m_Speed;
    public LayerMask layermask;
    private Collider m_Collider;
    private RaycastHit hitForward;
    private RaycastHit hitBack;
    private RaycastHit hitLeft;
    private RaycastHit hitRight;
    /// <summary>
    /// The box is 4 x 2.4 x 4. Quaternion.identity keeps it aligned to the world axes whatever way
    /// the object faces.
    /// </summary>
    public Vector3 halfExtents = new Vector3(2, 1.2f, 2);
    public Vector3 fromForward;

    private bool hitDetectForward;
    private bool hitDetectBack;
    private bool hitDetectLeft;
    private bool hitDetectRight;

    // Use this for initialization
    private void Start() {
        // Set in Start, so in edit mode the gizmos below draw with a distance of 0.
        m_MaxDistance = 300;
        m_Speed = 20.0f;
        m_Collider = GetComponent<Collider>();
    }

    // Update is called once per frame
    private void Update() {
    }

    private void FixedUpdate() {
        // The cast starts 2 units behind the object because BoxCast ignores colliders that already
        // overlap the box at its start. This lets it catch things right in front.
        fromForward = transform.position - transform.forward * 2;
        hitDetectForward = Physics.BoxCast(fromForward, halfExtents, transform.forward, out hitForward,
            Quaternion.identity, m_MaxDistance, layermask);

        if (hitDetectForward) {
            Debug.Log("Hit forward : " + hitForward.collider.name);
        }

        // The back cast starts 2 units in front of the object for the same reason, so it catches
        // things right behind.
        hitDetectBack = Physics.BoxCast(transform.position + transform.forward * 2, halfExtents, -transform.forward, out hitBack,
            Quaternion.identity, m_MaxDistance, layermask);

        if (hitDetectBack) {
            Debug.Log("Hit hitDetectBack : " + hitBack.collider.name);
        }
    }

    //Draw the Box Overlap as a gizmo to show where it currently is testing. Click the Gizmos button to see this
    private void OnDrawGizmos() {
        // Draws from the hit results of the last FixedUpdate. Red is forward and green is back.
        Gizmos.color = Color.red;

        //Check if there has been a hit yet
        if (hitDetectForward) {
            //Draw a Ray forward from GameObject toward the hit
            Gizmos.DrawRay(fromForward, transform.forward * hitForward.distance);
            //Draw a cube that extends to where the hit exists
            Gizmos.DrawWireCube(fromForward + transform.forward * hitForward.distance, halfExtents * 2);
        }
        else {
            //Draw a Ray forward from GameObject toward the maximum distance
            Gizmos.DrawRay(fromForward, transform.forward * m_MaxDistance);
            //Draw a cube at the maximum distance
            Gizmos.DrawWireCube(fromForward + transform.forward * m_MaxDistance, halfExtents * 2);
        }

        
        Gizmos.color = Color.green;

        //Check if there has been a hit yet
        if (hitDetectBack) {
            //Draw a Ray backward from GameObject toward the hit
            Gizmos.DrawRay(transform.position, -transform.forward * hitBack.distance);
            //Draw a cube that extends to where the hit exists
            Gizmos.DrawWireCube(transform.position + -transform.forward * hitBack.distance, halfExtents * 2);
        }
        else {
            //Draw a Ray backward from GameObject toward the maximum distance
            Gizmos.DrawRay(transform.position, -transform.forward * m_MaxDistance);
            //Draw a cube at the maximum distance
            Gizmos.DrawWireCube(transform.position + -transform.forward * m_MaxDistance, halfExtents * 2);
        }
    }
}
