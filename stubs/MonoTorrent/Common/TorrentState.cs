// Stands in for MonoTorrent: the torrent state and file priority enums (MonoTorrent.Common), written from UltraTorrent's calls.
namespace MonoTorrent.Common
{
    /// <summary>
    /// The state of a TorrentManager. The names are persisted and matched as strings by the program.
    /// </summary>
    public enum TorrentState
    {
        Stopped,
        Paused,
        Downloading,
        Seeding,
        Hashing,
        Stopping
    }

    /// <summary>
    /// The download priority of a file.
    /// </summary>
    public enum Priority
    {
        Lowest,
        Low,
        Normal,
        High,
        Highest,
        Immediate
    }
}
