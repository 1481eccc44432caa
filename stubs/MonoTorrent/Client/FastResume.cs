// Stands in for MonoTorrent: fast-resume data (MonoTorrent.Client), written from UltraTorrent's calls.
using MonoTorrent.BEncoding;
using MonoTorrent.Common;

namespace MonoTorrent.Client
{
    /// <summary>
    /// Which pieces of a torrent were verified, so a TorrentManager built with it skips hashing.
    /// Encoded as { "infohash": 20 bytes, "bitfield": one byte per piece (1 = verified) }; the
    /// bitfield is absent when the manager had not hashed yet.
    /// </summary>
    public class FastResume
    {
        private readonly BEncodedString _InfoHash;
        private readonly byte[] _Bitfield;

        internal FastResume(InfoHash infoHash, bool[] bitfield)
        {
            _InfoHash = infoHash;
            if (bitfield != null)
            {
                _Bitfield = new byte[bitfield.Length];
                for (int i = 0; i < bitfield.Length; i++)
                {
                    _Bitfield[i] = bitfield[i] ? (byte)1 : (byte)0;
                }
            }
        }

        /// <summary>
        /// Reads data made by Encode. Unknown or missing entries leave nothing to resume from.
        /// </summary>
        public FastResume(BEncodedDictionary data)
        {
            if (data.ContainsKey("infohash"))
            {
                _InfoHash = data["infohash"] as BEncodedString;
            }
            if (data.ContainsKey("bitfield") && data["bitfield"] is BEncodedString)
            {
                _Bitfield = ((BEncodedString)data["bitfield"]).TextBytes;
            }
        }

        public BEncodedDictionary Encode()
        {
            BEncodedDictionary data = new BEncodedDictionary();
            if (_InfoHash != null)
            {
                data.Add("infohash", _InfoHash);
            }
            if (_Bitfield != null)
            {
                data.Add("bitfield", new BEncodedString(_Bitfield));
            }
            return data;
        }

        /// <summary>
        /// The verified pieces if this data is for the torrent and has its piece count, else null.
        /// </summary>
        internal bool[] GetBitfield(Torrent torrent)
        {
            if (_Bitfield == null || _Bitfield.Length != torrent.PieceCount || !((BEncodedString)torrent.InfoHash).Equals(_InfoHash))
            {
                return null;
            }

            bool[] bitfield = new bool[_Bitfield.Length];
            for (int i = 0; i < bitfield.Length; i++)
            {
                bitfield[i] = _Bitfield[i] != 0;
            }
            return bitfield;
        }
    }
}
