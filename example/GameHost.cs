/*
 * The console host's driver: boots the game at the "Bootstrap" scene, runs frames of fixed
 * length and turns typed commands into mouse and keyboard input (through the engine stand-in's
 * host members) or into the calls level scripts would make (mood, clock, thoughts, input gate).
 * Used by Program and by the tests.
 */
using System;
using System.Globalization;
using System.IO;
using NORDERIA.Bootstrap;
using NORDERIA.GameState;
using NORDERIA.Input;
using NORDERIA.Interactions;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

namespace Example
{
    /// <summary>
    /// The only instance state is the output writer. Everything the commands touch is static engine
    /// state: EngineHost, Mouse.current, Keyboard.current, the active scene and AppRoot. Two hosts
    /// would therefore drive the same game.
    /// </summary>
    public sealed class GameHost
    {
        /// <summary>Duración de cada frame que corre el host, en segundos (50 frames por segundo).</summary>
        public const float FrameSeconds = 0.02f;

        /// <summary>
        /// Boot waits at most this many frames for the scene to leave Bootstrap. At FrameSeconds
        /// each, that is 1 simulated second. If the limit is hit, Boot still runs its extra frame
        /// and returns without error.
        /// </summary>
        public const int BootFrameLimit = 50;

        /// <summary>
        /// This is plain text printed by Program after booting. Adding or renaming a case in
        /// Execute does not change it.
        /// </summary>
        public const string CommandHint =
            "Comandos: wait S | frames N | mouse X Y | click X Y | down X Y | up | wclick X Y | rclick | mclick | " +
            "scroll N | press NOMBRE | type NOMBRE TEXTO | enter NOMBRE | key TECLA | mood set|base|hurry|restore [High|Balance|Down] | " +
            "clock start S|pause|resume|stop|reset|warn S | think TEXTO | gate | state | screen | quit";

        /// <summary>
        /// This receives scene-load lines, "[Host]" error lines and the state reports. It is never
        /// null once the constructor has run.
        /// </summary>
        private readonly TextWriter _output;

        public GameHost(TextWriter output)
        {
            // A null writer becomes TextWriter.Null, so output is discarded instead of every
            // WriteLine throwing.
            _output = output ?? TextWriter.Null;
        }

        /// <summary>
        /// Arranca el juego desde cero: reinicia el motor, fija la carpeta de datos (null = la de por
        /// defecto) y la pantalla 1920x1080, registra las escenas, carga "Bootstrap" y corre frames
        /// hasta que la escena activa deja de ser "Bootstrap" (como mucho 50), y uno más para que
        /// corran los Start de la escena cargada, como antes del primer frame que se ve.
        /// </summary>
        public void Boot(string dataPath)
        {
            // The reset comes first, so the data path, resolution and scene handler below apply to
            // the engine the game is about to start on.
            EngineHost.Reset();
            // With null the default persistent data path stays; Program prints whichever path is
            // in use after Boot.
            if (dataPath != null)
            {
                Application.SetPersistentDataPath(dataPath);
            }

            // The scene builders lay out their canvases for this size. For example, the HUD icon
            // at canvas x -880 lands at screen x 960 - 880 = 80.
            Screen.SetResolution(1920, 1080, false);
            // This logs every load, including the one Bootstrap triggers and later door changes.
            // The handler is added on each Boot call.
            SceneManager.sceneLoaded += (scene, mode) => _output.WriteLine($"Escena cargada: {scene.name}");
            // Scenes are registered before Start so the engine can resolve the name it is asked to
            // load.
            Scenes.RegisterAll();
            EngineHost.Start(Scenes.Bootstrap);

            // The condition is checked before each frame. If Bootstrap switches during its third
            // frame, the loop runs 3 frames and then stops.
            for (int i = 0; i < BootFrameLimit && SceneManager.GetActiveScene().name == Scenes.Bootstrap; i++)
            {
                Frames(1);
            }

            // This frame runs whether or not the limit was reached.
            Frames(1);
        }

        public void Frames(int n)
        {
            // Zero or a negative n runs nothing.
            for (int i = 0; i < n; i++)
            {
                // Every frame advances simulated time by exactly FrameSeconds, no matter how long
                // the frame takes in real time.
                EngineHost.RunFrame(FrameSeconds);
            }
        }

