/*
 * UI pieces shared by several scenes. The Others panel (options, save/load, achievements,
 * credits) is the same in the main menu and in every room, so it is built here under whatever
 * canvas the scene gives it.
 */
using NORDERIA.Menu;
using NORDERIA.Save.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static class SharedUi
    {
        public const float OthersWidth = 1100f;
        public const float OthersHeight = 760f;

        private static readonly Color WindowColor = new Color(0.15f, 0.15f, 0.2f, 0.95f);
        private static readonly Color DimColor = new Color(0f, 0f, 0f, 0.6f);

        /// <summary>
        /// Construye el panel "Otros" bajo el canvas dado: una ventana centrada de 1100x760 (los clics
        /// fuera de ella llegan a lo que haya debajo, p. ej. el ClickCatcher de las salas).
        /// La raíz "OthersPanel" empieza inactiva, de modo que Show/Hide ejecutan su OnEnable/OnDisable.
        /// </summary>
        public static OthersPanelController OthersPanel(Transform canvas)
        {
            // La raíz se crea inactiva antes de añadir nada: ningún Awake corre hasta el primer Show,
            // con todos los campos ya asignados.
            var rootImage = SceneKit.Panel("OthersPanel", canvas, 0f, 0f, OthersWidth, OthersHeight, false);
            rootImage.color = WindowColor;
            var root = rootImage.transform;

            var title = SceneKit.Text("OthersTitle", root, 0f, 335f, 600f, 60f, "Otros");
            var activeFriend = SceneKit.Text("ActiveFriendText", root, 0f, 280f, 800f, 40f, "");

            var tabOptions = SceneKit.Button("TabOptions", root, -405f, 215f, 250f, 60f, "Opciones");
            var tabSaveLoad = SceneKit.Button("TabSaveLoad", root, -135f, 215f, 250f, 60f, "Guardar/Cargar");
            var tabAchievements = SceneKit.Button("TabAchievements", root, 135f, 215f, 250f, 60f, "Logros");
            var tabCredits = SceneKit.Button("TabCredits", root, 405f, 215f, 250f, 60f, "Créditos");

            // Contenidos: la pestaña Opciones es la visible al abrir (SelectTab(Options) en Show).
            var options = SceneKit.Ui("OptionsContent", root, 0f, -10f, 1040f, 400f);
            SceneKit.Text("OptionsPlaceholder", options, 0f, 0f, 900f, 60f, "Opciones: próximamente.");

            var saveLoad = SceneKit.Ui("SaveLoadContent", root, 0f, -10f, 1040f, 400f, false);
            var saveLoadPanel = BuildSaveLoad(saveLoad);

            var achievements = SceneKit.Ui("AchievementsContent", root, 0f, -10f, 1040f, 400f, false);
            SceneKit.Text("AchievementsPlaceholder", achievements, 0f, 0f, 900f, 60f, "Logros: todavía no hay logros.");

            var credits = SceneKit.Ui("CreditsContent", root, 0f, -10f, 1040f, 400f, false);
            SceneKit.Text("CreditsPlaceholder", credits, 0f, 0f, 900f, 60f, "Créditos: próximamente.");

            var menuStart = SceneKit.Button("MenuStart", root, -200f, -320f, 300f, 70f, "Menú inicio");
            var volver = SceneKit.Button("Volver", root, 200f, -320f, 300f, 70f, "Volver");

            var controller = root.gameObject.AddComponent<OthersPanelController>();
            SceneKit.Set(controller, "panelRoot", root.gameObject);
            SceneKit.Set(controller, "activeFriendText", activeFriend);
            SceneKit.Set(controller, "titleText", title);
            SceneKit.Set(controller, "tabOptions", tabOptions);
            SceneKit.Set(controller, "tabOptionsLabel", Label(tabOptions));
            SceneKit.Set(controller, "tabSaveLoad", tabSaveLoad);
            SceneKit.Set(controller, "tabSaveLoadLabel", Label(tabSaveLoad));
            SceneKit.Set(controller, "tabAchievements", tabAchievements);
            SceneKit.Set(controller, "tabAchievementsLabel", Label(tabAchievements));
            SceneKit.Set(controller, "tabCredits", tabCredits);
            SceneKit.Set(controller, "tabCreditsLabel", Label(tabCredits));
            SceneKit.Set(controller, "contentOptions", options.gameObject);
            SceneKit.Set(controller, "contentSaveLoad", saveLoad.gameObject);
            SceneKit.Set(controller, "contentAchievements", achievements.gameObject);
            SceneKit.Set(controller, "contentCredits", credits.gameObject);
            SceneKit.Set(controller, "pauseGameOnOpen", true);
            SceneKit.Set(controller, "buttonMenuStart", menuStart);
            SceneKit.Set(controller, "menuStartLabel", Label(menuStart));
            SceneKit.Set(controller, "buttonVolver", volver);
            SceneKit.Set(controller, "volverLabel", Label(volver));
            SceneKit.Set(controller, "saveLoadPanel", saveLoadPanel);
            return controller;
        }

        /// <summary>Pestaña Guardar/Cargar: tres slots, tres botones de borrar, feedback y su popup.</summary>
        private static SaveLoadPanelController BuildSaveLoad(RectTransform content)
        {
            var slotButtons = new Button[3];
            var slotLabels = new TMP_Text[3];
            var deleteButtons = new Button[3];
            for (int i = 0; i < 3; i++)
            {
                int slot = i + 1;
                float y = 120f - i * 110f;
                slotButtons[i] = SceneKit.Button("Slot" + slot, content, -150f, y, 600f, 90f, $"Slot {slot}");
                slotLabels[i] = Label(slotButtons[i]);
                deleteButtons[i] = SceneKit.Button("DeleteSlot" + slot, content, 300f, y, 180f, 90f, "Borrar");
            }

            var feedback = SceneKit.Text("SaveLoadFeedback", content, 0f, -180f, 900f, 40f, "");

            // El popup tapa toda la ventana del panel (el contenido está 10 px por debajo de su centro)
            // y va el último, encima de los slots.
            var popupImage = SceneKit.Panel("SlotConfirmPopup", content, 0f, 10f, OthersWidth, OthersHeight, false);
            popupImage.color = DimColor;
            var popup = popupImage.transform;
            var confirmation = Confirmation(popup.gameObject, popup, "SlotConfirm", "¿Borrar los datos de este slot?");

            var controller = content.gameObject.AddComponent<SaveLoadPanelController>();
            SceneKit.Set(controller, "slotButtons", slotButtons);
            SceneKit.Set(controller, "slotLabels", slotLabels);
            SceneKit.Set(controller, "deleteButtons", deleteButtons);
            SceneKit.Set(controller, "deleteConfirmationPopup", confirmation);
            SceneKit.Set(controller, "feedbackText", feedback);
            return controller;
        }

        /// <summary>
        /// Pregunta, botones "&lt;name&gt;Yes"/"&lt;name&gt;No" dentro de window y el ConfirmationPopupController
        /// en root (la raíz inactiva del popup).
        /// </summary>
        public static ConfirmationPopupController Confirmation(GameObject root, Transform window, string name, string question)
        {
            SceneKit.Text(name + "Text", window, 0f, 80f, 640f, 60f, question);
            var yes = SceneKit.Button(name + "Yes", window, -150f, -80f, 240f, 70f, "Sí, borrar");
            var no = SceneKit.Button(name + "No", window, 150f, -80f, 240f, 70f, "Cancelar");

            var controller = root.AddComponent<ConfirmationPopupController>();
            SceneKit.Set(controller, "panelRoot", root);
            SceneKit.Set(controller, "confirmButton", yes);
            SceneKit.Set(controller, "cancelButton", no);
            return controller;
        }

        /// <summary>El texto "&lt;botón&gt;Label" que SceneKit.Button crea como hijo.</summary>
        public static TMP_Text Label(Button button)
        {
            var child = button.transform.Find(button.gameObject.name + "Label");
            return child != null ? child.GetComponent<TMP_Text>() : null;
        }
    }
}
