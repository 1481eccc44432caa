// Stands in for MonoTorrent: piece hashing shared by TorrentCreator and TorrentManager, written from UltraTorrent's calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;

namespace MonoTorrent.Common
{
    internal static class PieceHasher
    {
        /// <summary>
        /// Reads the files one after another as one stream cut into pieces of pieceLength bytes and
        /// hands each piece's index and SHA-1 to onPiece. A missing or short file gives a null hash
        /// for the pieces it should fill, or an IOException when throwOnMissing is set. onPiece
        /// returns false to stop; the result is false when stopped.
        /// </summary>
        internal static bool HashPieces(IList<string> paths, IList<long> lengths, int pieceLength, bool throwOnMissing, Func<int, byte[], bool> onPiece)
        {
            byte[] buffer = new byte[pieceLength];
            int filled = 0;
            int piece = 0;
            bool complete = true;

            using (SHA1 sha1 = SHA1.Create())
            {
                for (int i = 0; i < paths.Count; i++)
                {
                    long remaining = lengths[i];
                    Stream stream = null;
                    if (remaining > 0 && (throwOnMissing || File.Exists(paths[i])))
                    {
                        stream = new FileStream(paths[i], FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                    }

                    try
                    {
                        while (remaining > 0)
                        {
                            int wanted = (int)Math.Min(pieceLength - filled, remaining);
                            int read = stream == null ? 0 : ReadFully(stream, buffer, filled, wanted);
                            if (read < wanted)
                            {
                                if (throwOnMissing)
                                {
                                    throw new IOException(string.Format("The file '{0}' is shorter than expected.", paths[i]));
                                }
                                complete = false;
                            }
                            filled += wanted;
                            remaining -= wanted;

                            if (filled == pieceLength)
                            {
                                if (!onPiece(piece++, complete ? sha1.ComputeHash(buffer, 0, filled) : null))
                                {
                                    return false;
                                }
                                filled = 0;
                                complete = true;
                            }
                        }
                    }
                    finally
                    {
                        if (stream != null)
                        {
                            stream.Dispose();
                        }
                    }
                }

                if (filled > 0)
                {
                    return onPiece(piece, complete ? sha1.ComputeHash(buffer, 0, filled) : null);
                }
            }
            return true;
        }

        private static int ReadFully(Stream stream, byte[] buffer, int offset, int count)
        {
            int total = 0;
            int read;
            while (total < count && (read = stream.Read(buffer, offset + total, count - total)) > 0)
            {
                total += read;
            }
            return total;
        }
    }
}
