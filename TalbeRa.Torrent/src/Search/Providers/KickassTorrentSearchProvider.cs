/*
 * Parses one KickAss search results page into TorrentInfo entries as a TorrentSearchProvider
 * subclass, and sets cookies on its requests so that pages come back in English. GetTorrents first
 * checks for a "nothing found" page, then reads the rows of the second table, takes the link,
 * comments, description and category from nested elements of the first cell and the numbers from
 * the other five, and adds well-formed entries to Results. The 25-rows-per-page constant decides
 * when a page is the last one, through Stop. ConvertDate reads English relative ages split by
 * non-breaking spaces, which the cookies in AddCookie keep predictable.
 */
using TalbeRa.Torrent.Properties;
using HtmlAgilityPack;
using System;
using System.Drawing;
using System.Net;

namespace TalbeRa.Torrent.Search.Providers
{
    using Exception = System.Exception;
    public class KickassTorrentSearchProvider : TorrentSearchProvider
    {
        #region Constants (2)

        /// <summary>
        /// First page number handed to the base constructor.
        /// </summary>
        private const int _BasePage = 1;
        /// <summary>
        /// Expected number of rows on a full page; a shorter page is taken as the last one, and the
        /// no-rows check below relies on it.
        /// </summary>
        private const int _NumPerPage = 25;

        #endregion Constants

        #region Initialization

        /// <summary>
        /// Default cap of 100 results.
        /// </summary>
        public KickassTorrentSearchProvider() : this(100) { }
        private string _InternalErrorPointer = "";

        /// <summary>
        /// NumMax caps Results and is the divisor for progress; pages advance one at a time from
        /// page 1.
        /// </summary>
        public KickassTorrentSearchProvider(int numMax)
            : base(_BasePage)
        {
            NumMax = numMax;
            PageIncrement = 1;
            Name = "KickAss";
            // Sort by seeders descending is part of the query string, so the best-seeded torrents
            // come first.
            SearchUrl = "http://www.kickasstorrents.com/search/{0}/{1}/?field=seeders&sorder=desc";
            BaseUrl = "http://www.kickasstorrents.com";
        }

        #endregion Initialization

        #region Overrides (4)

