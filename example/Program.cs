// The start: the host's part that the engine would do. It starts the game-server stand-in on loopback,
// loads scene 0, then reads one command a line (see README.md) and prints the screen on request.
using System;
using System.IO;
using System.Text;
using GameServerStandIn;
using UnityEngine;
using UnityEngine.Hosting;

namespace Example
{
    public static class Program
    {
        public static int Main()
        {
            // UTF-8 on both streams lets the non-ASCII texts in the screen dump and in typed input
            // pass through unchanged.
            Console.OutputEncoding = Encoding.UTF8;
            Console.InputEncoding = Encoding.UTF8;
            // Without GAME_DATA_DIR, data comes from a game-data folder under the current
            // directory.
            string dataDir = Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? Path.Combine(Directory.GetCurrentDirectory(), "game-data");
            // The using declaration disposes the server when Main returns, on every return path
            // including those through Quit.
            using var server = new GameServer();
            server.Start();
            // The URL is published in the environment before Host.Reset and before any scene
            // loads.
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
            Host.Reset(dataDir, typeof(GameManager).Assembly);
            Scenes.Register();
            Commands.Boot();
            Console.Write(Commands.Screen());

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                // At most three parts, so the last keeps its spaces: "type InviteCodeInput ab cd"
                // yields the text "ab cd", and "drag 5 2 3" yields "2 3" for the cell.
                var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0) continue;
                bool done = true;
                switch (words[0])
                {
                    case "click": done = words.Length > 1 && Commands.Click(words[1], words.Length > 2 ? int.Parse(words[2]) : 0); break;
                    case "type": done = words.Length > 2 && Commands.Type(words[1], words[2]); break;
                    case "drag":
                        var cell = words.Length > 2 ? words[2].Split(' ') : new string[0];
                        // The cell must be exactly two numbers; "drag 5 2 3" drags block 5 to cell
                        // (2, 3).
                        done = cell.Length == 2 && Commands.Drag(int.Parse(words[1]), int.Parse(cell[0]), int.Parse(cell[1]));
                        break;
                    // escape is the only key accepted.
                    case "key": done = words.Length > 1 && words[1] == "escape"; if (done) Commands.Key(KeyCode.Escape); break;
                    // wait and screen skip both the not-done report and Settle.
                    case "wait": Host.RunFor(float.Parse(words[1])); continue;
                    case "screen": Console.Write(Commands.Screen()); continue;
                    case "quit": return Quit();
                    default: done = false; break;
                }
                // A refused command is reported, but time still settles afterwards.
                if (!done) Console.WriteLine("not done: " + line);
                Commands.Settle();
                // A quit requested by the game during settling ends the loop.
                if (Application.quitRequested) return Quit();
            }
            return Quit();
        }

        static int Quit()
        {
            // The exception count goes to standard error, away from the screen output; the exit
            // code is 0 either way.
            Console.Error.WriteLine($"exceptions: {Host.ExceptionCount}");
            return 0;
        }
    }
}
