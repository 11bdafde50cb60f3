using System;
using System.IO;
using Microsoft.Win32;
using VibeClientDBRequest;
using VibeServer;

namespace fenvania.Tests
{
    /// <summary>
    /// The server stand-in, started once per test run on a free loopback port, with the settings the code
    /// reads pointed at it: 004's host, and HKCU\software\BRIVERIA\Vibe host, liveupdatehost, region and
    /// Datapath (a fresh temp folder with a trailing separator), which the program's data path
    /// (CommonStringPath.InitPath) then takes. Use the static members, or take it as a class or collection fixture.
    /// </summary>
    public class VibeServerFixture
    {
        private static readonly object gate = new object();
        private static Server server;

        public static string BaseUrl { get; private set; }
        public static string DataPath { get; private set; }

        public VibeServerFixture()
        {
            Start();
        }

        public static Server Server
        {
            get
            {
                Start();
                return server;
            }
        }

        /// <summary>The file under the stand-in's data/files/ that BaseUrl + "/" + name serves.</summary>
        public static string ServedFile(string name)
        {
            return Path.Combine(Server.DataFolder, "files", name);
        }

        public static void Start()
        {
            lock (gate)
            {
                if (server != null)
                {
                    return;
                }
                Server started = new Server(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data"));
                BaseUrl = "http://127.0.0.1:" + started.Start(0);
                DataPath = Path.Combine(Path.GetTempPath(), "vibe" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
                Directory.CreateDirectory(DataPath);
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RegistryOperations.VibeSubKey))
                {
                    key.SetValue("host", BaseUrl);
                    key.SetValue("liveupdatehost", BaseUrl);
                    key.SetValue("region", "TW");
                    key.SetValue("Datapath", DataPath);
                }
                typeof(UserManager).Assembly.GetType("fenvania.CommonStringPath").GetMethod("InitPath").Invoke(null, null);
                VibeRequest.SetHost(BaseUrl);
                server = started;
            }
        }
    }
}
