// Stands in for MonoTorrent: the DHT engine (MonoTorrent.Client), written from UltraTorrent's calls.
namespace MonoTorrent.Client
{
    /// <summary>
    /// The stand-in has no DHT traffic: nodes are taken and none are saved.
    /// </summary>
    public class DhtEngine
    {
        /// <summary>
        /// Starts with the saved nodes, which may be null.
        /// </summary>
        public void Start(byte[] nodes)
        {
        }

        /// <summary>
        /// The known nodes to save: always an empty array.
        /// </summary>
        public byte[] SaveNodes()
        {
            return new byte[0];
        }
    }
}
