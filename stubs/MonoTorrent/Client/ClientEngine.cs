// Stands in for MonoTorrent: the engine holding the registered torrents (MonoTorrent.Client), written from UltraTorrent's calls.
using System;
using System.Collections.Generic;
using System.Net;

namespace MonoTorrent.Client
{
    /// <summary>
    /// The registered torrents. The stand-in opens no port and contacts no peer, tracker or DHT node.
    /// </summary>
    public class ClientEngine
    {
        private readonly object _Lock = new object();
        private readonly List<TorrentManager> _Torrents = new List<TorrentManager>();
        private readonly EngineSettings _Settings;
        private readonly DhtEngine _DhtEngine = new DhtEngine();
        private IPEndPoint _ListenEndpoint;

        public ClientEngine(EngineSettings settings)
        {
            _Settings = settings;
        }

        /// <summary>
        /// Raised by Unregister, on the calling thread.
        /// </summary>
        public event EventHandler<TorrentEventArgs> TorrentUnregistered;

        /// <summary>
        /// For engine failures; the stand-in never raises it.
        /// </summary>
        public event EventHandler<CriticalExceptionEventArgs> CriticalException;

        /// <summary>
        /// The settings given to the constructor (the same instance).
        /// </summary>
        public EngineSettings Settings
        {
            get { return _Settings; }
        }

        public DhtEngine DhtEngine
        {
            get { return _DhtEngine; }
        }

        /// <summary>
        /// A snapshot of the registered torrents, safe to enumerate while others change the list.
        /// </summary>
        public IList<TorrentManager> Torrents
        {
            get
            {
                lock (_Lock)
                {
                    return new List<TorrentManager>(_Torrents);
                }
            }
        }

        /// <summary>
        /// The total download speed, bytes/s: always 0, no peer is contacted.
        /// </summary>
        public int TotalDownloadSpeed
        {
            get { return 0; }
        }

        /// <summary>
        /// The total upload speed, bytes/s: always 0, no peer is contacted.
        /// </summary>
        public int TotalUploadSpeed
        {
            get { return 0; }
        }

        /// <summary>
        /// Keeps the endpoint to listen on; the stand-in opens no port.
        /// </summary>
        public void ChangeListenEndpoint(IPEndPoint endpoint)
        {
            _ListenEndpoint = endpoint;
        }

        /// <summary>
        /// Nothing to start in the stand-in: torrents are started one by one.
        /// </summary>
        public void Start()
        {
        }

        /// <summary>
        /// Whether a torrent with the same info hash is registered.
        /// </summary>
        public bool Contains(TorrentManager manager)
        {
            lock (_Lock)
            {
                return _Torrents.Exists(delegate (TorrentManager registered) { return registered.Torrent.InfoHash.Equals(manager.Torrent.InfoHash); });
            }
        }

        /// <summary>
        /// Adds the manager; throws InvalidOperationException if its torrent is already registered.
        /// </summary>
        public void Register(TorrentManager manager)
        {
            lock (_Lock)
            {
                if (Contains(manager))
                {
                    throw new InvalidOperationException("This torrent is already registered.");
                }
                _Torrents.Add(manager);
            }
        }

        /// <summary>
        /// Removes the manager and raises TorrentUnregistered; does nothing if it is not registered.
        /// </summary>
        public void Unregister(TorrentManager manager)
        {
            lock (_Lock)
            {
                if (!_Torrents.Remove(manager))
                {
                    return;
                }
            }

            EventHandler<TorrentEventArgs> handler = TorrentUnregistered;
            if (handler != null)
            {
                handler(this, new TorrentEventArgs(manager));
            }
        }
    }
}
