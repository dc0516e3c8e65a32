/*
 * Builds the two playable rooms, "Game_Empty" and "HomeHall", the way their scene files would
 * set them: camera with bounds and follow, background, walkable floor registered on the navmesh,
 * the character with its anchors and spawner, the hotspots (one with an InteractionPoint and a
 * thought, one with Perceive and Talk events wired to MindBubbleBridge.Show, the door with its
 * legacy HotspotSceneLink), the world UI (hover label, mind bubble, toast), the HUD, the
 * inventory and notebook panels, the click catcher and the Others panel.
 *
 * Both rooms share one builder; HomeHall is Game_Empty mirrored on x (its door is on the left).
 *
 * Layout (world units; the camera shows about 17.8 x 10, x clamped to [-6.11, 6.11]):
 *   background 30 x 10 centred at 0; walkable box centre (0, -3) size 28 x 3;
 *   character starts at (0, -3) ("default" spawn); door hotspot at (7s, 0.5) size 2 x 4 with its
 *   InteractionPoint at (7s, -2.5); door spawn at (6s, -2.5); thought hotspot at (-4s, 1.5) size
 *   2 x 1.5 with its InteractionPoint at (-4s, -2.5); Perceive/Talk hotspot at (3.5s, 0) size
 *   1 x 2; s = 1 in Game_Empty and -1 in HomeHall.
 * Canvas sorting orders: WorldUI 0 < ClickCatcher 10 < Paneles 20 < OthersCanvas 30 < HUD 40.
 */
