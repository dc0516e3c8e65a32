/*
 * Save slots are exercised end to end through TestGame, which boots each test in its own fresh
 * temporary save folder. Most tests first make "Ana" the active friend and enter the room. They
 * then drive the F5 and F9 keys and the pause-panel buttons. Results are checked through the
 * host's state report, UI label text, the log and the slot files on disk. Restart reboots on the
 * same folder, so values that survive it come from disk.
 */
using System.IO;
using NORDERIA.Bootstrap;
using Xunit;

namespace Game.Tests
{
    public class SaveTests
    {
        /// <summary>
        /// Creates the friend through the service instead of the UI. On failure, the service's
        /// error becomes the assertion message. The returned id names the friend's save subfolder,
        /// as the corrupted-slot test shows.
        /// </summary>
        private static string Friend()
        {
            Assert.True(AppRoot.Instance.Friends.TryCreateFriend("Ana", out string error), error);
            return AppRoot.Instance.Friends.ActiveFriendId;
        }

        /// <summary>
        /// Gameplay keys need the room scene, because F5 and F9 are ignored in the main menu.
        /// </summary>
        private static void EnterRoom(TestGame game)
        {
            game.Run("press Iniciar");
            Assert.Equal("Game_Empty", game.State("scene"));
        }

        /// <summary>
        /// The search is recursive because slots are written inside per-friend subfolders. It
        /// returns an empty array when the folder was never created.
        /// </summary>
        private static string[] SlotFiles(TestGame game)
        {
            return Directory.Exists(game.DataPath)
                ? Directory.GetFiles(game.DataPath, "slot*.json", SearchOption.AllDirectories)
                : new string[0];
        }

        [Fact]
        public void F5SavesF9LoadsAndSaveLoadTabSelectsAndDeletesSlots()
        {
            using var game = new TestGame();
            game.Run("press Amigos", "type Column1EmptyInput Ana", "enter Column1EmptyInput", "press Aplicar");
            EnterRoom(game);

            // Saves while mood is Balance, then changes it, so the F9 result proves the load read
            // the slot and not the live state.
            game.Run("key F5", "mood set Down");
            Assert.Equal("Down", game.State("mood"));
            game.Run("key F9");
            Assert.Equal("Balance", game.State("mood"));

            game.Run("press HudPause", "press TabSaveLoad");
            Assert.Equal("open, tab SaveLoad", game.State("others panel"));
            Assert.Equal("Slot 1 · con datos · activo", TestGame.Text("Slot1Label"));

            // Selecting an empty slot makes it active while slot 1 keeps its data.
            game.Run("press Slot2");
            Assert.Equal("2", game.State("active slot"));
            Assert.Equal("Slot 2 · vacío · activo", TestGame.Text("Slot2Label"));

            // Delete only opens a confirmation, so the data stays until SlotConfirmYes is pressed.
            game.Run("press DeleteSlot1");
            Assert.Equal("open", game.State("slot confirmation"));
            Assert.Equal("1", game.State("slots with data"));
            game.Run("press SlotConfirmYes");
            Assert.Equal("closed", game.State("slot confirmation"));
            Assert.Equal("(none)", game.State("slots with data"));
            Assert.Equal("Slot 1 · vacío", TestGame.Text("Slot1Label"));
        }

        [Fact]
        public void ActiveSlotAndItsSaveSurviveARestart()
        {
            using var game = new TestGame();
            Friend();
            EnterRoom(game);
            // Volver closes the panel before the mood change, and F5 then saves into the newly
            // active slot 2.
            game.Run("press HudPause", "press TabSaveLoad", "press Slot2", "press Volver", "mood set High", "key F5");

            game.Restart();
            Assert.Equal("2", game.State("active slot"));
            Assert.Equal("2", game.State("slots with data"));
            EnterRoom(game);
            game.Run("key F9");
            Assert.Equal("High", game.State("mood"));
        }

        [Fact]
        public void UnreadableDefaultSettingsLeavesNoFriendsAndLogsTheError()
        {
            using var game = new TestGame();
            Friend();
            // Invalid JSON here makes the next boot unable to load friends.
            File.WriteAllText(Path.Combine(game.DataPath, "defaultSettings.json"), "{ not json");

            game.Restart();

            Assert.Equal("(none)", game.State("friends"));
            Assert.Contains("[FriendsService] No se pudo cargar defaultSettings.", game.Log);
        }

        [Fact]
        public void CorruptedSlotLogsSlotCorruptedAndKeepsTheState()
        {
            using var game = new TestGame();
            string id = Friend();
            EnterRoom(game);
            game.Run("key F5");
            // Overwrites the slot saved by F5, so F9 must log SlotCorrupted and keep mood Down.
            File.WriteAllText(Path.Combine(game.DataPath, id, "slot1.json"), "garbage{");

            game.Run("mood set Down", "key F9");

            Assert.Contains("SlotCorrupted", game.Log);
            Assert.Equal("Down", game.State("mood"));
        }

        /// <summary>
        /// With true, slots 1 and 2 both hold data, and deleting active slot 2 leaves "1" with data
        /// while slot 2 stays active. With false, nothing holds data and the active slot resets to
        /// "1".
        /// </summary>
        [Theory]
        [InlineData(true, "2")]
        [InlineData(false, "1")]
        public void DeletingTheActiveSlotResetsItToOneOnlyWhenNoOtherSlotHoldsData(bool slot1HasData, string expectedActive)
        {
            using var game = new TestGame();
            Friend();
            EnterRoom(game);
            if (slot1HasData)
            {
                game.Run("key F5");
            }

            game.Run("press HudPause", "press TabSaveLoad", "press Slot2", "key F5");
            game.Run("press DeleteSlot2", "press SlotConfirmYes");

            Assert.Equal(slot1HasData ? "1" : "(none)", game.State("slots with data"));
            Assert.Equal(expectedActive, game.State("active slot"));
        }

        [Fact]
        public void EscapeClosesTheSlotConfirmationBeforeThePanel()
        {
            using var game = new TestGame();
            Friend();
            // Opciones opens the same panel from the main menu, with no room needed.
            game.Run("press Opciones", "press TabSaveLoad", "press DeleteSlot1");
            Assert.Equal("open", game.State("slot confirmation"));

            game.Run("key Escape");
            Assert.Equal("closed", game.State("slot confirmation"));
            Assert.Equal("open, tab SaveLoad", game.State("others panel"));

            game.Run("key Escape");
            Assert.Equal("closed", game.State("others panel"));
        }

        [Fact]
        public void F5WithoutActiveFriendWarnsAndWritesNothing()
        {
            using var game = new TestGame();
            EnterRoom(game);

            game.Run("key F5");

            Assert.Contains("[SaveHotkeysHandler] No hay amigo activo: no se guarda.", game.Log);
            // The absence of "Guardar slot" shows no save was even attempted.
            Assert.DoesNotContain("Guardar slot", game.Log);
            Assert.Empty(SlotFiles(game));
        }

        [Fact]
        public void F5AndF9DoNothingInTheMainMenu()
        {
            using var game = new TestGame();
            Friend();

            game.Run("key F5", "key F9");

            Assert.Empty(SlotFiles(game));
            Assert.DoesNotContain("[SaveHotkeysHandler]", game.Log);
        }
    }
}
