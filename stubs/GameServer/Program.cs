// Stand-in for the game's server and account centre: the console host (--port N, --replies DIR, --gzip).
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 8090;
            string replies = null;
            bool gzip = false;
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[++i]); break;
                    case "--replies": replies = args[++i]; break;
                    case "--gzip": gzip = true; break;
                    default: Console.Error.WriteLine("usage: GameServer [--port N] [--replies DIR] [--gzip]"); return 2;
                }
            }
            var server = new Server(port, replies) { Gzip = gzip };
            server.Start();
            Console.WriteLine("Game server stand-in on " + server.Address + " (replies: " + server.Replies + "), Ctrl+C or SIGTERM to stop");
            var done = new ManualResetEventSlim();
            using var onInt = PosixSignalRegistration.Create(PosixSignal.SIGINT, c => { c.Cancel = true; done.Set(); });
            using var onTerm = PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => { c.Cancel = true; done.Set(); });
            done.Wait();
            server.Stop();
            return 0;
        }
    }
}