using NORDERIA.Cameras;
using NORDERIA.Characters;
using NORDERIA.Gameplay;
using NORDERIA.Input;
using NORDERIA.Interactions;
using NORDERIA.UI;
using NORDERIA.UI.Bloc;
using NORDERIA.UI.HUD;
using NORDERIA.UI.Inventory;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Both rooms go through Build with a RoomSpec. The public sorting orders decide which canvas
    /// draws above, and receives clicks before, which.
    /// </summary>
    public static class RoomScenes
    {
        // --- Capas de orden de los canvas (de abajo arriba) ---
        public const int WorldUiSortingOrder = 0;
        /// <summary>
        /// The click catcher sits above the world UI and under the panels, so open panels stay
        /// clickable above it.
        /// </summary>
        public const int ClickCatcherSortingOrder = 10;
        public const int PanelsSortingOrder = 20;
        public const int OthersSortingOrder = 30;
        /// <summary>
        /// The HUD is highest, so its buttons stay reachable while the inventory or notebook is
        /// open.
        /// </summary>
        public const int HudSortingOrder = 40;

        // --- Suelo caminable (compartido por las dos salas) ---
        private const float WalkableCenterX = 0f;
        /// <summary>
        /// These four values feed the floor collider, the navmesh rectangle, Chaval's start y and
        /// the range his scale follows.
        /// </summary>
        private const float WalkableCenterY = -3f;
        private const float WalkableWidth = 28f;
        private const float WalkableHeight = 3f;

        /// <summary>
        /// With Side 1 the door is on the right; this spec feeds every position below.
        /// </summary>
        public static void BuildGameEmpty()
        {
            Build(new RoomSpec
            {
                BackgroundSprite = "bg_game_empty",
                Side = 1f,
                DoorTargetScene = "HomeHall",
                ThoughtHotspotName = "Cuadro",
                ThoughtHotspotDescription = "Cuadro",
                ThoughtHotspotThought = "Un cuadro torcido. Alguien debería enderezarlo.",
                ThoughtHotspotActionResult = "Ya está recto. Mucho mejor.",
                TalkHotspotName = "Planta",
                TalkHotspotDescription = "Planta",
                TalkHotspotThought = "Una planta de plástico. Nunca se muere.",
                TalkHotspotPerceiveText = "Huele a polvo y a plástico.",
                TalkHotspotTalkText = "Hola, planta. La planta no contesta.",
            });
        }

        /// <summary>
        /// With Side -1 every x built from side is mirrored: the door hotspot sits at x -7 and its
        /// spawn at x -6.
        /// </summary>
        public static void BuildHomeHall()
        {
            Build(new RoomSpec
            {
                BackgroundSprite = "bg_home_hall",
                Side = -1f,
                DoorTargetScene = "Game_Empty",
                ThoughtHotspotName = "Espejo",
                ThoughtHotspotDescription = "Espejo",
                ThoughtHotspotThought = "Un espejo. Hoy tengo cara de lunes.",
                ThoughtHotspotActionResult = "Me peino un poco. Algo es algo.",
                TalkHotspotName = "Perchero",
                TalkHotspotDescription = "Perchero",
                TalkHotspotThought = "Un perchero lleno de abrigos.",
                TalkHotspotPerceiveText = "Huele a abrigo mojado.",
                TalkHotspotTalkText = "Hola, perchero. No contesta, como siempre.",
            });
        }

        /// <summary>Lo que cambia de una sala a otra.</summary>
        private sealed class RoomSpec
        {
            /// <summary>
            /// Passed to SceneKit.Sprite as a 3000 x 1000 pixel sprite.
            /// </summary>
            public string BackgroundSprite;
            /// <summary>1: puerta a la derecha; -1: sala en espejo, puerta a la izquierda.</summary>
            public float Side;
            /// <summary>
            /// This is used both as the door's target and as the originId of the spawn next to the
            /// door. Arriving from HomeHall therefore places Chaval by Game_Empty's door, and the
            /// other way round.
            /// </summary>
            public string DoorTargetScene;

            public string ThoughtHotspotName;
            public string ThoughtHotspotDescription;
            public string ThoughtHotspotThought;
            public string ThoughtHotspotActionResult;

            public string TalkHotspotName;
            public string TalkHotspotDescription;
            public string TalkHotspotThought;
            public string TalkHotspotPerceiveText;
            public string TalkHotspotTalkText;
        }

        /// <summary>Referencias que las partes de la sala se pasan entre sí.</summary>
        private sealed class RoomRefs
        {
            /// <summary>
            /// Builders fill these in Build's order; each one may only read refs set by a builder
            /// called before it.
            /// </summary>
            public Camera Camera;
            public BoxCollider2D Walkable;
            public ClickToMoveController Chaval;
            public HotspotHoverLabel HoverLabel;
            public MindBubble MindBubble;
            public MindBubbleBridge Bridge;
            public ToastView Toast;
            public InventoryController Inventory;
            public BlocController Bloc;
        }

        private static void Build(RoomSpec spec)
        {
            // side is the same value as spec.Side, passed to BuildHotspots separately.
            var refs = new RoomRefs();
            var side = spec.Side;

            // El orden de creación es el orden de Awake/OnEnable al cargar la escena.
            var background = BuildBackground(spec.BackgroundSprite);
            // The camera needs the background renderer for its bounds, so the background is built
            // first.
            BuildCamera(refs, background);
            SceneKit.Go("EventSystem").AddComponent<EventSystem>();
            // The walkable box must exist before Chaval, whose click controller stores
            // refs.Walkable.
            BuildWalkable(refs);
            BuildChaval(refs);
            BuildSpawner(refs, spec);
            // This must come before BuildHotspots: BridgeEvent reads refs.Bridge, which is only
            // set here.
            BuildWorldUi(refs);
            BuildHotspots(refs, spec, side);
            BuildPanels(refs);
            BuildClickCatcher();
            BuildOthers();
            // The HUD reads refs.Bloc and refs.Inventory, so it follows BuildPanels.
            BuildHud(refs);
            // This runs last because the hotspot input controller reads almost every ref.
            BuildInputControllers(refs);
        }

        // ---------------------------------------------------------------------
        // Mundo
        // ---------------------------------------------------------------------

        private static SpriteRenderer BuildBackground(string spriteName)
        {
            var go = SceneKit.Go("Background", null, 0f, 0f);
            var renderer = go.AddComponent<SpriteRenderer>();
            // 3000 x 1000 px a 100 ppu: 30 x 10 unidades, más ancho que la vista (17.8 x 10).
            renderer.sprite = SceneKit.Sprite(spriteName, 3000, 1000);
            // At -100 the background draws behind the hotspot highlights (5) and Chaval (10).
            renderer.sortingOrder = -100;
            return renderer;
        }

        private static void BuildCamera(RoomRefs refs, SpriteRenderer background)
        {
            var go = SceneKit.Go("Main Camera");
            go.tag = "MainCamera";
            go.transform.position = new Vector3(0f, 0f, -10f);

            var camera = go.AddComponent<Camera>();
            camera.orthographic = true;
            camera.orthographicSize = 5f;
            refs.Camera = camera;

            // The header's x clamp of ±6.11 matches half the background width (15) minus half the
            // view width (8.89).
            var bounds = go.AddComponent<CameraBounds2D>();
            SceneKit.Set(bounds, "camara", camera);
            SceneKit.Set(bounds, "backgroundRenderer", background);

            // El target (Chaval) se asigna al construirlo.
            var follow = go.AddComponent<CameraFollow2D>();
            SceneKit.Set(follow, "boundsSource", bounds);
            SceneKit.Set(follow, "mode", CameraFollowMode.Rigid);
        }

        private static void BuildWalkable(RoomRefs refs)
        {
            var go = SceneKit.Go("Walkable", null, WalkableCenterX, WalkableCenterY);
            // On Default rather than Hotspots, so the hotspot mask never hits the floor.
            go.layer = LayerMask.NameToLayer("Default");
            var box = go.AddComponent<BoxCollider2D>();
            // The box spans x -14 to 14 and y -4.5 to -1.5.
            box.size = new Vector2(WalkableWidth, WalkableHeight);
            refs.Walkable = box;

            // El mismo rectángulo es la superficie del navmesh.
            NavMesh.AddSurface(new Rect(
                WalkableCenterX - WalkableWidth * 0.5f,
                WalkableCenterY - WalkableHeight * 0.5f,
                WalkableWidth,
                WalkableHeight));
        }

        private static void BuildChaval(RoomRefs refs)
        {
            // The default start is the centre of the floor, (0, -3).
            var go = SceneKit.Go("Chaval", null, 0f, WalkableCenterY);

            // Each sprite is 100 x 200 pixels, which is 1 x 2 units at 100 ppu; the walk frames
            // are named chaval_walk_0 to _3.
            var idle = SceneKit.Sprite("chaval_idle", 100, 200);
            var walk = new Sprite[4];
            for (var i = 0; i < walk.Length; i++)
            {
                walk[i] = SceneKit.Sprite("chaval_walk_" + i, 100, 200);
            }

            var renderer = go.AddComponent<SpriteRenderer>();
            renderer.sprite = idle;
            // Order 10 draws Chaval above the highlights (5) and the background (-100).
            renderer.sortingOrder = 10;

            var animator = go.AddComponent<CharacterSpriteAnimator>();
            SceneKit.Set(animator, "spriteRenderer", renderer);
            SceneKit.Set(animator, "idleSprite", idle);
            SceneKit.Set(animator, "walkSprites", walk);

            var agent = go.AddComponent<NavMeshAgent>();
            // At 4 units per second, walking the full 28-unit floor takes 7 s, which is 350 of
            // GameHost's frames.
            agent.speed = 4f;
            agent.stoppingDistance = 0f;

            var mover = go.AddComponent<CharacterMover2D>();
            SceneKit.Set(mover, "animator", animator);
            SceneKit.Set(mover, "agent", agent);
            // La escala sigue la y dentro del suelo: 0.8 al fondo (y -1.5), 1 delante (y -4.5).
            SceneKit.Set(mover, "highestYPosition", WalkableCenterY + WalkableHeight * 0.5f);
            SceneKit.Set(mover, "lowestYPosition", WalkableCenterY - WalkableHeight * 0.5f);
            SceneKit.Set(mover, "highestYScale", 0.8f);
            SceneKit.Set(mover, "lowestYScale", 1f);
            SceneKit.Set(mover, "useMidPoint", false);

            // El sprite (2 unidades de alto) está centrado en la posición de Chaval.
            var head = SceneKit.Go("HeadAnchor", go.transform, 0f, 1.3f);
            var foot = SceneKit.Go("FootAnchor", go.transform, 0f, -1f);

            var click = go.AddComponent<ClickToMoveController>();
            SceneKit.Set(click, "mover", mover);
            SceneKit.Set(click, "targetCamera", refs.Camera);
            SceneKit.Set(click, "walkableArea", refs.Walkable);
            // The same mask is given to the hotspot input controller, so both look only at the
            // Hotspots layer.
            SceneKit.Set(click, "hotspotLayer", HotspotMask());
            SceneKit.Set(click, "headAnchor", head.transform);
            SceneKit.Set(click, "footAnchor", foot.transform);
            refs.Chaval = click;

            // This completes the follow target that BuildCamera left unset.
            SceneKit.Set(refs.Camera.GetComponent<CameraFollow2D>(), "target", go.transform);
        }

        private static void BuildSpawner(RoomRefs refs, RoomSpec spec)
        {
            // At the origin, the spawn children's local positions equal world positions.
            var go = SceneKit.Go("SpawnerChaval", null, 0f, 0f);
            var spawner = go.AddComponent<SpawnerChaval>();

            // Junto a la puerta, mirando hacia el interior de la sala.
            var doorSpawn = SceneKit.Go("Spawn" + spec.DoorTargetScene.Replace("_", ""), go.transform, 6f * spec.Side, -2.5f);
            // This matches Chaval's initial position, (0, -3).
            var defaultSpawn = SceneKit.Go("SpawnDefault", go.transform, 0f, WalkableCenterY);

            SceneKit.Set(spawner, "chaval", refs.Chaval.transform);
            SceneKit.Set(spawner, "spawns", new[]
            {
                new SpawnerChaval.SpawnEntry
                {
                    // With Side 1 the door is on the right and faceRight is false, so he faces
                    // left into the room; HomeHall gives the opposite.
                    originId = spec.DoorTargetScene,
                    spawnPoint = doorSpawn.transform,
                    faceRight = spec.Side < 0f,
                },
                new SpawnerChaval.SpawnEntry
                {
                    originId = "default",
                    spawnPoint = defaultSpawn.transform,
                    faceRight = true,
                },
            });
        }

        // ---------------------------------------------------------------------
        // Hotspots
        // ---------------------------------------------------------------------

        private static void BuildHotspots(RoomRefs refs, RoomSpec spec, float side)
        {
            // 1. Con InteractionPoint y pensamiento; Action ejecuta un UnityEventHotspotEvent.
            //    Sin Perceive ni Talk.
            var thought = BuildHotspot(spec.ThoughtHotspotName, spec.ThoughtHotspotDescription, -4f * side, 1.5f, 2f, 1.5f);
            // Local (0, -4) under a hotspot at y 1.5 puts the point at world y -2.5, on the floor.
            // Being parented, it mirrors with the hotspot.
            var thoughtPoint = SceneKit.Go("InteractionPoint", thought.transform, 0f, -4f);
            SceneKit.Set(thought, "thoughtText", spec.ThoughtHotspotThought);
            SceneKit.Set(thought, "interactionPoint", thoughtPoint.transform);
            // The action's result is shown through the bridge, like a call set in the inspector.
            SceneKit.Set(thought, "actionEventBehaviour", BridgeEvent("EventoAccion", thought.transform, refs.Bridge, spec.ThoughtHotspotActionResult));
            SceneKit.Set(thought, "executeActionEvent", true);

            // 2. Sin InteractionPoint; Perceive y Talk muestran un texto en la burbuja.
            var talk = BuildHotspot(spec.TalkHotspotName, spec.TalkHotspotDescription, 3.5f * side, 0f, 1f, 2f);
            SceneKit.Set(talk, "thoughtText", spec.TalkHotspotThought);
            SceneKit.Set(talk, "perceiveEventBehaviour", BridgeEvent("EventoPercibir", talk.transform, refs.Bridge, spec.TalkHotspotPerceiveText));
            SceneKit.Set(talk, "talkEventBehaviour", BridgeEvent("EventoHablar", talk.transform, refs.Bridge, spec.TalkHotspotTalkText));

            // 3. La puerta: Action ejecuta el HotspotSceneLink legacy (sin actionEventBehaviour).
            var door = BuildHotspot("Puerta", "Puerta", 7f * side, 0.5f, 2f, 4f);
            // Local (0, -3) under the door at y 0.5 gives world (7s, -2.5), one unit from the door
            // spawn at 6s.
            var doorPoint = SceneKit.Go("InteractionPoint", door.transform, 0f, -3f);
            var link = door.gameObject.AddComponent<HotspotSceneLink>();
            SceneKit.Set(link, "targetSceneName", spec.DoorTargetScene);
            // Only sceneLink is set for the door's action; actionEventBehaviour stays unassigned.
            SceneKit.Set(door, "sceneLink", link);
            SceneKit.Set(door, "interactionPoint", doorPoint.transform);
            SceneKit.Set(door, "executeActionEvent", true);
        }

        private static HotspotController BuildHotspot(string name, string description, float x, float y, float width, float height)
        {
            // Objects are named "Hotspot" + name, for example HotspotPuerta.
            var go = SceneKit.Go("Hotspot" + name, null, x, y);
            // Putting the object on this layer is what makes the hotspot masks find this collider.
            go.layer = LayerMask.NameToLayer("Hotspots");

            var box = go.AddComponent<BoxCollider2D>();
            box.size = new Vector2(width, height);

            var highlight = SceneKit.Go("Highlight", go.transform, 0f, 0f);
            var highlightRenderer = highlight.AddComponent<SpriteRenderer>();
            // The pixel size is the size in units times 100, so the door's 2 x 4 gives a 200 x 400
            // sprite, matching the collider at 100 ppu.
            highlightRenderer.sprite = SceneKit.Sprite("highlight_" + name.ToLowerInvariant(), (int)(width * 100f), (int)(height * 100f));
            // Order 5 places highlights above the background and below Chaval.
            highlightRenderer.sortingOrder = 5;

            var visual = go.AddComponent<HotspotVisual>();
            SceneKit.Set(visual, "highlightRenderer", highlightRenderer);

            var hotspot = go.AddComponent<HotspotController>();
            SceneKit.Set(hotspot, "descriptionText", description);
            SceneKit.Set(hotspot, "actionHoverText", "Usar");
            SceneKit.Set(hotspot, "perceiveHoverText", "Percibir");
            SceneKit.Set(hotspot, "talkHoverText", "Hablar con");
            SceneKit.Set(hotspot, "visual", visual);
            SceneKit.Set(hotspot, "hotspotCollider", box);
            return hotspot;
        }

        /// <summary>UnityEventHotspotEvent con una llamada del inspector a MindBubbleBridge.Show(text).</summary>
        private static UnityEventHotspotEvent BridgeEvent(string name, Transform parent, MindBubbleBridge bridge, string text)
        {
            // Each event object is a child at the hotspot's origin and is named after the verb it
            // serves.
            var go = SceneKit.Go(name, parent, 0f, 0f);
            var hotspotEvent = go.AddComponent<UnityEventHotspotEvent>();
            var onExecute = new UnityEvent();
            // The text is stored as the listener's argument, so every run shows the same string.
            onExecute.AddPersistentListener(bridge, "Show", text);
            SceneKit.Set(hotspotEvent, "onExecute", onExecute);
            return hotspotEvent;
        }

        // ---------------------------------------------------------------------
        // UI del mundo: etiqueta, burbuja, toast
        // ---------------------------------------------------------------------

        private static void BuildWorldUi(RoomRefs refs)
        {
            // This is the lowest canvas, so the label, bubble and toast never cover panels or the
            // HUD.
            var canvas = SceneKit.Canvas("WorldUI", WorldUiSortingOrder);
            var canvasRect = canvas.GetComponent<RectTransform>();

            // Etiqueta de hover: hija directa del canvas, anclada al centro como el punto local.
            var labelRect = SceneKit.Ui("HoverLabel", canvas.transform, 0f, 0f, 320f, 60f);
            // With raycasting off, the label image does not intercept clicks under the pointer.
            NoRaycast(labelRect.gameObject.AddComponent<Image>());
            var labelText = SceneKit.Text("HoverLabelText", labelRect, 0f, 0f, 320f, 60f);
            var label = labelRect.gameObject.AddComponent<HotspotHoverLabel>();
            SceneKit.Set(label, "labelRect", labelRect);
            SceneKit.Set(label, "labelTMP", labelText);
            SceneKit.Set(label, "canvasRect", canvasRect);
            refs.HoverLabel = label;

            // Burbuja: el soporte ocupa el canvas con su pivot en el centro, como un Canvas.
            var holder = SceneKit.Stretch("MindBubble", canvas.transform);
            var bubblePanel = SceneKit.Ui("BubblePanel", holder, 0f, 0f, 420f, 120f);
            NoRaycast(bubblePanel.gameObject.AddComponent<Image>());
            var bubbleText = SceneKit.Text("BubbleText", bubblePanel, 0f, 0f, 400f, 110f);
            var bubble = holder.gameObject.AddComponent<MindBubble>();
            SceneKit.Set(bubble, "bubblePanel", bubblePanel.gameObject);
            SceneKit.Set(bubble, "bubblePanelRect", bubblePanel);
            SceneKit.Set(bubble, "bubbleText", bubbleText);
            // The holder, not the canvas itself, is given as canvasRect.
            SceneKit.Set(bubble, "canvasRect", holder);
            refs.MindBubble = bubble;

            // The bridge lives on its own root object; this is also what GameHost's think command
            // finds.
            var bridge = SceneKit.Go("MindBubbleBridge").AddComponent<MindBubbleBridge>();
            SceneKit.Set(bridge, "mindBubble", bubble);
            refs.Bridge = bridge;

            // Toast de "Opción no disponible".
            refs.Toast = BuildToast("Toast", canvas.transform, 0f, 200f);
        }

        private static ToastView BuildToast(string name, Transform parent, float x, float y)
        {
            var rect = SceneKit.Ui(name, parent, x, y, 700f, 80f, false);
            NoRaycast(rect.gameObject.AddComponent<Image>());
            var group = rect.gameObject.AddComponent<CanvasGroup>();
            // The toast starts invisible and lets clicks through until shown.
            group.alpha = 0f;
            group.blocksRaycasts = false;
            var text = SceneKit.Text(name + "Text", rect, 0f, 0f, 680f, 70f);
            var toast = rect.gameObject.AddComponent<ToastView>();
            SceneKit.Set(toast, "group", group);
            SceneKit.Set(toast, "text", text);
            return toast;
        }

        // ---------------------------------------------------------------------
        // Inventario y cuaderno
        // ---------------------------------------------------------------------

        private static void BuildPanels(RoomRefs refs)
        {
            // Order 20 puts the panels above the click catcher (10).
            var canvas = SceneKit.Canvas("Paneles", PanelsSortingOrder);

            // Inventario: franja arriba, entre los iconos de estado y los botones del HUD.
            var inventoryPanel = SceneKit.Panel("InventoryPanel", canvas.transform, 0f, 430f, 900f, 160f, false);
            SceneKit.Text("InventoryTitle", inventoryPanel.transform, 0f, 50f, 860f, 40f, "Inventario");
            var inventory = SceneKit.Go("InventoryController", canvas.transform).AddComponent<InventoryController>();
            SceneKit.Set(inventory, "panelRoot", inventoryPanel.gameObject);
            refs.Inventory = inventory;

            // Cuaderno: el panel ocupa la pantalla sin imagen (no tapa al ClickCatcher); solo la
            // ventana recibe clicks.
            var blocPanel = SceneKit.Stretch("BlocPanel", canvas.transform, false);
            var window = SceneKit.Panel("BlocWindow", blocPanel, 0f, 0f, 800f, 600f);
            SceneKit.Text("BlocTitle", window.transform, 0f, 250f, 700f, 60f, "Cuaderno");
            // At (370, 270) the close button sits in the top-right corner of the 800 x 600 window,
            // whose half-extents are 400 and 300.
            var close = SceneKit.Button("BlocClose", window.transform, 370f, 270f, 50f, 50f, "X");

            var bloc = SceneKit.Go("BlocController", canvas.transform).AddComponent<BlocController>();

            var closer = blocPanel.gameObject.AddComponent<ClickOutsideCloser>();
            SceneKit.Set(closer, "panelRoot", blocPanel);
            SceneKit.Set(closer, "contentRoot", window.rectTransform);
            var onClose = new UnityEvent();
            // The closer ends by calling bloc.Close through a persistent listener, so closing from
            // outside goes through the same method.
            onClose.AddPersistentListener(bloc, "Close");
            SceneKit.Set(closer, "onClose", onClose);

            SceneKit.Set(bloc, "panelRoot", blocPanel.gameObject);
            SceneKit.Set(bloc, "windowRoot", window.rectTransform);
            SceneKit.Set(bloc, "closeButton", close);
            // The bloc and its closer reference each other; both are wired here after both exist.
            SceneKit.Set(bloc, "clickOutsideCloser", closer);
            refs.Bloc = bloc;
        }

        // ---------------------------------------------------------------------
        // ClickCatcher y panel Otros
        // ---------------------------------------------------------------------

        private static void BuildClickCatcher()
        {
            var canvas = SceneKit.Canvas("ClickCatcher", ClickCatcherSortingOrder, false);
            var image = SceneKit.Stretch("ClickCatcherImage", canvas.transform).gameObject.AddComponent<Image>();
            // The full-screen image dims the world at 30% black and is what receives the clicks on
            // this canvas.
            image.color = new Color(0f, 0f, 0f, 0.3f);
            // The ClickCatcher component goes on the canvas object itself, which the controller
            // receives below.
            canvas.AddComponent<ClickCatcher>();

            var controller = SceneKit.Go("ClickCatcherController").AddComponent<ClickCatcherController>();
            SceneKit.Set(controller, "clickCatcherCanvas", canvas);
        }

        private static void BuildOthers()
        {
            // Order 30 places the Others panel above the inventory and notebook but below the HUD.
            var canvas = SceneKit.Canvas("OthersCanvas", OthersSortingOrder);
            SharedUi.OthersPanel(canvas.transform);
        }

        // ---------------------------------------------------------------------
        // HUD
        // ---------------------------------------------------------------------

        private static void BuildHud(RoomRefs refs)
        {
            // Order 40 puts the HUD above everything else in the room.
            var canvas = SceneKit.Canvas("HUD", HudSortingOrder);
            var hud = canvas.transform;

            // Iconos arriba a la izquierda (centros en pantalla: x 80, 180, 280, 400; y 1000).
            var moodHigh = BuildMoodIcon("MoodHigh", hud, -880f, "mood_high");
            var moodBalance = BuildMoodIcon("MoodBalance", hud, -780f, "mood_balance");
            var moodDown = BuildMoodIcon("MoodDown", hud, -680f, "mood_down");

            // Canvas x -560 gives screen x 400, with a wider gap after the mood icons.
            var clockImage = SceneKit.Panel("ClockIcon", hud, -560f, 460f, 80f, 80f);
            var watchOk = SceneKit.Sprite("watch_ok", 80, 80);
            clockImage.sprite = watchOk;
            var clock = clockImage.gameObject.AddComponent<HudClockIcon>();
            SceneKit.Set(clock, "spriteOk", watchOk);
            // The icon starts on the ok sprite; the timeout sprite is the other one it is given.
            SceneKit.Set(clock, "spriteTimeout", SceneKit.Sprite("watch_timeout", 80, 80));

            // Botones arriba a la derecha (centros en pantalla: x 1600, 1720, 1840; y 1000).
            var inventoryButton = BuildHudButton("HudInventory", hud, 640f, "hud_inventory");
            var notebookButton = BuildHudButton("HudNotebook", hud, 760f, "hud_notebook");
            var pauseButton = BuildHudButton("HudPause", hud, 880f, "hud_pause");

            // This is a separate toast from the world one, at y 320 (screen y 860) on the HUD
            // canvas.
            var hudToast = BuildToast("HudToast", hud, 0f, 320f);

            // El controlador se crea el último: su OnEnable usa los iconos ya despiertos.
            var controller = SceneKit.Go("HUDController", hud).AddComponent<HUDController>();
            SceneKit.Set(controller, "pauseButton", pauseButton);
            SceneKit.Set(controller, "notebookButton", notebookButton);
            SceneKit.Set(controller, "inventoryButton", inventoryButton);
            SceneKit.Set(controller, "highIcon", moodHigh);
            SceneKit.Set(controller, "balanceIcon", moodBalance);
            SceneKit.Set(controller, "downIcon", moodDown);
            SceneKit.Set(controller, "clockIcon", clock);
            SceneKit.Set(controller, "blocController", refs.Bloc);
            SceneKit.Set(controller, "inventoryController", refs.Inventory);
            SceneKit.Set(controller, "toastView", hudToast);
        }

        private static HudMoodIcon BuildMoodIcon(string name, Transform hud, float x, string spritePrefix)
        {
            // Each icon starts on its _off sprite.
            var image = SceneKit.Panel(name, hud, x, 460f, 80f, 80f);
            var inactive = SceneKit.Sprite(spritePrefix + "_off", 80, 80);
            image.sprite = inactive;
            var icon = image.gameObject.AddComponent<HudMoodIcon>();
            SceneKit.Set(icon, "spriteActive", SceneKit.Sprite(spritePrefix + "_on", 80, 80));
            SceneKit.Set(icon, "spriteInactive", inactive);
            return icon;
        }

        private static HudButton BuildHudButton(string name, Transform hud, float x, string spritePrefix)
        {
            var image = SceneKit.Panel(name, hud, x, 460f, 100f, 100f);
            var normal = SceneKit.Sprite(spritePrefix + "_normal", 100, 100);
            image.sprite = normal;
            // Selectable: para ClickOutsideCloser es un control navegable, así que un click en el
            // HUD no cierra el cuaderno antes de que el botón haga lo suyo.
            image.gameObject.AddComponent<Selectable>();
            var button = image.gameObject.AddComponent<HudButton>();
            SceneKit.Set(button, "spriteNormal", normal);
            SceneKit.Set(button, "spriteHover", SceneKit.Sprite(spritePrefix + "_hover", 100, 100));
            SceneKit.Set(button, "spriteInUse", SceneKit.Sprite(spritePrefix + "_inuse", 100, 100));
            return button;
        }

        // ---------------------------------------------------------------------
        // Entrada
        // ---------------------------------------------------------------------

        private static void BuildInputControllers(RoomRefs refs)
        {
            // With 0.2 s as delayBeforeEvent, GameHost needs 10 frames to cover it.
            var input = SceneKit.Go("HotspotInput").AddComponent<HotspotInputController>();
            SceneKit.Set(input, "targetCamera", refs.Camera);
            SceneKit.Set(input, "hotspotLayer", HotspotMask());
            SceneKit.Set(input, "hoverLabel", refs.HoverLabel);
            SceneKit.Set(input, "mindBubble", refs.MindBubble);
            SceneKit.Set(input, "toastView", refs.Toast);
            SceneKit.Set(input, "chavalController", refs.Chaval);
            SceneKit.Set(input, "inventoryController", refs.Inventory);
            SceneKit.Set(input, "blocController", refs.Bloc);
            SceneKit.Set(input, "delayBeforeEvent", 0.2f);

            var bindings = SceneKit.Go("GameplayContextBindings").AddComponent<GameplayContextBindings>();
            SceneKit.Set(bindings, "hotspotInputController", input);

            // No fields are set on the gate; it is just present in every room.
            SceneKit.Go("WorldInputGate").AddComponent<WorldInputGate>();
        }

        // ---------------------------------------------------------------------
        // Utilidades
        // ---------------------------------------------------------------------

        private static LayerMask HotspotMask()
        {
            // The mask has only the Hotspots layer's bit set. If that layer is index 8, the mask
            // is 256.
            LayerMask mask = 1 << LayerMask.NameToLayer("Hotspots");
            return mask;
        }

        private static void NoRaycast(Graphic graphic)
        {
            // Graphics with raycasting off let clicks pass through to whatever lies beneath them.
            graphic.raycastTarget = false;
        }
    }
}
