// Stands in for MonoTorrent: a registered torrent and its state machine (MonoTorrent.Client), written from UltraTorrent's calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using MonoTorrent.Client.Tracker;
using MonoTorrent.Common;

namespace MonoTorrent.Client
{
    /// <summary>
    /// One torrent's data on disk and its state. Start hashes the data already on disk (Hashing),
    /// then goes to Seeding when every piece matches, else to Downloading; no peer is ever
    /// contacted, so a download makes no progress. State changes at once in Start and Stop; the
    /// TorrentStateChanged events follow in order on a background thread, outside any lock.
    /// </summary>
    public class TorrentManager : IDisposable
    {
        #region Private Fields

        private readonly object _Lock = new object();
        private readonly Queue<TorrentStateChangedEventArgs> _Events = new Queue<TorrentStateChangedEventArgs>();
        private readonly Torrent _Torrent;
        private readonly TorrentSettings _Settings;
        private readonly FileManager _FileManager;
        private readonly TrackerManager _TrackerManager;
        private string _SavePath;
        private TorrentState _State = TorrentState.Stopped;
        private DateTime _StartTime;
        private bool[] _Bitfield;
        private Thread _Hasher;
        private volatile bool _CancelHashing;
        private bool _RaisingEvents;
        private bool _Disposed;

        #endregion

        #region Constructors

        /// <summary>
        /// A manager keeping the torrent's data under savePath: the file itself for a single-file
        /// torrent, the torrent's own folder (savePath\Name) for a multi-file one. A null settings
        /// gives the defaults.
        /// </summary>
        public TorrentManager(Torrent torrent, string savePath, TorrentSettings settings)
            : this(torrent, savePath, settings, null)
        {
        }

        /// <summary>
        /// As above; fast-resume data for this torrent replaces the hashing at the first Start.
        /// </summary>
        public TorrentManager(Torrent torrent, string savePath, TorrentSettings settings, FastResume fastResume)
        {
            _Torrent = torrent;
            _SavePath = torrent.IsMultiFile ? Path.Combine(savePath, torrent.Name) : savePath;
            _Settings = settings ?? new TorrentSettings();
            _FileManager = new FileManager(this);
            _TrackerManager = new TrackerManager(torrent.AnnounceUrls);
            if (fastResume != null)
            {
                SetBitfield(fastResume.GetBitfield(torrent));
            }
        }

        #endregion

        #region Properties

        public event EventHandler<TorrentStateChangedEventArgs> TorrentStateChanged;

        public Torrent Torrent
        {
            get { return _Torrent; }
        }

        /// <summary>
        /// The folder that directly holds the Files[i].Path entries.
        /// </summary>
        public string SavePath
        {
            get { return _SavePath; }
            internal set { _SavePath = value; }
        }

        public TorrentSettings Settings
        {
            get { return _Settings; }
        }

        public TorrentState State
        {
            get { return _State; }
        }

        /// <summary>
        /// When Start last started the torrent.
        /// </summary>
        public DateTime StartTime
        {
            get { return _StartTime; }
        }

        public FileManager FileManager
        {
            get { return _FileManager; }
        }

        public TrackerManager TrackerManager
        {
            get { return _TrackerManager; }
        }

        /// <summary>
        /// The share of the data found on disk and verified, 0 to 100.
        /// </summary>
        public double Progress
        {
            get { return _Torrent.Size == 0 ? 0 : BytesDownloaded * 100.0 / _Torrent.Size; }
        }

        /// <summary>
        /// The bytes found on disk and verified.
        /// </summary>
        public long BytesDownloaded
        {
            get
            {
                long bytes = 0;
                foreach (TorrentFile file in _Torrent.Files)
                {
                    bytes += file.BytesDownloaded;
                }
                return bytes;
            }
        }

        /// <summary>
        /// The bytes sent to peers: always 0, no peer is contacted.
        /// </summary>
        public long BytesUploaded
        {
            get { return 0; }
        }

        /// <summary>
        /// Bytes/s from peers: always 0.
        /// </summary>
        public int DownloadSpeed
        {
            get { return 0; }
        }

        /// <summary>
        /// Bytes/s to peers: always 0.
        /// </summary>
        public int UploadSpeed
        {
            get { return 0; }
        }

        /// <summary>
        /// Connected seeders: always 0.
        /// </summary>
        public int Seeds
        {
            get { return 0; }
        }

        /// <summary>
        /// Connected leechers: always 0.
        /// </summary>
        public int Leechs
        {
            get { return 0; }
        }

