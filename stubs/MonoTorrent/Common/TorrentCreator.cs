// Stands in for MonoTorrent: writing a .torrent from a file or folder (MonoTorrent.Common), written from UltraTorrent's calls.
using System;
using System.Collections.Generic;
using System.IO;
using MonoTorrent.BEncoding;

namespace MonoTorrent.Common
{
    /// <summary>
    /// Hashes a file or a folder's files into pieces and writes a standard .torrent file.
    /// </summary>
    public class TorrentCreator
    {
        private readonly List<List<string>> _Announces = new List<List<string>>();

        public string Comment { get; set; }

        public string CreatedBy { get; set; }

        /// <summary>
        /// Sets the private flag (info "private" = 1).
        /// </summary>
        public bool Private { get; set; }

        /// <summary>
        /// The source: a file (single-file torrent) or a folder whose files, in all subfolders,
        /// make a multi-file torrent named after the folder.
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// The piece size in bytes.
        /// </summary>
        public int PieceLength { get; set; }

        /// <summary>
        /// The tracker URLs, one list per tier. The first URL becomes "announce".
        /// </summary>
        public List<List<string>> Announces
        {
            get { return _Announces; }
        }

        /// <summary>
        /// A power of two from 32 KB to 4 MB giving about a thousand pieces for the files at Path.
        /// </summary>
        public int RecommendedPieceSize()
        {
            long size = 0;
            foreach (KeyValuePair<string, string[]> file in GetFiles())
            {
                size += new FileInfo(file.Key).Length;
            }

            int pieceLength = 32 * 1024;
            while (size / pieceLength > 1000 && pieceLength < 4 * 1024 * 1024)
            {
                pieceLength *= 2;
            }
            return pieceLength;
        }

        /// <summary>
        /// Hashes the data and writes the .torrent file to target. Throws on any error.
        /// </summary>
        public void Create(string target)
        {
            if (PieceLength <= 0)
            {
                throw new InvalidOperationException("PieceLength must be set.");
            }

            List<string> paths = new List<string>();
            List<long> lengths = new List<long>();
            BEncodedDictionary info = new BEncodedDictionary();
            BEncodedList files = new BEncodedList();
            bool isFolder = Directory.Exists(Path);
            foreach (KeyValuePair<string, string[]> file in GetFiles())
            {
                long length = new FileInfo(file.Key).Length;
                paths.Add(file.Key);
                lengths.Add(length);

                BEncodedList pathParts = new BEncodedList();
                foreach (string part in file.Value)
                {
                    pathParts.Add(new BEncodedString(part));
                }
                BEncodedDictionary entry = new BEncodedDictionary();
                entry.Add("length", new BEncodedNumber(length));
                entry.Add("path", pathParts);
                files.Add(entry);
            }
            if (isFolder)
            {
                info.Add("files", files);
            }
            else
            {
                info.Add("length", new BEncodedNumber(lengths[0]));
            }

            MemoryStream pieces = new MemoryStream();
            PieceHasher.HashPieces(paths, lengths, PieceLength, true, delegate (int index, byte[] hash)
            {
                pieces.Write(hash, 0, hash.Length);
                return true;
            });

            info.Add("name", new BEncodedString(System.IO.Path.GetFileName(Path.TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar))));
            info.Add("piece length", new BEncodedNumber(PieceLength));
            info.Add("pieces", new BEncodedString(pieces.ToArray()));
            if (Private)
            {
                info.Add("private", new BEncodedNumber(1));
            }

            BEncodedDictionary metainfo = new BEncodedDictionary();
            metainfo.Add("info", info);
            BEncodedList tiers = new BEncodedList();
            foreach (List<string> tier in _Announces)
            {
                BEncodedList urls = new BEncodedList();
                foreach (string url in tier)
                {
                    urls.Add(new BEncodedString(url));
                }
                tiers.Add(urls);
            }
            if (tiers.Count > 0 && _Announces[0].Count > 0)
            {
                metainfo.Add("announce", new BEncodedString(_Announces[0][0]));
                metainfo.Add("announce-list", tiers);
            }
            if (!string.IsNullOrEmpty(Comment))
            {
                metainfo.Add("comment", new BEncodedString(Comment));
            }
            if (!string.IsNullOrEmpty(CreatedBy))
            {
                metainfo.Add("created by", new BEncodedString(CreatedBy));
            }
            metainfo.Add("creation date", new BEncodedNumber((long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds));

            File.WriteAllBytes(target, metainfo.Encode());
        }

        /// <summary>
        /// The files at Path in ordinal order of their paths, each with its path elements inside
        /// the torrent. Throws when Path is neither a file nor a folder with files.
        /// </summary>
        private List<KeyValuePair<string, string[]>> GetFiles()
        {
            List<KeyValuePair<string, string[]>> files = new List<KeyValuePair<string, string[]>>();
            if (File.Exists(Path))
            {
                files.Add(new KeyValuePair<string, string[]>(Path, new string[] { System.IO.Path.GetFileName(Path) }));
                return files;
            }

            string root = System.IO.Path.GetFullPath(Path).TrimEnd(System.IO.Path.DirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
            string[] found = Directory.GetFiles(root, "*", SearchOption.AllDirectories);
            Array.Sort(found, StringComparer.Ordinal);
            foreach (string file in found)
            {
                files.Add(new KeyValuePair<string, string[]>(file, file.Substring(root.Length).Split(System.IO.Path.DirectorySeparatorChar)));
            }
            if (files.Count == 0)
            {
                throw new IOException(string.Format("The folder '{0}' has no files.", Path));
            }
            return files;
        }
    }
}
