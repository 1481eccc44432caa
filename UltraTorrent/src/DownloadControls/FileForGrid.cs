/*
 * Wraps one torrent file as a row of the files grid. Every property reads the file again when it
 * is got, so a grid refresh shows the current downloaded bytes and priority without rebuilding the
 * row. Sizes are given both as raw bytes and as text from SizeFormatProvider with the "fs" format.
 */
using MonoTorrent.Common;
using TalbeRa.Formatting;

namespace UltraTorrent.DownloadControls
{
    /// <summary>
    /// A row of the files grid, read from the torrent file on every refresh.
    /// </summary>
    internal class FileForGrid
    {
        #region Private Fields

        private readonly TorrentFile _File;

        #endregion

        #region Constructor

        public FileForGrid(TorrentFile file)
        {
            // The file is kept as given; all later reads go through it.
            _File = file;
        }

        #endregion

        #region Properties

        public string Path
        {
            get { return _File.Path; }
        }

        public long TotalSize
        {
            get { return _File.Length; }
        }

        public string TotalSizeFormatted
        {
            get { return string.Format(new SizeFormatProvider(), "{0:fs}", TotalSize); }
        }

        public long DownloadedSize
        {
            get { return _File.BytesDownloaded; }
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
            // Integer math. For 3 of 4 bytes the result is 300 / 4 = 75. A file of length 0 counts
            // as complete at 100, so there is no division by zero.
            get { return TotalSize > 0 ? (int)(DownloadedSize * 100 / TotalSize) : 100; }
        }

        public string Priority
        {
            get { return _File.Priority.ToString(); }
        }

        #endregion
    }
}