        /// <summary>
        /// Connected peers: always 0.
        /// </summary>
        public int Peers
        {
            get { return 0; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Starts a stopped or paused torrent; does nothing in any other state or once disposed.
        /// </summary>
        public void Start()
        {
            lock (_Lock)
            {
                if (_Disposed || (_State != TorrentState.Stopped && _State != TorrentState.Paused))
                {
                    return;
                }

                _StartTime = DateTime.Now;
                if (_Bitfield != null)
                {
                    SetState(IsComplete() ? TorrentState.Seeding : TorrentState.Downloading);
                    return;
                }

                SetState(TorrentState.Hashing);
                _CancelHashing = false;
                _Hasher = new Thread(Hash);
                _Hasher.IsBackground = true;
                _Hasher.Start();
            }
        }

        /// <summary>
        /// Stops the torrent (Stopping, then Stopped once no file is open); does nothing when it is
        /// already stopped or stopping, or once disposed.
        /// </summary>
        public void Stop()
        {
            Thread hasher;
            lock (_Lock)
            {
                if (_Disposed || _State == TorrentState.Stopped || _State == TorrentState.Stopping)
                {
                    return;
                }

                SetState(TorrentState.Stopping);
                _CancelHashing = true;
                hasher = _Hasher;
                _Hasher = null;
            }

            if (hasher != null)
            {
                hasher.Join();
            }

            lock (_Lock)
            {
                if (!_Disposed)
                {
                    SetState(TorrentState.Stopped);
                }
            }
        }

        /// <summary>
        /// The fast-resume data of the pieces verified so far (none before the first hashing).
        /// </summary>
        public FastResume SaveFastResume()
        {
            lock (_Lock)
            {
                return new FastResume(_Torrent.InfoHash, _Bitfield);
            }
        }

        /// <summary>
        /// Stops any hashing; no event is raised afterwards.
        /// </summary>
        public void Dispose()
        {
            Thread hasher;
            lock (_Lock)
            {
                _Disposed = true;
                _CancelHashing = true;
                _Events.Clear();
                hasher = _Hasher;
                _Hasher = null;
            }

            if (hasher != null)
            {
                hasher.Join();
            }
        }

        /// <summary>
        /// The torrent's name: the file name of a single-file torrent, the folder name of a multi-file one.
        /// </summary>
        public override string ToString()
        {
            return _Torrent.Name;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Runs on the hashing thread: checks every piece against the torrent's hashes.
        /// </summary>
        private void Hash()
        {
            List<string> paths = new List<string>();
            List<long> lengths = new List<long>();
            foreach (TorrentFile file in _Torrent.Files)
            {
                paths.Add(Path.Combine(_SavePath, file.Path));
                lengths.Add(file.Length);
            }

            bool[] bitfield = new bool[_Torrent.PieceCount];
            try
            {
                PieceHasher.HashPieces(paths, lengths, _Torrent.PieceLength, false, delegate (int index, byte[] hash)
                {
                    bitfield[index] = hash != null && _Torrent.PieceMatches(index, hash);
                    return !_CancelHashing;
                });
            }
            catch (IOException)
            {
                // An unreadable file leaves the pieces not yet checked as missing.
            }
            catch (UnauthorizedAccessException)
            {
            }

            lock (_Lock)
            {
                if (_CancelHashing || _State != TorrentState.Hashing)
                {
                    return;
                }

                SetBitfield(bitfield);
                SetState(IsComplete() ? TorrentState.Seeding : TorrentState.Downloading);
            }
        }

        /// <summary>
        /// Records the verified pieces and the verified bytes of each file.
        /// </summary>
        private void SetBitfield(bool[] bitfield)
        {
            _Bitfield = bitfield;
            if (bitfield == null)
            {
                return;
            }

            long pieceLength = _Torrent.PieceLength;
            long offset = 0;
            foreach (TorrentFile file in _Torrent.Files)
            {
                long verified = 0;
                long end = offset + file.Length;
                for (long piece = offset / pieceLength; piece * pieceLength < end; piece++)
                {
                    if (bitfield[piece])
                    {
                        verified += Math.Min(end, (piece + 1) * pieceLength) - Math.Max(offset, piece * pieceLength);
                    }
                }
                file.BytesDownloaded = verified;
                offset = end;
            }
        }

        private bool IsComplete()
        {
            return Array.TrueForAll(_Bitfield, delegate (bool verified) { return verified; });
        }

        /// <summary>
        /// Changes the state (under _Lock) and queues the event for the background thread.
        /// </summary>
        private void SetState(TorrentState newState)
        {
            _Events.Enqueue(new TorrentStateChangedEventArgs(this, _State, newState));
            _State = newState;
            if (!_RaisingEvents)
            {
                _RaisingEvents = true;
                ThreadPool.QueueUserWorkItem(RaiseEvents);
            }
        }

        /// <summary>
        /// Raises the queued events one at a time, in order, outside the lock, so handlers may call
        /// Start, Stop or the engine's Unregister.
        /// </summary>
        private void RaiseEvents(object unused)
        {
            while (true)
            {
                TorrentStateChangedEventArgs args;
                lock (_Lock)
                {
                    if (_Events.Count == 0 || _Disposed)
                    {
                        _RaisingEvents = false;
                        return;
                    }
                    args = _Events.Dequeue();
                }

                EventHandler<TorrentStateChangedEventArgs> handler = TorrentStateChanged;
                if (handler != null)
                {
                    handler(this, args);
                }
            }
        }

        #endregion
    }
}
