/*
 * Checks every search provider against the sites of the SearchStandIn fixture, which xUnit creates
 * once for this class, so all its tests share one server and one host domain. Searches run in that
 * domain through Host and come back as serializable SearchOutcome copies. Expected rows come from
 * Catalogue. Services.Reports counts error reports; comparing it before and after a search shows
 * whether the provider reported a failure. Two Btmon subclasses make page handling fail, once by
 * throwing and once by reading a page without the expected table.
 */
using System;
using System.Globalization;
using System.Linq;
using HtmlAgilityPack;
using TalbeRa.Torrent;
using TalbeRa.Torrent.Search;
using TalbeRa.Torrent.Search.Providers;
using WebServices;
using Xunit;

namespace UltraTorrent.Tests.TalbeRaTorrent
{
    /// <summary>
    /// The search providers, made by the factory and pointed at the stand-in's sites with http_proxy.
    /// </summary>
    public class SearchProviderTests : IClassFixture<SearchStandIn>
    {
        private readonly SearchStandIn _StandIn;

        public SearchProviderTests(SearchStandIn standIn)
        {
            _StandIn = standIn;
        }

        /// <summary>
        /// One theory case for each name the factory lists.
        /// </summary>
        public static TheoryData<string> Providers()
        {
            var names = new TheoryData<string>();
            foreach (string name in TorrentSearchProviderFactory.AvailableProviders)
                names.Add(name);
            return names;
        }

        [Theory]
        [MemberData(nameof(Providers))]
        public void EveryProviderFindsTheMatchingTorrentsAndNothingForAnUnknownName(string name)
        {
            // Count before searching, so only reports from this test are compared.
            int reports = Services.Reports.Count;

            SearchOutcome found = _StandIn.Host.Search(name, "ubuntu", 0, false);
            Assert.Equal(1, found.Completes);
            Assert.Equal(Catalogue.Find("ubuntu").Count, found.Descriptions.Length);
            Assert.All(found.Descriptions, d => Assert.Contains("ubuntu", d, StringComparison.OrdinalIgnoreCase));
            // The downloaded first torrent must match the file of one of the matching entries.
            Assert.Contains(Catalogue.Find("ubuntu"), e => Catalogue.TorrentFile(e).SequenceEqual(found.FirstTorrent));

            SearchOutcome none = _StandIn.Host.Search(name, "zzzyzx", 0, false);
            Assert.Equal(1, none.Completes);
            Assert.Empty(none.Descriptions);
            // Neither an empty result nor a normal one may produce an error report.
            Assert.Equal(reports, Services.Reports.Count);
        }

        [Fact]
        public void PagingGoesOnToTheNextPageAndStopsAtNumMax()
        {
            // The site lists 10 a page: "e" matches 11 torrents, on two pages.
            int matches = Catalogue.Find("e").Count;
            // Distinct counts each description once, even if the same row appears on both pages.
            Assert.Equal(matches, _StandIn.Host.Search("Btmon", "e", 0, false).Descriptions.Distinct().Count());

            // With 11 matches the cap is 10, so the search stops at the end of the first page, yet
            // it still completes once and reports 100 percent.
            SearchOutcome capped = _StandIn.Host.Search("Btmon", "e", matches - 1, false);
            Assert.Equal(matches - 1, capped.Descriptions.Length);
            Assert.Equal(1, capped.Completes);
            Assert.Equal(100, capped.Progress);
        }

        [Fact]
        public void AShortPageIsTheLast()
        {
            // 11 rows of 20: were a second page asked for, its empty table after a partial count would be reported as an error.
            int reports = Services.Reports.Count;
            // Every match fits on the first page, so no second page is requested and nothing is
            // reported.
            Assert.Equal(Catalogue.Find("e").Count, _StandIn.Host.Search("Isohunt", "e", 0, false).Descriptions.Length);
            Assert.Equal(reports, Services.Reports.Count);
        }

