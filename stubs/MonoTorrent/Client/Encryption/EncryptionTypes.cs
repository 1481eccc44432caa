// Stands in for MonoTorrent: the allowed connection encryption (MonoTorrent.Client.Encryption), written from UltraTorrent's calls.
using System;

namespace MonoTorrent.Client.Encryption
{
    /// <summary>
    /// Which connections are allowed. Kept in the settings; the stand-in makes no connections.
    /// </summary>
    [Flags]
    public enum EncryptionTypes
    {
        None = 0,
        PlainText = 1,
        Encrypted = 2,
        All = PlainText | Encrypted
    }
}
