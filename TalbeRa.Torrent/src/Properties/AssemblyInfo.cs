using System.Reflection;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("TalbeRa.Torrent")]
[assembly: AssemblyDescription("Torrent search providers")]
[assembly: AssemblyCompany("TalbeRa")]
[assembly: AssemblyProduct("TalbeRa.Torrent")]
[assembly: ComVisible(false)]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
