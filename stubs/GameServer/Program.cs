// Stand-in for the SmartFox server with the games' extension and for the web API: one console program.
// Usage: GameServer [--data FILE] [--round SECONDS] [--spin SECONDS]; operator commands on standard input.
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string dataFile = Path.Combine(AppContext.BaseDirectory, "data.json");
            ServerData data = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--data") dataFile = args[i + 1];
            }
            data = ServerData.Load(dataFile);
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--round") data.roundSeconds = int.Parse(args[i + 1]);
                if (args[i] == "--spin") data.spinSeconds = int.Parse(args[i + 1]);
            }
            var server = new Server(data);
            server.Start();
            Console.WriteLine("GameServer: SmartFox on " + server.Address + ":" + server.SmartFoxPort + ", web API on port " + server.WebPort);
            if (!server.Operator(Console.In, Console.Out)) Thread.Sleep(Timeout.Infinite);
            server.Stop();
            return 0;
        }
    }
}