        /// <summary>Corre los frames que hacen falta para cubrir esos segundos (redondeando hacia arriba).</summary>
        public void Wait(float seconds)
        {
            // Zero and negative values run no frames. The wait command has already rejected
            // negatives, so from a script only 0 gets here.
            if (seconds <= 0f)
            {
                return;
            }

            // The 1e-4 absorbs float error that lands just above a whole count: a quotient of
            // 50.00001 gives 50 frames, not 51. For 0.03 s, 1.5 becomes 2 frames. A tiny value
            // such as 0.000001 s gives a negative number whose ceiling is 0, so no frame runs.
            Frames((int)Math.Ceiling(seconds / FrameSeconds - 1e-4));
        }

        /// <summary>
        /// Ejecuta una línea de comando. Devuelve false solo con "quit". Un error (comando desconocido,
        /// argumento que falta o no vale, objeto que no está) imprime una línea y sigue.
        /// </summary>
        public bool Execute(string line)
        {
            // A null line is a no-op that keeps the loop going; Program stops on null input by
            // itself.
            if (line == null)
            {
                return true;
            }

            // Only line breaks are removed from line, so type and think keep any trailing spaces
            // of their text.
            line = line.TrimEnd('\r', '\n');
            string trimmed = line.Trim();
            // Blank lines and lines starting with # are skipped, so command scripts can carry
            // comments.
            if (trimmed.Length == 0 || trimmed.StartsWith("#", StringComparison.Ordinal))
            {
                return true;
            }

            // A null separator splits on any whitespace, and RemoveEmptyEntries merges runs of it.
            // Because trimmed is not empty, args[0] always exists.
            string[] args = trimmed.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            // Only the command word is lower-cased; arguments such as object names keep their
            // case.
            string command = args[0].ToLowerInvariant();

            // Every failure inside a command is printed and swallowed, so a script goes on with
            // its next line.
            try
            {
                switch (command)
                {
                    case "quit":
                        // This is the only path that returns false and ends Program's loop.
                        return false;
                    case "wait":
                        CommandWait(args);
                        break;
                    case "frames":
                        CommandFrames(args);
                        break;
                    case "mouse":
                        CommandMouse(args);
                        break;
                    case "click":
                        CommandClick(args);
                        break;
                    case "down":
                        CommandDown(args);
                        break;
                    case "up":
                        // This releases the left button at the current position without moving it,
                        // ending a drag started with down.
                        Mouse.current.SetButton(MouseButton.Left, false);
                        Frames(1);
                        break;
                    case "wclick":
                        CommandWorldClick(args);
                        break;
                    case "rclick":
                        ClickButton(MouseButton.Right);
                        break;
                    case "mclick":
                        ClickButton(MouseButton.Middle);
                        break;
                    case "scroll":
                        CommandScroll(args);
                        break;
                    case "press":
                        CommandPress(args);
                        break;
                    case "type":
                        // type and think receive the raw line because their text may contain
                        // spaces that args has split apart.
                        CommandType(line, args);
                        break;
                    case "enter":
                        CommandEnter(args);
                        break;
                    case "key":
                        CommandKey(args);
                        break;
                    case "mood":
                        CommandMood(args);
                        break;
                    case "clock":
                        CommandClock(args);
                        break;
                    case "think":
                        CommandThink(line, args);
                        break;
                    case "gate":
                        CommandGate();
                        break;
                    case "state":
                        StateReport.Print(_output);
                        break;
                    case "screen":
                        StateReport.PrintScreen(_output);
                        break;
                    default:
                        Error($"Comando desconocido: '{args[0]}'.");
                        break;
                }
            }
            catch (HostCommandException e)
            {
                // These messages already start with the command name and are printed unchanged.
                Error(e.Message);
            }
            catch (Exception e)
            {
                // Any other exception, typically thrown by game code during the frames a command
                // runs, is printed with its type name.
                Error($"'{args[0]}' falló: {e.GetType().Name}: {e.Message}");
            }

            // After an error the host still returns true; only quit stops it.
            return true;
        }

        // -------------------- Ratón --------------------

        /// <summary>Mueve el ratón a (x, y) en píxeles de pantalla y pulsa y suelta el botón izquierdo.</summary>
        private void Click(float x, float y)
        {
            // The pointer moves before the press, so the frame that sees the button down already
            // has it at (x, y).
            Mouse.current.SetPosition(new Vector2(x, y));
            ClickButton(MouseButton.Left);
        }

