/*
 * Moves a character sprite across a 2D NavMesh and keeps its walk animation and on-screen scale in
 * step with that motion. MoveTo snaps the requested point onto the NavMesh and starts the agent.
 * Update then checks each frame for arrival, an incomplete path, leaving the NavMesh or a stall.
 * Every such end goes through ForceStop, which clears the path, sets the idle animation and raises
 * OnArrived only for a real arrival. Pause and Resume freeze and restore the agent, and while
 * paused Update does nothing, not even scaling.
 */
using NORDERIA.Bootstrap;
using UnityEngine;
using UnityEngine.AI;

namespace NORDERIA.Characters
{
    [RequireComponent(typeof(CharacterSpriteAnimator))]
    [RequireComponent(typeof(NavMeshAgent))]
    public sealed class CharacterMover2D : MonoBehaviour
    {
        [Header("Referencias")]
        [SerializeField] private CharacterSpriteAnimator animator;
        [SerializeField] private NavMeshAgent agent;

        [Header("Llegada")]
        [SerializeField] private float arrivalMargin = 0.05f;
        /// <summary>
        /// Speed at or below which a pending arrival is confirmed; it is compared squared, so 0.05
        /// means a sqrMagnitude of 0.0025 or less.
        /// </summary>
        [SerializeField] private float stopVelocityThreshold = 0.05f;

        [Header("Detección de bloqueo")]
        [SerializeField] private float minDisplacement = 0.01f;
        [SerializeField] private float noMovementTimeout = 0.5f;

        /// <summary>
        /// Outside the lowest–highest range the scale stays at the end values, because
        /// Mathf.InverseLerp clamps t to 0–1.
        /// </summary>
        [Header("Escala por Y — Posiciones")]
        [Tooltip("Y mayor en Unity = arriba de la pantalla. Chaval más lejos.")]
        [SerializeField] private float highestYPosition = 2f;

        [Tooltip("Y intermedia. Solo aplica si useMidPoint = true.")]
        [SerializeField] private float midYPosition = -1.5f;

        [Tooltip("Y menor en Unity = abajo de la pantalla. Chaval más cerca.")]
        [SerializeField] private float lowestYPosition = -5f;

        [Header("Escala por Y — Escalas")]
        [Tooltip("Escala de Chaval en highestYPosition.")]
        [SerializeField] private float highestYScale = 0.6f;

        [Tooltip("Escala de Chaval en midYPosition. Solo aplica si useMidPoint = true.")]
        [SerializeField] private float midYScale = 0.8f;

        [Tooltip("Escala de Chaval en lowestYPosition.")]
        [SerializeField] private float lowestYScale = 1f;

        [Header("Escala por Y — Configuración")]
        [Tooltip("Si true, la interpolación usa el punto medio. Si false, interpola lineal entre highest y lowest.")]
        [SerializeField] private bool useMidPoint;

        [Header("Gizmos")]
        [SerializeField] private bool showGizmos = true;
        [SerializeField] private float gizmoWidth = 20f;

        /// <summary>
        /// Set once the agent is within arrival range and halted; Update then only waits for its
        /// velocity to settle.
        /// </summary>
        private bool _arrivalPending;
        private Vector3 _lastPosition;
        private float _noMovementTimer;
        private bool _paused;
        private bool _hadPathBeforePause;
        private Vector3 _lastDestination;

        public event System.Action OnArrived;

        public bool IsMoving => agent != null && agent.hasPath && !agent.pathPending;
        public bool IsPaused => _paused;

        private void Awake()
        {
            if (animator == null)
                animator = GetComponent<CharacterSpriteAnimator>();

            if (agent == null)
                agent = GetComponent<NavMeshAgent>();

            // Stops the agent from rotating the transform or re-aligning it to its own up axis, so
            // the sprite stays on the XY plane; facing is left to the animator.
            agent.updateRotation = false;
            agent.updateUpAxis = false;

            _lastPosition = transform.position;
        }

        private void Update()
        {
            if (agent == null)
                return;

            // Returning before ApplyScale means a paused character keeps its last scale and its
            // stall timer does not advance.
            if (_paused)
                return;
            
            ApplyScale();

            if (!agent.isOnNavMesh)
            {
                ForceStop(false);
                return;
            }

            // The agent was halted on an earlier frame and may still be slowing down, so OnArrived
            // waits until its speed falls to the threshold.
            if (_arrivalPending)
            {
                if (agent.velocity.sqrMagnitude <= stopVelocityThreshold * stopVelocityThreshold)
                    ForceStop(true);

                return;
            }

            // With no path, or one still being computed, only the stall check runs, so a character
            // standing still is set idle again every noMovementTimeout seconds.
            if (!agent.hasPath || agent.pathPending)
            {
                CheckMovement();
                return;
            }

            if (agent.pathStatus != NavMeshPathStatus.PathComplete)
            {
                ForceStop(false);
                return;
            }

            // Halting here instead of calling ForceStop lets the following frames confirm the stop
            // by velocity.
            if (agent.remainingDistance <= agent.stoppingDistance + arrivalMargin)
            {
                _arrivalPending = true;
                agent.isStopped = true;
                return;
            }

            Vector3 velocity = agent.desiredVelocity;

            // Small horizontal components are ignored so near-vertical walking does not flip the
            // sprite back and forth.
            if (Mathf.Abs(velocity.x) > 0.05f)
                animator.SetFacing(velocity.x > 0f);

            CheckMovement();
        }

