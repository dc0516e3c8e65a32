/*
 * Turns left mouse input into walk orders for the character's mover and runs queued follow-ups
 * when the character arrives. Update reads the mouse each frame and applies the press and hold
 * throttles. HandleClick ignores presses over UI or hotspot colliders, pulls the point into the
 * walkable collider and sends it to CharacterMover2D. Scripted callers use OrderMoveTo instead,
 * which stores an optional facing target and arrival callback; the mover's OnArrived event then
 * runs ApplyFacingIfNeeded and InvokeArrival. A player click that reaches the walkable area clears
 * any such pending order, so that order's callback does not run on the next arrival.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;

namespace NORDERIA.Characters
{
    /// <summary>
    /// Convierte click izquierdo en una orden de caminata.
    ///
    /// Soporta:
    /// - Click simple: camina hasta el punto y opcionalmente se orienta hacia un target
    ///   y ejecuta un callback al llegar (estilo Monkey Island).
    /// - Mantener click: actualiza el destino cada N ms (estilo Grim Fandango /
    ///   Point & Click original). El primer click responde inmediatamente,
    ///   los siguientes solo si pasaron los ms de throttle.
    ///
    /// Requisitos en el prefab de Chaval:
    /// - CharacterMover2D
    /// - Opcional: CharacterSpriteAnimator
    /// - Este componente
    /// - Opcional: Transform hijos para HeadAnchor (burbuja) y FootAnchor (highlight, futuro)
    /// </summary>
    [RequireComponent(typeof(CharacterMover2D))]
    public sealed class ClickToMoveController : MonoBehaviour
    {
        [Header("References")]
        [SerializeField] private CharacterMover2D mover;
        [SerializeField] private Camera targetCamera;

        /// <summary>
        /// Area the hero may walk in: clicks outside it are pulled to its nearest point, and with
        /// no collider assigned, player clicks do nothing.
        /// </summary>
        [SerializeField] private Collider2D walkableArea;

        /// <summary>
        /// Clicks that land on a collider in these layers do not move the hero.
        /// </summary>
        [SerializeField] private LayerMask hotspotLayer;

        [Header("Anchors (para el MindBubble)")]
        [SerializeField] private Transform headAnchor;

        [Header("Mouse hold")]
        [SerializeField] private float mouseHoldThrottleMs = 500f;

        [Header("Facing")]
        [Tooltip("Si la diferencia en X es menor que esto, no se cambia el facing.")]
        [SerializeField] private float facingDeadzone = 0.05f;

        [SerializeField] private Transform footAnchor;

        /// <summary>
        /// When true, a fresh press must also wait until the throttle interval has passed since the
        /// last accepted click.
        /// </summary>
        [SerializeField] private bool throttleFirstClick = false;

        [Header("Debug")]
        [SerializeField] private bool debugLogs = false;

        private CharacterSpriteAnimator _characterAnimator;
        /// <summary>
        /// Pending order data set by OrderMoveTo and used at most once on arrival;
        /// CancelCurrentOrder and player clicks both clear it.
        /// </summary>
        private Action _pendingOnArrival;
        private Vector2? _pendingFacingTarget;
        /// <summary>
        /// Time of the last accepted click in unscaled milliseconds, shared by the first-click and
        /// hold throttles.
        /// </summary>
        private float _lastMouseUpdateTime;

        public Transform HeadAnchor => headAnchor;
        public Transform FootAnchor => footAnchor;
        public Vector2 Position => transform.position;

        private void Awake()
        {
            if (mover == null)
            {
                mover = GetComponent<CharacterMover2D>();
            }

            _characterAnimator = GetComponent<CharacterSpriteAnimator>();

            if (targetCamera == null)
            {
                targetCamera = Camera.main;
            }

            // Subscribed once here and removed in OnDestroy, so a destroyed controller is not
            // called by a mover that outlives it.
            mover.OnArrived += HandleArrived;
        }

        private void OnDestroy()
        {
            if (mover != null)
            {
                mover.OnArrived -= HandleArrived;
            }
        }

        /// <summary>
        /// Camina hasta un punto. Al llegar ejecuta facingTarget y onArrival si están puestos.
        /// Cancela cualquier orden previa.
        /// </summary>
        public void OrderMoveTo(Vector3 destination, Vector2? facingTarget, Action onArrival)
        {
            // Clearing first means a previous order's callback cannot fire for this new move.
            CancelCurrentOrder();

            _pendingOnArrival = onArrival;
            _pendingFacingTarget = facingTarget;

            var destination2D = new Vector2(destination.x, destination.y);
            // Already within 0.05 units: the mover is not asked to move, and the facing and
            // callback run immediately, before this method returns.
            if (Vector2.Distance(Position, destination2D) < 0.05f)
            {
                ApplyFacingIfNeeded();
                InvokeArrival();
                return;
            }

            // The full 3D destination is passed with the caller's z, unlike player clicks, which
            // reuse the hero's own z.
            mover.MoveTo(destination);

            if (debugLogs)
            {
                Debug.Log($"[ClickToMove] OrderMoveTo: {destination}");
            }
        }

        /// <summary>
        /// Da la vuelta a Chaval sin caminar. Útil para cuando un Dialogable quiere
        /// que se oriente antes de empezar el diálogo.
        /// </summary>
        public void ApplyFacing(Vector2 facingTarget)
        {
            if (_characterAnimator == null)
            {
                return;
            }

            var dx = facingTarget.x - Position.x;
            // Example: with deadzone 0.05, a target 0.03 units to the right leaves facing
            // unchanged, while one 0.2 to the right turns the hero right.
            if (Mathf.Abs(dx) < facingDeadzone)
            {
                return;
            }

            _characterAnimator.SetFacing(dx > 0f);
        }

        /// <summary>
        /// Descarta la orden pendiente sin aplicar facing ni ejecutar arrival.
        /// </summary>
        public void CancelCurrentOrder()
        {
            _pendingOnArrival = null;
            _pendingFacingTarget = null;
        }

        /// <summary>
        /// Indica si Chaval está a una distancia de la posición no mayor que threshold.
        /// </summary>
        public bool IsAtPosition(Vector2 position, float threshold)
        {
            return Vector2.Distance(Position, position) <= threshold;
        }

        private void Update()
        {
            // Skip entire frame during cutscenes
            if (Time.timeScale == 0f) return;

            // Guard null InputSystem para evitar NRE en test mode
            if (Mouse.current == null)
            {
                return;
            }

            if (targetCamera == null)
            {
                return;
            }

            var mouse = Mouse.current;
            var pressedThisFrame = mouse.leftButton.wasPressedThisFrame;
            var isPressed = mouse.leftButton.isPressed;

            if (pressedThisFrame)
            {
                // El primer click responde inmediatamente salvo que throttleFirstClick esté activo
                if (throttleFirstClick && mouseHoldThrottleMs > 0f)
                {
                    // Unscaled time keeps the throttle counting whatever the current time scale
                    // is.
                    var now = Time.unscaledTime * 1000f;
                    if (now - _lastMouseUpdateTime < mouseHoldThrottleMs)
                    {
                        return;
                    }
                }

                // The press counts as the last accepted click, so holding re-targets only after
                // the throttle interval.
                _lastMouseUpdateTime = Time.unscaledTime * 1000f;
                HandleClick();
                // Returning here stops the press frame from also counting as a hold tick below.
                return;
            }

            // Mantener apretado: re-click cada X ms (estilo Grim Fandango)
            if (isPressed && mouseHoldThrottleMs > 0f)
            {
                var now = Time.unscaledTime * 1000f;
                // Example: with 500 ms and the last accepted tick at 1000 ms, a held button sends
                // its next destination on the first frame at or after 1500 ms, following the
                // pointer as it moves.
                if (now - _lastMouseUpdateTime >= mouseHoldThrottleMs)
                {
                    _lastMouseUpdateTime = now;
                    HandleClick();
                }
            }
        }

        private void HandleClick()
        {
            if (IsPointerOverUI())
            {
                return;
            }

            var screenPos = Mouse.current.position.ReadValue();
            // The point keeps the camera's depth in z, which is dropped here and later replaced
            // with the hero's z.
            var world3 = targetCamera.ScreenToWorldPoint(screenPos);
            var worldPos = new Vector2(world3.x, world3.y);

            if (Physics2D.OverlapPoint(worldPos, hotspotLayer) != null)
            {
                return;
            }

            if (walkableArea == null)
            {
                return;
            }

            // Inside the collider the exact point is used; outside, ClosestPoint gives the nearest
            // point on the collider, so a click beyond the floor still walks as far as possible
            // toward it.
            var targetPoint = walkableArea.OverlapPoint(worldPos)
                ? worldPos
                : walkableArea.ClosestPoint(worldPos);

            // A player click overrides scripted orders, dropping their facing target and callback.
            _pendingOnArrival = null;
            _pendingFacingTarget = null;

            mover.MoveTo(new Vector3(targetPoint.x, targetPoint.y, transform.position.z));
        }

        /// <summary>
        /// Shared list so the UI check does not allocate on every click; it is cleared before each
        /// raycast.
        /// </summary>
        private static readonly List<RaycastResult> s_RaycastResults = new();

        private bool IsPointerOverUI()
        {
            if (EventSystem.current == null)
            {
                return false;
            }

            var pointer = new PointerEventData(EventSystem.current)
            {
                position = Mouse.current.position.ReadValue()
            };

            s_RaycastResults.Clear();
            EventSystem.current.RaycastAll(pointer, s_RaycastResults);
            // A hit from any raycaster registered with the EventSystem counts as being over UI and
            // blocks the click.
            return s_RaycastResults.Count > 0;
        }

        private void HandleArrived()
        {
            if (debugLogs)
            {
                Debug.Log("[ClickToMove] Llegó a destino.");
            }

            ApplyFacingIfNeeded();
            InvokeArrival();
        }

        private void ApplyFacingIfNeeded()
        {
            if (_pendingFacingTarget.HasValue)
            {
                ApplyFacing(_pendingFacingTarget.Value);
                _pendingFacingTarget = null;
            }
        }

        private void InvokeArrival()
        {
            // Copied and cleared before invoking, so a callback that issues a new order can store
            // its own callback without having it wiped or run twice.
            var cb = _pendingOnArrival;
            _pendingOnArrival = null;
            cb?.Invoke();
        }

        private void OnDrawGizmosSelected()
        {
            if (walkableArea != null)
            {
                Gizmos.color = Color.green;
                // Draws the collider's axis-aligned bounds, which can be larger than its actual
                // shape.
                Gizmos.DrawWireCube(walkableArea.bounds.center, walkableArea.bounds.size);
            }
        }
    }
}
