using System.Reflection;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("Example")]
[assembly: AssemblyDescription("Example of the TalbeRa.Component dialogs")]
[assembly: ComVisible(false)]

// The application id sent to the web services (AppManager.AppId reads it).
[assembly: Guid("3ffbd289-ce05-4b54-98cd-0d6d34b632e7")]

// The version CheckVersion sends.
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
