namespace TalbeRa.Torrent.Properties
{
    /// <summary>
    /// Application settings of the library; it keeps none of its own yet.
    /// </summary>
    internal sealed class Settings : System.Configuration.ApplicationSettingsBase
    {
    }
}