        /// <summary>
        /// A click costs two frames (0.04 s simulated): the button is seen held during one frame
        /// and released during the next. rclick and mclick use this at the current pointer
        /// position.
        /// </summary>
        private void ClickButton(MouseButton button)
        {
            Mouse.current.SetButton(button, true);
            Frames(1);
            Mouse.current.SetButton(button, false);
            Frames(1);
        }

        private void CommandWait(string[] args)
        {
            // Zero is allowed and runs nothing.
            float seconds = ParseFloat(args, 1, "segundos");
            if (seconds < 0f)
            {
                throw new HostCommandException("wait: los segundos no pueden ser negativos.");
            }

            Wait(seconds);
        }

        private void CommandFrames(string[] args)
        {
            // frames 0 is accepted and runs nothing.
            int n = ParseInt(args, 1, "número de frames");
            if (n < 0)
            {
                throw new HostCommandException("frames: el número no puede ser negativo.");
            }

            Frames(n);
        }

        /// <summary>Mueve el ratón y corre un frame, para que se procesen el hover y sus eventos.</summary>
        private void CommandMouse(string[] args)
        {
            // If the left button is still held from down, this move is a drag step.
            Mouse.current.SetPosition(ParsePoint(args));
            Frames(1);
        }

        private void CommandClick(string[] args)
        {
            var point = ParsePoint(args);
            Click(point.x, point.y);
        }

        private void CommandDown(string[] args)
        {
            // The button stays pressed until an up command, and mouse commands in between drag.
            Mouse.current.SetPosition(ParsePoint(args));
            Mouse.current.SetButton(MouseButton.Left, true);
            Frames(1);
        }

        private void CommandWorldClick(string[] args)
        {
            // X and Y are world units on the z = 0 plane, where the sprites and hotspots sit.
            var world = ParsePoint(args);
            var camera = Camera.main;
            // Camera.main depends on the MainCamera tag that both scene builders set.
            if (camera == null)
            {
                throw new HostCommandException("wclick: no hay Camera.main en la escena.");
            }

            // This gives screen pixels. With the room camera at x 0, size 5 and a 1920x1080
            // screen, world (0, 0) maps to (960, 540), at 108 pixels per unit.
            Vector3 screen = camera.WorldToScreenPoint(new Vector3(world.x, world.y, 0f));
            Click(screen.x, screen.y);
        }

        private void CommandScroll(string[] args)
        {
            // Only the vertical axis is used; the sign is passed through as typed.
            float amount = ParseFloat(args, 1, "cantidad");
            Mouse.current.AddScroll(new Vector2(0f, amount));
            Frames(1);
        }

        // -------------------- UI por nombre --------------------

        private void CommandPress(string[] args)
        {
            // The name is a single token because args is split on whitespace, so objects whose
            // names contain spaces cannot be targeted.
            var go = FindActive(args, "press");
            var rect = go.GetComponent<RectTransform>();
            if (rect == null)
            {
                throw new HostCommandException($"press: '{go.name}' no es un objeto de UI (no tiene RectTransform).");
            }

            // Corners 0 and 2 are bottom-left and top-right, so their midpoint is the rect's
            // centre. A button spanning (800, 500) to (1120, 580) is clicked at (960, 540), which
            // is used as screen pixels.
            var corners = new Vector3[4];
            rect.GetWorldCorners(corners);
            float x = (corners[0].x + corners[2].x) * 0.5f;
            float y = (corners[0].y + corners[2].y) * 0.5f;
            Click(x, y);
        }

        /// <summary>"type NOMBRE TEXTO": el texto es el resto de la línea; sin texto deja el campo vacío.</summary>
        private void CommandType(string line, string[] args)
        {
            // The text is assigned directly, with no keystrokes and no submit; the enter command
            // does the submit.
            var input = FindInput(args, "type");
            input.text = RestOfLine(line, 2);
        }

        private void CommandEnter(string[] args)
        {
            var input = FindInput(args, "enter");
            // This invokes the field's submit listeners with its current text, without keyboard
            // focus or an Enter key press.
            input.onSubmit.Invoke(input.text);
        }

