using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using NORDERIA.Bootstrap;
using NORDERIA.Characters;
using NORDERIA.UI;
using NORDERIA.UI.Cursor;
using NORDERIA.UI.Inventory;
using NORDERIA.Gameplay;
using NORDERIA.UI.Bloc;
using NORDERIA.GameState;
using NORDERIA.Input;
namespace NORDERIA.Interactions
{
    /// <summary>
    /// Controlador de inputs para interacciones con hotspots.
    /// 
    /// FLUJO BÁSICO:
    /// 1. Click en hotspot
    /// 2. Cancelar cualquier interacción previa
    /// 3. Si hay personaje y hotspot tiene InteractionPoint, mover
    /// 4. Chaval llega al IP → orientar hacia el hotspot
    /// 5. Burbuja de pensamiento
    /// 6. Al acabar pensamiento y delays → evento
    /// 
    /// FLUJO SIN PERSONAJE (escenas sin Chaval):
    /// 1. Misma interacción (pensamiento + delays + evento)
    /// 2. Burbuja anclada al sceneAnchor (punto fijo en runtime)
    /// </summary>
    public sealed class HotspotInputController : MonoBehaviour
    {

        // ---------------------------------------------------------------------
        // Inspector
        // ---------------------------------------------------------------------

        [Header("Referencias")]
        [SerializeField] private Camera targetCamera;
        [SerializeField] private LayerMask hotspotLayer;
        [SerializeField] private HotspotHoverLabel hoverLabel;
        [SerializeField] private MindBubble mindBubble;
        [SerializeField] private ToastView toastView;

        [Header("Controlador de Chaval (opcional)")]
        [SerializeField] private ClickToMoveController chavalController;
        
        [Header("Anchor de escena (para escenas sin personaje)")]
        [SerializeField] private Transform sceneAnchor;

        [Header("Controladores de subcontexto")]
        [SerializeField] private InventoryController inventoryController;
        [SerializeField] private BlocController blocController;

        [Header("Configuración")]
        [SerializeField] private float delayBeforeEvent;

        [Header("Debug")]
        [SerializeField] private bool debugLogs = false;

        [Header("Mensajes")]
        [SerializeField] private string unavailableEventMessage = "Opción no disponible";

        [SerializeField] private float interactionPointThreshold = 0.1f;
        [SerializeField] private float cancelEventThreshold = 0.5f;
        
        // ---------------------------------------------------------------------
        // Estado
        // ---------------------------------------------------------------------

        private HotspotController _currentHover;
        private Coroutine _thoughtRoutine;
        private HotspotController _activeHotspot;
        private CursorType _activeCursor;
        private Vector2 _activeInteractionPointPos;
        private bool _hasActiveInteractionPoint;
        private bool _actionCancelled;
        private bool _wasPaused = false;
        private ToastView _toastView;
        private GameplayContextController _contextController;
        private bool _ignoreNextWorldInput;
        private bool _inputEnabled = true;

        // Cache estática — se crea una vez, se reutiliza cada llamada
        private static readonly List<RaycastResult> s_RaycastResults = new List<RaycastResult>();

        public bool InputEnabled => _inputEnabled;

        // ---------------------------------------------------------------------
        // Ciclo de vida
        // ---------------------------------------------------------------------

        private void Awake()
        {
            // Resolver cámara si no está asignada
            if (targetCamera == null)
            {
                targetCamera = Camera.main;
            }

            // Avisar si falta HoverLabel
            if (hoverLabel == null)
            {
                Debug.LogWarning("[HotspotInput] Falta 'hoverLabel'.", this);
            }

            // Avisar si falta MindBubble
            if (mindBubble == null)
            {
                Debug.LogWarning("[HotspotInput] Falta 'mindBubble'.", this);
            }

            // Resolver controladores de subcontexto si no están asignados
            if (inventoryController == null)
                inventoryController = FindFirstObjectByType<InventoryController>(FindObjectsInactive.Include);
            if (blocController == null)
                blocController = FindFirstObjectByType<BlocController>(FindObjectsInactive.Include);
        }
        
