/*
 * The "MainMenu" scene built in code: camera, EventSystem, the menu buttons, the version label,
 * the friends popup with its four columns and its delete confirmation, the active-friend list and
 * the Others panel. Canvas sorting orders keep the popups above the menu buttons:
 * MenuCanvas 0 < FriendsCanvas 10 < OthersCanvas 20.
 */
using NORDERIA.Config;
using NORDERIA.Friends.UI;
using NORDERIA.Menu;
using NORDERIA.Messages;
using NORDERIA.Temp;
using NORDERIA.UI;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Component fields are wired through SceneKit.Set by their names as strings, so the compiler
    /// does not check those names against the components.
    /// </summary>
    public static class MainMenuScene
    {
        public const int MenuSortingOrder = 0;
        public const int FriendsSortingOrder = 10;
        public const int OthersSortingOrder = 20;

        /// <summary>
        /// Translucent black placed behind both popups so the layer underneath reads as covered.
        /// </summary>
        private static readonly Color DimColor = new Color(0f, 0f, 0f, 0.6f);
        private static readonly Color WindowColor = new Color(0.95f, 0.93f, 0.88f, 1f);
        private static readonly Color ColumnColor = new Color(0.85f, 0.9f, 0.95f, 1f);

        public static void Build()
        {
            BuildCamera();
            // Without an EventSystem, the UI buttons on these canvases would receive no pointer
            // events.
            SceneKit.Go("EventSystem").AddComponent<EventSystem>();

            // Each canvas gets the sorting order from the constants above, so the friends popup
            // draws and catches clicks above the menu, and the Others panel above both.
            var menuCanvas = SceneKit.Canvas("MenuCanvas", MenuSortingOrder).transform;
            var friendsCanvas = SceneKit.Canvas("FriendsCanvas", FriendsSortingOrder).transform;
            var othersCanvas = SceneKit.Canvas("OthersCanvas", OthersSortingOrder).transform;

            // El popup se construye antes que los botones para que "Amigos" pueda apuntar a él.
            var friendsPopup = BuildFriendsPopup(friendsCanvas);
            BuildMenu(menuCanvas, friendsPopup);
            // The active-friend list is on the menu canvas, so the friends popup covers it too.
            BuildFriendsList(menuCanvas);
            SharedUi.OthersPanel(othersCanvas);
        }

        private static void BuildCamera()
        {
            var go = SceneKit.Go("Main Camera", null, 0f, 0f);
            // At z -10 the camera looks at the z = 0 plane; size 5 shows 10 world units of height.
            go.transform.position = new Vector3(0f, 0f, -10f);
            // The tag makes this Camera.main, which GameHost's wclick needs.
            go.tag = "MainCamera";
            var camera = go.AddComponent<Camera>();
            camera.orthographic = true;
            camera.orthographicSize = 5f;
        }

        private static void BuildMenu(Transform canvas, FriendsPopupController friendsPopup)
        {
            SceneKit.Text("GameTitle", canvas, 0f, 360f, 800f, 100f, "Aventura");

            var iniciar = MenuButton("Iniciar", canvas, 0f, 200f, "Iniciar");
            // The scene the button loads is taken from GameConfig, not fixed here.
            var changer = iniciar.gameObject.AddComponent<TempSceneChanger>();
            var config = Resources.Load<GameConfig>("Config/GameConfig");
            if (config == null)
            {
                Debug.LogWarning("[MainMenuScene] GameConfig no encontrado: \"Iniciar\" no cargará ninguna escena.");
            }

            // When the config is missing, the target is an empty string, matching the warning
            // above.
            SceneKit.Set(changer, "targetScene", config != null ? config.firstPlayableScene : "");

            // Como en la escena original: la llamada a Show está puesta en el inspector.
            var amigos = MenuButton("Amigos", canvas, 0f, 100f, "Amigos");
            // This is a persistent listener that names the method Show by string on the popup
            // controller, like a call set in the inspector.
            amigos.onClick.AddPersistentListener(friendsPopup, "Show");

            var opciones = MenuButton("Opciones", canvas, 0f, 0f, "Opciones");
            opciones.gameObject.AddComponent<OptionsHudButton>();

            var portfolio = MenuButton("WebPortfolio", canvas, -190f, -120f, "Portafolio web", 340f);
            // global:: and the full NORDERIA.UI name select two different OpenWebLink components,
            // one for each web button.
            portfolio.gameObject.AddComponent<global::OpenWebLink>();

            var studio = MenuButton("WebStudio", canvas, 190f, -120f, "Web del estudio", 340f);
            studio.gameObject.AddComponent<NORDERIA.UI.OpenWebLink>();

            var version = SceneKit.Text("VersionText", canvas, 720f, -500f, 420f, 50f, "");
            // The label is created empty; its text is left to the component added on it.
            version.gameObject.AddComponent<VersionSceneDisplay>();
        }

        private static Button MenuButton(string name, Transform canvas, float x, float y, string label, float width = 360f)
        {
            // Every menu button is 80 high (360 wide by default) and gets the out-of-game hover
            // notifier.
            var button = SceneKit.Button(name, canvas, x, y, width, 80f, label);
            button.gameObject.AddComponent<OutGameHoverNotifier>();
            return button;
        }

        // -------------------- Popup de amigos --------------------

        private static FriendsPopupController BuildFriendsPopup(Transform canvas)
        {
            // Raíz a pantalla completa con fondo oscuro: mientras está abierta tapa el menú.
            var root = SceneKit.Stretch("FriendsPopup", canvas, false);
            root.gameObject.AddComponent<Image>().color = DimColor;

            var window = SceneKit.Panel("FriendsWindow", root, 0f, 0f, 1500f, 800f);
            window.color = WindowColor;
            SceneKit.Text("FriendsTitle", window.transform, 0f, 345f, 600f, 60f, "Amigos");

            var columns = new FriendColumnController[4];
            for (int i = 0; i < columns.Length; i++)
            {
                // The column centres are -555, -185, 185 and 555: 340-wide columns with 30-unit
                // gaps inside the 1500-wide window.
                columns[i] = BuildColumn(window.transform, i + 1, -555f + i * 370f);
            }

            var feedback = SceneKit.Text("FriendsFeedback", window.transform, 0f, -285f, 1300f, 50f, "");
            var aplicar = SceneKit.Button("Aplicar", window.transform, 0f, -350f, 300f, 70f, "Aplicar");

            // Built after the window, so it is the root's later child and draws above it.
            var confirmation = BuildFriendConfirmation(root);

            // The controller sits on the popup root and receives that same root as panelRoot.
            var controller = root.gameObject.AddComponent<FriendsPopupController>();
            SceneKit.Set(controller, "panelRoot", root.gameObject);
            SceneKit.Set(controller, "feedbackMessage", feedback);
            SceneKit.Set(controller, "buttonAplicar", aplicar);
            SceneKit.Set(controller, "columns", columns);
            SceneKit.Set(controller, "deleteConfirmationPopup", confirmation);
            var messages = Resources.Load<MessagesData>("Config/MessagesData");
            if (messages == null)
            {
                Debug.LogWarning("[MainMenuScene] MessagesData no encontrado: el popup de amigos no tendrá textos de feedback.");
            }

            // A missing MessagesData leaves this field null instead of stopping the build.
            SceneKit.Set(controller, "messages", messages);
            return controller;
        }

        private static FriendColumnController BuildColumn(Transform window, int n, float x)
        {
            // Names like "Column2EmptyInput" or "Column3Edit" are what GameHost's press, type and
            // enter use to reach these controls.
            string prefix = "Column" + n;
            var columnImage = SceneKit.Panel(prefix, window, x, 20f, 340f, 520f);
            columnImage.color = ColumnColor;
            var column = columnImage.transform;

            // Estado Empty (el visible al empezar; Refresh decide al abrir el popup).
            var empty = SceneKit.Ui(prefix + "Empty", column, 0f, 0f, 340f, 520f);
            var emptyInput = SceneKit.Input(prefix + "EmptyInput", empty, 0f, 60f, 300f, 70f);
            var emptyOk = SceneKit.Button(prefix + "EmptyOk", empty, 0f, -60f, 200f, 70f, "👍");

            // Estado View: el nombre (clic = editar) y el botón de editar.
            var view = SceneKit.Ui(prefix + "View", column, 0f, 0f, 340f, 520f, false);
            var nameButton = SceneKit.Button(prefix + "Name", view, 0f, 60f, 300f, 70f, "");
            var editButton = SceneKit.Button(prefix + "Edit", view, 0f, -60f, 200f, 70f, "Editar");

            // Estado Edit: el nombre editable, confirmar y borrar.
            var edit = SceneKit.Ui(prefix + "EditRoot", column, 0f, 0f, 340f, 520f, false);
            var editInput = SceneKit.Input(prefix + "EditInput", edit, 0f, 100f, 300f, 70f);
            var editOk = SceneKit.Button(prefix + "EditOk", edit, 0f, 0f, 200f, 70f, "👍");
            var delete = SceneKit.Button(prefix + "Delete", edit, 0f, -100f, 200f, 70f, "💔");

            // Exactly one of the three state roots is meant to be shown at a time, and each is
            // wired by reference here.
            var controller = column.gameObject.AddComponent<FriendColumnController>();
            SceneKit.Set(controller, "stateEmptyRoot", empty.gameObject);
            SceneKit.Set(controller, "stateViewRoot", view.gameObject);
            SceneKit.Set(controller, "stateEditRoot", edit.gameObject);
            SceneKit.Set(controller, "emptyInput", emptyInput);
            SceneKit.Set(controller, "emptyThumbsUp", emptyOk);
            // The name shown in view mode is the label inside the name button, so clicking the
            // name and reading it use the same object.
            SceneKit.Set(controller, "viewNameText", SharedUi.Label(nameButton));
            SceneKit.Set(controller, "viewNameButton", nameButton);
            SceneKit.Set(controller, "viewEditButton", editButton);
            SceneKit.Set(controller, "editInput", editInput);
            SceneKit.Set(controller, "editThumbsUp", editOk);
            SceneKit.Set(controller, "editBrokenHeart", delete);
            return controller;
        }

        private static ConfirmationPopupController BuildFriendConfirmation(Transform popupRoot)
        {
            // Último hijo del popup y a pantalla completa: queda encima de las columnas y las bloquea.
            var root = SceneKit.Stretch("FriendConfirmPopup", popupRoot, false);
            // This is a second dim layer, inside the first, so the confirmation also darkens the
            // friends window.
            root.gameObject.AddComponent<Image>().color = DimColor;
            var window = SceneKit.Panel("FriendConfirmWindow", root, 0f, 0f, 700f, 350f);
            window.color = WindowColor;
            return SharedUi.Confirmation(root.gameObject, window.transform, "FriendConfirm", "¿Seguro que quieres borrar este amigo?");
        }

        // -------------------- Lista de amigos --------------------

        private static void BuildFriendsList(Transform canvas)
        {
            // The list sits on the right of the menu, centred at canvas x 660.
            var list = SceneKit.Ui("FriendsList", canvas, 660f, 100f, 360f, 420f);
            SceneKit.Text("FriendsListTitle", list, 0f, 180f, 340f, 50f, "Amigo activo");

            var items = new FriendListItem[4];
            for (int i = 0; i < items.Length; i++)
            {
                string name = "FriendItem" + (i + 1);
                // The slots are stacked at y 100, 10, -80 and -170, 90 apart.
                var button = SceneKit.Button(name, list, 0f, 100f - i * 90f, 320f, 70f, "");
                var item = button.gameObject.AddComponent<FriendListItem>();
                SceneKit.Set(item, "button", button);
                SceneKit.Set(item, "label", SharedUi.Label(button));
                // The background is the button's own Image, so recolouring a slot recolours the
                // button.
                SceneKit.Set(item, "background", button.GetComponent<Image>());
                items[i] = item;
            }

            var controller = list.gameObject.AddComponent<FriendsListController>();
            // The slots array is in order FriendItem1 to FriendItem4.
            SceneKit.Set(controller, "slots", items);
        }
    }
}
