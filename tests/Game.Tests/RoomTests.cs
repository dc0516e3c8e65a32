/*
 * The rooms (Game_Empty, HomeHall) played through the host: walking, camera, hotspots, doors and
 * spawn, inventory and notebook, pause, HUD mood and clock, cursor, thoughts and the input gate.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Example;
using NORDERIA.Bootstrap;
using NORDERIA.Cameras;
using NORDERIA.Characters;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Almost every test presses Iniciar and runs two frames to enter Game_Empty, where the
    /// character starts at (0, -3). wclick takes world coordinates, while click, mouse and down
    /// take screen pixels, which MouseAt, ClickAt and DownAt produce from world points.
    /// </summary>
    public sealed class RoomTests
    {
        /// <summary>
        /// These are the bubble texts of the picture hotspot: the thought shown on arrival, then
        /// the text its event shows.
        /// </summary>
        private const string CuadroThought = "Un cuadro torcido. Alguien debería enderezarlo.";
        private const string CuadroEvent = "Ya está recto. Mucho mejor.";

        [Fact]
        public void ClickOnTheFloorWalksThereAndStopsIdle()
        {
            using var game = new TestGame();
            game.Run("press Iniciar", "frames 2");

            // Five frames into a walk to the right, the character must be moving with a walk
            // sprite and facing right. Two seconds later it must be idle within 0.1 of the target.
            game.Run("wclick 5 -2", "frames 5");
            Assert.Equal("yes", game.State("character moving"));
            Assert.StartsWith("chaval_walk_", game.State("character sprite"));
            Assert.Equal("right", game.State("character facing"));

            game.Run("wait 2");
            AssertNear(new Vector2(5f, -2f), CharacterPosition(game), 0.1f);
            Assert.Equal("chaval_idle", game.State("character sprite"));
            Assert.Equal("no", game.State("character moving"));
            // y -2 inside the floor -4.5..-1.5 gives 1 + (0.8 - 1) * 2.5 / 3.
            Assert.Equal("(0.83, 0.83)", game.State("character scale"));
        }

        [Fact]
        public void CameraFollowsTheCharacterInsideTheBackground()
        {
            using var game = new TestGame();
            game.Run("press Iniciar", "frames 2");

            game.Run("wclick 14 -3", "wait 0.5");
            // Half a second into the walk the camera x equals the character x to two decimals, so
            // the default mode follows exactly.
            Assert.Equal(CharacterPosition(game).x, CameraX(game), 2);

            // Once the character is past x 13.5, the camera stops at 6.11 instead of reaching it,
            // so the camera is held inside the background.
            game.Run("wait 3.5");
            Assert.True(CharacterPosition(game).x > 13.5f);
            Assert.Equal("6.11", game.State("camera x"));
        }

        [Fact]
        public void HotspotClickWalksThinksThenRunsItsEvent()
        {
            using var game = new TestGame();
            game.Run("press Iniciar", "frames 2");

            // With the default Action cursor, hovering the picture labels it "Usar Cuadro".
            game.Run(MouseAt(-4f, 1.5f));
            Assert.Equal("Usar Cuadro", game.State("hover label"));

            // A click on the hotspot first walks there, and no bubble shows during the walk.
            game.Run(ClickAt(-4f, 1.5f), "frames 5");
            Assert.Equal("yes", game.State("character moving"));
            Assert.Null(game.State("bubble"));

            // After 1.1 s the character stands at the interaction point (-4, -2.5) below the
            // picture and the thought shows. After another 1.3 s the event text replaces it.
            game.Run("wait 1.1");
            AssertNear(new Vector2(-4f, -2.5f), CharacterPosition(game), 0.1f);
            Assert.Equal(CuadroThought, game.State("bubble"));

            game.Run("wait 1.3");
            Assert.Equal(CuadroEvent, game.State("bubble"));
        }

        [Fact]
        public void ThinkShowsTheTextInTheBubble()
        {
            using var game = new TestGame();
            game.Run("press Iniciar", "frames 2");

            game.Run("think Tengo hambre.", "frames 1");

            Assert.Equal("Tengo hambre.", game.State("bubble"));
            // The tail (bottom centre of the panel) sits on the hero's head.
            Vector3 head = Camera.main.WorldToScreenPoint(TestGame.Find<ClickToMoveController>().HeadAnchor.position);
            var corners = new Vector3[4];
            GameObject.Find("BubblePanel").GetComponent<RectTransform>().GetWorldCorners(corners);
            // GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so corners 0
            // and 3 give the centre of the panel's bottom edge. That point must be within 1 pixel
            // of the head anchor's screen point.
            AssertNear(new Vector2(head.x, head.y), new Vector2((corners[0].x + corners[3].x) / 2f, corners[0].y), 1f);
        }

        [Fact]
        public void DoorLoadsTheOtherRoomAndSpawnsAtTheEntryForTheOrigin()
        {
            using var game = new TestGame();
            game.Run("press Iniciar", "frames 2");

            // Walking into the door at (7, 0.5) loads HomeHall and places the character at (-6,
            // -2.5) facing right. Going back through the door at (-7, 0.5) gives (6, -2.5) facing
            // left, so the spawn point depends on the room left.
            game.Run("wclick 7 0.5", "wait 2.5");
            Assert.Equal("HomeHall", game.State("scene"));
            AssertNear(new Vector2(-6f, -2.5f), CharacterPosition(game), 0.01f);
            Assert.Equal("right", game.State("character facing"));

            game.Run("wclick -7 0.5", "wait 1");
            Assert.Equal("Game_Empty", game.State("scene"));
            AssertNear(new Vector2(6f, -2.5f), CharacterPosition(game), 0.01f);
            Assert.Equal("left", game.State("character facing"));
        }

        [Fact]
        public void UnknownSpawnIdFallsBackToDefault()
        {
            using var game = new TestGame();
            game.Run("press Iniciar", "frames 2");

            // A spawn id no room defines, followed by a direct scene load, must fall back to (0,
            // -3) facing right. The pending id must still be cleared to "".
            AppRoot.Instance.SceneTransition.SetNextSpawn("nowhere");
            SceneManager.LoadScene("HomeHall");
            game.Run("frames 2");

            Assert.Equal("HomeHall", game.State("scene"));
            AssertNear(new Vector2(0f, -3f), CharacterPosition(game), 0.01f);
            Assert.Equal("right", game.State("character facing"));
            Assert.Equal("", AppRoot.Instance.SceneTransition.NextSpawnId);
        }

        [Fact]
        public void InventoryAndNotebookToggleByMouseButtonsAndHudButtons()
        {
            using var game = new TestGame();
            game.Run("press Iniciar", "frames 2");

            // Right click toggles the inventory and middle click toggles the notebook. The HUD
            // buttons do the same, and each icon switches between its _inuse and _normal sprite.
            // Only the notebook changes the gameplay context, to Bloc and back to World.
            game.Run("rclick");
            Assert.Equal("open", game.State("inventory"));
            Assert.Equal("hud_inventory_inuse", SpriteOf("HudInventory"));
            game.Run("rclick");
            Assert.Equal("closed", game.State("inventory"));
            Assert.Equal("hud_inventory_normal", SpriteOf("HudInventory"));

            game.Run("mclick");
            Assert.Equal("open", game.State("notebook"));
            Assert.Equal("Bloc", game.State("gameplay context"));
            Assert.Equal("hud_notebook_inuse", SpriteOf("HudNotebook"));
            game.Run("mclick");
            Assert.Equal("closed", game.State("notebook"));
            Assert.Equal("World", game.State("gameplay context"));

            game.Run("press HudInventory");
            Assert.Equal("open", game.State("inventory"));
            Assert.Equal("hud_inventory_inuse", SpriteOf("HudInventory"));
            game.Run("press HudInventory");
            Assert.Equal("closed", game.State("inventory"));

            game.Run("press HudNotebook");
            Assert.Equal("open", game.State("notebook"));
            Assert.Equal("hud_notebook_inuse", SpriteOf("HudNotebook"));
            game.Run("press HudNotebook");
            Assert.Equal("closed", game.State("notebook"));
            Assert.Equal("World", game.State("gameplay context"));
        }

        [Theory]
        [InlineData("press BlocClose")]
        [InlineData("click 200 540")]
        public void NotebookClosesByItsXOrAClickOutside(string close)
        {
            using var game = new TestGame();
            game.Run("press Iniciar", "frames 2");
            game.Run("mclick");

            // The notebook closes either by its X or by a screen click at (200, 540). The
            // character stays at (0, -3), so the closing click does not also start a walk.
            game.Run(close, "frames 2");

            Assert.Equal("closed", game.State("notebook"));
            Assert.Equal("World", game.State("gameplay context"));
            Assert.Equal("hud_notebook_normal", SpriteOf("HudNotebook"));
            AssertNear(new Vector2(0f, -3f), CharacterPosition(game), 0.01f);
        }

        [Fact]
        public void PauseButtonStopsTimeAndVolverRestoresItWithTheWalkResuming()
        {
            using var game = new TestGame();
            game.Run("press Iniciar", "frames 2");
            game.Run("wclick 8 -3", "wait 0.5");

            // Pausing mid-walk sets time scale 0, context Pause, the mover's IsPaused flag and the
            // Pause cursor. Over half a second the x must not change to three decimals.
            game.Run("press HudPause");
            float pausedX = CharacterPosition(game).x;
            Assert.Equal("open, tab Options", game.State("others panel"));
            Assert.Equal("0.00", game.State("timeScale"));
            Assert.Equal("Pause", game.State("gameplay context"));
            Assert.True(TestGame.Find<CharacterMover2D>().IsPaused);
            Assert.Equal("Pause", game.State("cursor visual"));
            Assert.StartsWith("pause_", game.State("cursor texture"));
            Assert.Equal("hud_pause_inuse", SpriteOf("HudPause"));
            game.Run("wait 0.5");
            Assert.Equal(pausedX, CharacterPosition(game).x, 3);

            // Volver undoes every one of those. The walk then resumes to the original target (8,
            // -3), so the destination survives the pause.
            game.Run("press Volver");
            Assert.Equal("closed", game.State("others panel"));
            Assert.Equal("1.00", game.State("timeScale"));
            Assert.Equal("World", game.State("gameplay context"));
            Assert.False(TestGame.Find<CharacterMover2D>().IsPaused);
            Assert.Equal("Action", game.State("cursor visual"));
            game.Run("wait 2.5");
            AssertNear(new Vector2(8f, -3f), CharacterPosition(game), 0.1f);
        }

        [Fact]
        public void MenuStartReturnsToTheMainMenuAndLiftsThePause()
        {
            using var game = new TestGame();
            game.Run("press Iniciar", "frames 2", "press HudPause");

            // Leaving to the menu from the pause panel must also lift the pause: time scale 1,
            // context World, OutGame menu context and the menu cursor.
            game.Run("press MenuStart", "frames 2");

            Assert.Equal("MainMenu", game.State("scene"));
            Assert.Equal("OutGame", game.State("menu context"));
            Assert.Equal("World", game.State("gameplay context"));
            Assert.Equal("1.00", game.State("timeScale"));
            Assert.Equal("outgame_off", game.State("cursor texture"));
        }

        [Theory]
        [InlineData("key Escape")]
        [InlineData("click 200 540")]
        public void PauseClosesByEscapeOrAClickOutside(string close)
        {
            using var game = new TestGame();
            game.Run("press Iniciar", "frames 2");
            game.Run("press HudPause");

            // Escape or a click outside closes the pause panel and restores time. The click does
            // not move the character.
            game.Run(close, "frames 2");

            Assert.Equal("closed", game.State("others panel"));
            Assert.Equal("1.00", game.State("timeScale"));
            Assert.Equal("World", game.State("gameplay context"));
            AssertNear(new Vector2(0f, -3f), CharacterPosition(game), 0.01f);
        }

        [Fact]
        public void NotebookCannotOpenWhilePaused()
        {
            using var game = new TestGame();
            game.Run("press Iniciar", "frames 2");
            game.Run("press HudPause");

            // While paused, neither the middle click nor the HUD button opens the notebook. The
            // button press also shows the toast asking to close the current panel first.
            game.Run("mclick");
            Assert.Equal("closed", game.State("notebook"));

            game.Run("press HudNotebook");
            Assert.Equal("closed", game.State("notebook"));
            Assert.Equal("Pause", game.State("gameplay context"));
            Assert.Equal("Cierra el panel actual antes de abrir otro", game.State("hud toast"));
        }

        [Fact]
        public void MoodAndClockCallsChangeTheHudIcons()
        {
            using var game = new TestGame();
            game.Run("press Iniciar", "frames 2");
            Assert.Equal("mood_balance_on", SpriteOf("MoodBalance"));
            Assert.Equal("watch_ok", SpriteOf("ClockIcon"));

            // Setting the mood to High lights only that icon and turns the other two off.
            game.Run("mood set High", "frames 1");
            Assert.Equal("mood_high_on", SpriteOf("MoodHigh"));
            Assert.Equal("mood_balance_off", SpriteOf("MoodBalance"));
            Assert.Equal("mood_down_off", SpriteOf("MoodDown"));

            // A 0.1 s clock checked after 0.2 s is Expired and shows the timeout watch.
            game.Run("clock start 0.1", "wait 0.2");
            Assert.Equal("Expired", game.State("clock state"));
            Assert.Equal("watch_timeout", SpriteOf("ClockIcon"));
        }

        [Fact]
        public void HurryUpBlinksTheBaseMoodIconAndRestoreStopsIt()
        {
            using var game = new TestGame();
            game.Run("press Iniciar", "frames 2");
            game.Run("mood set Down", "frames 1");

            game.Run("mood hurry");
            Assert.Equal("HurryUp", game.State("mood"));
            // SpritesOver takes one sprite per frame. Down showing both off and on across 60
            // frames means it blinks, while Balance stays off throughout.
            Assert.Equal(new[] { "mood_down_off", "mood_down_on" }, SpritesOver(game, "MoodDown", 60));
            Assert.Equal(new[] { "mood_balance_off" }, SpritesOver(game, "MoodBalance", 10));

            // Restore returns the mood to the one set before the hurry, here Down, and the icon
            // stays on.
            game.Run("mood restore");
            Assert.Equal("Down", game.State("mood"));
            Assert.Equal(new[] { "mood_down_on" }, SpritesOver(game, "MoodDown", 60));
        }

        [Fact]
        public void ClockTurnsWarningThenExpiredAndStops()
        {
            using var game = new TestGame();
            game.Run("press Iniciar", "frames 2");

            // Over 1.5 s with a warning at 1: at 0.2 s, 1.3 s remain and the state is Normal. At
            // 0.8 s, 0.7 s remain, so the state is Warning, and the watch alternates between its
            // two sprites.
            game.Run("clock warn 1", "clock start 1.5", "wait 0.2");
            Assert.Equal("Normal", game.State("clock state"));
            Assert.Equal("yes", game.State("clock running"));

            game.Run("wait 0.6");
            Assert.Equal("Warning", game.State("clock state"));
            Assert.Equal(new[] { "watch_ok", "watch_timeout" }, SpritesOver(game, "ClockIcon", 30));

            // By 1.8 s the clock has expired, stopped at 0.00 and shows only the timeout sprite.
            game.Run("wait 1");
            Assert.Equal("Expired", game.State("clock state"));
            Assert.Equal("no", game.State("clock running"));
            Assert.Equal("0.00", game.State("clock time"));
            Assert.Equal(new[] { "watch_timeout" }, SpritesOver(game, "ClockIcon", 30));
        }

        [Fact]
        public void WheelCyclesTheCursorAndTheHoverStateFollowsTheHotspot()
        {
            using var game = new TestGame();
            game.Run("press Iniciar", "frames 2");
            Assert.Equal("Action", game.State("cursor selected"));

            // Each scroll step moves the selected cursor Action → Perceive → Talk, and a third
            // step wraps back to Action.
            game.Run("scroll 1");
            Assert.Equal("Perceive", game.State("cursor selected"));
            game.Run("scroll 1");
            Assert.Equal("Talk", game.State("cursor selected"));
            Assert.Equal("talk_off", game.State("cursor texture"));

            // Over the plant, Talk is Available, so the texture lights and the label reads "Hablar
            // con Planta". Over the picture it is NotAvailable and stays off.
            game.Run(MouseAt(3.5f, 0f));
            Assert.Equal("Available", game.State("cursor hover"));
            Assert.Equal("talk_on", game.State("cursor texture"));
            Assert.Equal("Hablar con Planta", game.State("hover label"));

            game.Run(MouseAt(-4f, 1.5f));
            Assert.Equal("NotAvailable", game.State("cursor hover"));
            Assert.Equal("talk_off", game.State("cursor texture"));

            // At this screen point the visual shows Action while the selection stays Talk, so
            // visual and selection are kept apart.
            game.Run("mouse 1600 1000");
            Assert.Equal("Action", game.State("cursor visual"));
            Assert.Equal("Talk", game.State("cursor selected"));

            game.Run("scroll 1");
            Assert.Equal("Action", game.State("cursor selected"));
        }

        [Fact]
        public void GateBlocksWorldInputUntilTheFrameEnds()
        {
            using var game = new TestGame();
            game.Run("press Iniciar", "frames 2");

            // The gate blocks world input only for the current frame and reopens after one frame
            // runs.
            game.Run("gate");
            Assert.Equal("blocked", game.State("world input gate"));

            game.Run("frames 1");
            Assert.Equal("open", game.State("world input gate"));
        }

        [Fact]
        public void ClickOutsideTheWalkableAreaWalksToItsNearestPoint()
        {
            using var game = new TestGame();
            game.Run("press Iniciar", "frames 2");

            // A point far above the floor is clamped to the floor's top edge y = -1.5. Scale there
            // is 1 + (0.8 - 1) * 3 / 3 = 0.80.
            game.Run("wclick 2 4", "wait 1.5");

            AssertNear(new Vector2(2f, -1.5f), CharacterPosition(game), 0.1f);
            Assert.Equal("(0.80, 0.80)", game.State("character scale"));
        }

        [Theory]
        [InlineData("wclick 3.5 0")]
        [InlineData("click 80 1000")]
        public void ClicksOnHotspotsOrTheHudDoNotWalk(string click)
        {
            using var game = new TestGame();
            game.Run("press Iniciar", "frames 2");

            // A world click on the plant or a screen click on the HUD must leave the character at
            // (0, -3), not moving.
            game.Run(click, "frames 5");

            AssertNear(new Vector2(0f, -3f), CharacterPosition(game), 0.01f);
            Assert.Equal("no", game.State("character moving"));
        }

        [Fact]
        public void HoldingTheButtonRetargetsOnlyAfterTheThrottle()
        {
            using var game = new TestGame();
            game.Run("press Iniciar", "frames 2");
            var agent = TestGame.Find<NavMeshAgent>();
            game.Run("wait 0.6");

            // Pressing sets the destination at once.
            game.Run(DownAt(5f, -3f));
            Assert.Equal(5f, agent.destination.x, 1);

            // After 0.3 s of holding over a new point the destination is still x 5. After 0.6 s it
            // has moved, so re-targeting waits for a throttle between those times.
            game.Run(MouseAt(-5f, -3f), "wait 0.3");
            Assert.Equal(5f, agent.destination.x, 1);

            game.Run("wait 0.3");
            Assert.True(agent.destination.x < 0f, "after 500 ms the held button should re-target");
            // The button is released so the held state does not outlive the test.
            game.Run("up");
        }

        [Fact]
        public void WalkingAwayFromTheInteractionPointCancelsTheEvent()
        {
            using var game = new TestGame();
            game.Run("press Iniciar", "frames 2");
            // The walk to the picture arrives and its thought shows, with the event still pending.
            game.Run("wclick -4 1.5", "wait 1.2");
            Assert.Equal(CuadroThought, game.State("bubble"));

            // A new click walks away while the pointer rests on the plant.
            game.Run("wclick 2 -3", MouseAt(3.5f, 0f));
            Assert.Equal("Usar Planta", game.State("hover label"));
            // The loop waits at most 25 frames for the hover to clear, and the assert below then
            // fails if it never did.
            for (int i = 0; i < 25 && game.State("hover label") != null; i++)
            {
                game.Run("frames 1");
            }

            // The cancel clears the hover; the plant under the pointer must lose its highlight with it.
            Assert.Null(game.State("hover label"));
            game.Run(MouseAt(0f, -3.5f));
            // Once the pointer leaves, the plant's child sprite renderer used for its highlight
            // must be disabled.
            Assert.False(GameObject.Find("HotspotPlanta").GetComponentInChildren<SpriteRenderer>().enabled);

            // After 1.5 s there is still no bubble, so the picture's event never ran.
            game.Run("wait 1.5");
            Assert.Null(game.State("bubble"));
        }

        [Fact]
        public void CursorTheHotspotLacksShowsTheUnavailableToast()
        {
            using var game = new TestGame();
            game.Run("press Iniciar", "frames 2");
            // One scroll selects Perceive, which the picture does not offer. The click only shows
            // the toast and does not walk.
            game.Run("scroll 1");

            game.Run("wclick -4 1.5", "frames 2");

            Assert.Equal("Opción no disponible", game.State("toast"));
            Assert.Equal("no", game.State("character moving"));
        }

        [Fact]
        public void EdgeThresholdCameraMovesOnlyPastTheThreshold()
        {
            using var game = new TestGame();
            game.Run("press Iniciar", "frames 2");
            SceneKit.Set(TestGame.Find<CameraFollow2D>(), "mode", CameraFollowMode.EdgeThreshold);

            // Stopping at x 1.8 leaves the camera at 0, still inside the threshold.
            game.Run("wclick 1.8 -3", "wait 1");
            Assert.True(CharacterPosition(game).x > 1.7f);
            Assert.Equal("0.00", game.State("camera x"));

            // Walking on to 5 moves the camera past 2 while keeping it within 2 units of the
            // character.
            game.Run("wclick 5 -3", "wait 1.5");
            float camera = CameraX(game);
            Assert.True(camera > 2f, "camera x " + camera);
            Assert.True(Math.Abs(CharacterPosition(game).x - camera) <= 2f);
        }

        [Fact]
        public void SmoothCameraLagsThenReachesTheCharacter()
        {
            using var game = new TestGame();
            game.Run("press Iniciar", "frames 2");
            SceneKit.Set(TestGame.Find<CameraFollow2D>(), "mode", CameraFollowMode.Smooth);

            game.Run("wclick 5 -3", "wait 0.5");
            // Half a second in, the smooth camera trails the character by more than 0.1. Two
            // seconds later it matches to one decimal.
            float lag = CharacterPosition(game).x - CameraX(game);
            Assert.True(lag > 0.1f, "lag " + lag);

            game.Run("wait 2");
            Assert.Equal(CharacterPosition(game).x, CameraX(game), 1);
        }

        [Fact]
        public void BackgroundNarrowerThanTheViewPinsTheCameraToItsCentre()
        {
            using var game = new TestGame();
            game.Run("press Iniciar", "frames 2");
            var background = GameObject.Find("Background");
            // The background becomes a 1000x1000 sprite centred at x 2. One frame later the camera
            // sits at 2.00 and stays there while the character walks past x -5.
            background.GetComponent<SpriteRenderer>().sprite = SceneKit.Sprite("narrow", 1000, 1000);
            background.transform.position = new Vector3(2f, 0f, 0f);

            game.Run("frames 1");
            Assert.Equal("2.00", game.State("camera x"));

            game.Run("wclick -6 -3", "wait 2");
            Assert.True(CharacterPosition(game).x < -5f);
            Assert.Equal("2.00", game.State("camera x"));
        }

        [Fact]
        public void InventoryOpenStateComesBackWhenARoomStarts()
        {
            using var game = new TestGame();
            game.Run("press Iniciar", "frames 2");
            game.Run("rclick");

            // The inventory opened in Game_Empty must still be open, shown and with its in-use
            // icon after the door into HomeHall.
            game.Run("wclick 7 0.5", "wait 2.5");

            Assert.Equal("HomeHall", game.State("scene"));
            Assert.Equal("open", game.State("inventory"));
            Assert.True(GameObject.Find("InventoryPanel") != null);
            Assert.Equal("hud_inventory_inuse", SpriteOf("HudInventory"));
        }

        private static Vector2 CharacterPosition(TestGame game)
        {
            // The state reads like "(x, y)": the brackets are stripped, the text is split on the
            // comma and each half is parsed.
            var parts = game.State("character position").Trim('(', ')').Split(',');
            return new Vector2(Parse(parts[0]), Parse(parts[1]));
        }

        private static float CameraX(TestGame game)
        {
            return Parse(game.State("camera x"));
        }

        private static float Parse(string text)
        {
            // Invariant culture keeps "0.83" parsing the same on any machine locale.
            return float.Parse(text.Trim(), CultureInfo.InvariantCulture);
        }

        private static void AssertNear(Vector2 expected, Vector2 actual, float tolerance)
        {
            // Distance is Euclidean, so the tolerance is a radius around the expected point.
            Assert.True(Vector2.Distance(expected, actual) <= tolerance, $"expected {expected}, was {actual}");
        }

        private static string SpriteOf(string objectName)
        {
            return GameObject.Find(objectName).GetComponent<Image>().sprite.name;
        }

        /// <summary>The distinct sprite names the image shows over that many frames, sorted.</summary>
        private static string[] SpritesOver(TestGame game, string objectName, int frames)
        {
            var names = new SortedSet<string>(StringComparer.Ordinal);
            for (int i = 0; i < frames; i++)
            {
                game.Run("frames 1");
                names.Add(SpriteOf(objectName));
            }

            // The Ordinal SortedSet gives a fixed order, so the result can be compared with a
            // literal array: "mood_down_off" sorts before "mood_down_on".
            return new List<string>(names).ToArray();
        }

        private static string MouseAt(float x, float y)
        {
            return ScreenCommand("mouse", x, y);
        }

        private static string ClickAt(float x, float y)
        {
            return ScreenCommand("click", x, y);
        }

        private static string DownAt(float x, float y)
        {
            return ScreenCommand("down", x, y);
        }

        private static string ScreenCommand(string command, float x, float y)
        {
            // The world point is converted with the main camera as it stands when the command is
            // built. If the camera moves before the command runs, the point lands elsewhere in the
            // world. Invariant formatting keeps decimal points in the command text.
            Vector3 screen = Camera.main.WorldToScreenPoint(new Vector3(x, y, 0f));
            return string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}", command, screen.x, screen.y);
        }
    }
}
