/*
 * Main menu jobs: boot, the friends popup and its name rules, the active-friend list, the Others
 * panel in the menu, the scene and web buttons and the menu cursor glow.
 */
using System.IO;
using System.Linq;
using Example;
using NORDERIA.Bootstrap;
using NORDERIA.Messages;
using NORDERIA.Temp;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Each test builds its own TestGame in a using declaration, so it is disposed when the test
    /// method ends. Tests reach the game in three ways: game.State strings, objects found by name
    /// with GameObject.Find, and the services on AppRoot.Instance. Renaming a scene object or
    /// changing a state string breaks these tests even when the behaviour is unchanged.
    /// </summary>
    public class MenuTests
    {
        // -------------------- Jobs --------------------

        [Fact]
        public void Boot_CreatesOneWiredAppRootAndLoadsMainMenu()
        {
            // The asserts come straight after construction with no frames run, so building
            // TestGame must already have reached MainMenu with every AppRoot service ready.
            using var game = new TestGame();
            var app = AppRoot.Instance;

            Assert.Equal("MainMenu", game.State("scene"));
            Assert.Single(AppRoots());
            Assert.True(app.Save.IsReady);
            Assert.True(app.Friends.IsReady);
            Assert.True(app.CursorManager.IsValid);
            Assert.NotNull(app.Messages);
            Assert.NotNull(app.Config);

            // A second AppRoot is added by hand. The Unity null check on second becomes true only
            // once that object is destroyed, so the original must win and stay the only AppRoot.
            var second = new GameObject("AppRoot2").AddComponent<AppRoot>();
            // The checks come after one frame, so the duplicate's startup and any deferred
            // destruction have run by then.
            game.Run("frames 1");

            Assert.True(second == null);
            Assert.Same(app, AppRoot.Instance);
            Assert.Single(AppRoots());
        }

        [Fact]
        public void FriendsPopup_CreatesRenamesDeletesAndKeepsThemAfterRestart()
        {
            using var game = new TestGame();
            var messages = AppRoot.Instance.Messages;

            // With no friends yet, opening the popup shows the "none" feedback rather than the
            // "present" one.
            game.Run("press Amigos");
            Assert.Equal(messages.friendsNoneFeedback, game.State("friends feedback"));

            // The first name is confirmed with Enter and the second with the OK button, so both
            // submit paths are covered. The spaces around the second name must not reach the
            // stored name.
            game.Run("type Column1EmptyInput Ana", "enter Column1EmptyInput",
                "type Column2EmptyInput   Bea  ", "press Column2EmptyOk");
            Assert.Equal("Ana,Bea", Names());
            Assert.Equal(messages.friendsPresentFeedback, game.State("friends feedback"));

            // 15 characters: the longest name allowed.
            game.Run("press Column1Name", "type Column1EditInput Anabel Fernánde", "press Column1EditOk");
            // Pressing Delete only opens a confirmation. The friend is removed after
            // FriendConfirmYes, which leaves just the renamed one.
            game.Run("press Column2Name", "press Column2Delete");
            Assert.Equal("open", game.State("friend confirmation"));
            game.Run("press FriendConfirmYes");
            Assert.Equal("Anabel Fernánde", Names());

            // After Aplicar closes the popup, Restart reloads from disk, so the rename and the
            // delete must have been saved and not only held in memory.
            game.Run("press Aplicar");
            Assert.Equal("closed", game.State("friends popup"));

            game.Restart();
            Assert.Equal("Anabel Fernánde", Names());
        }

        [Fact]
        public void FriendsList_ClickMakesFriendActiveAndPersists()
        {
            using var game = new TestGame();
            AddFriends(game, "Ana", "Bea");
            game.Run("press Aplicar");

            // Two friends give exactly two list items, with the first one active.
            AssertActiveItem(1, 2);
            Assert.Null(GameObject.Find("FriendItem3"));

            // Clicking item 2 moves the highlight to it. The Restart afterwards checks that the
            // choice was saved.
            game.Run("press FriendItem2");
            Assert.Equal("Bea", ActiveName());
            AssertActiveItem(2, 2);

            game.Restart();
            Assert.Equal("Bea", ActiveName());
            AssertActiveItem(2, 2);
        }

        [Fact]
        public void OthersPanel_OpensWithTextsAndClosesWithoutPausingTheMenu()
        {
            using var game = new TestGame();
            AddFriends(game, "Ana");
            game.Run("press Aplicar");
            var messages = AppRoot.Instance.Messages;
            // The message fields are overwritten after boot and before the panel opens. The labels
            // can only match if they are filled from Messages when the panel opens.
            messages.othersTitle = "Título de prueba";
            messages.othersTabCredits = "Créditos de prueba";
            messages.othersButtonVolver = "Volver de prueba";

            game.Run("press Opciones");

            Assert.Equal("open, tab Options", game.State("others panel"));
            Assert.Equal("Título de prueba", TestGame.Text("OthersTitle"));
            Assert.Equal("Créditos de prueba", TestGame.Text("TabCreditsLabel"));
            Assert.Equal("Volver de prueba", TestGame.Text("VolverLabel"));
            Assert.Equal("Amigo activo: Ana", TestGame.Text("ActiveFriendText"));
            // Opened from the menu, the panel has no MenuStart button and leaves time scale,
            // gameplay context and cursor untouched. In rooms, HudPause opens the same panel and
            // does pause.
            Assert.Null(GameObject.Find("MenuStart"));
            Assert.Equal("1.00", game.State("timeScale"));
            Assert.Equal("World", game.State("gameplay context"));
            Assert.NotEqual("Pause", game.State("cursor visual"));

            game.Run("press Volver");
            Assert.Equal("closed", game.State("others panel"));
        }

        [Fact]
        public void Iniciar_LoadsTheFirstPlayableScene()
        {
            using var game = new TestGame();

            // Iniciar both loads the first room and switches the menu context to InGame.
            game.Run("press Iniciar");

            Assert.Equal("Game_Empty", game.State("scene"));
            Assert.Equal("InGame", game.State("menu context"));
        }

        [Fact]
        public void VersionText_ShowsSceneAndVersion()
        {
            using var game = new TestGame();
            // One frame lets the version label fill in. It joins the scene name and
            // Application.version with " | v".
            game.Run("frames 1");

            Assert.Equal("MainMenu | v" + Application.version, GameObject.Find("VersionText").GetComponent<TMP_Text>().text);
        }

        [Theory]
        [InlineData("WebPortfolio", "https://www.portfolio.example")]
        [InlineData("WebStudio", "https://www.studio-site.example")]
        public void WebLink_OpensItsUrl(string button, string url)
        {
            using var game = new TestGame();

            // The opened address is read back through Application.LastOpenedUrl, so no real
            // browser is needed.
            game.Run("press " + button);

            Assert.Equal(url, Application.LastOpenedUrl);
        }

        [Fact]
        public void MenuCursor_GlowsWhileAButtonIsHovered()
        {
            using var game = new TestGame();

            // The first screen point is expected to lie over a menu button and the second, near
            // the corner, over none. The glow texture follows the hover state.
            game.Run("mouse 960 740");
            Assert.Equal("outgame_on", game.State("cursor texture"));

            game.Run("mouse 10 10");
            Assert.Equal("outgame_off", game.State("cursor texture"));
        }

        // -------------------- Rules --------------------

        [Theory]
        [InlineData("", "   ", nameof(MessagesData.friendEmptyName))]
        [InlineData("", "Abcdefghijklmnop", nameof(MessagesData.friendTooLongName))]
        [InlineData("", "Ana/Bea", nameof(MessagesData.friendForbiddenChars))]
        [InlineData("", "Ana\tBea", nameof(MessagesData.friendForbiddenChars))]
        [InlineData("Ana", "aNA", nameof(MessagesData.friendDuplicateName))]
        public void FriendName_RejectionShowsItsMessage(string existing, string name, string messageField)
        {
            using var game = new TestGame();
            // The expected text is read through reflection by field name, so the test follows
            // whatever the Messages data holds. nameof in the rows keeps those field names checked
            // at compile time.
            var expected = (string)typeof(MessagesData).GetField(messageField).GetValue(AppRoot.Instance.Messages);
            // With one existing friend column 1 is taken, so the empty input is column 2; with
            // none it is column 1.
            int column = existing.Length > 0 ? 2 : 1;
            AddFriends(game, existing.Length > 0 ? new[] { existing } : new string[0]);

            game.Run($"type Column{column}EmptyInput {name}", $"enter Column{column}EmptyInput");

            Assert.Equal(expected, game.State("friends feedback"));
            // A rejection leaves the list as it was: "" for the rows with no friend and "Ana" for
            // the duplicate row.
            Assert.Equal(existing, Names());
        }

        [Theory]
        [InlineData("bEA", "Ana,Bea", nameof(MessagesData.friendDuplicateName))]
        [InlineData("ANA", "ANA,Bea", nameof(MessagesData.friendsPresentFeedback))]
        public void FriendRename_MustDifferOnlyFromTheOtherFriends(string newName, string names, string messageField)
        {
            using var game = new TestGame();
            var expected = (string)typeof(MessagesData).GetField(messageField).GetValue(AppRoot.Instance.Messages);
            AddFriends(game, "Ana", "Bea");

            game.Run("press Column1Name", "type Column1EditInput " + newName, "enter Column1EditInput");

            Assert.Equal(expected, game.State("friends feedback"));
            Assert.Equal(names, Names());
        }

        [Fact]
        public void FriendName_FifthFriendIsRejected()
        {
            using var game = new TestGame();
            AddFriends(game, "Ana", "Bea", "Cai", "Dan");

            // With four friends the popup has no empty column; the service is the guard.
            Assert.Null(GameObject.Find("Column4EmptyInput"));
            // The popup can't be used to add a fifth friend, so the service is called directly. It
            // must return false with friendMaxReached and leave the four names unchanged.
            Assert.False(AppRoot.Instance.Friends.TryCreateFriend("Eva", out string error));
            Assert.Equal(AppRoot.Instance.Messages.friendMaxReached, error);
            Assert.Equal("Ana,Bea,Cai,Dan", Names());
        }

        [Fact]
        public void DeletingTheActiveFriend_MakesTheFirstRemainingActive()
        {
            using var game = new TestGame();
            AddFriends(game, "Ana", "Bea", "Cai");
            // Aplicar closes the popup so the list items can be clicked, and FriendItem3 makes the
            // third friend active.
            game.Run("press Aplicar", "press FriendItem3");
            Assert.Equal("Cai", ActiveName());

            // The third friend is deleted through the popup's confirmation. The active friend then
            // falls to the first remaining one, and the list shows item 1 of 2 highlighted.
            game.Run("press Amigos", "press Column3Name", "press Column3Delete", "press FriendConfirmYes");

            Assert.Equal("Ana,Bea", Names());
            Assert.Equal("Ana", ActiveName());
            AssertActiveItem(1, 2);
        }

        [Fact]
        public void CancellingTheDeleteConfirmation_KeepsTheFriend()
        {
            using var game = new TestGame();
            AddFriends(game, "Ana");

            // Choosing No closes the confirmation and keeps both the friend and the active
            // selection.
            game.Run("press Column1Name", "press Column1Delete", "press FriendConfirmNo");

            Assert.Equal("closed", game.State("friend confirmation"));
            Assert.Equal("Ana", Names());
            Assert.Equal("Ana", ActiveName());
        }

        [Theory]
        [InlineData("WebPortfolio")]
        [InlineData("WebStudio")]
        public void WebLink_WithEmptyUrl_OnlyLogsAWarning(string button)
        {
            using var game = new TestGame();
            var go = GameObject.Find(button);
            // The two buttons carry different OpenWebLink types, a namespaced one and a global
            // one, so each is fetched by its own type. Both must log the same warning.
            MonoBehaviour link = button == "WebStudio"
                ? go.GetComponent<NORDERIA.UI.OpenWebLink>()
                : go.GetComponent<global::OpenWebLink>();
            // SceneKit.Set writes the component's targetURL field by name, blanking it before the
            // press.
            SceneKit.Set(link, "targetURL", "");

            game.Run("press " + button);

            Assert.Contains("[Warning] La URL está vacía.", game.Log);
            Assert.Null(Application.LastOpenedUrl);
        }

        [Fact]
        public void SceneChanger_WithEmptyTarget_LoadsNothing()
        {
            using var game = new TestGame();
            // With an empty targetScene, two frames after the press the scene is still MainMenu
            // and no error was logged.
            SceneKit.Set(GameObject.Find("Iniciar").GetComponent<TempSceneChanger>(), "targetScene", "");

            game.Run("press Iniciar", "frames 2");

            Assert.Equal("MainMenu", game.State("scene"));
            Assert.DoesNotContain("[Error]", game.Log);
        }

        [Fact]
        public void BootstrapStarter_WithBlankSceneName_LogsAnErrorAndStays()
        {
            using var game = new TestGame();
            // After EngineHost.Reset the test repeats the setup itself: data path, a 1920x1080
            // window and the scene list. It then registers a Bootstrap scene whose starter has a
            // main-menu name of spaces only.
            EngineHost.Reset();
            Application.SetPersistentDataPath(game.DataPath);
            Screen.SetResolution(1920, 1080, false);
            Scenes.RegisterAll();
            EngineHost.RegisterScene(Scenes.Bootstrap, () => SceneKit.Set(
                SceneKit.Go("BootstrapSceneStarter").AddComponent<BootstrapSceneStarter>(), "mainMenuSceneName", "   "));

            EngineHost.Start(Scenes.Bootstrap);
            // Five frames give the starter time to run. The asserts then require a blank name to
            // count as empty, an error to be logged, no scene load to be attempted, and the scene
            // to stay Bootstrap.
            game.Host.Frames(5);

            Assert.Contains("[Error] [BootstrapSceneStarter] mainMenuSceneName está vacío.", game.Log);
            Assert.DoesNotContain("[SceneManager]", game.Log);
            Assert.Equal("Bootstrap", game.State("scene"));
        }

        [Theory]
        [InlineData("José Luis", "^jose_luis_[0-9a-f]{4}$")]
        [InlineData("Maximiliano Paz", "^maximiliano_[0-9a-f]{4}$")]
        public void FriendId_IsSlugUnderscoreAndFourHex(string name, string pattern)
        {
            using var game = new TestGame();

            AddFriends(game, name);

            Assert.Matches(pattern, AppRoot.Instance.Friends.Friends[0].friendId);
        }

        [Theory]
        [InlineData(0)]
        [InlineData(4)]
        public void InvalidActiveSaveSlot_IsCorrectedToOneAndWrittenBack(int slot)
        {
            using var game = new TestGame();
            string path = Path.Combine(game.DataPath, "defaultSettings.json");
            Directory.CreateDirectory(game.DataPath);
            // The hand-written settings hold one friend, with activeFriendId pointing at it and an
            // empty createdAt.
            File.WriteAllText(path, "{\"settingsVersion\":1,\"friends\":[{\"friendId\":\"ana_0a1b\",\"displayName\":\"Ana\"," +
                "\"createdAt\":\"\",\"activeSaveSlot\":" + slot + "}],\"activeFriendId\":\"ana_0a1b\"}");

            game.Restart();

            Assert.Equal(1, AppRoot.Instance.Friends.ActiveSaveSlot);
            Assert.Contains("\"activeSaveSlot\":1", File.ReadAllText(path));
        }

        // -------------------- Helpers --------------------

        /// <summary>Opens the friends popup and creates the friends in the empty columns (popup left open).</summary>
        private static void AddFriends(TestGame game, params string[] names)
        {
            game.Run("press Amigos");
            for (int i = 0; i < names.Length; i++)
            {
                // Columns count from 1 and each new friend fills the next empty one, so name i
                // goes into Column{i+1} and is submitted with Enter.
                game.Run($"type Column{i + 1}EmptyInput {names[i]}", $"enter Column{i + 1}EmptyInput");
            }
        }

        private static string Names()
        {
            // Display names are joined in list order with commas, so a whole list is compared in
            // one assert; an empty list gives "".
            return string.Join(",", AppRoot.Instance.Friends.Friends.Select(f => f.displayName));
        }

        private static string ActiveName()
        {
            var friends = AppRoot.Instance.Friends;
            // Single throws unless exactly one friend has the active id, so this also checks that
            // the id is valid and unique.
            return friends.Friends.Single(f => f.friendId == friends.ActiveFriendId).displayName;
        }

        /// <summary>Of the first <paramref name="count"/> list items only <paramref name="active"/> is highlighted and not clickable.</summary>
        private static void AssertActiveItem(int active, int count)
        {
            for (int i = 1; i <= count; i++)
            {
                var item = GameObject.Find("FriendItem" + i);
                Assert.NotNull(item);
                // Every other item must be clickable and white. The active item must be neither.
                Assert.Equal(i != active, item.GetComponent<Button>().interactable);
                Assert.Equal(i != active, item.GetComponent<Image>().color == Color.white);
            }
        }

        private static AppRoot[] AppRoots()
        {
            // Inactive objects are included, so a duplicate that was only disabled and not
            // destroyed would still be counted.
            return UnityEngine.Object.FindObjectsByType<AppRoot>(FindObjectsInactive.Include, FindObjectsSortMode.None);
        }
    }
}
