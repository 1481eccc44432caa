namespace TalbeRa.Torrent.Settings
{
    /// <summary>
    /// Settings of the torrent search; the search keeps none of its own yet.
    /// </summary>
    public class SearchSettings
    {
    }
}
