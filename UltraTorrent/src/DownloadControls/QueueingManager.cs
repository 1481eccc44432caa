using System.Collections.Generic;
using MonoTorrent.Client;

namespace UltraTorrent.DownloadControls
{
    /// <summary>
    /// Torrents waiting for a download or seeding slot, first in first out. Used from engine
    /// threads and the UI thread.
    /// </summary>
    internal class QueueingManager
    {
        #region Private Fields

        private readonly List<TorrentManager> _Queue = new List<TorrentManager>();

        #endregion

        #region Methods

        /// <summary>
        /// Adds a torrent at the end; a torrent already waiting is not added again.
        /// </summary>
        public void Enqueue(TorrentManager manager)
        {
            lock (_Queue)
            {
                if (!_Queue.Contains(manager))
                {
                    _Queue.Add(manager);
                }
            }
        }

        /// <summary>
        /// Takes the first torrent, or null when none waits.
        /// </summary>
        public TorrentManager Dequeue()
        {
            lock (_Queue)
            {
                if (_Queue.Count == 0)
                {
                    return null;
                }

                TorrentManager manager = _Queue[0];
                _Queue.RemoveAt(0);
                return manager;
            }
        }

        /// <summary>
        /// Takes a torrent out of the queue, if it is there.
        /// </summary>
        public void Remove(TorrentManager manager)
        {
            lock (_Queue)
            {
                _Queue.Remove(manager);
            }
        }

        #endregion
    }
}
