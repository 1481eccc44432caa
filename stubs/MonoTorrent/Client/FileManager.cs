// Stands in for MonoTorrent: moving a torrent's data (MonoTorrent.Client), written from UltraTorrent's calls.
using System.IO;
using MonoTorrent.Common;

namespace MonoTorrent.Client
{
    /// <summary>
    /// The files of one TorrentManager on disk.
    /// </summary>
    public class FileManager
    {
        private readonly TorrentManager _Manager;

        internal FileManager(TorrentManager manager)
        {
            _Manager = manager;
        }

        /// <summary>
        /// Moves every file present under the manager's SavePath to the same relative path under
        /// newPath (the folder that is to hold Files[i].Path), then makes newPath the SavePath.
        /// Files not on disk are skipped; an existing target is replaced when overwrite is set,
        /// else an IOException is thrown. Empty folders left behind are not removed.
        /// </summary>
        public void MoveFiles(string newPath, bool overwrite)
        {
            foreach (TorrentFile file in _Manager.Torrent.Files)
            {
                string source = Path.Combine(_Manager.SavePath, file.Path);
                string target = Path.Combine(newPath, file.Path);
                if (!File.Exists(source))
                {
                    continue;
                }

                Directory.CreateDirectory(Path.GetDirectoryName(target));
                if (File.Exists(target))
                {
                    if (!overwrite)
                    {
                        throw new IOException(string.Format("The file '{0}' already exists.", target));
                    }
                    File.Delete(target);
                }
                File.Move(source, target);
            }

            _Manager.SavePath = newPath;
        }
    }
}
