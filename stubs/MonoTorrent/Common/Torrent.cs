// Stands in for MonoTorrent: a loaded .torrent file (MonoTorrent.Common), written from UltraTorrent's calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using MonoTorrent.BEncoding;

namespace MonoTorrent.Common
{
    /// <summary>
    /// The metainfo of a standard bencoded .torrent file.
    /// </summary>
    public class Torrent
    {
        #region Private Fields

        private string _Name;
        private TorrentFile[] _Files;
        private long _Size;
        private InfoHash _InfoHash;
        private string _TorrentPath;
        private string _Comment = string.Empty;
        private DateTime _CreationDate = DateTime.MinValue;
        private int _PieceLength;
        private byte[] _PieceHashes;
        private bool _IsMultiFile;
        private List<List<string>> _AnnounceUrls = new List<List<string>>();

        #endregion

        private Torrent()
        {
        }

        #region Properties

        /// <summary>
        /// The torrent's name: the file name of a single-file torrent, the folder name of a multi-file one.
        /// </summary>
        public string Name
        {
            get { return _Name; }
        }

        public TorrentFile[] Files
        {
            get { return _Files; }
        }

        /// <summary>
        /// The total size of the files in bytes.
        /// </summary>
        public long Size
        {
            get { return _Size; }
        }

        public InfoHash InfoHash
        {
            get { return _InfoHash; }
        }

        /// <summary>
        /// The path of the .torrent file this was loaded from, as given to Load/TryLoad.
        /// </summary>
        public string TorrentPath
        {
            get { return _TorrentPath; }
        }

        /// <summary>
        /// The comment, or an empty string.
        /// </summary>
        public string Comment
        {
            get { return _Comment; }
        }

        /// <summary>
        /// The creation date in local time, or DateTime.MinValue when the file has none.
        /// </summary>
        public DateTime CreationDate
        {
            get { return _CreationDate; }
        }

        /// <summary>
        /// The piece size in bytes.
        /// </summary>
        public int PieceLength
        {
            get { return _PieceLength; }
        }

        public int PieceCount
        {
            get { return _PieceHashes.Length / 20; }
        }

        /// <summary>
        /// The tracker URLs, one list per tier (from "announce-list", else "announce").
        /// </summary>
        public List<List<string>> AnnounceUrls
        {
            get { return _AnnounceUrls; }
        }

        internal bool IsMultiFile
        {
            get { return _IsMultiFile; }
        }

        #endregion

        #region Loading

        /// <summary>
        /// Loads a .torrent file; false and a null torrent when it cannot be read or parsed.
        /// </summary>
        public static bool TryLoad(string path, out Torrent torrent)
        {
            try
            {
                torrent = Load(path);
                return true;
            }
            catch
            {
                torrent = null;
                return false;
            }
        }

        /// <summary>
        /// Loads a .torrent file; throws when it cannot be read or parsed.
        /// </summary>
        public static Torrent Load(string path)
        {
            BEncodedDictionary metainfo = BEncodedValue.Decode<BEncodedDictionary>(File.ReadAllBytes(path));
            BEncodedDictionary info = (BEncodedDictionary)metainfo["info"];

            Torrent torrent = new Torrent();
            torrent._TorrentPath = path;
            torrent._Name = CheckPathPart(((BEncodedString)info["name"]).Text);
            torrent._PieceLength = (int)((BEncodedNumber)info["piece length"]).Number;
            torrent._PieceHashes = ((BEncodedString)info["pieces"]).TextBytes;

            List<TorrentFile> files = new List<TorrentFile>();
            torrent._IsMultiFile = info.ContainsKey("files");
            if (torrent._IsMultiFile)
            {
                foreach (BEncodedDictionary file in (BEncodedList)info["files"])
                {
                    List<string> parts = new List<string>();
                    foreach (BEncodedString part in (BEncodedList)file["path"])
                    {
                        parts.Add(CheckPathPart(part.Text));
                    }
                    files.Add(new TorrentFile(Path.Combine(parts.ToArray()), ((BEncodedNumber)file["length"]).Number));
                }
            }
            else
            {
                files.Add(new TorrentFile(torrent._Name, ((BEncodedNumber)info["length"]).Number));
            }
            torrent._Files = files.ToArray();

            foreach (TorrentFile file in files)
            {
                if (file.Length < 0)
                {
                    throw new FormatException("A file length is negative.");
                }
                torrent._Size += file.Length;
            }
            if (files.Count == 0 || torrent._PieceLength <= 0 || torrent._PieceHashes.Length % 20 != 0
                || torrent.PieceCount != (torrent._Size + torrent._PieceLength - 1) / torrent._PieceLength)
            {
                throw new FormatException("The files, piece length and piece hashes do not agree.");
            }

            if (metainfo.ContainsKey("announce-list"))
            {
                foreach (BEncodedList tier in (BEncodedList)metainfo["announce-list"])
                {
                    List<string> urls = new List<string>();
                    foreach (BEncodedString url in tier)
                    {
                        urls.Add(url.Text);
                    }
                    torrent._AnnounceUrls.Add(urls);
                }
            }
            else if (metainfo.ContainsKey("announce"))
            {
                torrent._AnnounceUrls.Add(new List<string> { ((BEncodedString)metainfo["announce"]).Text });
            }

            if (metainfo.ContainsKey("comment"))
            {
                torrent._Comment = ((BEncodedString)metainfo["comment"]).Text;
            }
            if (metainfo.ContainsKey("creation date"))
            {
                torrent._CreationDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)
                    .AddSeconds(((BEncodedNumber)metainfo["creation date"]).Number).ToLocalTime();
            }

            using (SHA1 sha1 = SHA1.Create())
            {
                torrent._InfoHash = new InfoHash(sha1.ComputeHash(info.Source.Array, info.Source.Offset, info.Source.Count));
            }
            return torrent;
        }

        /// <summary>
        /// A name or path element must be one plain file name, so that no file lands outside the
        /// torrent's folder and SavePath never climbs above the given folder.
        /// </summary>
        private static string CheckPathPart(string part)
        {
            if (part.Length == 0 || part == "." || part == ".." || part.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0
                || part.IndexOf('/') >= 0 || part.IndexOf('\\') >= 0)
            {
                throw new FormatException(string.Format("Invalid file name '{0}' in the torrent.", part));
            }
            return part;
        }

        #endregion

        /// <summary>
        /// Whether hash is the recorded SHA-1 of piece index.
        /// </summary>
        internal bool PieceMatches(int index, byte[] hash)
        {
            for (int i = 0; i < 20; i++)
            {
                if (_PieceHashes[index * 20 + i] != hash[i])
                {
                    return false;
                }
            }
            return true;
        }
    }
}