        /// <summary>
        /// Inicializado por GameplayContextController.
        /// </summary>
        public void Initialize(GameplayContextController contextController)
        {
            _contextController = contextController;
        }

        private void OnEnable()
        {
            RefreshHoverState();
        }

        private void OnDisable()
        {
            ClearHover();
            var cm = GetCursorManager();
            if (cm != null && cm.IsValid)
                cm.SetOverrideCursor(null);
        }

        private void Update()
        {
            // Consumir el siguiente frame de World si se ha pedido
            // Esto evita que el click de cerrar inventario pase a los hotspots
            if (_ignoreNextWorldInput)
            {
                // Solo consumimos si realmente hay un click en este frame
                bool clickDetected = Mouse.current != null &&
                    (Mouse.current.leftButton.wasPressedThisFrame ||
                     Mouse.current.rightButton.wasPressedThisFrame ||
                     Mouse.current.middleButton.wasPressedThisFrame);

                if (clickDetected)
                {
                    _ignoreNextWorldInput = false;
                    if (debugLogs) Debug.Log("[HotspotInput] IgnoreNextWorldInput consumido.");
                    return; // Este frame lo consumimos
                }
            }

            RefreshPauseStateIfNeeded();

            ProcessShortcuts();
            if (!CanProcessGameplayInput())
                return;

            // Mouse.current.position.ReadValue() devuelve coordenadas de PANTALLA
            Vector2 screenPosition = Mouse.current.position.ReadValue();

            // Convertimos de coordenadas de PANTALLA a coordenadas del MUNDO 2D
            Vector3 worldPositionV3 = targetCamera.ScreenToWorldPoint(screenPosition);
            Vector2 worldPosition = new Vector2(worldPositionV3.x, worldPositionV3.y);

            bool overUI = IsPointerOverUI();
            UpdateCursorOverride(overUI);

            HotspotController hovered = overUI
                ? null
                : FindHotspotAt(worldPosition);

            UpdateHover(hovered, screenPosition);

            if (Mouse.current.leftButton.wasPressedThisFrame && !overUI && hovered != null)
            {
                HandleHotspotClick(hovered);
            }

            CheckEventCancellation();
        }
        
        /// <summary>
        /// ¿El puntero está sobre un elemento de UI?
        /// Solo gestiona inputs de hotspots cuando no estamos sobre UI.
        /// </summary>
        private bool IsPointerOverUI()
        {
            if (EventSystem.current == null)
                return false;

            var ped = new PointerEventData(EventSystem.current)
            {
                position = Mouse.current.position.ReadValue()
            };

            s_RaycastResults.Clear();
            EventSystem.current.RaycastAll(ped, s_RaycastResults);

            if (debugLogs)
            {
                Debug.Log($"[UIRAY] hits={s_RaycastResults.Count} first={(s_RaycastResults.Count > 0 ? s_RaycastResults[0].gameObject.name : "none")}");
            }

            return s_RaycastResults.Count > 0;
        }

        private void ProcessShortcuts()
        {
            if (Mouse.current == null)
                return;

            bool isPause = _contextController != null && _contextController.IsPause;
            bool isBloc = _contextController != null && _contextController.IsBloc;

            if (GameInput.ToggleInventoryPressed())
            {
                if (debugLogs) Debug.Log($"[HotspotInput] RMB. IsBloc={isBloc}, IsPause={isPause}, inventoryController={inventoryController != null}");
                if (!isPause && inventoryController != null)
                {
                    inventoryController.Toggle();
                }
            }

            if (GameInput.ToggleNotebookPressed())
            {
                if (debugLogs) Debug.Log($"[HotspotInput] CMB. IsBloc={isBloc}, IsPause={isPause}, blocController={blocController != null}");
                if (!isPause && blocController != null)
                {
                    if (isBloc)
                    {
                        blocController.Close();
                    }
                    else
                    {
                        blocController.Open();
                    }
                }
            }

            // La rueda del ratón cambia el Context cursor durante juego normal.
            // No se usa durante pausa de inventario ni bloc.
            var scrollY = GameInput.CursorScrollDelta();
            if (scrollY > 0f && !isPause)
            {
                var manager = GetCursorManager();
                if (manager != null) manager.CycleCursor(1);
            }
            else if (scrollY < 0f && !isPause)
            {
                var manager = GetCursorManager();
                if (manager != null) manager.CycleCursor(-1);
            }
        }

