// Stands in for MonoTorrent: the bencoded integer (MonoTorrent.BEncoding), written from UltraTorrent's calls.
using System.Globalization;
using System.IO;

namespace MonoTorrent.BEncoding
{
    /// <summary>
    /// A bencoded integer ("i42e").
    /// </summary>
    public class BEncodedNumber : BEncodedValue
    {
        private readonly long _Number;

        public BEncodedNumber(long number)
        {
            _Number = number;
        }

        /// <summary>
        /// The value.
        /// </summary>
        public long Number
        {
            get { return _Number; }
        }

        internal override void EncodeTo(Stream stream)
        {
            Write(stream, "i" + _Number.ToString(CultureInfo.InvariantCulture) + "e");
        }
    }
}
