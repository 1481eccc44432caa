// Stands in for MonoTorrent: the library's version text (MonoTorrent.Common), written from UltraTorrent's calls.
namespace MonoTorrent.Common
{
    public static class VersionInfo
    {
        /// <summary>
        /// The version text put into a created torrent's "created by" field.
        /// </summary>
        public static string ClientVersion
        {
            get { return "MonoTorrent stand-in 1.0"; }
        }
    }
}