        private void RefreshPauseStateIfNeeded()
        {
            var manager = GetCursorManager();
            if (manager == null || !manager.IsValid)
                return;

            bool currentPaused = manager.IsPaused;
            if (currentPaused == _wasPaused)
                return;

            _wasPaused = currentPaused;
            RefreshHoverState();
        }

        /// <summary>
        /// Bloquea inputs cuando estamos en pausa de inventario/notebook/diálogo.
        /// </summary>
        private bool CanProcessGameplayInput()
        {
            if (!_inputEnabled)
                return false;

            // Bloquear fuera del contexto World
            if (_contextController != null && !_contextController.IsWorld)
            {
                return false;
            }

            // Bloquear durante los primeros frames o estados intermedios del CursorManager
            var manager = GetCursorManager();
            if (manager == null || !manager.IsValid)
                return false;

            // Bloquear cuando estamos en pausa con un modal que solo permite trabajar con su contenido, como el inventario o el bloc
            // Con este bloqueo evitamos que se procesen inputs de hotspots cuando estamos en pausa con modal
            if (manager.IsPaused) return false;

            // Bloquear con el tiempo detenido
            if (Time.timeScale == 0f)
                return false;

            return true;
        }

        public void IgnoreNextWorldInput()
        {
            _ignoreNextWorldInput = true;
        }

        private void UpdateCursorOverride(bool overUI)
        {
            var manager = GetCursorManager();
            if (manager == null || !manager.IsValid)
                return;

            if (manager.IsPaused)
                return;

            manager.SetOverrideCursor(overUI ? CursorType.Action : (CursorType?)null);
        }

        public void RefreshHoverState()
        {
            var manager = GetCursorManager();
            if (manager == null || !manager.IsValid)
                return;

            if (_currentHover == null)
            {
                manager.SetHoverState(CursorHoverState.None);
                return;
            }

            CursorType current = manager.SelectedCursor;

            if (current == CursorType.Action)
            {
                manager.SetHoverState(CursorHoverState.Available);
                return;
            }

            bool hasCurrent = _currentHover.HasInteraction(current);
            manager.SetHoverState(hasCurrent ? CursorHoverState.Available : CursorHoverState.NotAvailable);
        }

        // ---------------------------------------------------------------------
        // Hover y raycast
        // ---------------------------------------------------------------------

        private void UpdateHover(HotspotController hovered, Vector2 screenPos)
        {
            if (hovered != _currentHover)
            {
                if (_currentHover != null)
                {
                    _currentHover.HoverExit();
                }

                if (hovered != null)
                {
                    hovered.HoverEnter();
                }

                _currentHover = hovered;
            }

            if (_currentHover != null && hoverLabel != null)
            {
                var cm = GetCursorManager();
                CursorType cursor = cm != null ? cm.SelectedCursor : CursorType.Action;
                string hoverText = _currentHover.GetHoverText(cursor);

                if (!string.IsNullOrEmpty(hoverText))
                {
                    hoverLabel.Show(screenPos, hoverText);
                }
                else
                {
                    hoverLabel.Hide();
                }
            }
            else if (hoverLabel != null)
            {
                hoverLabel.Hide();
            }

            RefreshHoverState();
        }

        private void ClearHover()
        {
            if (hoverLabel != null)
            {
                hoverLabel.Hide();
            }

            if (_currentHover != null)
            {
                _currentHover.HoverExit();
            }

            _currentHover = null;
            var manager = GetCursorManager();
            if (manager != null && manager.IsValid)
            {
                manager.SetHoverState(CursorHoverState.None);
            }
        }

        // ---------------------------------------------------------------------
        // Click handling
        // ---------------------------------------------------------------------