        /// <summary>
        /// Returns at once on a null document or when Cancel is set. Failures set Error,
        /// ParseException and ParseErrorMessage instead of throwing, and rows added before a
        /// failure stay in Results.
        /// </summary>
        protected override void GetTorrents(HtmlNode document)
        {
            try
            {
                if ((document != null) && !Cancel)
                {
                    // -------------------------------
                    // 1. Check pre-conditions
                    // -------------------------------

                    _InternalErrorPointer = "checking page results";
                    // Either the page title or the error page heading containing "nothing found"
                    // means the search is over, which is reported through Stop, not as an error.
                    if (
                         document.SelectSingleNode("//title[1]").InnerText.ToLower().Contains("nothing found") ||
                         (document.SelectSingleNode("//div[@class='errorpage'][1]/h2[@class='firstonpage'][1]") != null &&
                         document.SelectSingleNode("//div[@class='errorpage'][1]/h2[@class='firstonpage'][1]").InnerText.ToLower().Contains("nothing found"))
                       )
                    {
                        Stop = true;
                        return;
                    }

                    _InternalErrorPointer = "checking table";
                    if (document.SelectNodes("//table") != null)
                    {
                        // Only pages with 2 or 3 tables are accepted; any other count is reported
                        // as a missing table, just like having none.
                        if ((document.SelectNodes("//table").Count == 2) || (document.SelectNodes("//table").Count == 3))
                        {
                            // -------------------------------
                            // 2. Get all torrent rows
                            // -------------------------------

                            _InternalErrorPointer = "getting rows";
                            // Rows come from the second table. In XPath a comparison with an
                            // absent attribute is false, so rows without any class attribute are
                            // skipped along with those whose class is firstr.
                            HtmlNodeCollection rows = document.SelectNodes("//table")[1].SelectNodes("tr[@class!='firstr']");

                            _InternalErrorPointer = "checking rows";
                            // No rows while Results is a multiple of 25 (0, 25, 50, and so on)
                            // means the previous page was full and this page is empty, which ends
                            // the search normally.
                            if (rows == null && Results.Count % _NumPerPage == 0)
                            {
                                // -- search result initialization: there are no results to show --
                                Stop = true;
                                return;
                            }
                            // No rows after a partial count such as 30 does not fit the paging
                            // pattern, so it is flagged as a parse error.
                            if (rows == null)
                            {
                                Error = true;
                                ParseException = new Exception();
                                ParseErrorMessage = "Il provider " + Name + " ha generato un'eccezione durante il parsing dei dati - Righe non trovate.";
                                return;
                            }

                            _InternalErrorPointer = "checking cancel";
                            if (Cancel) return;
                            // A page with fewer than 25 rows, e.g. 12, is the last: Stop is set
                            // and those 12 rows are still parsed below.
                            Stop = rows.Count < _NumPerPage;

                            // -------------------------------
                            // 3. Iterate over tr
                            // -------------------------------
                            foreach (HtmlNode curRow in rows)
                            {
                                // -------------------------------
                                // 3.1 Get all of the cells
                                // -------------------------------
                                _InternalErrorPointer = "gettting columns";
                                HtmlNodeCollection tds = curRow.SelectNodes("td");

                                _InternalErrorPointer = "checking columns";
                                // Exactly 6 cells are required; any other count aborts the page,
                                // because the indexes below are fixed.
                                if ((tds == null) || (tds.Count != 6))
                                {
                                    Error = true;
                                    ParseException = new Exception();
                                    ParseErrorMessage = "Il provider " + Name + " ha generato un'eccezione durante il parsing dei dati - Numero di colonne errato.";
                                    break;
                                }

                                _InternalErrorPointer = "instantiating new TorrentInfo";
                                TorrentInfo torrent = new TorrentInfo();

                                // -------------------------------
                                // 4 Fill torrent information
                                // -------------------------------
                                //   [0]: Description, Link, NumComments, Category
                                //   [1]: Size
                                //   [2]: NumFiles
                                //   [3]: Date
                                //   [4]: Seeds
                                //   [5]: Leechers

                                _InternalErrorPointer = "set torrent.Source";
                                torrent.Source = this;

                                // -------------------------------
                                // 4.1 Link
                                // -------------------------------

                                _InternalErrorPointer = "setting torrent.Link";
                                // The download anchor's href is stored unchanged, without BaseUrl,
                                // unlike relative links.
                                if ((tds[0].SelectSingleNode("descendant::a[@class='idownload'][1]") != null) && (tds[0].SelectSingleNode("descendant::a[@class='idownload'][1]").Attributes["href"] != null))
                                    torrent.Link = tds[0].SelectSingleNode("descendant::a[@class='idownload'][1]").Attributes["href"].Value;

                                // -------------------------------
                                // 4.2 Num comments
                                // -------------------------------
                                _InternalErrorPointer = "setting torrent.NumComments";
                                // A missing comment div, or text that does not parse, both leave
                                // NumComments at 0.
                                if (tds[0].SelectSingleNode("descendant::div[@class='icommentdiv'][1]") != null)
                                {
                                    int parsedNumComments = 0;
                                    Int32.TryParse(Clean(tds[0].SelectSingleNode("descendant::div[@class='icommentdiv'][1]").InnerText), out parsedNumComments);
                                    torrent.NumComments = parsedNumComments;
                                }
                                else
                                {
                                    torrent.NumComments = 0;
                                }

                                // -------------------------------
                                // 4.3 Description
                                // -------------------------------
                                _InternalErrorPointer = "setting torrent.Description";
                                // The description is the second anchor inside the torrentname div.
                                if (tds[0].SelectSingleNode("div[@class='torrentname'][1]/a[2]") != null)
                                    torrent.Description = Clean(tds[0].SelectSingleNode("div[@class='torrentname'][1]/a[2]").InnerText);

                                // -------------------------------
                                // 4.4 Category
                                // -------------------------------
                                _InternalErrorPointer = "setting torrent.category";
                                // The category is the first anchor inside a span whose id begins
                                // with "cat_"; if there is none, Category is not set here.
                                if (tds[0].SelectSingleNode("descendant::span[starts-with(@id,'cat_')][1]/descendant::a[1]") != null)
                                    torrent.Category = Clean(tds[0].SelectSingleNode("descendant::span[starts-with(@id,'cat_')][1]/descendant::a[1]").InnerText);

                                // -------------------------------
                                // 4.5 Size, NumFiles, Date, Seeds e Leechers
                                // -------------------------------

                                _InternalErrorPointer = "setting torrent.Size";
                                // Cells 1 to 5 follow the order listed in the comment above; each
                                // number goes through TryParse, so bad text gives 0.
                                torrent.Size = ConvertSize(Clean(tds[1].InnerText));

                                _InternalErrorPointer = "setting torrent.NumFiles";
                                int parsedNumFiles = 0;
                                Int32.TryParse(Clean(tds[2].InnerText), out parsedNumFiles);
                                torrent.NumFiles = parsedNumFiles;

                                // No new label is stored before this call, so a failure here would
                                // be reported under the NumFiles label; ConvertDate itself catches
                                // its own errors.
                                torrent.Date = ConvertDate(Clean(tds[3].InnerText));

                                _InternalErrorPointer = "setting torrent.Seeds";
                                int parsedSeeds = 0;
                                Int32.TryParse(Clean(tds[4].InnerText), out parsedSeeds);
                                torrent.Seeds = parsedSeeds;

                                _InternalErrorPointer = "setting torrent.Leechers";
                                int parsedLeechers = 0;
                                Int32.TryParse(Clean(tds[5].InnerText), out parsedLeechers);
                                torrent.Leechers = parsedLeechers;

                                _InternalErrorPointer = "calculating torrent.Health";
                                torrent.Health = CalculateRanking(torrent.Seeds, torrent.Leechers);

                                // -------------------------------
                                // 4.6 Check torrent information
                                // -------------------------------
                                _InternalErrorPointer = "checking torrent.IsWellFormed";
                                // An incomplete entry stops the rest of the page and flags an
                                // error; earlier rows are kept.
                                if (!torrent.IsWellFormed)
                                {
                                    Error = true;
                                    ParseException = new System.Exception();
                                    ParseErrorMessage = "Il provider " + Name + " ha generato un'eccezione durante il parsing dei dati - Dati sul torrent non sufficienti.";
                                    break;
                                }

                                _InternalErrorPointer = "adding torrent to Results";
                                Results.Add(torrent);

                                // -------------------------------
                                // 4.7 Re-calculating progress
                                // -------------------------------
                                _InternalErrorPointer = "calculating percentage and raise progress event";
                                // Integer percentage of the cap, e.g. 50 results out of 100 gives
                                // 50.
                                int progress = Results.Count * 100 / NumMax;
                                RaiseProgressChangedEvent(progress);

                                _InternalErrorPointer = "checking Results.Count";
                                // The loop ends once Results reaches NumMax exactly or cancel is
                                // requested; Stop, set earlier, is not changed here.
                                if (Results.Count == NumMax || Cancel) break;
                            }
                        }
                        else
                        {
                            Error = true;
                            ParseException = new System.Exception();
                            ParseErrorMessage = "Il provider " + Name + " ha generato un'eccezione durante il parsing dei dati - Tabella non trovata.";
                        }
                    }
                    else
                    {
                        Error = true;
                        ParseException = new System.Exception();
                        ParseErrorMessage = "Il provider " + Name + " ha generato un'eccezione durante il parsing dei dati - Tabella non trovata.";
                    }
                }
            }
            catch (Exception Ex)
            {
                Error = true;
                ParseException = Ex;
                ParseErrorMessage = "Il provider " + Name + " ha generato un'eccezione durante il parsing. (" + this._InternalErrorPointer + ")";
            }
        }

