/*
 * Parses one search results page of a torrent site into TorrentInfo entries and converts the
 * month-first dates found in its rows. GetTorrents expects two tables of class styled and skips
 * the header row of the second. Seven cells per row are mapped onto a TorrentInfo, which is added
 * to the shared Results until NumMax is reached or Cancel is set. The end of results is signalled
 * through Stop by a "no results" row, by a "no torrents found" notice in place of the tables, or
 * by a short page, and _InternalErrorPointer names the failing step for the catch block.
 */
using System;
using System.Linq;
using System.Drawing;

using TalbeRa.Net;
using TalbeRa.Torrent.Addons;

using HtmlAgilityPack;

namespace TalbeRa.Torrent.Search.Providers
{
    using Exception = System.Exception;
    public class ReactorTorrentSearchProvider : TorrentSearchProvider
    {
        /// <summary>
        /// Starting page value handed to the base constructor; on this provider it starts at 0.
        /// </summary>
        private const int _BasePage = 0;
        /// <summary>
        /// Rows expected on a full page, counted including the header row that the loop skips.
        /// </summary>
        private const int _NumPerPage = 36;
        /// <summary>
        /// Step label read by the catch in GetTorrents; it keeps its last value between calls.
        /// </summary>
        private string _InternalErrorPointer = "";

        /// <summary>
        /// The parameterless form caps the search at 100 results.
        /// </summary>
        public ReactorTorrentSearchProvider() : this(100) { }

        public ReactorTorrentSearchProvider(int numMax)
            : base(_BasePage)
        {
            NumMax = numMax;
            MinLengthSearchParam = 2;
            PageIncrement = 35;
            Name = "Reactor";
            SearchUrl = "http://www.torrentreactor.net/search.php?words={0}&skip={1}&orderby=a.seeds&asc=0";
            BaseUrl = "http://www.torrentreactor.net";
        }