        private void HandleHotspotClick(HotspotController hotspot)
        {
            // Cancelar cualquier interacción/pensamiento previo
            CancelActiveThought();

            // 1. Determinar cursor actual
            var cm = GetCursorManager();
            CursorType cursor = cm != null ? cm.SelectedCursor : CursorType.Action;

            // 2. Si no hay interacción para este cursor → mostrar toast
            if (!hotspot.HasInteraction(cursor))
            {
                ShowUnavailableToast();
                return;
            }

            // 3. Sin personaje → flujo simple
            if (chavalController == null)
            {
                FlowNoChaval(hotspot, cursor);
                return;
            }

            // 4. Hotspot SIN InteractionPoint o cursor NO requiere movimiento → flujo in-place
            if (!hotspot.HasInteractionPoint || !hotspot.ShouldMoveToInteractionPoint(cursor))
            {
                FlowWithChavalNoMove(hotspot, cursor);
                return;
            }

            // 5. Hotspot CON InteractionPoint Y cursor requiere movimiento → mover y orientar
            FlowWithChavalMove(hotspot, cursor);
        }
        // ---------------------------------------------------------------------
        // Flujos de interacción
        // ---------------------------------------------------------------------

        /// <summary>
        /// Sin personaje: pensamiento anclado al anchor de la escena.
        /// </summary>
        private void FlowNoChaval(HotspotController hotspot, CursorType cursor)
        {
            if (cursor == CursorType.Action && hotspot.HasThought && mindBubble != null && sceneAnchor != null)
            {
                mindBubble.Show(hotspot.ThoughtText, hotspot.ThoughtDuration, sceneAnchor, null);
            }

            ShowMessageIfAny(hotspot, cursor, sceneAnchor);

            StartThoughtRoutine(hotspot, cursor, false, Vector2.zero);
        }

        /// <summary>
        /// Hay personaje, hotspot sin IP: orienta y lanza efecto in-place.
        /// </summary>
        private void FlowWithChavalNoMove(HotspotController hotspot, CursorType cursor)
        {
            ApplyFacingTowards(hotspot);

            if (cursor == CursorType.Action && hotspot.HasThought && mindBubble != null)
            {
                mindBubble.Show(hotspot.ThoughtText, hotspot.ThoughtDuration,
                                GetHeadAnchor(), GetFootAnchor());
            }

            ShowMessageIfAny(hotspot, cursor, GetHeadAnchor());

            StartThoughtRoutine(hotspot, cursor, false, Vector2.zero);
        }

        /// <summary>
        /// Hay personaje y hotspot con IP: mueve hasta el IP y al llegar ejecuta.
        /// </summary>
        private void FlowWithChavalMove(HotspotController hotspot, CursorType cursor)
        {
            // Verificar si ya estamos en el IP
            Vector2 ipPos = hotspot.InteractionPoint.position;
            if (chavalController.IsAtPosition(ipPos, interactionPointThreshold))
            {
                ApplyFacingTowards(hotspot);

                if (cursor == CursorType.Action && hotspot.HasThought && mindBubble != null)
                {
                    mindBubble.Show(hotspot.ThoughtText, hotspot.ThoughtDuration,
                                    GetHeadAnchor(), GetFootAnchor());
                }

                ShowMessageIfAny(hotspot, cursor, GetHeadAnchor());

                StartThoughtRoutine(hotspot, cursor, true, ipPos);
                return;
            }

            // Iniciar movimiento con callback al llegar
            Vector2 targetFacing = hotspot.GetFacingTarget();

            chavalController.OrderMoveTo(
                new Vector3(ipPos.x, ipPos.y, 0f),
                targetFacing,
                () =>
                {
                    OnArrivedToHotspot(hotspot, cursor, ipPos);
                }
            );
        }

        /// <summary>
        /// Se invoca cuando Chaval llega al IP.
        /// </summary>
        private void OnArrivedToHotspot(HotspotController hotspot, CursorType cursor, Vector2 ipPos)
        {
            if (hotspot == null) return;

            if (cursor == CursorType.Action && hotspot.HasThought && mindBubble != null)
            {
                mindBubble.Show(hotspot.ThoughtText, hotspot.ThoughtDuration,
                                GetHeadAnchor(), GetFootAnchor());
            }

            ShowMessageIfAny(hotspot, cursor, GetHeadAnchor());

            StartThoughtRoutine(hotspot, cursor, true, ipPos);
        }
        
