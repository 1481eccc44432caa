// Stands in for MonoTorrent: a torrent's info hash (MonoTorrent.Common), written from UltraTorrent's calls.
using System;
using System.Text;
using MonoTorrent.BEncoding;

namespace MonoTorrent.Common
{
    /// <summary>
    /// The SHA-1 of a torrent's bencoded info dictionary. Equal by value; converts to a
    /// BEncodedString key (the 20 raw bytes).
    /// </summary>
    public class InfoHash : IEquatable<InfoHash>
    {
        private readonly byte[] _Hash;

        internal InfoHash(byte[] hash)
        {
            _Hash = hash;
        }

        public static implicit operator BEncodedString(InfoHash infoHash)
        {
            return new BEncodedString(infoHash._Hash);
        }

        public bool Equals(InfoHash other)
        {
            return other != null && ToString() == other.ToString();
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as InfoHash);
        }

        public override int GetHashCode()
        {
            return BitConverter.ToInt32(_Hash, 0);
        }

        /// <summary>
        /// The hash as 40 upper-case hex digits.
        /// </summary>
        public override string ToString()
        {
            StringBuilder hex = new StringBuilder(_Hash.Length * 2);
            foreach (byte b in _Hash)
            {
                hex.Append(b.ToString("X2"));
            }
            return hex.ToString();
        }
    }
}
