using MonoTorrent.Client.Tracker;

namespace UltraTorrent.DownloadControls
{
    /// <summary>
    /// A row of the trackers grid, read from the tracker on every refresh.
    /// </summary>
    internal class TrackerForGrid
    {
        #region Private Fields

        private readonly Tracker _Tracker;

        #endregion

        #region Constructor

        public TrackerForGrid(Tracker tracker)
        {
            _Tracker = tracker;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Address of the tracker.
        /// </summary>
        public string Name
        {
            get { return _Tracker.Url; }
        }

        public string Status
        {
            get { return _Tracker.Status.ToString(); }
        }

        /// <summary>
        /// Time between two announces.
        /// </summary>
        public string UpdateIn
        {
            get { return _Tracker.UpdateInterval.ToString(); }
        }

        /// <summary>
        /// Seeders the tracker reports.
        /// </summary>
        public int Complete
        {
            get { return _Tracker.Complete; }
        }

        /// <summary>
        /// Leechers the tracker reports.
        /// </summary>
        public int Incomplete
        {
            get { return _Tracker.Incomplete; }
        }

        /// <summary>
        /// Completed downloads the tracker reports.
        /// </summary>
        public int Downloaded
        {
            get { return _Tracker.Downloaded; }
        }

        #endregion
    }
}
