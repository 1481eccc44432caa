// Stands in for MonoTorrent: the bencoded dictionary (MonoTorrent.BEncoding), written from UltraTorrent's calls.
using System;
using System.Collections.Generic;
using System.IO;

namespace MonoTorrent.BEncoding
{
    /// <summary>
    /// A bencoded dictionary ("d...e") with byte-string keys, encoded in raw byte order of the keys.
    /// </summary>
    public class BEncodedDictionary : BEncodedValue
    {
        private readonly SortedDictionary<BEncodedString, BEncodedValue> _Items = new SortedDictionary<BEncodedString, BEncodedValue>();

        /// <summary>
        /// The bytes this dictionary was decoded from; empty for a dictionary built in code.
        /// </summary>
        internal ArraySegment<byte> Source { get; set; }

        /// <summary>
        /// Adds an entry; throws ArgumentException if the key is already there.
        /// </summary>
        public void Add(BEncodedString key, BEncodedValue value)
        {
            _Items.Add(key, value);
        }

        public bool ContainsKey(BEncodedString key)
        {
            return _Items.ContainsKey(key);
        }

        /// <summary>
        /// Gets (KeyNotFoundException if absent) or sets the value of a key.
        /// </summary>
        public BEncodedValue this[BEncodedString key]
        {
            get { return _Items[key]; }
            set { _Items[key] = value; }
        }

        internal override void EncodeTo(Stream stream)
        {
            stream.WriteByte((byte)'d');
            foreach (KeyValuePair<BEncodedString, BEncodedValue> item in _Items)
            {
                item.Key.EncodeTo(stream);
                item.Value.EncodeTo(stream);
            }
            stream.WriteByte((byte)'e');
        }
    }
}
