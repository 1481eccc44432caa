using System.IO;
using MonoTorrent.Client;
using TalbeRa.Serialization;

namespace UltraTorrent.SettingsControls
{
    /// <summary>
    /// The user's settings, kept as XML in the data folder.
    /// </summary>
    public class AppSettings
    {
        #region Private Fields

        private string _DownloadsFolder = Path.Combine(Settings.DataPath, "Downloads");
        private string _TorrentsFolder = Path.Combine(Settings.DataPath, "Torrents");
        private string _DownloadedFolder = Path.Combine(Settings.DataPath, "Downloaded");
        private EngineSettings _EngineSettings = new EngineSettings();

        #endregion

        #region Properties

        /// <summary>
        /// Widths of the downloads grid columns, "w|w|…|".
        /// </summary>
        public string ColumnGridDownloads { get; set; }

        /// <summary>
        /// Widths of the trackers grid columns.
        /// </summary>
        public string ColumnGridInfoTrackers { get; set; }

        /// <summary>
        /// Widths of the files grid columns.
        /// </summary>
        public string ColumnGridInfoFiles { get; set; }

        /// <summary>
        /// Active torrents at most; 0 turns queueing off.
        /// </summary>
        public int MaxActiveTorrents { get; set; }

        /// <summary>
        /// Downloading torrents at most; the rest of MaxActiveTorrents are seeding slots.
        /// </summary>
        public int MaxActiveDownloads { get; set; }

        /// <summary>
        /// Settings of the download engine.
        /// </summary>
        public EngineSettings EngineSettings
        {
            get { return _EngineSettings; }
            set { _EngineSettings = value; }
        }

        /// <summary>
        /// Shows a torrent before it is added.
        /// </summary>
        public bool TorrentPreview { get; set; }

        /// <summary>
        /// Folder of the downloaded data; created when missing.
        /// </summary>
        public string DownloadsFolder
        {
            get { return Settings.CreateFolder(_DownloadsFolder); }
            set { _DownloadsFolder = value; }
        }

        /// <summary>
        /// Folder of the added .torrent files; created when missing.
        /// </summary>
        public string TorrentsFolder
        {
            get { return Settings.CreateFolder(_TorrentsFolder); }
            set { _TorrentsFolder = value; }
        }

        /// <summary>
        /// Folder the completed torrents are moved to; created when missing.
        /// </summary>
        public string DownloadedFolder
        {
            get { return Settings.CreateFolder(_DownloadedFolder); }
            set { _DownloadedFolder = value; }
        }

        /// <summary>
        /// The last searches, "q1%%%q2%%%".
        /// </summary>
        public string Last5Search { get; set; }

        /// <summary>
        /// File of the settings.
        /// </summary>
        private static string FilePath
        {
            get { return Path.Combine(Settings.DataPath, "settings.xml"); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The saved settings, or the defaults when there are none.
        /// </summary>
        public static AppSettings Load()
        {
            return new SerializationHelper().DeSerializeObject<AppSettings>(FilePath) ?? new AppSettings();
        }

        /// <summary>
        /// Saves the settings.
        /// </summary>
        public void Save()
        {
            new SerializationHelper().SerializeObject(FilePath, this);
        }

        #endregion
    }
}
