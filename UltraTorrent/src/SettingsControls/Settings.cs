using System;
using System.IO;
using TalbeRa.Component.Dialogs;

namespace UltraTorrent.SettingsControls
{
    /// <summary>
    /// Paths of the files the program keeps and the style of its dialogs.
    /// </summary>
    internal static class Settings
    {
        #region Private Fields

        private static Style _DialogStyle = new Style();

        #endregion

        #region Properties

        /// <summary>
        /// Style of the message boxes.
        /// </summary>
        public static Style DialogStyle
        {
            get { return _DialogStyle; }
        }

        /// <summary>
        /// Folder of the program's data, in the user's application-data folder; created when missing.
        /// </summary>
        public static string DataPath
        {
            get { return CreateFolder(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "UltraTorrent")); }
        }

        /// <summary>
        /// Folder of the .torrent files made with the create torrent form.
        /// </summary>
        public static string TorrentsCreatedPath
        {
            get { return CreateFolder(Path.Combine(DataPath, "Created")); }
        }

        /// <summary>
        /// File of the fast-resume data.
        /// </summary>
        public static string FastResumePath
        {
            get { return Path.Combine(DataPath, "fastresume.data"); }
        }

        /// <summary>
        /// File of the DHT nodes.
        /// </summary>
        public static string DhtNodesPath
        {
            get { return Path.Combine(DataPath, "dhtnodes.data"); }
        }

        /// <summary>
        /// File of the torrent list.
        /// </summary>
        public static string TorrentsDataPath
        {
            get { return Path.Combine(DataPath, "torrents.xml"); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Creates the folder when missing and returns it.
        /// </summary>
        internal static string CreateFolder(string path)
        {
            Directory.CreateDirectory(path);
            return path;
        }

        #endregion
    }
}
