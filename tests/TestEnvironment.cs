using System;
using System.IO;
using Xunit;

// The tests share process-wide state (the user's data folder, the web proxy, Windows Forms), so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace UltraTorrent.Tests
{
    /// <summary>
    /// Points the user's application-data folder at a temporary folder of this run.
    /// </summary>
    internal static class TestEnvironment
    {
        public static readonly string Folder = Path.Combine(Path.GetTempPath(), "ut-tests-" + Guid.NewGuid().ToString("N"));

        static TestEnvironment()
        {
            Directory.CreateDirectory(Folder);
        }

        /// <summary>Every test that touches the data folder calls it first.</summary>
        public static void Prepare()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Folder);
        }

        /// <summary>
        /// The open forms of every UI thread: another test's UI thread may open or close one while the list is copied.
        /// </summary>
        public static System.Windows.Forms.Form[] OpenForms()
        {
            while (true)
            {
                try
                {
                    return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Cast<System.Windows.Forms.Form>(System.Windows.Forms.Application.OpenForms));
                }
                catch (InvalidOperationException)
                {
                }
            }
        }

        /// <summary>A free port on 127.0.0.1.</summary>
        public static int FreePort()
        {
            System.Net.Sockets.TcpListener listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