        [Fact]
        public void StopSearchEndsTheSearchWithoutTheNextPage()
        {
            // Stopping at the first progress event still raises Complete once and keeps only rows
            // of the first page, at most 10.
            SearchOutcome stopped = _StandIn.Host.Search("Btmon", "e", 0, true);
            Assert.Equal(1, stopped.Completes);
            Assert.InRange(stopped.Descriptions.Length, 1, 10);
        }

        [Theory]
        [InlineData(typeof(MisdirectedBtmonProvider))]
        [InlineData(typeof(ThrowingBtmonProvider))]
        public void AMalformedPageIsReportedAndEndsTheSearch(Type provider)
        {
            int reports = Services.Reports.Count;

            // An assembly-qualified name makes the host create this subclass through Type.GetType
            // rather than through the factory.
            SearchOutcome outcome = _StandIn.Host.Search(provider.AssemblyQualifiedName, "ubuntu", 0, false);

            Assert.Equal(1, outcome.Completes);
            Assert.Empty(outcome.Descriptions);
            // Exactly one new report, naming the provider and carrying the Guid of the host
            // program that SearchStandIn runs.
            string report = Services.Reports.Skip(reports).Single();
            Assert.Contains("Btmon", report);
            Assert.Contains("AppId=5d6c2a8e-3b1f-4a97-9e0d-7c4b1a2f8e63", report);
        }

        [Fact]
        public void GetLinkReadsTheTorrentLinkFromTheDetailPage()
        {
            // Holds DirectLink, the link read from the detail page, that link's bytes, and the
            // link given again after StopSearch.
            object[] link = _StandIn.Host.GetLink("Bitsnoop", "sintel");

            Assert.False((bool) link[0]);
            Assert.EndsWith(".torrent", (string) link[1]);
            Assert.Equal(Catalogue.TorrentFile(Catalogue.Find("sintel").Single()), (byte[]) link[2]);
            // StopSearch does not prevent a later GetLink from giving the same link.
            Assert.Equal(link[1], link[3]);
        }

        [Fact]
        public void AnOlderTorrentKeepsTheDateItWasAdded()
        {
            CatalogueEntry old = Catalogue.Find("openarena").Single();

            // Dates come back as dd/MM/yyyy in the invariant culture.
            Assert.Equal(old.Added.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture), _StandIn.Host.Search("Reactor", "openarena", 0, false).Dates.Single());
        }

        [Fact]
        public void TorrentInfoFormatsForTheResultList()
        {
            // 12898426 / 1048576 ≈ 12.301, which formats as "12.30 MB". The slash in the
            // description becomes a space.
            var info = new TorrentInfo { Size = 12898426, Description = "Sintel 1/2" };

            Assert.Equal("12.30 MB", info.SizeFormatted);
            Assert.Equal("", new TorrentInfo().SizeFormatted);
            Assert.Equal("Sintel 1 2", info.Description);
            Assert.Equal("N/A", info.NumFilesFormatted);
            Assert.False(info.IsWellFormed);
        }
    }

    /// <summary>
    /// The Btmon provider failing on its page as a parse that throws.
    /// </summary>
    public class ThrowingBtmonProvider : BtmonTorrentSearchProvider
    {
        protected override void GetTorrents(HtmlNode document)
        {
            // Makes every page parse fail, so the search ends with an error report.
            throw new FormatException("Unexpected size text");
        }
    }

    /// <summary>
    /// The Btmon provider reading another site's result page, which lacks its table.
    /// </summary>
    public class MisdirectedBtmonProvider : BtmonTorrentSearchProvider
    {
        public MisdirectedBtmonProvider()
        {
            // The other site's URL, with placeholders for the query and the page, so the Btmon
            // parser reads a page that lacks its table.
            SearchUrl = "http://isohunt.com/torrents/?ihq={0}&ihp={1}";
        }
    }
}
