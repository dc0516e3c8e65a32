/*
 * The host's "state" command: one labelled line for each thing that exists right now (scene,
 * contexts, cursor, mood and clock, friends and slots, the character, the camera, open panels,
 * texts on screen, the world input gate). Lines for things absent from the scene are skipped.
 * And the "screen" command: what the screen would show, one line for each object that draws.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using NORDERIA.Bootstrap;
using NORDERIA.Characters;
using NORDERIA.Friends.UI;
using NORDERIA.Input;
using NORDERIA.Menu;
using NORDERIA.Save.UI;
using NORDERIA.UI.Bloc;
using NORDERIA.UI.Inventory;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    public static class StateReport
    {
        /// <summary>
        /// This array runs parallel to OthersTabNames. Index i names the OthersPanelController
        /// field that holds a tab's content object, and OthersTabNames[i] is the label printed for
        /// that tab, so both arrays must keep the same length and order.
        /// </summary>
        private static readonly string[] OthersTabFields = { "contentOptions", "contentSaveLoad", "contentAchievements", "contentCredits" };
        private static readonly string[] OthersTabNames = { "Options", "SaveLoad", "Achievements", "Credits" };

        /// <summary>
        /// Sections are written in a fixed order: scene first, input gate last. Each helper prints
        /// nothing for what it cannot find, so the report lists only what exists now.
        /// </summary>
        public static void Print(TextWriter output)
        {
            Line(output, "scene", SceneManager.GetActiveScene().name);
            PrintServices(output);
            PrintCharacter(output);
            PrintCamera(output);
            PrintPanels(output);
            PrintTexts(output);

            // Only the first gate found is reported; with none in the scene the line is left out.
            var gate = Object.FindFirstObjectByType<WorldInputGate>();
            if (gate != null)
            {
                Line(output, "world input gate", gate.CanProcessWorldInput ? "open" : "blocked");
            }
        }

        /// <summary>
        /// Lo que se vería en pantalla: en el orden de la jerarquía, una línea por cada objeto activo
        /// de las escenas cargadas que dibuja algo (su texto, su sprite o, sin sprite, su color) o que
        /// es un Selectable no interactuable.
        /// </summary>
        public static void PrintScreen(TextWriter output)
        {
            // Only active objects are returned, and in no set order. The loop keeps the parentless
            // ones and lets PrintDrawn walk each tree once from its root, so root order is not
            // fixed while children follow their sibling order.
            foreach (var t in Object.FindObjectsByType<Transform>(FindObjectsInactive.Exclude, FindObjectsSortMode.None))
            {
                if (t.parent == null)
                {
                    PrintDrawn(output, t);
                }
            }
        }

        private static void PrintDrawn(TextWriter output, Transform t)
        {
            // An inactive object hides its whole subtree, so returning here also skips every
            // descendant.
            if (!t.gameObject.activeInHierarchy)
            {
                return;
            }

            // Every drawn aspect of one object goes on a single line. For example, an object named
            // Play with the text Go, an enabled Image with no sprite and a white colour, and a
            // Selectable that is not interactable prints 'Play: "Go", color (1.00, 1.00, 1.00,
            // 1.00), not interactable'.
            var parts = new List<string>();
            var text = t.GetComponent<TMP_Text>();
            if (text != null && text.enabled && !string.IsNullOrEmpty(text.text))
            {
                // Newlines are escaped so that a multi-line text still fits on one output line.
                parts.Add("\"" + text.text.Replace("\n", "\\n") + "\"");
            }

            var image = t.GetComponent<Image>();
            if (image != null && image.enabled)
            {
                // An enabled Image without a sprite still draws its colour, so the colour is
                // printed in place of a sprite name.
                parts.Add(image.sprite != null ? "sprite " + image.sprite.name : "color " + C(image.color));
            }

            var renderer = t.GetComponent<SpriteRenderer>();
            if (renderer != null && renderer.enabled)
            {
                // A SpriteRenderer has no colour fallback here; a missing sprite is shown as
                // (none).
                parts.Add("sprite " + (renderer.sprite != null ? renderer.sprite.name : "(none)"));
            }

            var selectable = t.GetComponent<Selectable>();
            // Interactable selectables add nothing; only the not-interactable state is reported.
            if (selectable != null && !selectable.interactable)
            {
                parts.Add("not interactable");
            }

            // An object that adds no part gets no line, but its children are still visited below.
            if (parts.Count > 0)
            {
                Line(output, t.name, string.Join(", ", parts));
            }

            for (int i = 0; i < t.childCount; i++)
            {
                PrintDrawn(output, t.GetChild(i));
            }
        }

        private static void PrintServices(TextWriter output)
        {
            // Without AppRoot, only the two values that do not depend on it are printed, under the
            // same labels the full path uses.
            var app = AppRoot.Instance;
            if (app == null)
            {
                Line(output, "timeScale", F(Time.timeScale));
                Line(output, "cursor texture", TextureName());
                return;
            }

            if (app.MenuFlow != null)
            {
                Line(output, "menu context", app.MenuFlow.CurrentContext.ToString());
            }

            if (app.GameplayContext != null)
            {
                Line(output, "gameplay context", app.GameplayContext.Current.ToString());
            }

            Line(output, "timeScale", F(Time.timeScale));

            var cursor = app.CursorManager;
            if (cursor != null)
            {
                Line(output, "cursor context", cursor.CurrentContext.ToString());
                Line(output, "cursor selected", cursor.SelectedCursor.ToString());
                Line(output, "cursor visual", cursor.CurrentVisualCursor.ToString());
                Line(output, "cursor hover", cursor.CurrentHoverState.ToString());
            }

            Line(output, "cursor texture", TextureName());

            if (app.ChavalState != null)
            {
                Line(output, "mood", app.ChavalState.CurrentMood.ToString());
                Line(output, "base mood", app.ChavalState.BaseMood.ToString());
            }

            if (app.GameClock != null)
            {
                Line(output, "clock time", F(app.GameClock.TimeRemaining));
                Line(output, "clock state", app.GameClock.CurrentTimeState.ToString());
                Line(output, "clock running", YesNo(app.GameClock.IsRunning));
            }

            var friends = app.Friends;
            if (friends != null)
            {
                var list = new StringBuilder();
                // Null entries are skipped without leaving a gap. The separator is added only once
                // something has been written, so two friends with the second one active give 'f1
                // "Red", f2 "Blue" *'.
                foreach (var friend in friends.Friends)
                {
                    if (friend == null)
                    {
                        continue;
                    }

                    if (list.Length > 0)
                    {
                        list.Append(", ");
                    }

                    list.Append(friend.friendId).Append(" \"").Append(friend.displayName).Append('"');
                    if (friend.friendId == friends.ActiveFriendId)
                    {
                        list.Append(" *");
                    }
                }

                Line(output, "friends", list.Length > 0 ? list.ToString() : "(none)");
                Line(output, "active slot", friends.ActiveSaveSlot.ToString(CultureInfo.InvariantCulture));

                var slots = new List<string>();
                // Slots are probed from 1 to 3 inclusive. For example, data in slots 1 and 3
                // prints 'slots with data: 1, 3', and no data prints (none).
                for (int slot = 1; slot <= 3; slot++)
                {
                    if (friends.HasSlotData(slot))
                    {
                        slots.Add(slot.ToString(CultureInfo.InvariantCulture));
                    }
                }

                Line(output, "slots with data", slots.Count > 0 ? string.Join(", ", slots) : "(none)");
            }
        }

        private static void PrintCharacter(TextWriter output)
        {
            // GameObject.Find returns only an active object with this exact name, so a hidden or
            // renamed character skips every character line.
            var chaval = GameObject.Find("Chaval");
            if (chaval == null)
            {
                return;
            }

            var t = chaval.transform;
            // V prints only x and y, for example (2.50, -1.00); z is left out.
            Line(output, "character position", V(t.position));
            Line(output, "character scale", V(t.localScale));

            // The first SpriteRenderer on the character or its children drives both the facing
            // line and the sprite line.
            var renderer = chaval.GetComponentInChildren<SpriteRenderer>();
            if (renderer != null)
            {
                Line(output, "character facing", FacesRight(chaval, renderer) ? "right" : "left");
                Line(output, "character sprite", renderer.sprite != null ? renderer.sprite.name : "(none)");
            }

            var mover = chaval.GetComponent<CharacterMover2D>();
            if (mover != null)
            {
                Line(output, "character moving", YesNo(mover.IsMoving));
            }
        }

        /// <summary>
        /// Mira a la derecha si flipX está apagado y el arte mira a la derecha (lo habitual), o al
        /// revés si el CharacterSpriteAnimator dice que el arte mira a la izquierda.
        /// </summary>
        private static bool FacesRight(GameObject chaval, SpriteRenderer renderer)
        {
            // Assumes right-facing art when there is no animator or the field cannot be found. The
            // field is looked up by name, so renaming it on CharacterSpriteAnimator silently falls
            // back to this default.
            bool artFacesRight = true;
            var animator = chaval.GetComponent<CharacterSpriteAnimator>();
            if (animator != null)
            {
                var field = typeof(CharacterSpriteAnimator).GetField("spriteFacesRightByDefault", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (field != null)
                {
                    artFacesRight = (bool)field.GetValue(animator);
                }
            }

            // flipX inverts whichever way the art faces. Right-facing art with flipX off gives
            // right, and so does left-facing art with flipX on.
            return artFacesRight ? !renderer.flipX : renderer.flipX;
        }

        private static void PrintCamera(TextWriter output)
        {
            var camera = Camera.main;
            if (camera != null)
            {
                Line(output, "camera x", F(camera.transform.position.x));
            }
        }

        private static void PrintPanels(TextWriter output)
        {
            // Inactive objects are included so that a closed panel still reports closed instead of
            // vanishing from the report.
            var friendsPopup = Object.FindFirstObjectByType<FriendsPopupController>(FindObjectsInactive.Include);
            if (friendsPopup != null)
            {
                Line(output, "friends popup", OpenClosed(friendsPopup.IsOpen));
            }

            ConfirmationPopupController friendConfirm = null;
            ConfirmationPopupController slotConfirm = null;
            // Each popup is classified by the controller found above it, and the first match of
            // each kind is kept. Because of the else, a popup under both kinds counts only as the
            // friend confirmation.
            foreach (var popup in Object.FindObjectsByType<ConfirmationPopupController>(FindObjectsInactive.Include, FindObjectsSortMode.None))
            {
                if (friendConfirm == null && popup.gameObject.GetComponentInParent<FriendsPopupController>(true) != null)
                {
                    friendConfirm = popup;
                }
                else if (slotConfirm == null && popup.gameObject.GetComponentInParent<SaveLoadPanelController>(true) != null)
                {
                    slotConfirm = popup;
                }
            }

            if (friendConfirm != null)
            {
                // IsOpen checks only panelRoot's activeSelf, so the popup's own object must also
                // be active in the hierarchy to count as open.
                Line(output, "friend confirmation", OpenClosed(friendConfirm.IsOpen && friendConfirm.gameObject.activeInHierarchy));
            }

            var others = Object.FindFirstObjectByType<OthersPanelController>(FindObjectsInactive.Include);
            if (others != null)
            {
                // The panel counts as open when its component is active and enabled. The tab is
                // looked up only then, and a null tab leaves plain 'open'.
                bool open = others.isActiveAndEnabled;
                string tab = open ? VisibleTab(others) : null;
                Line(output, "others panel", open ? (tab != null ? "open, tab " + tab : "open") : "closed");
            }

            if (slotConfirm != null)
            {
                Line(output, "slot confirmation", OpenClosed(slotConfirm.IsOpen && slotConfirm.gameObject.activeInHierarchy));
            }

            var inventory = Object.FindFirstObjectByType<InventoryController>(FindObjectsInactive.Include);
            if (inventory != null)
            {
                Line(output, "inventory", OpenClosed(inventory.IsOpen));
            }

            var bloc = Object.FindFirstObjectByType<BlocController>(FindObjectsInactive.Include);
            if (bloc != null)
            {
                Line(output, "notebook", OpenClosed(bloc.IsOpen));
            }
        }

        private static string VisibleTab(OthersPanelController others)
        {
            // Returns the first tab, in array order, whose content object is active in the
            // hierarchy. A missing field or a value that is not a GameObject is skipped, and null
            // means no tab content is showing.
            for (int i = 0; i < OthersTabFields.Length; i++)
            {
                var field = typeof(OthersPanelController).GetField(OthersTabFields[i], BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                var content = field != null ? field.GetValue(others) as GameObject : null;
                if (content != null && content.activeInHierarchy)
                {
                    return OthersTabNames[i];
                }
            }

            return null;
        }

        private static void PrintTexts(TextWriter output)
        {
            ShownText(output, "hover label", "HoverLabelText");
            ShownText(output, "bubble", "BubbleText");
            ShownText(output, "toast", "ToastText");
            ShownText(output, "hud toast", "HudToastText");
            ShownText(output, "friends feedback", "FriendsFeedback");
            ShownText(output, "save/load feedback", "SaveLoadFeedback");
        }

        /// <summary>El texto del objeto activo con ese nombre, si está a la vista y no está vacío.</summary>
        private static void ShownText(TextWriter output, string label, string objectName)
        {
            // GameObject.Find sees only active objects, so a hidden text is skipped just like a
            // missing one.
            var go = GameObject.Find(objectName);
            if (go == null)
            {
                return;
            }

            var text = go.GetComponent<TMP_Text>();
            // A disabled or empty text prints nothing, so only text actually on screen appears.
            if (text == null || !text.enabled || string.IsNullOrEmpty(text.text))
            {
                return;
            }

            // Unlike in PrintDrawn, the text is written unescaped, so a multi-line text spans
            // several output lines.
            Line(output, label, text.text);
        }

        private static string TextureName()
        {
            var texture = Cursor.CurrentTexture;
            return texture != null ? texture.name : "(none)";
        }

        private static void Line(TextWriter output, string label, string value)
        {
            // Every report line has the form 'label: value'.
            output.WriteLine(label + ": " + value);
        }

        private static string F(float value)
        {
            // Uses two decimals and the invariant culture, so 2.5 prints as 2.50 with a dot
            // whatever the machine's locale.
            return value.ToString("0.00", CultureInfo.InvariantCulture);
        }

        private static string V(Vector3 v)
        {
            return "(" + F(v.x) + ", " + F(v.y) + ")";
        }

        private static string C(Color c)
        {
            // Channels appear in r, g, b, a order, each formatted through F.
            return "(" + F(c.r) + ", " + F(c.g) + ", " + F(c.b) + ", " + F(c.a) + ")";
        }

        private static string YesNo(bool value)
        {
            return value ? "yes" : "no";
        }

        private static string OpenClosed(bool value)
        {
            return value ? "open" : "closed";
        }
    }
}
