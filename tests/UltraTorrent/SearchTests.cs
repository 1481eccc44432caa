/*
 * Tests the search box and the sidebar's recent searches of the main window against a
 * StandInServer on a free local port. The constructor points http_proxy at that server and
 * rebuilds WebRequest.DefaultWebProxy so requests go there. Dispose, which xUnit calls after each
 * test, stops the server and restores both. Results reads the result list's texts, and
 * WaitForSearch polls until the window's private count of running providers reaches zero.
 */
using System;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using WebServices;
using Xunit;
using Label = PureComponents.EntrySet.Controls.Label;

namespace UltraTorrent.Tests
{
    /// <summary>
    /// Searches against the site stand-in, reached through http_proxy as the real sites would be.
    /// </summary>
    [Collection("UltraTorrent")]
    public class SearchTests : IDisposable
    {
        private readonly StandInServer _Server;
        /// <summary>
        /// Field initializers run before the constructor body replaces these values, so Dispose
        /// restores the ones from before the test.
        /// </summary>
        private readonly string _Proxy = Environment.GetEnvironmentVariable("http_proxy");
        private readonly IWebProxy _WebProxy = WebRequest.DefaultWebProxy;

        public SearchTests()
        {
            // The returned folder is not kept; the call is made only for the fresh settings.
            UltraTorrentApp.NewHome();
            // FreePort releases the port again before the server binds it.
            int port = TestEnvironment.FreePort();
            _Server = new StandInServer(port);
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + port + "/");
            // The proxy is read once per process: read it again for this server.
            WebRequest.DefaultWebProxy = WebRequest.GetSystemWebProxy();
        }

        public void Dispose()
        {
            _Server.Dispose();
            Environment.SetEnvironmentVariable("http_proxy", _Proxy);
            WebRequest.DefaultWebProxy = _WebProxy;
        }

        private static string[][] Results(UltraTorrentApp app)
        {
            ListView results = UltraTorrentApp.Field<ListView>(app.Form, "lvResults");
            // Each result as its subitem texts: index 0 is the title and index 5 the provider
            // name.
            return app.Get(() => results.Items.Cast<ListViewItem>().Select(i => i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text).ToArray()).ToArray());
        }

        private static void WaitForSearch(UltraTorrentApp app)
        {
            // Allows 120 seconds instead of the default 20, since several providers must complete.
            app.WaitUntil(() => UltraTorrentApp.Field<int>(app.Form, "_RunningProviders") == 0, "every provider complete", 120);
        }

        [Fact]
        public void SearchListsMatchingResultsOfSeveralProviders_AChosenResultBecomesADownload()
        {
            using (UltraTorrentApp app = new UltraTorrentApp())
            {
                app.Do(() =>
                {
                    UltraTorrentApp.Field<TextBox>(app.Form, "tbSearch").Text = "ubuntu desktop";
                    UltraTorrentApp.Click(UltraTorrentApp.Field<Button>(app.Form, "btnSearch"));
                });
                WaitForSearch(app);

                string[][] results = Results(app);
                Assert.NotEmpty(results);
                // Every title must contain both words in that order, ignoring case.
                Assert.All(results, r => Assert.Matches("(?i)ubuntu.*desktop", r[0]));
                Assert.True(results.Select(r => r[5]).Distinct().Count() > 1, "results of several providers");
                Assert.Equal("ubuntu desktop", app.Get(() => UltraTorrentApp.Field<Label>(app.Form.SidebarControl, "lbSearch1").Text));

                // IsoHunt's links lead to a page that gives the .torrent link (GetLinkSync).
                int indirect = Array.FindIndex(results, r => r[5] == "IsoHunt");
                // FindIndex gives -1 when there is no IsoHunt result, and Items[-1] then throws.
                app.Do(() =>
                {
                    UltraTorrentApp.Field<ListView>(app.Form, "lvResults").Items[indirect].Selected = true;
                    UltraTorrentApp.Field<ToolStripButton>(app.Form, "downloadToolStripButton").PerformClick();
                });
                app.WaitUntil(() => app.Rows().Length == 1, "the chosen result in the downloads", 60);
                // The row name is the first file of the single catalogue entry the query matches;
                // Single throws if there is not exactly one.
                Assert.Equal(Catalogue.Find("ubuntu desktop").Single().Files[0], app.Rows()[0][0]);
                Assert.Empty(app.Messages);
            }
        }

        [Fact]
        public void ASidebarLinkRerunsItsQuery_AQueryMatchingNothingListsNothing()
        {
            using (UltraTorrentApp app = new UltraTorrentApp())
            {
                app.Do(() => app.Form.StartNewSearch("debian"));
                WaitForSearch(app);
                app.Do(() => app.Form.StartNewSearch("zzqqxx"));
                WaitForSearch(app);
                Assert.Empty(Results(app));

                // After two searches lbSearch2 holds the older query, debian, and clicking it runs
                // that query again.
                app.Do(() => UltraTorrentApp.Click(UltraTorrentApp.Field<Label>(app.Form.SidebarControl, "lbSearch2")));
                WaitForSearch(app);
                Assert.Equal("debian", app.Get(() => UltraTorrentApp.Field<TextBox>(app.Form, "tbSearch").Text));
                Assert.NotEmpty(Results(app));
                Assert.All(Results(app), r => Assert.Matches("(?i)debian", r[0]));
                Assert.Empty(app.Messages);
            }
        }
    }
}
