using HtmlAgilityPack;
using System;
using System.Drawing;
using System.Globalization;

namespace TalbeRa.Torrent.Search.Providers
{
    using Exception = System.Exception;
    /// <summary>
    /// Search provider for TorrentHound. Each data row of the 'searchtable' table becomes a
    /// TorrentInfo with a direct .torrent link.
    /// </summary>
    public class TorrenthoundTorrentSearchProvider : TorrentSearchProvider
    {
        #region Constants (2)

        /// <summary>
        /// Number of the first result page.
        /// </summary>
        private const int _BasePage = 1;
        /// <summary>
        /// A full page holds this many rows; a shorter page is the last one.
        /// </summary>
        private const int _NumPerPage = 30;

        #endregion Constants

        #region Initialization

        /// <summary>
        /// Defaults to collecting at most 100 results.
        /// </summary>
        public TorrenthoundTorrentSearchProvider() : this(100) { }
        /// <summary>
        /// Names the step being run, so the catch block can say where parsing failed.
        /// </summary>
        private string _InternalErrorPointer = "";

        /// <summary>
        /// numMax caps the result count and is the divisor of the progress percentage, so it must
        /// be greater than zero.
        /// </summary>
        public TorrenthoundTorrentSearchProvider(int numMax)
            : base(_BasePage)
        {
            NumMax = numMax;
            PageIncrement = 1;
            Name = "TorrentHound";
            // {1} is the page and {0} the query; rows sorted by seeds, highest first.
            SearchUrl = "http://www.torrenthound.com/search/{1}/{0}/seeds:desc";
            BaseUrl = "http://www.torrenthound.com";
        }

        #endregion Initialization

        #region Overrides (3)

