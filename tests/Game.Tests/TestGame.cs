/*
 * Starts the game the way the host does (its scenes, the "Bootstrap" scene first, frames of
 * 0.02 s) in a fresh save folder, feeds it host commands and reads back the host's `state` lines
 * and the log.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public sealed class TestGame : IDisposable
    {
        private readonly StringWriter _output = new StringWriter();
        private readonly TextWriter _console;
        private readonly StringWriter _log = new StringWriter();

        public TestGame(string dataPath = null)
        {
            DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Host = new GameHost(_output);
            _console = Console.Out;
            Console.SetOut(_log);
            Host.Boot(DataPath);
        }

        public string DataPath { get; }

        public GameHost Host { get; }

        /// <summary>Everything the game logged since the test started.</summary>
        public string Log => _log.ToString();

        /// <summary>Restarts the game on the same save folder, like a new start of the program.</summary>
        public void Restart()
        {
            Host.Boot(DataPath);
        }

        /// <summary>Runs host commands; a host error (unknown command, missing object) fails the test.</summary>
        public void Run(params string[] lines)
        {
            foreach (var line in lines)
            {
                _output.GetStringBuilder().Clear();
                Host.Execute(line);
                Assert.DoesNotContain("[Host]", _output.ToString());
            }
        }

        /// <summary>The value of one line of the host's `state` report, or null when it is not printed.</summary>
        public string State(string label)
        {
            _output.GetStringBuilder().Clear();
            Host.Execute("state");
            foreach (var line in _output.ToString().Split('\n'))
            {
                if (line.StartsWith(label + ":", StringComparison.Ordinal))
                {
                    return line.Substring(label.Length + 1).Trim();
                }
            }

            return null;
        }

        public static T Find<T>() where T : UnityEngine.Object
        {
            return UnityEngine.Object.FindFirstObjectByType<T>(FindObjectsInactive.Include);
        }

        /// <summary>The text of the active UI object with that name.</summary>
        public static string Text(string name)
        {
            return GameObject.Find(name).GetComponent<TMPro.TMP_Text>().text;
        }

        public void Dispose()
        {
            EngineHost.Reset();
            Console.SetOut(_console);
            if (Directory.Exists(DataPath))
            {
                Directory.Delete(DataPath, true);
            }
        }
    }
}
