// Stand-in for the Unity engine (not the engine): NavMesh made of registered rectangles, and a straight-line NavMeshAgent.
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
    }

    // Paths are straight lines here, so they are always complete.
    public enum NavMeshPathStatus
    {
        PathComplete
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        // Every surface belongs to area 0 ("Walkable").
        private const int SurfaceAreaMask = 1;
        private const float OnSurfaceEpsilon = 0.01f;

        private static readonly List<Rect> s_Surfaces = new List<Rect>();

        // Host member (stand-in only): a walkable rectangle in world x/y.
        public static void AddSurface(Rect area)
        {
            s_Surfaces.Add(area);
        }

        internal static void ClearSurfaces()
        {
            s_Surfaces.Clear();
        }

        // The nearest point (in x/y; z of the source kept) on any surface within maxDistance.
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition };
            if ((areaMask & SurfaceAreaMask) == 0 || !TryNearest(sourcePosition, out Vector3 nearest, out float distance) || distance > maxDistance)
            {
                return false;
            }
            hit = new NavMeshHit { position = nearest };
            return true;
        }

        internal static bool TryNearest(Vector3 point, out Vector3 nearest, out float distance)
        {
            nearest = point;
            distance = Mathf.Infinity;
            foreach (Rect surface in s_Surfaces)
            {
                float x = Mathf.Clamp(point.x, surface.xMin, surface.xMax);
                float y = Mathf.Clamp(point.y, surface.yMin, surface.yMax);
                float d = new Vector2(point.x - x, point.y - y).magnitude;
                if (d < distance)
                {
                    distance = d;
                    nearest = new Vector3(x, y, point.z);
                }
            }
            return distance < Mathf.Infinity;
        }

        internal static bool IsOnSurface(Vector3 point)
        {
            return TryNearest(point, out Vector3 _, out float distance) && distance <= OnSurfaceEpsilon;
        }
    }

    [DefaultExecutionOrder(10000)]
    public class NavMeshAgent : Behaviour
    {
        private bool _hasPath;
        private Vector3 _destination;

        public float speed { get; set; } = 3.5f;
        public float stoppingDistance { get; set; }
        /// <summary>
        /// These values are only stored, and the stub never rotates the transform, whereas Unity
        /// turns the agent toward its movement when updateRotation is true.
        /// </summary>
        public bool updateRotation { get; set; } = true;
        public bool updateUpAxis { get; set; } = true;
        public bool isStopped { get; set; }

        public bool hasPath => _hasPath;
        /// <summary>
        /// Unity computes paths asynchronously, so pathPending can be true for frames after
        /// SetDestination; here the path exists at once.
        /// </summary>
        public bool pathPending => false;
        public NavMeshPathStatus pathStatus => NavMeshPathStatus.PathComplete;
        public bool isOnNavMesh => isActiveAndEnabled && NavMesh.IsOnSurface(transform.position);

        public Vector3 destination => _destination;

        public float remainingDistance => _hasPath ? Flat(_destination - transform.position).magnitude : 0f;

        public Vector3 desiredVelocity
        {
            get
            {
                if (!_hasPath)
                {
                    return Vector3.zero;
                }
                Vector2 offset = Flat(_destination - transform.position);
                float remaining = offset.magnitude;
                if (remaining <= stoppingDistance || remaining <= 0f)
                {
                    return Vector3.zero;
                }
                return (Vector3)(offset / remaining * speed);
            }
        }

        public Vector3 velocity => isStopped || !isActiveAndEnabled ? Vector3.zero : desiredVelocity;

        // The destination is projected to the nearest surface point; the path is the straight line to it.
        public bool SetDestination(Vector3 target)
        {
            if (!isOnNavMesh)
            {
                Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
                return false;
            }
            NavMesh.TryNearest(target, out Vector3 nearest, out float _);
            _destination = nearest;
            _hasPath = true;
            return true;
        }

        public void ResetPath()
        {
            _hasPath = false;
        }

        public bool Warp(Vector3 newPosition)
        {
            if (!NavMesh.IsOnSurface(newPosition))
            {
                return false;
            }
            transform.position = newPosition;
            _hasPath = false;
            return true;
        }

        private void Update()
        {
            if (!_hasPath || isStopped)
            {
                return;
            }
            Vector3 position = transform.position;
            Vector2 offset = Flat(_destination - position);
            float remaining = offset.magnitude;
            if (remaining <= stoppingDistance || remaining <= 0f)
            {
                return;
            }
            // The agent moves at full speed from the first frame and stops exactly at
            // stoppingDistance, whereas Unity's agent speeds up and brakes using its acceleration
            // setting.
            float travel = Mathf.Min(speed * Time.deltaTime, remaining - stoppingDistance);
            Vector2 next = new Vector2(position.x, position.y) + offset / remaining * travel;
            transform.position = new Vector3(next.x, next.y, position.z);
        }

        private static Vector2 Flat(Vector3 v)
        {
            return new Vector2(v.x, v.y);
        }
    }
}
