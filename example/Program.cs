/*
 * Console entry point: boots the game through GameHost and feeds it the commands read from
 * standard input, one a line, until "quit" or the end of the input.
 */
using System;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string dataPath = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length)
                {
                    dataPath = args[++i];
                }
                else
                {
                    Console.Error.WriteLine("Uso: Example [--data CARPETA]");
                    return 2;
                }
            }

            var host = new GameHost(Console.Out);
            host.Boot(dataPath);
            Console.Out.WriteLine("Partidas guardadas en: " + UnityEngine.Application.persistentDataPath);
            Console.Out.WriteLine(GameHost.CommandHint);

            bool interactive = !Console.IsInputRedirected;
            while (true)
            {
                if (interactive)
                {
                    Console.Out.Write("> ");
                    Console.Out.Flush();
                }

                string line = Console.In.ReadLine();
                if (line == null || !host.Execute(line))
                {
                    break;
                }
            }

            return 0;
        }
    }
}
