// Stand-in for Unity's UnityEngine.AI navigation: an agent travels straight toward its destination each frame.
namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position { get; internal set; }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        /// <summary>
        /// Unlike Unity, which returns false when no NavMesh point lies within maxDistance of the
        /// source, this stub always succeeds and hands back the source position itself, ignoring
        /// maxDistance and areaMask.
        /// </summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition };
            return true;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        private Vector3 target;

        public float speed = 3.5f;
        public float stoppingDistance;
        public bool autoBraking = true;
        public bool isStopped;
        public bool hasPath { get; private set; }
        public bool pathPending
        {
            get { return false; }
        }
        public Vector3 velocity { get; set; }

        public Vector3 destination
        {
            get { return target; }
            set
            {
                target = value;
                hasPath = true;
            }
        }

        public float remainingDistance
        {
            get { return hasPath ? Vector3.Distance(transform.position, target) : 0f; }
        }

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }

        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            hasPath = false;
            velocity = Vector3.zero;
            return true;
        }

        /// <summary>
        /// Unlike Unity's agent, which follows a NavMesh path with acceleration, this moves in a
        /// straight line at full speed and ignores stoppingDistance and autoBraking.
        /// </summary>
        private void Update()
        {
            if (!hasPath || isStopped)
            {
                velocity = Vector3.zero;
                return;
            }
            Vector3 from = transform.position;
            transform.position = Vector3.MoveTowards(from, target, speed * Time.deltaTime);
            Vector3 step = transform.position - from;
            velocity = Time.deltaTime > 0f ? step * (1f / Time.deltaTime) : Vector3.zero;
            var flat = new Vector3(step.x, 0f, step.z);
            if (flat.sqrMagnitude > 0f)
            {
                transform.rotation = Quaternion.LookRotation(flat);
            }
            if (transform.position == target)
            {
                hasPath = false;
                velocity = Vector3.zero;
            }
        }
    }
}
