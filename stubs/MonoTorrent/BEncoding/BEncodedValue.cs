// Stands in for MonoTorrent: the base of the bencoded values (MonoTorrent.BEncoding), written from UltraTorrent's calls.
using System;
using System.IO;

namespace MonoTorrent.BEncoding
{
    /// <summary>
    /// A bencoded value: a byte string, an integer, a list or a dictionary.
    /// </summary>
    public abstract class BEncodedValue
    {
        private const int MaxDepth = 100;

        /// <summary>
        /// Returns the standard bencoding of this value.
        /// </summary>
        public byte[] Encode()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                EncodeTo(stream);
                return stream.ToArray();
            }
        }

        internal abstract void EncodeTo(Stream stream);

        /// <summary>
        /// Decodes data holding exactly one bencoded value of type T. Throws on null, empty,
        /// truncated or malformed data, on data after the value, and when the value is not a T.
        /// </summary>
        public static T Decode<T>(byte[] data) where T : BEncodedValue
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            int position = 0;
            BEncodedValue value = DecodeValue(data, ref position, 0);
            if (position != data.Length)
            {
                throw new FormatException("Unexpected data after the bencoded value.");
            }

            T result = value as T;
            if (result == null)
            {
                throw new FormatException(string.Format("The bencoded value is not a {0}.", typeof(T).Name));
            }
            return result;
        }

        private static BEncodedValue DecodeValue(byte[] data, ref int position, int depth)
        {
            if (position >= data.Length)
            {
                throw new FormatException("Truncated bencoded data.");
            }
            if (depth > MaxDepth)
            {
                throw new FormatException("Bencoded data is nested too deeply.");
            }

            int start = position;
            switch ((char)data[position])
            {
                case 'i':
                    position++;
                    return new BEncodedNumber(ReadInteger(data, ref position, 'e'));
                case 'l':
                    BEncodedList list = new BEncodedList();
                    position++;
                    while (Peek(data, position) != 'e')
                    {
                        list.Add(DecodeValue(data, ref position, depth + 1));
                    }
                    position++;
                    return list;
                case 'd':
                    BEncodedDictionary dictionary = new BEncodedDictionary();
                    position++;
                    while (Peek(data, position) != 'e')
                    {
                        BEncodedString key = DecodeValue(data, ref position, depth + 1) as BEncodedString;
                        if (key == null)
                        {
                            throw new FormatException("A bencoded dictionary key is not a string.");
                        }
                        dictionary.Add(key, DecodeValue(data, ref position, depth + 1));
                    }
                    position++;
                    // The exact bytes are kept so that an info hash covers the info dictionary as written.
                    dictionary.Source = new ArraySegment<byte>(data, start, position - start);
                    return dictionary;
                default:
                    long length = ReadInteger(data, ref position, ':');
                    if (length < 0 || length > data.Length - position)
                    {
                        throw new FormatException("Invalid bencoded string length.");
                    }
                    byte[] bytes = new byte[length];
                    Buffer.BlockCopy(data, position, bytes, 0, (int)length);
                    position += (int)length;
                    return new BEncodedString(bytes);
            }
        }

        private static char Peek(byte[] data, int position)
        {
            if (position >= data.Length)
            {
                throw new FormatException("Truncated bencoded data.");
            }
            return (char)data[position];
        }

        /// <summary>
        /// Reads an optionally negative decimal integer up to the terminator and moves past it.
        /// </summary>
        private static long ReadInteger(byte[] data, ref int position, char terminator)
        {
            bool negative = Peek(data, position) == '-';
            if (negative)
            {
                position++;
            }

            long value = 0;
            int digits = 0;
            while (Peek(data, position) != terminator)
            {
                char c = (char)data[position++];
                if (c < '0' || c > '9' || digits == 18)
                {
                    throw new FormatException("Invalid bencoded integer.");
                }
                value = value * 10 + (c - '0');
                digits++;
            }
            if (digits == 0)
            {
                throw new FormatException("Invalid bencoded integer.");
            }
            position++;
            return negative ? -value : value;
        }

        internal static void Write(Stream stream, string ascii)
        {
            foreach (char c in ascii)
            {
                stream.WriteByte((byte)c);
            }
        }
    }
}
