using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;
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

        /// <summary>
        /// Writes into the folder an empty program, version 1.0.0.0, carrying the Guid: run with AppDomain.ExecuteAssembly, it
        /// becomes the entry assembly whose Guid and version AppManager and the providers' error report read. Returns its path.
        /// </summary>
        public static string WriteHostProgram(string folder, string name, string guid)
        {
            AssemblyBuilder program = AppDomain.CurrentDomain.DefineDynamicAssembly(
                new AssemblyName(name) { Version = new Version(1, 0, 0, 0) }, AssemblyBuilderAccess.Save, folder);
            program.SetCustomAttribute(new CustomAttributeBuilder(typeof(GuidAttribute).GetConstructor(new[] { typeof(string) }), new object[] { guid }));
            TypeBuilder type = program.DefineDynamicModule(name, name + ".exe").DefineType(name, TypeAttributes.Public);
            MethodBuilder main = type.DefineMethod("Main", MethodAttributes.Public | MethodAttributes.Static, typeof(void), Type.EmptyTypes);
            main.GetILGenerator().Emit(OpCodes.Ret);
            type.CreateType();
            program.SetEntryPoint(main);
            program.Save(name + ".exe");
            return Path.Combine(folder, name + ".exe");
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
