using System.Net;

namespace TalbeRa.Net.Proxy
{
    /// <summary>
    /// Proxy of a <see cref="TalbeRa.Net.HttpRequestCaller"/>; null means the connection the
    /// system sets up (the http_proxy variable under Mono).
    /// </summary>
    public class BaseProxy : WebProxy
    {
    }
}
