// Stand-in for the A* Pathfinding Project's AIPath and AIDestinationSetter (Pathfinding, package not available here): moves the agent straight to its destination at maxSpeed.
using UnityEngine;

namespace Pathfinding
{
    [RequireComponent(typeof(Seeker))]
    public class AIPath : MonoBehaviour
    {
        public float maxSpeed = 5f;
        public bool canMove = true;
        public bool canSearch = true;
        public bool isStopped;
        public float endReachedDistance = 0.2f;
        public bool enableRotation = true;
        public float rotationSpeed = 360f;
        public Vector3 destination { get; set; } = Vector3.positiveInfinity;
        public Vector3 velocity { get; private set; }
        /// <summary>
        /// In this stub, pathPending is always false and SearchPath does nothing, so the agent
        /// moves straight to its destination without a path. The package's AIPath asks its Seeker
        /// for a path over the graphs.
        /// </summary>
        public bool pathPending => false;

        /// <summary>Horizontal distance left to the destination (the movement plane is XZ, as on a grid graph).</summary>
        public float remainingDistance
        {
            get
            {
                if (!Path.Finite(destination)) return float.PositiveInfinity;
                Vector3 d = destination - transform.position; d.y = 0f;
                return d.magnitude;
            }
        }

        public bool reachedEndOfPath => remainingDistance <= endReachedDistance;
        public bool reachedDestination => reachedEndOfPath;
        public bool hasPath => Path.Finite(destination);

        public void SearchPath() { }

        public void Teleport(Vector3 newPosition, bool clearPath = true)
        {
            transform.position = newPosition;
            velocity = Vector3.zero;
        }

        void OnDisable() { velocity = Vector3.zero; }

        void Update()
        {
            velocity = Vector3.zero;
            if (!canMove || isStopped || maxSpeed <= 0f || !Path.Finite(destination)) return;
            float left = remainingDistance;
            if (left <= endReachedDistance) return;
            Vector3 dir = destination - transform.position; dir.y = 0f;
            dir = dir / left;
            float step = Mathf.Min(maxSpeed * Time.deltaTime, left);
            transform.position += dir * step;
            if (Time.deltaTime > 0f) velocity = dir * (step / Time.deltaTime);
            if (enableRotation)
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(dir, Vector3.up), rotationSpeed * Time.deltaTime);
        }
    }

    public class AIDestinationSetter : MonoBehaviour
    {
        public Transform target;
        AIPath ai;

        void OnEnable() { ai = GetComponent<AIPath>(); }

        void Update()
        {
            if (ai == null) ai = GetComponent<AIPath>();
            if (target != null && ai != null) ai.destination = target.position;
        }
    }
}
