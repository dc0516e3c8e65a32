/*
 * Holds the single persistent root of the game's services. The first instance to wake claims
 * Instance, survives scene loads and attaches every service as a component on its own GameObject;
 * later copies destroy themselves. Creation and initialization are split: all components are added
 * first, then config assets are loaded from Resources and services are wired together in a fixed
 * order, so each Initialize call receives dependencies that already exist. Other scripts reach
 * services through Instance and check Exists first.
 */
using UnityEngine;
using NORDERIA.Characters;
using NORDERIA.Config;
using NORDERIA.Friends;
using NORDERIA.Gameplay;
using NORDERIA.GameState;
using NORDERIA.Menu;
using NORDERIA.Messages;
using NORDERIA.Save;
using NORDERIA.UI.Cursor;

namespace NORDERIA.Bootstrap
{
    // WhatsTheProblem — AppRoot
    // Persiste entre escenas. Crea e inicializa los servicios persistentes:
    // GameState, reloj, estado de Chaval, cursor, contexto de gameplay,
    // flujo de menú, save/load y amigos.
    public sealed class AppRoot : MonoBehaviour
    {
        public static AppRoot Instance { get; private set; }

        // Indicates whether the AppRoot singleton has been created.
        // Used by cross-scene spawn logic that must degrade gracefully
        // when AppRoot is not present (e.g., when a room scene is opened
        // directly in the editor while iterating).
        public static bool Exists => Instance != null;

        public GameStateService GameState { get; private set; }

        public GameClock GameClock { get; private set; }

        public ChavalState ChavalState { get; private set; }

        public CursorManager CursorManager { get; private set; }

        public GameplayContextController GameplayContext { get; private set; }

        public MenuFlowController MenuFlow { get; private set; }

        public SaveService Save { get; private set; }

        public FriendsService Friends { get; private set; }

        public MessagesData Messages { get; private set; }

        public GameConfig Config { get; private set; }

        public CursorConfig CursorConfig { get; private set; }

        public SceneTransitionContext SceneTransition { get; private set; }

        private void Awake()
        {
            // A duplicate removes its whole GameObject and skips service creation, leaving the
            // existing services untouched.
            if (Instance != null && Instance != this)
            {
                Destroy(gameObject);
                return;
            }

            Instance = this;
            DontDestroyOnLoad(gameObject);

            // A plain object rather than a component; it lives as long as this root and carries
            // spawn ids between scenes.
            SceneTransition = new SceneTransitionContext();

            CreateServices();
            InitializeServices();
        }

        private void CreateServices()
        {
            GameState = gameObject.AddComponent<GameStateService>();
            GameClock = gameObject.AddComponent<GameClock>();
            ChavalState = gameObject.AddComponent<ChavalState>();
            CursorManager = gameObject.AddComponent<CursorManager>();
            GameplayContext = gameObject.AddComponent<GameplayContextController>();
            MenuFlow = gameObject.AddComponent<MenuFlowController>();
            Save = gameObject.AddComponent<SaveService>();
            Friends = gameObject.AddComponent<FriendsService>();
            // Added without keeping a reference; nothing in this class reaches it afterwards.
            gameObject.AddComponent<SaveHotkeysHandler>();
        }

        private void InitializeServices()
        {
            // A missing asset only logs a warning and leaves the property null, and that null is
            // what the services below receive.
            Messages = Resources.Load<MessagesData>("Config/MessagesData");

            if (Messages == null)
            {
                Debug.LogWarning("[AppRoot] MessagesData no encontrado en Resources/Config/.");
            }

            Config = Resources.Load<GameConfig>("Config/GameConfig");

            if (Config == null)
            {
                Debug.LogWarning("[AppRoot] GameConfig no encontrado en Resources/Config/.");
            }

            CursorConfig = Resources.Load<CursorConfig>("Config/CursorConfig");

            if (CursorConfig == null)
            {
                Debug.LogWarning("[AppRoot] CursorConfig no encontrado en Resources/Config/.");
            }

            // Save files are kept under the platform's persistent data folder.
            var repo = new JsonFileSaveRepository(Application.persistentDataPath);
            Save.Initialize(repo);

            // Runs after Save.Initialize because Friends receives the save service it depends on.
            Friends.Initialize(Save, Messages);

            // Both receive the GameStateService component added in CreateServices.
            ChavalState.Initialize(GameState);
            CursorManager.Initialize(GameState, CursorConfig);
        }

        private void OnDestroy()
        {
            // Only the registered instance clears Instance, so a destroyed duplicate does not wipe
            // the real one.
            if (Instance == this)
            {
                Instance = null;
            }
        }
    }
}
