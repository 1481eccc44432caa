/*
 * Parses one search results page of a torrent site into TorrentInfo entries and turns its relative
 * age text into a date string. GetTorrents stops paging on the site's no-results or adult-keyword
 * notices. It then reads the data rows of the single table and maps six fixed cells per row onto a
 * TorrentInfo, which joins the shared Results until NumMax is reached or Cancel is set. Names cut
 * short with ".." are rebuilt from the link path. ConvertDate overrides the base conversion and
 * receives the text before the first dash of the second cell, while _InternalErrorPointer names
 * the failing step for the catch block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

using TalbeRa.Net;
using TalbeRa.Torrent.Addons;

using HtmlAgilityPack;

namespace TalbeRa.Torrent.Search.Providers
{
    using Exception = System.Exception;
    public class LimetorrentsTorrentSearchProvider : TorrentSearchProvider
    {
        /// <summary>
        /// Starting page value handed to the base constructor; pages are counted from 1.
        /// </summary>
        private const int _BasePage = 1;
        /// <summary>
        /// Rows on a full page. It drives both the last-page test and the end-of-results test on a
        /// page that has no data rows.
        /// </summary>
        private const int _NumPerPage = 20;
        /// <summary>
        /// Step label read by the catch in GetTorrents; it keeps its last value between calls.
        /// </summary>
        private string _InternalErrorPointer = "";

        /// <summary>
        /// The parameterless form caps the search at 100 results.
        /// </summary>
        public LimetorrentsTorrentSearchProvider() : this(100) { }

        public LimetorrentsTorrentSearchProvider(int numMax)
            : base(_BasePage)
        {
            NumMax = numMax;
            PageIncrement = 1;
            Name = "LimeTorrents";
            SearchUrl = "http://www.limetorrents.com/search/all/{0}/seeds/{1}/";
            BaseUrl = "http://www.limetorrents.com";
        }

        protected override void GetTorrents(HtmlNode document)
        {
            try
            {
                if (document != null && !Cancel)
                {
                    _InternalErrorPointer = "checking page results";
                    // Either notice ends paging quietly through Stop. The phrase must appear in
                    // the first text node of an h2 somewhere inside the element with id content.
                    if (document.SelectSingleNode("//div[@id='content'][1]/descendant::h2[contains(text()[1],'No results found')][1]") != null ||
                        document.SelectSingleNode("//div[@id='content'][1]/descendant::h2[contains(text()[1],'Adult-related keywords detected')][1]") != null)
                    {
                        Stop = true;
                        return;
                    }
                    else
                    {
                        _InternalErrorPointer = "checking table";
                        // Exactly one table must be on the page; otherwise the missing-table error
                        // is recorded.
                        if (document.SelectNodes("//table") != null && document.SelectNodes("//table").Count == 1)
                        {
                            _InternalErrorPointer = "getting rows";
                            // Rows that hold th cells are excluded, so the header row is never
                            // parsed as a torrent.
                            HtmlNodeCollection rows = document.SelectNodes("//table[1]/tr[not(th)]");
                            _InternalErrorPointer = "checking rows";
                            // A table without data rows counts as the end of results when Results
                            // holds only whole pages. After two full pages Results.Count is 40 and
                            // 40 % 20 is 0, so Stop is set, but with 35 results the same case is
                            // an error. An empty first search also passes, since 0 % 20 is 0.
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
                            else
                            {
                                _InternalErrorPointer = "checking cancel";
                                if (!Cancel)
                                {
                                    _InternalErrorPointer = "checking rows number";
                                    // Set before the loop: a page of 20 rows keeps paging, while a
                                    // page of 13 ends it.
                                    Stop = rows.Count < _NumPerPage;

                                    foreach (HtmlNode row in rows)
                                    {
                                        _InternalErrorPointer = "gettting columns";
                                        HtmlNodeCollection cols = row.SelectNodes("td");

                                        _InternalErrorPointer = "checking columns";
                                        // Each data row must have exactly six cells. The first
                                        // mismatch records an error and drops the rest of the
                                        // page, keeping earlier entries.
                                        if (cols == null || cols.Count != 6)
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

                                            _InternalErrorPointer = "setting torrent.Link";
                                            // The first anchor in the name block carries the link,
                                            // which is appended to BaseUrl.
                                            if (cols[0].SelectSingleNode("div[@class='tt-name'][1]/a[1]") != null && cols[0].SelectSingleNode("div[@class='tt-name'][1]/a[1]").Attributes["href"] != null)
                                            {
                                                torrent.Link = BaseUrl + cols[0].SelectSingleNode("div[@class='tt-name'][1]/a[1]").Attributes["href"].Value;
                                            }

                                            _InternalErrorPointer = "setting torrent.Description";
                                            // The second anchor holds the visible name. When its
                                            // cleaned text ends with "..", the name is taken as
                                            // cut short and rebuilt from the first anchor's href
                                            // instead; if that href is missing, Description stays
                                            // unset.
                                            if (cols[0].SelectSingleNode("div[@class='tt-name'][1]/a[2]") != null && Clean(cols[0].SelectSingleNode("div[@class='tt-name'][1]/a[2]").InnerText).EndsWith(".."))
                                            {
                                                if (cols[0].SelectSingleNode("div[@class='tt-name'][1]/a[1]") != null && cols[0].SelectSingleNode("div[@class='tt-name'][1]/a[1]").Attributes["href"] != null)
                                                {
                                                    String val = cols[0].SelectSingleNode("div[@class='tt-name'][1]/a[1]").Attributes["href"].Value;
                                                    // Drops the first path segment, then the trailing
                                                    // character, then the last segment, or the id after
                                                    // the last dash. For "/x/Some-Name-123/" and
                                                    // "/x/Some-Name/123/", this leaves "Some-Name"
                                                    // before the dashes are turned into spaces.
                                                    val = val.Substring(val.IndexOf('/', 1) + 1);
                                                    val = val.Remove(val.Length - 1);
                                                    val = val.Substring(0, Math.Max(val.LastIndexOf('/'), val.LastIndexOf('-')));
                                                    torrent.Description = val.Replace('-', ' ').Replace("  ", " ");
                                                }
                                            }
                                            else if (cols[0].SelectSingleNode("div[@class='tt-name'][1]/a[2]") != null)
                                            {
                                                // Otherwise the visible text is used as is. With no
                                                // second anchor, Description stays unset and
                                                // IsWellFormed judges the row.
                                                torrent.Description = Clean(cols[0].SelectSingleNode("div[@class='tt-name'][1]/a[2]").InnerText);
                                            }

                                            _InternalErrorPointer = "setting torrent.NumComments";
                                            // The comment count comes from the tt-comment block; a
                                            // missing block or unparsable text gives 0.
                                            if (cols[0].SelectSingleNode("div[@class='tt-options'][1]/div[@class='tt-comment'][1]") != null)
                                            {
                                                Int32 comment = 0;
                                                Int32.TryParse(Clean(cols[0].SelectSingleNode("div[@class='tt-options'][1]/div[@class='tt-comment'][1]").InnerText), out comment);
                                                torrent.NumComments = comment;
                                            }
                                            else
                                            {
                                                torrent.NumComments = 0;
                                            }

                                            _InternalErrorPointer = "setting torrent.Date";
                                            // The second cell mixes the age with other text, so
                                            // only the part before the first dash reaches
                                            // ConvertDate. For a cell reading "3 days ago -
                                            // Music", "3 days ago" is passed.
                                            torrent.Date = ConvertDate(Clean(cols[1].InnerText.Split('-')[0]));

                                            _InternalErrorPointer = "setting torrent.category";
                                            // The category is the text of the cell's first anchor,
                                            // or "N/A" without one.
                                            if (cols[1].SelectSingleNode("a[1]") != null)
                                            {
                                                torrent.Category = Clean(cols[1].SelectSingleNode("a[1]").InnerText);
                                            }
                                            else
                                            {
                                                torrent.Category = "N/A";
                                            }

                                            _InternalErrorPointer = "setting torrent.Size";
                                            torrent.Size = ConvertSize(Clean(cols[2].InnerText));

                                            _InternalErrorPointer = "setting torrent.Seeds";
                                            Int32 seed = 0;
                                            // Both commas and dots are stripped, so "1,234" and
                                            // "1.234" both parse as 1234, while unparsable text
                                            // gives 0. Leechers below follow the same rule.
                                            Int32.TryParse(Clean(cols[3].InnerText.Replace(",", "").Replace(".", "")), out seed);
                                            torrent.Seeds = seed;

                                            _InternalErrorPointer = "setting torrent.Leechers";
                                            Int32 lee = 0;
                                            Int32.TryParse(Clean(cols[4].InnerText.Replace(",", "").Replace(".", "")), out lee);
                                            torrent.Leechers = lee;

                                            _InternalErrorPointer = "calculating torrent.Health";
                                            // Seeds and leechers must already be set, since the
                                            // ranking is computed from them.
                                            torrent.Health = CalculateRanking(torrent.Seeds, torrent.Leechers);

                                            _InternalErrorPointer = "setting torrent.NumFiles = -1";
                                            // No file count is read from this page, so -1 is
                                            // stored.
                                            torrent.NumFiles = -1;

                                            _InternalErrorPointer = "checking torrent.IsWellFormed";
                                            // When IsWellFormed rejects the entry, Error is set
                                            // and the rest of the page is skipped.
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
                                                // Truncated percentage of NumMax reached so far: 45
                                                // of 100 gives 45, and 7 of 30 gives 23.
                                                Int32 percent = Results.Count * 100 / NumMax;
                                                RaiseProgressChangedEvent(percent);

                                                _InternalErrorPointer = "checking Results.Count";
                                                // The running total is compared with NumMax after
                                                // each add and Cancel is checked, so collection
                                                // stops at the cap.
                                                if (Results.Count == NumMax || Cancel)
                                                {
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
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
        /// Maps relative age text to a date string through DateToStr, counting back from the
        /// current time. Any text that cannot be read falls back to now.
        /// </summary>
        protected override string ConvertDate(String strDate)
        {
            DateTime data;
            String res;

            try
            {
                data = DateTime.Now;
                // The two fixed phrases are matched by word count and in lower case: "Yesterday"
                // gives one day back and "Last Month" one month back.
                if (strDate.Split(' ').Length == 1 && strDate.ToLower() == "yesterday") res = DateToStr(data.AddDays(-1));
                else if (strDate.Split(' ').Length == 2 && strDate.ToLower() == "last month") res = DateToStr(data.AddMonths(-1));
                else
                {
                    // Otherwise the text is read as a number then a unit. For "3 days ago", the
                    // amount is 3 and "days" loses its final s to become "day", so three days are
                    // subtracted; words after the unit are ignored.
                    String[] arrDate = strDate.Split(' ');
                    // A first word that is not a number throws. So does a single word other than
                    // "yesterday", since arrDate[1] then does not exist. Both cases end in the
                    // catch and give the current time.
                    Int32 amount = Int32.Parse(arrDate[0]);
                    String unit = (arrDate[1].EndsWith("s") ? arrDate[1].Remove(arrDate[1].Length - 1) : arrDate[1]).ToLower();
                    // Units outside the five cases, such as "weeks" reduced to "week", match
                    // nothing and leave the date at now.
                    switch (unit)
                    {
                        case "year":
                            data = data.AddYears(-amount);
                            break;
                        case "month":
                            data = data.AddMonths(-amount);
                            break;
                        case "day":
                            data = data.AddDays(-amount);
                            break;
                        case "hour":
                            data = data.AddHours(-amount);
                            break;
                        case "minute":
                            data = data.AddMinutes(-amount);
                            break;
                    }
                    res = DateToStr(data);
                }
            }
            catch
            {
                // Fallback for any parse failure above: the current time, formatted the same way.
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
                return Resource.LimeTorrents;
            }
        }
    }
}
