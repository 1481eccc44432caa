// Stands in for MonoTorrent: the engine and per-torrent settings (MonoTorrent.Client), written from UltraTorrent's calls.
using System;
using MonoTorrent.Client.Encryption;

namespace MonoTorrent.Client
{
    /// <summary>
    /// The engine's settings, persisted by the program (XmlSerializer-friendly). Speeds are in
    /// bytes/s, 0 = unlimited. The stand-in keeps them but makes no connections.
    /// </summary>
    [Serializable]
    public class EngineSettings
    {
        public EngineSettings()
        {
            GlobalMaxConnections = 150;
            GlobalMaxHalfOpenConnections = 5;
            ListenPort = 6881;
            PreferEncryption = true;
            AllowedEncryption = EncryptionTypes.All;
        }

        public int GlobalMaxConnections { get; set; }

        public int GlobalMaxHalfOpenConnections { get; set; }

        public int GlobalMaxDownloadSpeed { get; set; }

        public int GlobalMaxUploadSpeed { get; set; }

        public int ListenPort { get; set; }

        public bool PreferEncryption { get; set; }

        public EncryptionTypes AllowedEncryption { get; set; }
    }

    /// <summary>
    /// A torrent's settings, persisted by the program (XmlSerializer-friendly). Speeds are in
    /// bytes/s, 0 = unlimited.
    /// </summary>
    [Serializable]
    public class TorrentSettings
    {
        public int MaxDownloadSpeed { get; set; }

        public int MaxUploadSpeed { get; set; }
    }
}