        private void CommandKey(string[] args)
        {
            string name = Arg(args, 1, "tecla");
            // TryParse is case-insensitive, so "escape" and "Escape" both work. It also accepts
            // numbers and comma lists. IsDefined rejects combinations and undefined values, and
            // IsNumber rejects digit strings such as "5" that would otherwise map to whatever key
            // has that numeric value.
            if (!Enum.TryParse(name, true, out Key key) || !Enum.IsDefined(typeof(Key), key) || IsNumber(name))
            {
                throw new HostCommandException($"key: tecla desconocida '{name}'.");
            }

            // This uses the same one-frame press and one-frame release as a mouse click.
            Keyboard.current.SetKey(key, true);
            Frames(1);
            Keyboard.current.SetKey(key, false);
            Frames(1);
        }

        // -------------------- Llamadas de scripts de nivel --------------------

        private void CommandMood(string[] args)
        {
            // Exists is checked first so that Instance is only read when a root is present. A root
            // without a ChavalState gets the same message.
            var chaval = AppRoot.Exists ? AppRoot.Instance.ChavalState : null;
            if (chaval == null)
            {
                throw new HostCommandException("mood: no hay ChavalState (AppRoot no existe).");
            }

            // The action is matched case-insensitively, but the error echoes args[1] as typed.
            string action = Arg(args, 1, "set|base|hurry|restore").ToLowerInvariant();
            switch (action)
            {
                case "set":
                    // set and base read the mood from args[2]; hurry and restore ignore any
                    // further arguments.
                    chaval.SetMood(ParseMood(args));
                    break;
                case "base":
                    chaval.SetBaseMood(ParseMood(args));
                    break;
                case "hurry":
                    chaval.EnterHurryUp();
                    break;
                case "restore":
                    chaval.RestoreBaseMood();
                    break;
                default:
                    throw new HostCommandException($"mood: acción desconocida '{args[1]}' (set|base|hurry|restore).");
            }
        }

        private static ChavalMood ParseMood(string[] args)
        {
            // Only these three names are accepted, in any letter case.
            string name = Arg(args, 2, "humor (High|Balance|Down)");
            switch (name.ToLowerInvariant())
            {
                case "high":
                    return ChavalMood.High;
                case "balance":
                    return ChavalMood.Balance;
                case "down":
                    return ChavalMood.Down;
                default:
                    throw new HostCommandException($"mood: humor desconocido '{name}' (High|Balance|Down).");
            }
        }

        private void CommandClock(string[] args)
        {
            // This is the same guard as for mood, applied to the GameClock.
            var clock = AppRoot.Exists ? AppRoot.Instance.GameClock : null;
            if (clock == null)
            {
                throw new HostCommandException("clock: no hay GameClock (AppRoot no existe).");
            }

            string action = Arg(args, 1, "start|pause|resume|stop|reset|warn").ToLowerInvariant();
            switch (action)
            {
                case "start":
                    // Any finite number, negative included, is passed to the clock; ParseFloat
                    // only rejects NaN and infinity.
                    clock.StartCountdown(ParseFloat(args, 2, "segundos"));
                    break;
                case "pause":
                    clock.PauseCountdown();
                    break;
                case "resume":
                    clock.ResumeCountdown();
                    break;
                case "stop":
                    clock.StopCountdown();
                    break;
                case "reset":
                    clock.ResetClock();
                    break;
                case "warn":
                    clock.SetWarningThreshold(ParseFloat(args, 2, "segundos"));
                    break;
                default:
                    throw new HostCommandException($"clock: acción desconocida '{args[1]}' (start|pause|resume|stop|reset|warn).");
            }
        }

        private void CommandThink(string line, string[] args)
        {
            // One word ("think") is skipped, and everything after the single separating space is
            // kept as typed.
            string text = RestOfLine(line, 1);
            // Text made only of spaces counts as missing.
            if (string.IsNullOrWhiteSpace(text))
            {
                throw new HostCommandException("think: falta el texto.");
            }

            // The search ignores inactive objects. In the rooms RoomScenes creates one bridge, the
            // same object the hotspot events call Show on.
            var bridge = UnityEngine.Object.FindFirstObjectByType<MindBubbleBridge>();
            if (bridge == null)
            {
                throw new HostCommandException("think: no hay MindBubbleBridge activo en la escena.");
            }

            bridge.Show(text);
        }

