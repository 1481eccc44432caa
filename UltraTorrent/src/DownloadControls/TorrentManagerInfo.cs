using System;
using MonoTorrent.Client;

namespace UltraTorrent.DownloadControls
{
    /// <summary>
    /// What is saved of a torrent in the list, to add it again at the next start.
    /// </summary>
    public class TorrentManagerInfo
    {
        #region Properties

        /// <summary>
        /// Settings of the torrent.
        /// </summary>
        public TorrentSettings Settings { get; set; }

        /// <summary>
        /// Path of the .torrent file.
        /// </summary>
        public string TorrentFilePath { get; set; }

        /// <summary>
        /// When the torrent was started.
        /// </summary>
        public DateTime StartTime { get; set; }

        /// <summary>
        /// Name of the torrent's state.
        /// </summary>
        public string State { get; set; }

        /// <summary>
        /// Folder of the data.
        /// </summary>
        public string SavePath { get; set; }

        #endregion
    }
}
