// Stands in for MonoTorrent: the bencoded list (MonoTorrent.BEncoding), written from UltraTorrent's calls.
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace MonoTorrent.BEncoding
{
    /// <summary>
    /// A bencoded list ("l...e").
    /// </summary>
    public class BEncodedList : BEncodedValue, IEnumerable<BEncodedValue>
    {
        private readonly List<BEncodedValue> _Items = new List<BEncodedValue>();

        /// <summary>
        /// This stub lacks the indexer and Remove of MonoTorrent's IList.
        /// </summary>
        public void Add(BEncodedValue item)
        {
            _Items.Add(item);
        }

        public int Count
        {
            get { return _Items.Count; }
        }

        internal override void EncodeTo(Stream stream)
        {
            stream.WriteByte((byte)'l');
            foreach (BEncodedValue item in _Items)
            {
                item.EncodeTo(stream);
            }
            stream.WriteByte((byte)'e');
        }

        public IEnumerator<BEncodedValue> GetEnumerator()
        {
            return _Items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
