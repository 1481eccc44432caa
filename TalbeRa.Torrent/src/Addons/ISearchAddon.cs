namespace TalbeRa.Torrent.Addons
{
    /// <summary>
    /// An add-on a search provider may plug in; the providers import the namespace but use none yet.
    /// </summary>
    public interface ISearchAddon
    {
    }
}