        private void CommandGate()
        {
            // RoomScenes adds a WorldInputGate to each room, but MainMenuScene does not, so on the
            // menu this reports an error.
            var gate = UnityEngine.Object.FindFirstObjectByType<WorldInputGate>();
            if (gate == null)
            {
                throw new HostCommandException("gate: no hay WorldInputGate activo en la escena.");
            }

            gate.ConsumeNextInput();
        }

        // -------------------- Ayudas --------------------

        private void Error(string message)
        {
            // The prefix separates host messages from game output written to the same writer.
            _output.WriteLine("[Host] " + message);
        }

        private static GameObject FindActive(string[] args, string command)
        {
            string name = Arg(args, 1, "nombre del objeto");
            // GameObject.Find returns only active objects and also accepts a "/" separated
            // hierarchy path.
            var go = GameObject.Find(name);
            if (go == null)
            {
                throw new HostCommandException($"{command}: no hay ningún objeto activo llamado '{name}'.");
            }

            return go;
        }

        private static TMP_InputField FindInput(string[] args, string command)
        {
            var go = FindActive(args, command);
            // Only the found object itself is searched, not its children.
            var input = go.GetComponent<TMP_InputField>();
            if (input == null)
            {
                throw new HostCommandException($"{command}: '{go.name}' no tiene TMP_InputField.");
            }

            return input;
        }

        /// <summary>
        /// A missing argument is reported with the command word as the user typed it.
        /// </summary>
        private static string Arg(string[] args, int index, string what)
        {
            if (index >= args.Length)
            {
                throw new HostCommandException($"{args[0]}: falta el argumento ({what}).");
            }

            return args[index];
        }

        private static float ParseFloat(string[] args, int index, string what)
        {
            string text = Arg(args, index, what);
            // InvariantCulture makes "0.5" parse on any system locale; "0,5" fails because
            // NumberStyles.Float has no thousands separator. Text that parses to NaN or infinity,
            // such as "NaN", is rejected by the checks that follow.
            if (!float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float value)
                || float.IsNaN(value) || float.IsInfinity(value))
            {
                throw new HostCommandException($"{args[0]}: '{text}' no es un número válido ({what}).");
            }

            return value;
        }

        private static int ParseInt(string[] args, int index, string what)
        {
            string text = Arg(args, index, what);
            // Decimals and exponents such as "1.5" or "1e3" fail here, as do values outside the
            // int range.
            if (!int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int value))
            {
                throw new HostCommandException($"{args[0]}: '{text}' no es un entero válido ({what}).");
            }

            return value;
        }

        private static Vector2 ParsePoint(string[] args)
        {
            // X is read first, so with no arguments the missing X is the one reported.
            return new Vector2(ParseFloat(args, 1, "X"), ParseFloat(args, 2, "Y"));
        }

        private static bool IsNumber(string text)
        {
            // Used by CommandKey to reject numeric key names, including signed ones such as "+5".
            return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out _);
        }

        /// <summary>
        /// El texto que sigue a las primeras <paramref name="words"/> palabras de la línea (ya sin
        /// espacios al principio ni al final), separado de ellas por un espacio; los espacios
        /// interiores se conservan.
        /// </summary>
        private static string RestOfLine(string line, int words)
        {
            // Each pass skips leading whitespace and then one word. For "type Campo hola" with
            // words = 2, index stops on the space after "Campo".
            int index = 0;
            for (int w = 0; w < words; w++)
            {
                while (index < line.Length && char.IsWhiteSpace(line[index]))
                {
                    index++;
                }

                while (index < line.Length && !char.IsWhiteSpace(line[index]))
                {
                    index++;
                }
            }

            // Exactly one separator is skipped, so "think  hola" (two spaces) yields " hola" with
            // its leading space.
            if (index < line.Length)
            {
                index++;
            }

            // If the line ends right after the counted words, the result is the empty string,
            // which type uses to clear the field.
            return index < line.Length ? line.Substring(index) : "";
        }

        /// <summary>
        /// Marks errors in the user's command, whose message is printed alone. Any other exception
        /// is printed with its type name.
        /// </summary>
        private sealed class HostCommandException : Exception
        {
            public HostCommandException(string message)
                : base(message)
            {
            }
        }
    }
}
