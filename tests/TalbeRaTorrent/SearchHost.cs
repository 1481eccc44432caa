using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using TalbeRa.Torrent;
using TalbeRa.Torrent.Search;
using TalbeRa.Torrent.Search.Providers;
using WebServices;

namespace UltraTorrent.Tests.TalbeRaTorrent
{
    /// <summary>
    /// The stand-in on a free port, http_proxy pointing at it, and a host for the searches: an
    /// application domain whose entry assembly is a program with a Guid, as the providers' error
    /// report needs, searching on one thread that runs the posted events in order, as a window does.
    /// </summary>
    public sealed class SearchStandIn : IDisposable
    {
        private readonly string _Folder = Path.Combine(Path.GetTempPath(), "search-host-" + Guid.NewGuid().ToString("N"));
        private readonly string _Proxy = Environment.GetEnvironmentVariable("http_proxy");
        private readonly AppDomain _Domain;

        public SearchStandIn()
        {
            Server = new StandInServer(TestEnvironment.FreePort());
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + Server.Port + "/");

            Directory.CreateDirectory(_Folder);
            string program = TestEnvironment.WriteHostProgram(_Folder, "SearchProgram", "5d6c2a8e-3b1f-4a97-9e0d-7c4b1a2f8e63");

            _Domain = AppDomain.CreateDomain("SearchProgram", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });
            _Domain.ExecuteAssembly(program);
            Host = (SearchHost) _Domain.CreateInstanceAndUnwrap(typeof(SearchHost).Assembly.FullName, typeof(SearchHost).FullName);
        }

        public StandInServer Server { get; private set; }

        public SearchHost Host { get; private set; }

        public void Dispose()
        {
            AppDomain.Unload(_Domain);
            Server.Dispose();
            Environment.SetEnvironmentVariable("http_proxy", _Proxy);
            Directory.Delete(_Folder, true);
        }
    }

    /// <summary>
    /// What a search gave through its events.
    /// </summary>
    [Serializable]
    public sealed class SearchOutcome
    {
        public int Completes;
        public int Progress;
        public string[] Descriptions = new string[0];
        public string[] Dates = new string[0];
        /// <summary>The .torrent behind the first result, through GetLinkSync when its link is not direct.</summary>
        public byte[] FirstTorrent;
    }

    /// <summary>
    /// Runs searches inside the host domain.
    /// </summary>
    public sealed class SearchHost : MarshalByRefObject
    {
        /// <summary>
        /// Searches with the provider the factory makes for name (or the type of that assembly-qualified
        /// name), NumMax numMax when not 0; StopSearch at the first ProgressChanged when stop is set.
        /// </summary>
        public SearchOutcome Search(string name, string query, int numMax, bool stop)
        {
            TorrentSearchProvider provider = Create(name, numMax);
            var outcome = new SearchOutcome();
            IList<TorrentInfo> results = null;
            provider.Complete += (s, r) => { outcome.Completes++; results = r; };
            provider.ProgressChanged += (s, percentage) =>
            {
                outcome.Progress = percentage;
                if (stop) s.StopSearch();
            };
            WindowThread.Run(() => provider.StartSearch(query), () => results != null);

            if (results != null && results.Count > 0)
            {
                outcome.Descriptions = results.Select(t => t.Description).ToArray();
                outcome.Dates = results.Select(t => t.Date).ToArray();
                outcome.FirstTorrent = new WebClient().DownloadData(results[0].DirectLink ? results[0].Link : provider.GetLinkSync(results[0].Link));
            }
            return outcome;
        }

        /// <summary>
        /// The first result's DirectLink, then the link GetLinkCompleted gives for it and its .torrent,
        /// then the link it gives once more after StopSearch.
        /// </summary>
        public object[] GetLink(string name, string query)
        {
            TorrentSearchProvider provider = Create(name, 0);
            IList<TorrentInfo> results = null;
            string link = null;
            provider.Complete += (s, r) => results = r;
            provider.GetLinkCompleted += (s, l) => link = l;
            WindowThread.Run(() => provider.StartSearch(query), () => results != null);
            WindowThread.Run(() => provider.GetLink(results[0].Link), () => link != null);
            string first = link;
            link = null;
            provider.StopSearch();
            WindowThread.Run(() => provider.GetLink(results[0].Link), () => link != null);
            return new object[] { results[0].DirectLink, first, new WebClient().DownloadData(first), link };
        }

        private static TorrentSearchProvider Create(string name, int numMax)
        {
            TorrentSearchProvider provider = Type.GetType(name) != null ? (TorrentSearchProvider) Activator.CreateInstance(Type.GetType(name)) : TorrentSearchProviderFactory.CreateTorrentSearchProvider(name);
            return numMax > 0 ? (TorrentSearchProvider) Activator.CreateInstance(provider.GetType(), numMax) : provider;
        }

        /// <summary>
        /// The calling thread as a window thread: what the workers post runs here, in order.
        /// </summary>
        private sealed class WindowThread : SynchronizationContext
        {
            private readonly BlockingCollection<Action> _Posted = new BlockingCollection<Action>();

            public override void Post(SendOrPostCallback d, object state)
            {
                _Posted.Add(() => d(state));
            }

            /// <summary>
            /// Starts, runs the posted events until done (20 s at most), then any posted within 300 ms more.
            /// </summary>
            public static void Run(Action start, Func<bool> done)
            {
                var thread = new WindowThread();
                SynchronizationContext previous = Current;
                SetSynchronizationContext(thread);
                try
                {
                    start();
                    Action posted;
                    while (!done() && thread._Posted.TryTake(out posted, 20000))
                        posted();
                    while (thread._Posted.TryTake(out posted, 300))
                        posted();
                }
                finally
                {
                    SetSynchronizationContext(previous);
                }
            }
        }
    }
}
