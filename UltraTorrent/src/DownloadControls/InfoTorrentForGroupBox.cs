/*
 * Gives the General tab its texts for one torrent. Some values are passed through from
 * TorrentListItem, and others are read from its TorrentManager and the torrent's metadata. Each
 * property is computed again on every get, so the only state kept is the item. Speed limits go
 * through FormatLimit, which turns 0 into the localized word for unlimited.
 */
using MonoTorrent.Client;
using TalbeRa.Formatting;

namespace UltraTorrent.DownloadControls
{
    /// <summary>
    /// The texts of the General tab for one torrent, read on every refresh.
    /// </summary>
    internal class InfoTorrentForGroupBox
    {
        #region Private Fields

        private readonly TorrentListItem _Item;

        #endregion

        #region Constructor

        public InfoTorrentForGroupBox(TorrentListItem item)
        {
            // The item is the single source; nothing is cached.
            _Item = item;
        }

        #endregion

        #region Properties

        private TorrentManager Manager
        {
            // Shortcut to the item's manager, used by the properties that TorrentListItem does not
            // offer.
            get { return _Item.TorrentManager; }
        }

        public string DownloadedSize
        {
            get { return _Item.DownloadedSizeFormatted; }
        }

        public string DownloadSpeed
        {
            get { return _Item.DownloadSpeedFormatted; }
        }

        public string DownloadSpeedLimit
        {
            // The item's limit is in bytes per second, as FormatLimit expects.
            get { return FormatLimit(_Item.DownloadSpeedLimit); }
        }

        public string UploadedSize
        {
            // Uploaded bytes come straight from the manager, because TorrentListItem has no
            // uploaded size.
            get { return string.Format(new SizeFormatProvider(), "{0:fs}", Manager.BytesUploaded); }
        }

        public string UploadSpeed
        {
            get { return _Item.UploadSpeedFormatted; }
        }

        public string UploadSpeedLimit
        {
            get { return FormatLimit(_Item.UploadSpeedLimit); }
        }

        public string SaveAs
        {
            get { return Manager.SavePath; }
        }

        public string TotalSize
        {
            get { return _Item.TotalSizeFormatted; }
        }

        public string CreatedOn
        {
            // Converted with ToString, so it follows the current culture's date format.
            get { return Manager.Torrent.CreationDate.ToString(); }
        }

        public string Hash
        {
            get { return Manager.Torrent.InfoHash.ToString(); }
        }

        public string Comment
        {
            get { return Manager.Torrent.Comment; }
        }

        /// <summary>
        /// "count x piece size", e.g. "40 x 256 KB".
        /// </summary>
        public string PiecesFormatted
        {
            get { return string.Format("{0} x {1}", Manager.Torrent.PieceCount, string.Format(new SizeFormatProvider(), "{0:fs}", Manager.Torrent.PieceLength)); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// A limit in bytes per second as text; 0 is unlimited.
        /// </summary>
        private static string FormatLimit(int limit)
        {
            // A limit of 0 shows the localized word instead of a speed of zero.
            if (limit == 0)
            {
                return Program.LanguageManager.GetElement("unlimited", "Unlimited").Value;
            }

            // Any other limit is formatted as a speed. For example, SetMaxDownloadSpeed(50) stores
            // 50 * 1024 = 51200, which is the value formatted here.
            return string.Format(new SpeedFormatProvider(), "{0:fs}", limit);
        }

        #endregion
    }
}
