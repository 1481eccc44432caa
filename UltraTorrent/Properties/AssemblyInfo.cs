using System.Reflection;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("UltraTorrent")]
[assembly: AssemblyDescription("BitTorrent client")]
[assembly: AssemblyProduct("UltraTorrent")]
[assembly: ComVisible(false)]

// The Guid is the program's id: the providers and the exception reports read it from the
// entry assembly.
[assembly: Guid("5d0c7e3a-2b9f-4e61-9a4d-8f3b6c1e2a70")]

[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("UltraTorrent.Tests")]