        private void CheckMovement()
        {
            // Example with defaults: moving 0.005 units per frame for 0.5 s trips the timeout,
            // while a single frame of 0.01 or more resets the timer.
            if (Vector3.Distance(transform.position, _lastPosition) < minDisplacement)
                _noMovementTimer += Time.deltaTime;
            else
                _noMovementTimer = 0f;

            _lastPosition = transform.position;

            if (_noMovementTimer >= noMovementTimeout)
                ForceStop(false);
        }

        private void ApplyScale()
        {
            // Without the midpoint and with the defaults, y = -1.5 gives t = 3.5 / 7 = 0.5 and a
            // scale of Lerp(1, 0.6, 0.5) = 0.8.
            float currentY = transform.position.y;
            float scale;

            // The midpoint splits the range into two linear segments; y = -3.25 gives t = 0.5
            // between -5 and -1.5, so the scale is 0.9.
            if (useMidPoint)
            {
                if (currentY <= midYPosition)
                {
                    float t = Mathf.InverseLerp(lowestYPosition, midYPosition, currentY);
                    scale = Mathf.Lerp(lowestYScale, midYScale, t);
                }
                else
                {
                    float t = Mathf.InverseLerp(midYPosition, highestYPosition, currentY);
                    scale = Mathf.Lerp(midYScale, highestYScale, t);
                }
            }
            else
            {
                float t = Mathf.InverseLerp(lowestYPosition, highestYPosition, currentY);
                scale = Mathf.Lerp(lowestYScale, highestYScale, t);
            }

            transform.localScale = new Vector3(scale, scale, 1f);
        }

        public void MoveTo(Vector3 worldPosition)
        {
            if (agent == null)
                return;

            _arrivalPending = false;
            _noMovementTimer = 0f;

            if (!agent.isOnNavMesh)
            {
                animator.SetIdle();
                return;
            }

            agent.isStopped = false;

            Vector3 destination = new Vector3(
                worldPosition.x,
                worldPosition.y,
                transform.position.z);

            // Snaps the target to the nearest NavMesh point within 5 units; farther targets are
            // refused.
            if (!NavMesh.SamplePosition(destination, out NavMeshHit hit, 5f, NavMesh.AllAreas))
            {
                animator.SetIdle();
                return;
            }

            destination = hit.position;

            agent.SetDestination(destination);

            _lastPosition = transform.position;

            Vector3 direction = destination - transform.position;

            animator.SetWalking(direction.x >= 0f);
        }

        public void Stop()
        {
            ForceStop(false);
        }

        public void Pause()
        {
            if (_paused) return;
            _paused = true;

            // isStopped keeps the current path, so Resume can usually just unstop it.
            if (agent != null && agent.isOnNavMesh)
            {
                _hadPathBeforePause = agent.hasPath;
                if (_hadPathBeforePause)
                    _lastDestination = agent.destination;

                agent.isStopped = true;
            }
        }

        public void Resume()
        {
            if (!_paused) return;
            _paused = false;

            if (agent != null && agent.isOnNavMesh)
            {
                // If the path was cleared while paused, for example by Stop, the saved destination
                // is requested again.
                if (_hadPathBeforePause && agent.hasPath)
                {
                    agent.isStopped = false;
                }
                else if (_hadPathBeforePause)
                {
                    agent.isStopped = false;
                    agent.SetDestination(_lastDestination);
                    animator.SetWalking(_lastDestination.x >= transform.position.x);
                }
            }

            _hadPathBeforePause = false;
        }

        private void ForceStop(bool arrived)
        {
            _arrivalPending = false;
            _noMovementTimer = 0f;

            if (agent != null && agent.isOnNavMesh)
            {
                // Stopping, clearing and then unstopping leaves the agent with no path but ready
                // to move on the next SetDestination.
                agent.isStopped = true;
                agent.ResetPath();
                agent.isStopped = false;
            }

            animator.SetIdle();
            _lastPosition = transform.position;

            if (arrived)
                OnArrived?.Invoke();
        }

        private void OnDrawGizmosSelected()
        {
            if (!showGizmos)
                return;

            Vector3 characterPos = transform.position;
            // Draws the scale positions as horizontal lines at Z = 0, centred on the character:
            // red for highest, yellow for mid when enabled, green for lowest.
            float halfWidth = gizmoWidth * 0.5f;

            Gizmos.color = Color.red;
            Gizmos.DrawLine(
                new Vector3(characterPos.x - halfWidth, highestYPosition, 0f),
                new Vector3(characterPos.x + halfWidth, highestYPosition, 0f));

            if (useMidPoint)
            {
                Gizmos.color = Color.yellow;
                Gizmos.DrawLine(
                    new Vector3(characterPos.x - halfWidth, midYPosition, 0f),
                    new Vector3(characterPos.x + halfWidth, midYPosition, 0f));
            }

            Gizmos.color = Color.green;
            Gizmos.DrawLine(
                new Vector3(characterPos.x - halfWidth, lowestYPosition, 0f),
                new Vector3(characterPos.x + halfWidth, lowestYPosition, 0f));
        }
    }
}
