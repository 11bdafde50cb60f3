// Part of the server stand-in: a small working replacement for the content server, for tests and tries.
// Usage: VibeServer.exe [PORT] [DATAFOLDER]   (port 0 or none picks a free one; the data folder defaults to data/ beside the exe)
using System;
using System.IO;
using System.Threading;

namespace VibeServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 0;
            string data = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
            using (Server server = new Server(data))
            {
                port = server.Start(port);
                Console.WriteLine("http://127.0.0.1:" + port + "/ serving " + server.DataFolder + " (Enter stops)");
                if (Console.ReadLine() == null)
                {
                    Thread.Sleep(Timeout.Infinite);
                }
            }
        }
    }
}
