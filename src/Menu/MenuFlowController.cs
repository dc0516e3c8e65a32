using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using NORDERIA.Bootstrap;
using NORDERIA.Friends.UI;
using NORDERIA.UI.Cursor;

namespace NORDERIA.Menu
{
    /// <summary>
    /// Flujo de menús. Vive en el AppRoot persistente: fija el contexto (OutGame/InGame)
    /// según la escena cargada, sincroniza el contexto del cursor y abre/cierra el panel
    /// "Otros" y el popup de amigos de la escena actual.
    /// </summary>
    public sealed class MenuFlowController : MonoBehaviour
    {
        private const string MainMenuSceneName = "MainMenu";
        private const string BootstrapSceneName = "Bootstrap";

        public MenuContext CurrentContext { get; private set; } = MenuContext.OutGame;

        public bool IsOthersOpen
        {
            get
            {
                OthersPanelController others = FindOthersPanel();
                return others != null && others.isActiveAndEnabled;
            }
        }

        private void OnEnable()
        {
            SceneManager.sceneLoaded += OnSceneLoaded;
        }

        private void OnDisable()
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
        }

        private void Start()
        {
            // Aplica la escena activa por si su sceneLoaded ya pasó antes de suscribirse.
            ApplySceneContext(SceneManager.GetActiveScene().name);
        }

        private void Update()
        {
            Keyboard keyboard = Keyboard.current;
            if (keyboard == null || !keyboard.escapeKey.wasPressedThisFrame)
            {
                return;
            }

            if (!IsOthersOpen)
            {
                return;
            }

            // El panel decide primero (p. ej. cerrar un popup interno); si no lo consume, se cierra.
            if (!FindOthersPanel().TryHandleEscape())
            {
                CloseOthers();
            }
        }

        public void OpenOthers()
        {
            OthersPanelController others = FindOthersPanel();
            if (others == null)
            {
                Debug.LogWarning("[MenuFlowController] No hay OthersPanelController en la escena.");
                return;
            }

            others.Show(CurrentContext);
        }

        public void CloseOthers()
        {
            // El OnDisable del panel quita la pausa.
            OthersPanelController others = FindOthersPanel();
            if (others != null)
            {
                others.Hide();
            }
        }

        public void CloseFriendsPopup()
        {
            FriendsPopupController popup = FindFirstObjectByType<FriendsPopupController>(FindObjectsInactive.Include);
            if (popup != null)
            {
                popup.Hide();
            }
        }

        public void RequestReturnToMainMenu()
        {
            CloseOthers();
            SceneManager.LoadScene(MainMenuSceneName, LoadSceneMode.Single);
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            ApplySceneContext(scene.name);
        }

        private void ApplySceneContext(string sceneName)
        {
            // MainMenu y Bootstrap son menús reales; cualquier otra escena es una sala.
            bool isOutGame = sceneName == MainMenuSceneName || sceneName == BootstrapSceneName;
            MenuContext context = isOutGame ? MenuContext.OutGame : MenuContext.InGame;

            // Sin esto la rueda del ratón nunca cambia de cursor in-game.
            AppRoot.Instance.CursorManager.SetContext(isOutGame ? CursorContext.OutGame : CursorContext.InGame);

            if (CurrentContext == context)
            {
                return;
            }

            CurrentContext = context;
            Debug.Log($"[MenuFlowController] Escena '{sceneName}' → contexto {context}");
        }

        private static OthersPanelController FindOthersPanel()
        {
            // El controller vive en la raíz del panel, así que hay que incluir inactivos.
            return FindFirstObjectByType<OthersPanelController>(FindObjectsInactive.Include);
        }
    }
}