        /// <summary>
        /// Turns a relative age like "3 weeks" (separated by a non-breaking space) into an absolute
        /// date string. Any parse failure returns the current time instead of throwing.
        /// </summary>
        protected override string ConvertDate(string strDate)
        {
            DateTime myDate;
            // U+00A0, the character that separates the number from the unit in the dates this
            // method reads; with ordinary spaces the split finds one token and int.Parse fails.
            char nonBreakingSpace = '\xa0';
            try
            {
                myDate = DateTime.Now;

                // A lone "yesterday", in any letter case, gives one day before now.
                if (strDate.Split(nonBreakingSpace).Length == 1 && strDate.ToLower() == "yesterday")
                {
                    // -------------------------------
                    // Yesterday
                    // -------------------------------
                    return DateToStr(myDate.AddDays(-1));
                }
                else
                {
                    // -------------------------------
                    // Relative date
                    // -------------------------------
                    string[] aDateTime = strDate.Split(nonBreakingSpace);
                    // The first token must be an integer; otherwise the catch returns the current
                    // time.
                    int amount = int.Parse(aDateTime[0]);
                    // One trailing "s" is removed so singular and plural match one case, e.g.
                    // "weeks" becomes "week" and "hours" becomes "hour"; a missing second token
                    // throws and falls back to now.
                    string specifier = aDateTime[1].EndsWith("s") ? aDateTime[1].Remove(aDateTime[1].Length - 1) : aDateTime[1];
                    // An unit not listed below leaves myDate at the current time, so the result is
                    // now rather than an error.
                    switch (specifier.ToLower())
                    {
                        case "year": myDate = myDate.AddYears(-amount); break;
                        case "month": myDate = myDate.AddMonths(-amount); break;
                        // Weeks become days, e.g. 3 weeks moves back 21 days.
                        case "week": myDate = myDate.AddDays(-amount * 7); break;
                        case "day": myDate = myDate.AddDays(-amount); break;
                        case "hour": myDate = myDate.AddHours(-amount); break;
                        // Minutes are matched with the trailing dot, as "min." and not "min".
                        case "min.": myDate = myDate.AddMinutes(-amount); break;
                    }
                }

                return DateToStr(myDate); // uniform date format
            }
            catch
            {
                // Any failure, such as a non-numeric amount, still yields a valid date so the
                // entry is kept.
                return DateToStr(DateTime.Now); // always set some date
            }
        }

        public override Bitmap Image
        {
            get { return Resource.KickAss; }
        }

        /// <summary>
        /// Builds a new CookieContainer for each request and assigns it, so any cookies already on
        /// the request's container are replaced.
        /// </summary>
        protected override void AddCookie(HttpWebRequest http)
        {
            // By using cookies, we can force a specific language and locale.

            CookieContainer myCookieContainer = new CookieContainer();
            // Both cookies apply to every path on the site domain and any of its subdomains,
            // because of the leading dot.
            myCookieContainer.Add(new Cookie("country_code", "en", "/", ".kickasstorrents.com"));
            myCookieContainer.Add(new Cookie("lang_set", "en", "/", ".kickasstorrents.com"));

            http.CookieContainer = myCookieContainer;
        }

        #endregion Overrides
    }
}
