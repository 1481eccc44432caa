/*
 * Keeps string settings in an XML configuration file in the per-user application-data folder. The
 * file is named after the entry assembly. ReadKey and SaveKey share one lock and reload the file
 * on every call, so nothing is cached between calls. SaveKey changes or adds one add element and
 * then writes the whole document back.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace TalbeRa.Config.AppSettings
{
    /// <summary>
    /// String settings of the application, kept between runs as the appSettings section of
    /// "TalbeRa\&lt;entry assembly&gt;.config" in the user's application-data folder.
    /// </summary>
    public static class AppSettingsHelper
    {
        /// <summary>
        /// The lock orders reads and saves within this process only; it does not guard the file
        /// against other processes.
        /// </summary>
        private static readonly object _Lock = new object();

        private static string FilePath
        {
            get
            {
                // GetEntryAssembly can be null, for example when the code is hosted from unmanaged
                // code, so the library's own assembly names the file instead.
                Assembly entry = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
                // For an entry assembly named Example this gives
                // <ApplicationData>\TalbeRa\Example.config.
                return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TalbeRa"), entry.GetName().Name + ".config");
            }
        }

        private static XElement Load()
        {
            // A missing file yields an empty configuration with an appSettings element, so Find
            // can read from it and SaveKey can add to it.
            return File.Exists(FilePath) ? XDocument.Load(FilePath).Root : new XElement("configuration", new XElement("appSettings"));
        }

        private static XElement Find(XElement root, string key)
        {
            // Takes the first add element with the key, so later duplicates are neither read nor
            // updated.
            return root.Element("appSettings").Elements("add").FirstOrDefault(e => (string)e.Attribute("key") == key);
        }

        public static string ReadKey(string key, string defaultValue)
        {
            lock (_Lock)
            {
                XElement setting = Find(Load(), key);
                // A matching element without a value attribute returns null, not defaultValue.
                return setting != null ? (string)setting.Attribute("value") : defaultValue;
            }
        }

        public static void SaveKey(string key, string value)
        {
            lock (_Lock)
            {
                XElement root = Load();
                XElement setting = Find(root, key);
                if (setting == null)
                {
                    setting = new XElement("add", new XAttribute("key", key));
                    root.Element("appSettings").Add(setting);
                }
                setting.SetAttributeValue("value", value);
                // Load never creates the folder, so the first save creates it before writing.
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                root.Save(FilePath);
            }
        }
    }
}
