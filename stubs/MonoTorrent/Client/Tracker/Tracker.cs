// Stands in for MonoTorrent: the trackers of a torrent (MonoTorrent.Client.Tracker), written from UltraTorrent's calls.
using System;
using System.Collections.Generic;

namespace MonoTorrent.Client.Tracker
{
    public enum TrackerState
    {
        NotContacted
    }

    /// <summary>
    /// One tracker URL of a torrent. The stand-in never contacts it, so the counts stay 0.
    /// </summary>
    public class Tracker
    {
        private readonly string _Url;

        internal Tracker(string url)
        {
            _Url = url;
        }

        /// <summary>
        /// The announce URL as written in the torrent.
        /// </summary>
        public string Url
        {
            get { return _Url; }
        }

        public TrackerState Status
        {
            get { return TrackerState.NotContacted; }
        }

        /// <summary>
        /// Seeders reported by the tracker.
        /// </summary>
        public int Complete
        {
            get { return 0; }
        }

        /// <summary>
        /// Leechers reported by the tracker.
        /// </summary>
        public int Incomplete
        {
            get { return 0; }
        }

        /// <summary>
        /// Completed downloads reported by the tracker.
        /// </summary>
        public int Downloaded
        {
            get { return 0; }
        }

        /// <summary>
        /// The announce interval the tracker asked for.
        /// </summary>
        public TimeSpan UpdateInterval
        {
            get { return TimeSpan.Zero; }
        }
    }

    /// <summary>
    /// The trackers of one announce tier.
    /// </summary>
    public class TrackerTier
    {
        private readonly List<Tracker> _Trackers = new List<Tracker>();

        internal TrackerTier(IEnumerable<string> urls)
        {
            foreach (string url in urls)
            {
                _Trackers.Add(new Tracker(url));
            }
        }

        public IList<Tracker> GetTrackers()
        {
            return _Trackers;
        }
    }

    /// <summary>
    /// The tracker tiers of a torrent, in the order of its announce list.
    /// </summary>
    public class TrackerManager
    {
        private readonly List<TrackerTier> _TrackerTiers = new List<TrackerTier>();

        internal TrackerManager(List<List<string>> announceUrls)
        {
            foreach (List<string> tier in announceUrls)
            {
                _TrackerTiers.Add(new TrackerTier(tier));
            }
        }

        public IList<TrackerTier> TrackerTiers
        {
            get { return _TrackerTiers; }
        }
    }
}