        /// <summary>
        /// Muestra el mensaje del cursor actual (sin abrir UI modal).
        /// </summary>
        private void ShowMessageIfAny(HotspotController hotspot, CursorType cursor, Transform anchor)
        {
            if (mindBubble == null || anchor == null) return;
            
            // ACTION → mensaje aparece SIEMPRE que el hotspot tenga actionEvent
            if (cursor == CursorType.Action && hotspot.HasActionEvent)
            {
                if (!string.IsNullOrEmpty(hotspot.ActionMessage))
                {
                    mindBubble.Show(hotspot.ActionMessage, hotspot.ActionMessageDuration, anchor, null);
                }
            }

            // PERCEIVE → mensaje de descripción facultativo
            if (cursor == CursorType.Perceive && !string.IsNullOrEmpty(hotspot.PerceiveMessage))
            {
                mindBubble.Show(hotspot.PerceiveMessage, hotspot.PerceiveMessageDuration, anchor, null);
            }

            // TALK → mensaje rápido facultativo
            if (cursor == CursorType.Talk && !string.IsNullOrEmpty(hotspot.TalkMessage))
            {
                mindBubble.Show(hotspot.TalkMessage, hotspot.TalkMessageDuration, anchor, null);
            }
        }


        // ---------------------------------------------------------------------
        // Secuencia de pensamiento
        // ---------------------------------------------------------------------

        private void StartThoughtRoutine(HotspotController hotspot, CursorType cursor, bool hasInteractionPoint, Vector2 ipPos)
        {
            if (_thoughtRoutine != null)
            {
                StopCoroutine(_thoughtRoutine);
                _thoughtRoutine = null;
            }

            _activeHotspot = hotspot;
            _activeCursor = cursor;
            _hasActiveInteractionPoint = hasInteractionPoint;
            _activeInteractionPointPos = ipPos;
            _actionCancelled = false;

            _thoughtRoutine = StartCoroutine(ThoughtRoutine(hotspot, cursor));

            if (debugLogs)
            {
                Debug.Log($"[HotspotInput] StartThought. Hotspot: {hotspot.name}. Cursor: {cursor}. HasIP: {hasInteractionPoint}");
            }
        }

        private System.Collections.IEnumerator ThoughtRoutine(HotspotController hotspot, CursorType cursor)
        {
            // 1. Esperar a que termine la burbuja (solo ACTION tiene pensamiento)
            if (cursor == CursorType.Action && hotspot.HasThought && mindBubble != null)
            {
                yield return new WaitForSeconds(hotspot.ThoughtDuration);
            }

            // 2. Delay según cursor
            float delay = GetDelayForCursor(hotspot, cursor);
            if (delay > 0f)
            {
                yield return new WaitForSeconds(delay);
            }

            // 3. Ejecutar interacción correspondiente al cursor
            if (!_actionCancelled)
            {
                ExecuteInteractionForCursor(hotspot, cursor);
            }
            else if (debugLogs)
            {
                Debug.Log("[HotspotInput] Interacción cancelada.");
            }

            _thoughtRoutine = null;
            _activeHotspot = null;
            _hasActiveInteractionPoint = false;
            _actionCancelled = false;
        }

        /// <summary>
        /// Delay total = base + adicionales según cursor + descripción.
        /// </summary>
        private float GetDelayForCursor(HotspotController hotspot, CursorType cursor)
        {
            switch (cursor)
            {
                case CursorType.Action:
                    return delayBeforeEvent + hotspot.DescriptionDelay + hotspot.ActionDelay;

                case CursorType.Perceive:
                    return delayBeforeEvent + hotspot.PerceiveDelay;

                case CursorType.Talk:
                    return delayBeforeEvent + hotspot.TalkDelay;

                default:
                    return 0f;
            }
        }

