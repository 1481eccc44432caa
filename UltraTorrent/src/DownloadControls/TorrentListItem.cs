using System;
using MonoTorrent.Client;
using MonoTorrent.Common;
using TalbeRa.Formatting;

namespace UltraTorrent.DownloadControls
{
    /// <summary>
    /// A row of the downloads grid. The grid binds the columns to these properties by name and
    /// reads them again on every refresh, so each one is read from the torrent manager.
    /// </summary>
    internal class TorrentListItem
    {
        #region Private Fields

        private readonly TorrentManager _TorrentManager;

        #endregion

        #region Constructor

        public TorrentListItem(TorrentManager torrentManager)
        {
            _TorrentManager = torrentManager;
        }

        #endregion

        #region Properties

        public TorrentManager TorrentManager
        {
            get { return _TorrentManager; }
        }

        /// <summary>
        /// Saved state name of a resumed torrent.
        /// </summary>
        public string InitialState { get; set; }

        public string Description
        {
            get { return _TorrentManager.Torrent.Name; }
        }

        public long TotalSize
        {
            get { return _TorrentManager.Torrent.Size; }
        }

        public string TotalSizeFormatted
        {
            get { return string.Format(new SizeFormatProvider(), "{0:fs}", TotalSize); }
        }

        /// <summary>
        /// Bytes of the data present.
        /// </summary>
        public long DownloadedSize
        {
            get { return _TorrentManager.BytesDownloaded; }
        }

        public string DownloadedSizeFormatted
        {
            get { return string.Format(new SizeFormatProvider(), "{0:fs}", DownloadedSize); }
        }

        /// <summary>
        /// Percent, 0 to 100.
        /// </summary>
        public int Progress
        {
            get { return (int)_TorrentManager.Progress; }
        }

        /// <summary>
        /// The TorrentState name: the sidebar filters compare it.
        /// </summary>
        public string State
        {
            get { return _TorrentManager.State.ToString(); }
        }

        /// <summary>
        /// Priority of the first file, as the priority menu shows it.
        /// </summary>
        public string Priority
        {
            get { return _TorrentManager.Torrent.Files[0].Priority.ToString(); }
        }

        public int Seeds
        {
            get { return _TorrentManager.Seeds; }
        }

        public int Leechs
        {
            get { return _TorrentManager.Leechs; }
        }

        public int Peers
        {
            get { return _TorrentManager.Peers; }
        }

        /// <summary>
        /// Bytes per second.
        /// </summary>
        public int DownloadSpeed
        {
            get { return _TorrentManager.DownloadSpeed; }
        }

        public string DownloadSpeedFormatted
        {
            get { return string.Format(new SpeedFormatProvider(), "{0:fs}", DownloadSpeed); }
        }

        /// <summary>
        /// Bytes per second.
        /// </summary>
        public int UploadSpeed
        {
            get { return _TorrentManager.UploadSpeed; }
        }

        public string UploadSpeedFormatted
        {
            get { return string.Format(new SpeedFormatProvider(), "{0:fs}", UploadSpeed); }
        }

        /// <summary>
        /// Time left at the current speed; empty when nothing is being downloaded.
        /// </summary>
        public string ETA
        {
            get
            {
                if (_TorrentManager.State != TorrentState.Downloading || DownloadSpeed <= 0)
                {
                    return string.Empty;
                }

                return TimeSpan.FromSeconds((TotalSize - DownloadedSize) / DownloadSpeed).ToString();
            }
        }

        /// <summary>
        /// Download limit in bytes per second; 0 is unlimited.
        /// </summary>
        public int DownloadSpeedLimit
        {
            get { return _TorrentManager.Settings.MaxDownloadSpeed; }
        }

        /// <summary>
        /// Upload limit in bytes per second; 0 is unlimited.
        /// </summary>
        public int UploadSpeedLimit
        {
            get { return _TorrentManager.Settings.MaxUploadSpeed; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Sets the priority of every file.
        /// </summary>
        public void SetPriority(Priority priority)
        {
            foreach (TorrentFile file in _TorrentManager.Torrent.Files)
            {
                file.Priority = priority;
            }
        }

        /// <summary>
        /// Sets the download limit in KB/s; 0 is unlimited.
        /// </summary>
        public void SetMaxDownloadSpeed(int kbPerSecond)
        {
            _TorrentManager.Settings.MaxDownloadSpeed = kbPerSecond * 1024;
        }

        /// <summary>
        /// Sets the upload limit in KB/s; 0 is unlimited.
        /// </summary>
        public void SetMaxUploadSpeed(int kbPerSecond)
        {
            _TorrentManager.Settings.MaxUploadSpeed = kbPerSecond * 1024;
        }

        #endregion
    }
}
