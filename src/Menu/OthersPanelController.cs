/*
 * Runs the "Others" menu panel. Awake wires the four tab buttons and the two bottom buttons. Show
 * turns on panelRoot, sets the localized labels and the active friend line, and opens the Options
 * tab. SelectTab turns on one content object and turns off the rest. While this component is
 * enabled in the InGame context, it pauses play through AppRoot's GameplayContext, the cursor
 * manager, Time.timeScale and the first CharacterMover2D in the scene. OnEnable applies that
 * pause, OnDisable undoes it, and _pauseApplied makes each step take effect only once.
 */
using NORDERIA.Bootstrap;
using NORDERIA.Messages;
using NORDERIA.Save.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace NORDERIA.Menu
{
    /// <summary>
    /// Controlador del panel "Otros" con las pestañas Opciones, Guardar/Cargar,
    /// Logros y Créditos.
    /// </summary>
    public sealed class OthersPanelController : MonoBehaviour
    {
        /// <summary>
        /// Turned on by Show and off by Hide. ApplyPause also turns it off when the Pause context
        /// is refused.
        /// </summary>
        [Header("Raíz")]
        [SerializeField] private GameObject panelRoot;

        /// <summary>
        /// Filled on Show as the message prefix followed by the active friend's name.
        /// </summary>
        [Header("Texto del amigo activo")]
        [SerializeField] private TMP_Text activeFriendText;

        [Header("Título")]
        [SerializeField] private TMP_Text titleText;

        /// <summary>
        /// Each tab button has a label whose text ApplyTexts sets from Messages.
        /// </summary>
        [Header("Pestañas (botones)")]
        [SerializeField] private Button tabOptions;
        [SerializeField] private TMP_Text tabOptionsLabel;
        [SerializeField] private Button tabSaveLoad;
        [SerializeField] private TMP_Text tabSaveLoadLabel;
        [SerializeField] private Button tabAchievements;
        [SerializeField] private TMP_Text tabAchievementsLabel;
        [SerializeField] private Button tabCredits;
        [SerializeField] private TMP_Text tabCreditsLabel;

        /// <summary>
        /// After SelectTab, only the content matching the chosen tab is active; unassigned ones are
        /// skipped.
        /// </summary>
        [Header("Contenidos de pestaña (paneles)")]
        [SerializeField] private GameObject contentOptions;
        [SerializeField] private GameObject contentSaveLoad;
        [SerializeField] private GameObject contentAchievements;
        [SerializeField] private GameObject contentCredits;

        /// <summary>
        /// Takes effect only when MenuFlow reports the InGame context.
        /// </summary>
        [Header("Pausa")]
        [SerializeField] private bool pauseGameOnOpen = true;

        /// <summary>
        /// Show makes the MenuStart button visible only in the InGame context.
        /// </summary>
        [Header("Botones inferiores")]
        [SerializeField] private Button buttonMenuStart;
        [SerializeField] private TMP_Text menuStartLabel;
        [SerializeField] private Button buttonVolver;
        [SerializeField] private TMP_Text volverLabel;

        /// <summary>
        /// Receives Escape only while the SaveLoad content is active.
        /// </summary>
        [Header("Sub-controllers")]
        [SerializeField] private SaveLoadPanelController saveLoadPanel;

        /// <summary>
        /// Holds the time scale captured just before ApplyPause sets it to 0, so a scale such as
        /// 0.5 returns as 0.5 rather than 1.
        /// </summary>
        private float _savedTimeScale = 1f;
        /// <summary>
        /// Set to true only once a pause has been entered. It turns repeated ApplyPause calls, and
        /// RemovePause calls with no pause, into no-ops.
        /// </summary>
        private bool _pauseApplied;

        private enum Tab { Options, SaveLoad, Achievements, Credits }

        private void Awake()
        {
            if (buttonVolver != null)
            {
                buttonVolver.onClick.AddListener(OnClickVolver);
            }

            if (buttonMenuStart != null)
            {
                buttonMenuStart.onClick.AddListener(OnClickMenuStart);
            }

            if (tabOptions != null)
            {
                tabOptions.onClick.AddListener(() => SelectTab(Tab.Options));
            }

            if (tabSaveLoad != null)
            {
                tabSaveLoad.onClick.AddListener(() => SelectTab(Tab.SaveLoad));
            }

            if (tabAchievements != null)
            {
                tabAchievements.onClick.AddListener(() => SelectTab(Tab.Achievements));
            }

            if (tabCredits != null)
            {
                tabCredits.onClick.AddListener(() => SelectTab(Tab.Credits));
            }
        }

        private void OnDestroy()
        {
            if (buttonVolver != null)
            {
                buttonVolver.onClick.RemoveListener(OnClickVolver);
            }

            if (buttonMenuStart != null)
            {
                buttonMenuStart.onClick.RemoveListener(OnClickMenuStart);
            }

            if (tabOptions != null)
            {
                // The tab listeners were added as lambdas with no stored reference, so every
                // listener on these buttons is removed, not just the lambdas.
                tabOptions.onClick.RemoveAllListeners();
            }

            if (tabSaveLoad != null)
            {
                tabSaveLoad.onClick.RemoveAllListeners();
            }

            if (tabAchievements != null)
            {
                tabAchievements.onClick.RemoveAllListeners();
            }

            if (tabCredits != null)
            {
                tabCredits.onClick.RemoveAllListeners();
            }

            // Restores only the time scale and the mover; the cursor mode and gameplay context are
            // left as they are.
            if (_pauseApplied)
            {
                RestoreTimeScaleAndMover();
            }
        }

        private void OnEnable()
        {
            // Opening the panel outside the InGame context changes nothing about time or input.
            if (pauseGameOnOpen && IsInGame())
            {
                ApplyPause();
            }
        }

        private void OnDisable()
        {
            RemovePause();
        }

        private bool IsInGame()
        {
            // A missing AppRoot or MenuFlow counts as not in game.
            var mf = AppRoot.Exists ? AppRoot.Instance.MenuFlow : null;
            return mf != null && mf.CurrentContext == MenuContext.InGame;
        }

        private void ApplyPause()
        {
            if (_pauseApplied)
            {
                return;
            }

            var gameplay = AppRoot.Exists ? AppRoot.Instance.GameplayContext : null;
            if (gameplay == null)
            {
                return;
            }

            // If something else already paused the game, the context is left alone but
            // _pauseApplied is still set, so RemovePause will later switch the context to World.
            if (!gameplay.IsPause)
            {
                // If the switch to Pause is refused, the panel closes and no pause state is
                // recorded.
                if (!gameplay.TrySetContext(Gameplay.GameplayContext.Pause))
                {
                    if (panelRoot != null)
                    {
                        panelRoot.SetActive(false);
                    }

                    return;
                }
            }

            _pauseApplied = true;

            // Cursor en modo pausa.
            if (AppRoot.Exists && AppRoot.Instance.CursorManager != null && AppRoot.Instance.CursorManager.IsValid)
            {
                AppRoot.Instance.CursorManager.SetPauseMode(true);
            }

            _savedTimeScale = Time.timeScale;
            Time.timeScale = 0f;

            // Only the first CharacterMover2D found is paused; RemovePause searches for it again
            // rather than keeping a reference.
            var mover = Object.FindFirstObjectByType<Characters.CharacterMover2D>();
            if (mover != null)
            {
                mover.Pause();
            }
        }

        private void RemovePause()
        {
            if (!_pauseApplied)
            {
                return;
            }

            // The flag is cleared first, so a repeated call does nothing.
            _pauseApplied = false;

            // Restaura cursor contextual.
            if (AppRoot.Exists && AppRoot.Instance.CursorManager != null && AppRoot.Instance.CursorManager.IsValid)
            {
                AppRoot.Instance.CursorManager.SetPauseMode(false);
            }

            var mover = Object.FindFirstObjectByType<Characters.CharacterMover2D>();
            if (mover != null)
            {
                mover.Resume();
            }

            // Order on resume: the mover resumes, the time scale is restored, and the context
            // returns to World. The result of TrySetContext is ignored.
            Time.timeScale = _savedTimeScale;
            var gameplay = AppRoot.Exists ? AppRoot.Instance.GameplayContext : null;
            if (gameplay != null && gameplay.IsPause)
            {
                gameplay.TrySetContext(Gameplay.GameplayContext.World);
            }
        }

        private void RestoreTimeScaleAndMover()
        {
            var mover = Object.FindFirstObjectByType<Characters.CharacterMover2D>();
            if (mover != null)
            {
                mover.Resume();
            }

            Time.timeScale = _savedTimeScale;
        }

        public void Close()
        {
            if (AppRoot.Exists && AppRoot.Instance.MenuFlow != null)
            {
                AppRoot.Instance.MenuFlow.CloseOthers();
            }
        }

        /// <summary>
        /// Labels and the friend line are refreshed on every open, and the panel always starts on
        /// the Options tab.
        /// </summary>
        public void Show(MenuContext context)
        {
            if (panelRoot != null)
            {
                panelRoot.SetActive(true);
            }

            // Botón MenuStart solo visible in-game.
            if (buttonMenuStart != null)
            {
                buttonMenuStart.gameObject.SetActive(context == MenuContext.InGame);
            }

            ApplyTexts();
            UpdateActiveFriendText();
            SelectTab(Tab.Options);
        }

        public void Hide()
        {
            if (panelRoot != null)
            {
                panelRoot.SetActive(false);
            }
        }

        /// <summary>
        /// Returns true only when the SaveLoad tab is visible and its controller handled Escape.
        /// Otherwise the caller handles Escape itself.
        /// </summary>
        public bool TryHandleEscape()
        {
            // Si el popup del slot de SaveLoad está abierto, lo delegamos.
            if (saveLoadPanel != null && contentSaveLoad != null && contentSaveLoad.activeSelf)
            {
                if (saveLoadPanel.TryHandleEscape())
                {
                    return true;
                }
            }

            return false;
        }

        private void ApplyTexts()
        {
            // Without Messages, every label keeps its current text.
            var data = AppRoot.Exists ? AppRoot.Instance.Messages : null;
            if (data == null)
            {
                return;
            }

            if (titleText != null)
            {
                titleText.text = data.othersTitle;
            }

            if (tabOptionsLabel != null)
            {
                tabOptionsLabel.text = data.othersTabOptions;
            }

            if (tabSaveLoadLabel != null)
            {
                tabSaveLoadLabel.text = data.othersTabSaveLoad;
            }

            if (tabAchievementsLabel != null)
            {
                tabAchievementsLabel.text = data.othersTabAchievements;
            }

            if (tabCreditsLabel != null)
            {
                tabCreditsLabel.text = data.othersTabCredits;
            }

            if (volverLabel != null)
            {
                volverLabel.text = data.othersButtonVolver;
            }

            if (menuStartLabel != null)
            {
                menuStartLabel.text = data.othersButtonMenuStart;
            }
        }

        private void SelectTab(Tab tab)
        {
            if (contentOptions != null)
            {
                contentOptions.SetActive(tab == Tab.Options);
            }

            if (contentSaveLoad != null)
            {
                contentSaveLoad.SetActive(tab == Tab.SaveLoad);
            }

            if (contentAchievements != null)
            {
                contentAchievements.SetActive(tab == Tab.Achievements);
            }

            if (contentCredits != null)
            {
                contentCredits.SetActive(tab == Tab.Credits);
            }
        }

        private void UpdateActiveFriendText()
        {
            if (activeFriendText == null)
            {
                return;
            }

            var app = AppRoot.Instance;
            // The line is left empty when there is no friends service or no active friend.
            if (app == null || app.Friends == null)
            {
                activeFriendText.text = "";
                return;
            }

            string id = app.Friends.ActiveFriendId;
            if (string.IsNullOrEmpty(id))
            {
                activeFriendText.text = "";
                return;
            }

            // Buscar nombre del amigo.
            string name = "";
            var list = app.Friends.Friends;
            // If the active id is not in the list, the name stays "" and only the prefix is shown.
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].friendId == id)
                {
                    name = list[i].displayName;
                    break;
                }
            }

            // Uses a built-in prefix when Messages is missing.
            string prefix = app.Messages != null ? app.Messages.othersActiveFriendLabel : "Amigo activo:";
            activeFriendText.text = $"{prefix} {name}";
        }

        private void OnClickVolver()
        {
            if (AppRoot.Exists)
            {
                AppRoot.Instance.MenuFlow.CloseOthers();
            }
        }

        private void OnClickMenuStart()
        {
            if (AppRoot.Exists)
            {
                AppRoot.Instance.MenuFlow.RequestReturnToMainMenu();
            }
        }
    }
}
