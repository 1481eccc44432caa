// Stands in for MonoTorrent: a file of a torrent (MonoTorrent.Common), written from UltraTorrent's calls.
namespace MonoTorrent.Common
{
    /// <summary>
    /// One file of a torrent.
    /// </summary>
    public class TorrentFile
    {
        private readonly string _Path;
        private readonly long _Length;

        internal TorrentFile(string path, long length)
        {
            _Path = path;
            _Length = length;
            Priority = Priority.Normal;
        }

        /// <summary>
        /// The path relative to the manager's SavePath: the file name for a single-file torrent,
        /// the path inside the torrent's folder for a multi-file one.
        /// </summary>
        public string Path
        {
            get { return _Path; }
        }

        /// <summary>
        /// The size in bytes.
        /// </summary>
        public long Length
        {
            get { return _Length; }
        }

        public Priority Priority { get; set; }

        /// <summary>
        /// The bytes of this file found on disk and matching the piece hashes (0 until hashed).
        /// </summary>
        public long BytesDownloaded { get; internal set; }
    }
}