        /// <summary>
        /// Parses one result page and appends its rows to Results.
        /// </summary>
        protected override void GetTorrents(HtmlNode document)
        {
            try
            {
                // A null page or a cancelled search returns without touching Stop or Error.
                if ((document != null) && !Cancel)
                {
                    _InternalErrorPointer = "checking page results";
                    // An empty search ends paging without an error.
                    if (document.SelectSingleNode("//div[@class='notice'][1]") != null && document.SelectSingleNode("//div[@class='notice'][1]").InnerText.ToLower().Contains("did not match any torrents"))
                    {
                        // Stop ends paging and leaves Error false.
                        Stop = true;
                        return;
                    }

                    _InternalErrorPointer = "checking table";
                    if (document.SelectSingleNode("//table[@class='searchtable']") != null)
                    {
                        _InternalErrorPointer = "getting rows";
                        // The header row has th cells only and is left out.
                        HtmlNodeCollection rows = document.SelectNodes("//table[@class='searchtable']/tr[td]");

                        _InternalErrorPointer = "checking rows";
                        // A missing row set counts as the end only when Results holds a whole
                        // number of full pages. With 60 results the previous page was full, so an
                        // empty one ends paging; with 45 it is reported as an error. Zero also
                        // divides evenly, so a first page whose table has no rows stops quietly.
                        if (rows == null && Results.Count % _NumPerPage == 0)
                        {
                            Stop = true;
                            return;
                        }
                        else if (rows == null)
                        {
                            Error = true;
                            ParseException = new Exception();
                            ParseErrorMessage = "Il provider " + Name + " ha generato un'eccezione durante il parsing dei dati - Righe non trovate.";
                            return;
                        }

                        _InternalErrorPointer = "checking cancel";
                        // Cancel is read again here and after each added row, so a cancel mid-page
                        // keeps what was already added.
                        if (Cancel) return;

                        _InternalErrorPointer = "checking rows number";
                        // This is set before the rows are read: a page of 12 rows is the last one,
                        // yet its rows are still added.
                        Stop = rows.Count < _NumPerPage;

                        foreach (HtmlNode row in rows)
                        {
                            _InternalErrorPointer = "gettting columns";
                            HtmlNodeCollection tds = row.SelectNodes("td");

                            _InternalErrorPointer = "checking columns";
                            // Any row without exactly five cells ends the page with Error set.
                            // Rows added before it stay in Results, and later rows are not read.
                            if ((tds == null) || (tds.Count != 5))
                            {
                                Error = true;
                                ParseException = new Exception();
                                ParseErrorMessage = "Il provider " + Name + " ha generato un'eccezione durante il parsing dei dati - Numero di colonne errato.";
                                break;
                            }

                            //   [0]: Description, category and download link
                            //   [1]: Date
                            //   [2]: Size
                            //   [3]: Seeds
                            //   [4]: Peers
                            _InternalErrorPointer = "instantiating new TorrentInfo";
                            TorrentInfo torrent = new TorrentInfo();

                            _InternalErrorPointer = "set torrent.Source";
                            torrent.Source = this;

                            _InternalErrorPointer = "setting torrent.Description";
                            // Description stays unset when the link is missing, and the
                            // IsWellFormed check below then decides whether the row is kept.
                            if (tds[0].SelectSingleNode("a[@class='torrent'][1]") != null)
                                torrent.Description = Clean(tds[0].SelectSingleNode("a[@class='torrent'][1]").InnerText);

                            _InternalErrorPointer = "setting torrent.category";
                            torrent.Category = tds[0].SelectSingleNode("span[@class='category'][1]") != null ? Clean(tds[0].SelectSingleNode("span[@class='category'][1]").InnerText) : "N/A";

                            _InternalErrorPointer = "setting torrent.Link";
                            // The href is treated as site-relative and appended to BaseUrl as is,
                            // so it must start with a slash.
                            if ((tds[0].SelectSingleNode("a[@title='Download torrent'][1]") != null) && (tds[0].SelectSingleNode("a[@title='Download torrent'][1]").Attributes["href"] != null))
                                torrent.Link = BaseUrl + tds[0].SelectSingleNode("a[@title='Download torrent'][1]").Attributes["href"].Value;

                            _InternalErrorPointer = "setting torrent.Date";
                            torrent.Date = ConvertDate(Clean(tds[1].InnerText));

                            _InternalErrorPointer = "setting torrent.Size";
                            torrent.Size = ConvertSize(Clean(tds[2].InnerText));

                            _InternalErrorPointer = "setting torrent.Seeds";
                            int seeds;
                            // Counts that do not parse become 0 instead of failing the row.
                            Int32.TryParse(Clean(tds[3].InnerText), out seeds);
                            torrent.Seeds = seeds;

                            _InternalErrorPointer = "setting torrent.Leechers";
                            int leechers;
                            Int32.TryParse(Clean(tds[4].InnerText), out leechers);
                            torrent.Leechers = leechers;

                            _InternalErrorPointer = "calculating torrent.Health";
                            torrent.Health = CalculateRanking(torrent.Seeds, torrent.Leechers);

                            _InternalErrorPointer = "setting torrent.NumFiles = -1";
                            // -1 is used because none of the five columns gives a file count.
                            torrent.NumFiles = -1;

                            _InternalErrorPointer = "setting torrent.NumComments = 0";
                            torrent.NumComments = 0;

                            _InternalErrorPointer = "checking torrent.IsWellFormed";
                            if (!torrent.IsWellFormed)
                            {
                                Error = true;
                                ParseException = new Exception();
                                ParseErrorMessage = "Il provider " + Name + " ha generato un'eccezione durante il parsing dei dati - Dati sul torrent non sufficienti.";
                                break;
                            }

                            _InternalErrorPointer = "adding torrent to Results";
                            Results.Add(torrent);

                            _InternalErrorPointer = "calculating percentage and raise progress event";
                            // Results spans all pages, so this is overall progress: 45 results of
                            // a NumMax of 100 gives 45. A NumMax of 0 throws here and ends up in
                            // the catch block.
                            int progress = Results.Count * 100 / NumMax;
                            RaiseProgressChangedEvent(progress);

                            _InternalErrorPointer = "checking Results.Count";
                            // The count is checked after every add, so Results stops at exactly
                            // NumMax as long as it started below it.
                            if (Results.Count == NumMax || Cancel) break;
                        }
                    }
                    else
                    {
                        Error = true;
                        ParseException = new Exception();
                        ParseErrorMessage = "Il provider " + Name + " ha generato un'eccezione durante il parsing dei dati - Tabella non trovata.";
                    }
                }
            }
            catch (Exception Ex)
            {
                // Any exception, such as an index past the cells of a row, is reported with the
                // step last named in _InternalErrorPointer.
                Error = true;
                ParseException = Ex;
                ParseErrorMessage = "Il provider " + Name + " ha generato un'eccezione durante il parsing (" + this._InternalErrorPointer + ").";
            }
        }

        /// <summary>
        /// Turns a date such as "12 Oct 2010" into the application format; today when it does not parse.
        /// </summary>
        protected override string ConvertDate(string strDate)
        {
            DateTime date;
            // The invariant culture lets English month abbreviations parse under any system
            // locale. The single d also accepts one-digit days, and any other layout, such as
            // month first, falls back to now.
            if (!DateTime.TryParseExact(strDate, "d MMM yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                date = DateTime.Now;

            return DateToStr(date);
        }

        public override Bitmap Image
        {
            get { return Resource.TorrentHound; }
        }

        #endregion Overrides
    }
}
