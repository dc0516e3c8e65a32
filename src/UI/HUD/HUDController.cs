/*
 * Keeps the HUD in step with the game state held by AppRoot and turns HUD button clicks into panel
 * actions. OnEnable caches ChavalState, GameClock and GameplayContextController, pushes their
 * current values to the icons and buttons, and then subscribes, so the HUD is correct before the
 * first event arrives. Mood changes choose which mood icon is active and whether it blinks, clock
 * changes go to the clock icon, and panel and context events mark each button as in use. Clicks
 * open or toggle pause, notebook and inventory, and a toast is shown instead when another panel
 * blocks the action. OnDisable removes the handlers that OnEnable added.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using NORDERIA.Characters;
using NORDERIA.GameState;
using NORDERIA.Gameplay;
using NORDERIA.UI.Bloc;
using NORDERIA.UI.Inventory;

namespace NORDERIA.UI.HUD
{
    /// <summary>
    /// Orquestador único del HUD.
    ///
    /// Este controller solo se suscribe a eventos y delega: cada componente
    /// (Icon, ClockIcon, Button, Toast) gestiona sus propios sprites y
    /// animaciones internos — el HUD no conoce nombres de mood ni assets concretos.
    /// </summary>
    public sealed class HUDController : MonoBehaviour
    {
        /// <summary>
        /// The click handlers are added only when OnEnable gets past its checks, so if AppRoot or
        /// its services are missing these buttons do nothing.
        /// </summary>
        [Header("Botones clicables")]
        [SerializeField] private HudButton pauseButton;
        [SerializeField] private HudButton notebookButton;
        [SerializeField] private HudButton inventoryButton;

        /// <summary>
        /// For each mood update, at most one of these icons is active and only the active one can
        /// blink.
        /// </summary>
        [Header("Iconos de estado (uno por mood)")]
        [SerializeField] private HudMoodIcon highIcon;
        [SerializeField] private HudMoodIcon balanceIcon;
        [SerializeField] private HudMoodIcon downIcon;

        [Header("Reloj")]
        [SerializeField] private HudClockIcon clockIcon;

        [Header("Controladores de paneles")]
        [SerializeField] private BlocController blocController;
        [SerializeField] private InventoryController inventoryController;

        [Header("Feedback de sistema")]
        [SerializeField] private ToastView toastView;
        /// <summary>
        /// Text shown by toastView whenever a click is refused because another panel is open.
        /// </summary>
        [SerializeField] private string closePanelBeforeOpeningMessage = "Cierra el panel actual antes de abrir otro";

        // Cacheados en OnEnable para poder usarse también en OnDisable.
        // Si AppRoot no está disponible, _chavalState queda
        // null y no se suscribe nada.
        private ChavalState _chavalState;
        private GameClock _gameClock;
        private GameplayContextController _gameplayContext;
        /// <summary>
        /// True only after OnEnable has added the state, clock, context and panel handlers, so
        /// OnDisable skips removing them when OnEnable returned early.
        /// </summary>
        private bool _subscribed;

        private void OnEnable()
        {
            // Each early return leaves _subscribed false and the buttons unwired, so the HUD stays
            // static.
            Bootstrap.AppRoot appRoot = Bootstrap.AppRoot.Instance;
            if (appRoot == null)
            {
                Debug.LogError("[HUDController] AppRoot.Instance es null. No se suscriben eventos.");
                return;
            }

            _chavalState = appRoot.ChavalState;
            _gameClock = appRoot.GameClock;
            _gameplayContext = appRoot.GameplayContext;

            // The gameplay context is optional: without it the pause button is never marked in use
            // and no click is refused for pause or notebook.
            if (_chavalState == null || _gameClock == null)
            {
                Debug.LogError("[HUDController] ChavalState o GameClock no disponibles en AppRoot.");
                return;
            }

            // Applying the current values before subscribing means the icons are right even if no
            // change event fires for a while.
            UpdateMood(_chavalState.CurrentMood);
            UpdateClock(_gameClock.CurrentTimeState);

            _chavalState.OnMoodChanged += UpdateMood;
            _gameClock.OnTimeStateChanged += UpdateClock;

            // Suscripcion a eventos de paneles y GameplayContext.
            // Cada panel marca su propio boton del HUD como inUse al abrir/cerrar.
            if (_gameplayContext != null)
            {
                _gameplayContext.OnContextChanged += OnGameplayContextChanged;
            }
            if (blocController != null)
            {
                blocController.OnOpenChanged += OnBlocOpenChanged;
            }
            if (inventoryController != null)
            {
                inventoryController.OnOpenChanged += OnInventoryOpenChanged;
            }

            // Estado inicial inUse según panel/contexto actual.
            if (_gameplayContext != null)
            {
                // The previous value is only a placeholder because OnGameplayContextChanged
                // ignores it and reads only current.
                OnGameplayContextChanged(GameplayContext.World, _gameplayContext.Current);
            }
            if (blocController != null)
            {
                // InventoryController.Start raises OnOpenChanged after restoring its state, so if
                // this runs earlier the inventory button is synced again there.
                OnBlocOpenChanged(blocController.IsOpen);
            }
            if (inventoryController != null)
            {
                OnInventoryOpenChanged(inventoryController.IsOpen);
            }

            _subscribed = true;

            if (pauseButton != null)
            {
                pauseButton.OnClick += OnPauseClicked;
            }
            if (notebookButton != null)
            {
                notebookButton.OnClick += OnNotebookClicked;
            }
            if (inventoryButton != null)
            {
                inventoryButton.OnClick += OnInventoryClicked;
            }
        }

        private void OnDisable()
        {
            if (_subscribed)
            {
                if (_chavalState != null)
                {
                    _chavalState.OnMoodChanged -= UpdateMood;
                }
                if (_gameClock != null)
                {
                    _gameClock.OnTimeStateChanged -= UpdateClock;
                }
                if (_gameplayContext != null)
                {
                    _gameplayContext.OnContextChanged -= OnGameplayContextChanged;
                }
                if (blocController != null)
                {
                    blocController.OnOpenChanged -= OnBlocOpenChanged;
                }
                if (inventoryController != null)
                {
                    inventoryController.OnOpenChanged -= OnInventoryOpenChanged;
                }
                _subscribed = false;
            }

            // Button handlers are removed outside the _subscribed guard, and removing a handler
            // that was never added leaves a C# event unchanged.
            if (pauseButton != null)
            {
                pauseButton.OnClick -= OnPauseClicked;
            }
            if (notebookButton != null)
            {
                notebookButton.OnClick -= OnNotebookClicked;
            }
            if (inventoryButton != null)
            {
                inventoryButton.OnClick -= OnInventoryClicked;
            }
        }


        /// <summary>
        /// For HurryUp the displayed mood comes from BaseMood. For example, HurryUp with BaseMood
        /// Balance leaves balanceIcon active and blinking while highIcon and downIcon are inactive
        /// and still.
        /// </summary>
        private void UpdateMood(ChavalMood mood)
        {
            // Guard: si ChavalState no resulto inicializado, evitar NRE en el
            // HurryUp lookup y dejar los iconos sin cambios.
            if (_chavalState == null)
            {
                return;
            }

            // HurryUp es un overlay: el icono de la BaseMood sigue activo con parpadeo.
            if (mood == ChavalMood.HurryUp)
            {
                ChavalMood baseMood = _chavalState.BaseMood;
                SetActiveMood(baseMood, true);
                return;
            }

            SetActiveMood(mood, false);
        }

        private void SetActiveMood(ChavalMood mood, bool blinking)
        {
            // A mood other than High, Balance or Down leaves all three icons inactive and none
            // blinking.
            SetIconState(highIcon, mood == ChavalMood.High, blinking && mood == ChavalMood.High);
            SetIconState(balanceIcon, mood == ChavalMood.Balance, blinking && mood == ChavalMood.Balance);
            SetIconState(downIcon, mood == ChavalMood.Down, blinking && mood == ChavalMood.Down);
        }

        private static void SetIconState(HudMoodIcon icon, bool active, bool blinking)
        {
            if (icon == null)
            {
                return;
            }

            // State is set first and blinking second, so the blink flag is applied against the
            // icon's new active state.
            icon.SetState(active);
            icon.SetBlinking(blinking);
        }

        private void UpdateClock(TimeState state)
        {
            if (clockIcon != null)
            {
                clockIcon.SetTimeState(state);
            }
        }


        /// <summary>
        /// Toggles the pause menu through MenuFlow. It does nothing if AppRoot or MenuFlow is
        /// missing, and it shows the toast instead while the notebook context is active.
        /// </summary>
        private void OnPauseClicked()
        {
            if (!Bootstrap.AppRoot.Exists || Bootstrap.AppRoot.Instance.MenuFlow == null)
            {
                return;
            }

            // Si el cuaderno está abierto, avisar de que se cierre antes de abrir la pausa
            if (_gameplayContext != null && _gameplayContext.IsBloc)
            {
                ShowClosePanelToast();
                return;
            }

            if (Bootstrap.AppRoot.Instance.MenuFlow.IsOthersOpen)
            {
                Bootstrap.AppRoot.Instance.MenuFlow.CloseOthers();
            }
            else
            {
                Bootstrap.AppRoot.Instance.MenuFlow.OpenOthers();
            }
        }

        /// <summary>
        /// The notebook is refused while the others panel is open or the context is Pause.
        /// Otherwise its open state is toggled.
        /// </summary>
        private void OnNotebookClicked()
        {
            // Si hay otros panel abiertos o estamos en pausa, avisar de que se cierren.
            bool othersOpen = Bootstrap.AppRoot.Exists
                && Bootstrap.AppRoot.Instance.MenuFlow != null
                && Bootstrap.AppRoot.Instance.MenuFlow.IsOthersOpen;
            bool isPause = _gameplayContext != null && _gameplayContext.IsPause;

            if (othersOpen || isPause)
            {
                ShowClosePanelToast();
                return;
            }

            if (blocController != null)
            {
                blocController.Toggle();
            }
        }

        /// <summary>
        /// The inventory is refused only in Pause, so it can still be toggled while the notebook or
        /// the others panel is open.
        /// </summary>
        private void OnInventoryClicked()
        {
            if (_gameplayContext != null && _gameplayContext.IsPause)
            {
                ShowClosePanelToast();
                return;
            }

            if (inventoryController != null)
            {
                inventoryController.Toggle();
            }
        }

        private void ShowClosePanelToast()
        {
            if (toastView != null)
            {
                toastView.Show(closePanelBeforeOpeningMessage);
            }
        }

        /// <summary>
        /// The previous context is ignored, so calling this with any previous value gives the same
        /// result.
        /// </summary>
        private void OnGameplayContextChanged(GameplayContext previous, GameplayContext current)
        {
            // Pausa es un panel más: su botón se marca como inUse al abrirla.
            if (pauseButton != null)
            {
                pauseButton.SetInUse(current == GameplayContext.Pause);
            }
        }

        private void OnBlocOpenChanged(bool isOpen)
        {
            if (notebookButton != null)
            {
                notebookButton.SetInUse(isOpen);
            }
        }

        private void OnInventoryOpenChanged(bool isOpen)
        {
            if (inventoryButton != null)
            {
                inventoryButton.SetInUse(isOpen);
            }
        }
    }
}
