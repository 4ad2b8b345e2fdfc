// Runs the game-server stand-in alone: dotnet run --project stubs/GameServer -- --port 5080 [--data DIR].
using System;
using System.Threading;

namespace GameServerStandIn
{
    // dotnet run --project stubs/GameServer -- --port 5080 [--data DIR]
    internal static class Program
    {
        private static void Main(string[] args)
        {
            int port = 5080;
            string data = null;
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--port") port = int.Parse(args[++i]);
                else if (args[i] == "--data") data = args[++i];
            }
            ManualResetEvent stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            using (GameServer server = new GameServer(data))
            {
                server.Start(port);
                Console.WriteLine(server.Url);
                stop.WaitOne();
            }
        }
    }
}