        protected override void GetTorrents(HtmlNode document)
        {
            try
            {
                if (document != null && !Cancel)
                {
                    _InternalErrorPointer = "checking table";
                    // The page must hold exactly two tables of class styled, and results are taken
                    // from the second one.
                    if (document.SelectNodes("//table[@class='styled']") != null && document.SelectNodes("//table[@class='styled']").Count == 2)
                    {
                        _InternalErrorPointer = "getting rows";
                        HtmlNodeCollection rows = document.SelectNodes("//table[@class='styled'][2]/tr");
                        _InternalErrorPointer = "checking rows";
                        if (rows == null)
                        {
                            Error = true;
                            ParseException = new Exception();
                            ParseErrorMessage = "Il provider " + Name + " ha generato un'eccezione durante il parsing dei dati - Righe non trovate.";
                            return;
                        }
                        else
                        {
                            _InternalErrorPointer = "checking cancel";
                            if (!Cancel)
                            {
                                _InternalErrorPointer = "checking rows number";
                                // rows.Count includes the skipped header, so a page of 36 rows
                                // carries 35 torrents and keeps paging, while any fewer rows end
                                // it.
                                Stop = rows.Count < _NumPerPage;

                                Int32 rowIndex = 0;

                                foreach (HtmlNode row in rows)
                                {
                                    _InternalErrorPointer = "skipping first row";
                                    // The first row is skipped as a header. rowIndex only serves to
                                    // detect this row.
                                    if (rowIndex < 1)
                                    {
                                        rowIndex += 1;
                                        continue;
                                    }

                                    _InternalErrorPointer = "gettting columns";
                                    HtmlNodeCollection cols = row.SelectNodes("td");

                                    _InternalErrorPointer = "checking page results";
                                    // A row whose first cell contains "no results" in any letter
                                    // case ends paging without an error. HtmlAgilityPack returns
                                    // null rather than an empty collection when nothing matches,
                                    // so a non-null cols always has a first cell here.
                                    if (cols != null && cols[0].InnerText.ToLower().Contains("no results"))
                                    {
                                        Stop = true;
                                        break;
                                    }

                                    _InternalErrorPointer = "checking columns";
                                    // Seven cells are required per row; the first mismatch records
                                    // an error and drops the rest of the page.
                                    if (cols == null || cols.Count != 7)
                                    {
                                        Error = true;
                                        ParseException = new Exception();
                                        ParseErrorMessage = "Il provider " + Name + " ha generato un'eccezione durante il parsing dei dati - Numero di colonne errato.";
                                        break;
                                    }
                                    else
                                    {
                                        _InternalErrorPointer = "instantiating new TorrentInfo";
                                        TorrentInfo torrent = new TorrentInfo();
                                        _InternalErrorPointer = "set torrent.Source";
                                        torrent.Source = this;

                                        _InternalErrorPointer = "setting torrent.Date";
                                        // The first cell holds a month-first date, converted by
                                        // the ConvertDate override below.
                                        torrent.Date = ConvertDate(Clean(cols[0].InnerText));

                                        _InternalErrorPointer = "setting torrent.Link";
                                        if (cols[1].SelectSingleNode("a[1]") != null && cols[1].SelectSingleNode("a[1]").Attributes["href"] != null)
                                        {
                                            // The href is percent-decoded with
                                            // Uri.UnescapeDataString and stored without BaseUrl in
                                            // front.
                                            torrent.Link = Uri.UnescapeDataString(Clean(cols[1].SelectSingleNode("a[1]").Attributes["href"].Value));
                                        }

                                        _InternalErrorPointer = "setting torrent.Description";
                                        // The name comes from the anchor whose href starts with
                                        // /torrents/, which may differ from the first anchor used
                                        // for Link.
                                        if (cols[1].SelectSingleNode("a[starts-with(@href,'/torrents/')]") != null)
                                        {
                                            torrent.Description = Clean(cols[1].SelectSingleNode("a[starts-with(@href,'/torrents/')]").InnerText);
                                        }

                                        _InternalErrorPointer = "setting torrent.Size";
                                        torrent.Size = ConvertSize(Clean(cols[2].InnerText));

                                        _InternalErrorPointer = "setting torrent.Seeds";
                                        Int32 seed = 0;
                                        // The cleaned text is parsed as is, and anything that
                                        // fails gives 0; leechers follow the same rule.
                                        Int32.TryParse(Clean(cols[3].InnerText), out seed);
                                        torrent.Seeds = seed;

                                        _InternalErrorPointer = "setting torrent.Leechers";
                                        Int32 lee = 0;
                                        Int32.TryParse(Clean(cols[4].InnerText), out lee);
                                        torrent.Leechers = lee;

                                        _InternalErrorPointer = "setting torrent.category";
                                        // Only the first word of the category cell is kept.
                                        torrent.Category = Clean(cols[5].InnerText).Split(' ')[0].Trim();

                                        _InternalErrorPointer = "calculating torrent.Health";
                                        // Seeds and leechers must be set before this call, since
                                        // the ranking is computed from them.
                                        torrent.Health = CalculateRanking(torrent.Seeds, torrent.Leechers);

                                        _InternalErrorPointer = "setting torrent.NumComments = 0";
                                        // No comment count or file count is read from this page,
                                        // so 0 and -1 are stored.
                                        torrent.NumComments = 0;

                                        _InternalErrorPointer = "setting torrent.NumFiles = -1";
                                        torrent.NumFiles = -1;

                                        _InternalErrorPointer = "checking torrent.IsWellFormed";
                                        if (!torrent.IsWellFormed)
                                        {
                                            Error = true;
                                            ParseException = new Exception();
                                            ParseErrorMessage = "Il provider " + Name + " ha generato un'eccezione durante il parsing dei dati - Dati sul torrent non sufficienti.";
                                            break;
                                        }
                                        else
                                        {
                                            _InternalErrorPointer = "adding torrent to Results";
                                            Results.Add(torrent);

                                            _InternalErrorPointer = "calculating percentage and raise progress event";
                                            // Truncated percentage of NumMax collected so far: 50
                                            // of 100 gives 50.
                                            Int32 percent = Results.Count * 100 / NumMax;
                                            RaiseProgressChangedEvent(percent);

                                            _InternalErrorPointer = "checking Results.Count";
                                            // Checked after each add, so collection stops at the
                                            // cap or at the first row after a cancellation.
                                            if (Results.Count == NumMax || Cancel)
                                            {
                                                break;
                                            }
                                        }
                                    }
                                    rowIndex += 1;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Without the two tables, a "no torrents found" notice in the main block
                        // ends paging; any other page is recorded as a missing table.
                        if (document.SelectSingleNode("//div[@id='main']") != null
                            && document.SelectSingleNode("//div[@id='main']").InnerText.ToLowerInvariant().Contains("no torrents found"))
                        {
                            Stop = true; 
                        }
                        else
                        {
                            Error = true;
                            ParseException = new Exception();
                            ParseErrorMessage = "Il provider " + Name + " ha generato un'eccezione durante il parsing dei dati - Tabella non trovata.";
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Catches any exception from the steps above, keeps it in ParseException and names
                // the current step in the message.
                Error = true;
                ParseException = e;
                ParseErrorMessage = "Il provider " + Name + " ha generato un'eccezione durante il parsing (" + _InternalErrorPointer + ").";
            }
        }

        /// <summary>
        /// Turns a "MM/DD/YY" cell into a date string.
        /// Text without a slash, or text that does not parse, gives today.
        /// </summary>
        protected override string ConvertDate(String strDate)
        {
            DateTime data;
            IFormatProvider format;
            String res;
            String date;

            try
            {
                //11/30/12
                data = DateTime.Now;
                format = new System.Globalization.CultureInfo("it-IT", true);
                if (strDate.Contains("/"))
                {
                    date = @"{0}{1}/{2}{3}/{4}";
                    // Characters are picked by position to build "DD/MM/YY" for the it-IT culture:
                    // "11/30/12" gives "30/11/12". Anything shorter than six characters throws and
                    // falls back to today.
                    date = String.Format(date, strDate[3], strDate[4], strDate[0], strDate[1], strDate.Substring(6));
                    // AssumeLocal marks the parsed date as local time. Text that still fails keeps
                    // now: "13/01/12" is rearranged to "01/13/12", whose month 13 does not parse.
                    if (!DateTime.TryParse(date, format, System.Globalization.DateTimeStyles.AssumeLocal, out data))
                        data = DateTime.Now;
                }
                // DateToStr formats either the parsed date or the current time kept in data.
                res = DateToStr(data);
            }
            catch
            {
                res = DateToStr(DateTime.Now);
            }
            return res;
        }

        /// <summary>
        /// Returns the provider's icon from the project resources.
        /// </summary>
        public override Bitmap Image
        {
            get
            {
                return Resource.Reactor;
            }
        }
    }
}
