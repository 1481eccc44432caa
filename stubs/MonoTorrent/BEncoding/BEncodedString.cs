// Stands in for MonoTorrent: the bencoded byte string (MonoTorrent.BEncoding), written from UltraTorrent's calls.
using System;
using System.IO;
using System.Text;

namespace MonoTorrent.BEncoding
{
    /// <summary>
    /// A bencoded byte string ("4:spam"). Equal by value; ordered by raw bytes, as dictionary keys must be.
    /// </summary>
    public class BEncodedString : BEncodedValue, IEquatable<BEncodedString>, IComparable<BEncodedString>
    {
        private readonly byte[] _TextBytes;

        /// <summary>
        /// A string of the UTF-8 bytes of text.
        /// </summary>
        public BEncodedString(string text)
            : this(Encoding.UTF8.GetBytes(text))
        {
        }

        /// <summary>
        /// A string of the given bytes (copied).
        /// </summary>
        public BEncodedString(byte[] textBytes)
        {
            _TextBytes = (byte[])textBytes.Clone();
        }

        /// <summary>
        /// The raw bytes.
        /// </summary>
        public byte[] TextBytes
        {
            get { return _TextBytes; }
        }

        /// <summary>
        /// The bytes read as UTF-8.
        /// </summary>
        public string Text
        {
            get { return Encoding.UTF8.GetString(_TextBytes); }
        }

        public static implicit operator BEncodedString(string text)
        {
            return new BEncodedString(text);
        }

        internal override void EncodeTo(Stream stream)
        {
            Write(stream, _TextBytes.Length + ":");
            stream.Write(_TextBytes, 0, _TextBytes.Length);
        }

        public int CompareTo(BEncodedString other)
        {
            int length = Math.Min(_TextBytes.Length, other._TextBytes.Length);
            for (int i = 0; i < length; i++)
            {
                if (_TextBytes[i] != other._TextBytes[i])
                {
                    return _TextBytes[i].CompareTo(other._TextBytes[i]);
                }
            }
            return _TextBytes.Length.CompareTo(other._TextBytes.Length);
        }

        public bool Equals(BEncodedString other)
        {
            return other != null && CompareTo(other) == 0;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as BEncodedString);
        }

        public override int GetHashCode()
        {
            int hash = 17;
            foreach (byte b in _TextBytes)
            {
                hash = hash * 31 + b;
            }
            return hash;
        }

        public override string ToString()
        {
            return Text;
        }
    }
}