        /// <summary>
        /// Ejecuta la interacción del hotspot según el cursor activo.
        /// Se llama tras el thoughtDuration + delays.
        /// </summary>
        private void ExecuteInteractionForCursor(HotspotController hotspot, CursorType cursor)
        {
            if (hotspot.HasInteraction(cursor))
            {
                if (debugLogs) Debug.Log($"[HotspotInput] ExecuteInteraction({cursor}).");
                hotspot.ExecuteInteraction(cursor);
                return;
            }

            // Fallback (no debería llegar aquí porque ya validamos HasInteraction)
            if (debugLogs) Debug.Log($"[HotspotInput] Sin interacción para cursor {cursor} en {hotspot.name}.");
            ShowUnavailableToast();
        }

        private void ShowUnavailableToast()
        {
            // LAZY: resolver ToastView si no está asignado
            if (_toastView == null)
            {
                _toastView = toastView != null
                    ? toastView
                    : FindFirstObjectByType<ToastView>();
            }

            if (_toastView == null)
            {
                Debug.LogWarning("[HotspotInput] ToastView no encontrado. Mensaje: " + unavailableEventMessage);
                return;
            }

            _toastView.Show(unavailableEventMessage, -1f);
        }
        
        /// <summary>
        /// Cancela el evento si el personaje se aparta más de cancelEventThreshold del IP.
        /// </summary>
        private void CheckEventCancellation()
        {
            if (!_hasActiveInteractionPoint)
            {
                return;
            }

            if (_actionCancelled)
            {
                return;
            }

            if (chavalController == null)
            {
                return;
            }

            float dist = Vector2.Distance(chavalController.Position, _activeInteractionPointPos);

            if (dist > cancelEventThreshold)
            {
                _actionCancelled = true;
                ClearHover();
                RefreshHoverState();

                if (debugLogs)
                {
                    Debug.Log($"[HotspotInput] Interacción cancelada. Distancia: {dist}.");
                }
            }
        }

        /// <summary>
        /// Cancela interacción activa y detiene coroutines pendientes.
        /// </summary>
        private void CancelActiveThought()
        {
            if (_thoughtRoutine != null)
            {
                StopCoroutine(_thoughtRoutine);
                _thoughtRoutine = null;
            }

            _activeHotspot = null;
            _hasActiveInteractionPoint = false;
            _actionCancelled = false;

            if (chavalController != null)
            {
                chavalController.CancelCurrentOrder();
            }
        }

        /// <summary>
        /// Solo orienta a Chaval sin moverlo.
        /// </summary>
        private void ApplyFacingTowards(HotspotController hotspot)
        {
            if (chavalController == null)
            {
                return;
            }

            Vector2 target = hotspot.GetFacingTarget();

            chavalController.ApplyFacing(target);
        }

        // ---------------------------------------------------------------------
        // Helpers
        // ---------------------------------------------------------------------

        /// <summary>
        /// Devuelve el anchor de cabeza del chaval o null.
        /// </summary>
        private Transform GetHeadAnchor()
        {
            return chavalController != null ? chavalController.HeadAnchor : null;
        }

        /// <summary>
        /// Devuelve el anchor de pies del chaval o null.
        /// </summary>
        private Transform GetFootAnchor()
        {
            return chavalController != null ? chavalController.FootAnchor : null;
        }

        /// <summary>
        /// Busca un hotspot en la posición dada del mundo.
        /// </summary>
        private HotspotController FindHotspotAt(Vector2 worldPos)
        {
            Collider2D col = Physics2D.OverlapPoint(worldPos, hotspotLayer);
            if (col == null)
            {
                return null;
            }

            return col.GetComponent<HotspotController>();
        }

        /// <summary>
        /// Obtiene referencia al CursorManager vía AppRoot.
        /// </summary>
        private CursorManager GetCursorManager()
        {
            if (!AppRoot.Exists)
            {
                return null;
            }

            return AppRoot.Instance.CursorManager;
        }

        /// <summary>
        /// Habilita o deshabilita el input de hotspots.
        /// </summary>
        public void SetInputEnabled(bool enabled)
        {
            if (_inputEnabled == enabled) return;

            _inputEnabled = enabled;

            if (!enabled)
            {
                ClearHover();

                var manager = GetCursorManager();
                if (manager != null && manager.IsValid)
                    manager.SetOverrideCursor(null);
                return;
            }

            RefreshHoverState();
        }
    }
}
