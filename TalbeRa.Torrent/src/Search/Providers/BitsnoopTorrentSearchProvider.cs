/*
 * Parses one search results page of a torrent site into TorrentInfo entries, and reads the torrent
 * link out of a detail page. GetTorrents first looks for the site's no-results text. It then finds
 * the single ordered list of hits and turns each list item into a TorrentInfo, adding it to the
 * shared Results collection until NumMax entries are reached or Cancel is set. The end of paging
 * is signalled through Stop, and failures are recorded in Error, ParseException and
 * ParseErrorMessage instead of being thrown. _InternalErrorPointer is rewritten before each step
 * so that the catch block can name the step that failed.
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
    public class BitsnoopTorrentSearchProvider : TorrentSearchProvider
    {
        /// <summary>
        /// Starting page value handed to the base constructor; pages on this provider are counted
        /// from 1.
        /// </summary>
        private const int _BasePage = 1;
        /// <summary>
        /// Number of rows on a full results page; a page with fewer rows is taken as the last one.
        /// </summary>
        private const int _NumPerPage = 30;
        /// <summary>
        /// Label of the step in progress, written just before each step and read only by the catch
        /// in GetTorrents. It is never reset, so after a clean run it still holds the label of the
        /// last step.
        /// </summary>
        private string _InternalErrorPointer = "";

        /// <summary>
        /// The parameterless form caps the search at 100 results.
        /// </summary>
        public BitsnoopTorrentSearchProvider() : this(100) { }

        public BitsnoopTorrentSearchProvider(int numMax)
            : base(_BasePage)
        {
            // NumMax caps Results across all pages and is also the divisor of the progress
            // percentage, so a value of zero makes that division throw and the catch records a
            // parse error.
            NumMax = numMax;
            PageIncrement = 1;
            Name = "BitSnoop";
            SearchUrl = "http://bitsnoop.com/search/all/{0}/s/d/{1}/";
            BaseUrl = "http://bitsnoop.com";
        }
        
        /// <summary>
        /// Runs once per fetched page, and results accumulate in Results across calls. A null
        /// document or a set Cancel leaves every field untouched.
        /// </summary>
        protected override void GetTorrents(HtmlNode document)
        {
            try
            {
                if (document != null && !Cancel)
                {
                    _InternalErrorPointer = "checking page results";
                    // The no-results text is matched case-insensitively inside the first element
                    // with id search. On a match, Stop ends paging without flagging an error.
                    if (document.SelectSingleNode("//div[@id='search'][1]") != null && document.SelectSingleNode("//div[@id='search'][1]").InnerText.ToLower().Contains("nothing was found"))
                    {
                        Stop = true;
                        return;
                    }
                    else
                    {
                        _InternalErrorPointer = "checking table";
                        // Exactly one ordered list must exist on the page; none or several is
                        // reported as a missing table rather than guessed at.
                        if (document.SelectNodes("//ol") != null && document.SelectNodes("//ol").Count == 1)
                        {
                            _InternalErrorPointer = "getting rows";
                            HtmlNodeCollection rows = document.SelectNodes("//ol[1]/li");
                            _InternalErrorPointer = "checking rows";
                            // An ordered list without items is reported as an error; only the
                            // no-results text above ends paging quietly.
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
                                    // Set before any row is parsed, so it holds even if a later
                                    // row breaks out of the loop. With 30 expected, a page of 12
                                    // rows marks this as the last page.
                                    Stop = rows.Count < _NumPerPage;

                                    foreach (HtmlNode row in rows)
                                    {
                                        _InternalErrorPointer = "checking columns";
                                        // A row needs at least four child elements. The first
                                        // short row sets Error and skips the rest of this page,
                                        // while torrents added from earlier rows stay in Results.
                                        if (row.SelectNodes("*") == null || row.SelectNodes("*").Count < 4)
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

                                            _InternalErrorPointer = "setting torrent.Size";
                                            // Commas are stripped before ConvertSize, so a
                                            // thousands separator as in "1,024" becomes "1024".
                                            // Without the size node, Size is left unset.
                                            if (row.SelectSingleNode("div[@id='sz'][1]/descendant::td[1]/text()[1]") != null)
                                            {
                                                torrent.Size = ConvertSize(Clean(row.SelectSingleNode("div[@id='sz'][1]/descendant::td[1]/text()[1]").InnerText.Replace(",", "")));
                                            }

                                            _InternalErrorPointer = "setting torrent.NumFiles";
                                            torrent.NumFiles = -1;
                                            Int32 numFiles = 0;
                                            // Unlike the size lookup, this node is dereferenced
                                            // directly, so a missing element ends the page through
                                            // the catch block, which then names the NumFiles step.
                                            String txtFiles = row.SelectSingleNode("div[@id='sz'][1]/descendant::td[1]/div[1]").InnerText;
                                            // The file count is the first space-separated word
                                            // with commas removed, so "1,204 files" gives 1204.
                                            // Text that does not parse leaves the -1 set above.
                                            if (Int32.TryParse(Clean(txtFiles.Split(' ')[0].Replace(",", "")), out numFiles))
                                            {
                                                torrent.NumFiles = numFiles;
                                            }

                                            _InternalErrorPointer = "setting torrent.category";
                                            if (row.SelectSingleNode("span[contains(@class, 'icon')][1]") != null && row.SelectSingleNode("span[contains(@class, 'icon')][1]").Attributes["title"] != null)
                                            {
                                                // Only the first word of the icon's title is kept as
                                                // the category. Without the icon or its title
                                                // attribute, the category is "N/A".
                                                torrent.Category = Clean(row.SelectSingleNode("span[contains(@class, 'icon')][1]").Attributes["title"].Value.Split(' ')[0]);
                                            }
                                            else
                                            {
                                                torrent.Category = "N/A";
                                            }

                                            _InternalErrorPointer = "setting torrent.Link";
                                            if (row.SelectSingleNode("a[1]") != null && row.SelectSingleNode("a[1]").Attributes["href"] != null)
                                            {
                                                // The href value is appended to BaseUrl as it
                                                // stands. With no anchor, Link stays unset and
                                                // IsWellFormed decides whether the row is accepted.
                                                torrent.Link = BaseUrl + row.SelectSingleNode("a[1]").Attributes["href"].Value;
                                            }

                                            _InternalErrorPointer = "setting torrent.Description";
                                            if (row.SelectSingleNode("a[1]") != null)
                                            {
                                                torrent.Description = Clean(row.SelectSingleNode("a[1]").InnerText);
                                            }

                                            _InternalErrorPointer = "setting torrent.NumComments";
                                            // The count is read from the span that directly
                                            // follows the comment icon inside the header span. All
                                            // three nodes must exist, otherwise the count is 0,
                                            // and text that fails to parse also gives 0.
                                            if (row.SelectSingleNode("span[@id='hdr'][1]") != null &&
                                                row.SelectSingleNode("span[@id='hdr'][1]/span[contains(@class, 'comment')][1]") != null &&
                                                row.SelectSingleNode("span[@id='hdr'][1]/span[contains(@class, 'comment')][1]/following-sibling::span[1]") != null)
                                            {
                                                Int32 numComments = 0;
                                                Int32.TryParse(Clean(row.SelectSingleNode("span[@id='hdr'][1]/span[contains(@class, 'comment')][1]/following-sibling::span[1]").InnerText), out numComments);
                                                torrent.NumComments = numComments;
                                            }
                                            else
                                            {
                                                torrent.NumComments = 0;
                                            }

                                            _InternalErrorPointer = "setting torrent.Seeds";
                                            if (row.SelectSingleNode("div[contains(@class, 'torInfo')][1]/span[@class='seeders'][1]") != null)
                                            {
                                                Int32 seeds = 0;
                                                // Commas are removed so "1,250" parses as 1250,
                                                // while a missing span or unparsable text yields 0.
                                                // The leechers block below follows the same rule.
                                                Int32.TryParse(Clean(row.SelectSingleNode("div[contains(@class, 'torInfo')][1]/span[@class='seeders'][1]").InnerText.Replace(",", "")), out seeds);
                                                torrent.Seeds = seeds;
                                            }
                                            else
                                            {
                                                torrent.Seeds = 0;
                                            }

                                            _InternalErrorPointer = "setting torrent.Leechers";
                                            if (row.SelectSingleNode("div[contains(@class, 'torInfo')][1]/span[@class='leechers'][1]") != null)
                                            {
                                                Int32 leechers = 0;
                                                Int32.TryParse(Clean(row.SelectSingleNode("div[contains(@class, 'torInfo')][1]/span[@class='leechers'][1]").InnerText.Replace(",", "")), out leechers);
                                                torrent.Leechers = leechers;
                                            }
                                            else
                                            {
                                                torrent.Leechers = 0;
                                            }
                                            
                                            _InternalErrorPointer = "calculating torrent.Health";
                                            // CalculateRanking works from the seeds and leechers
                                            // parsed above, so those two steps must run before
                                            // this one.
                                            torrent.Health = CalculateRanking(torrent.Seeds, torrent.Leechers);

                                            _InternalErrorPointer = "setting torrent.Date = N/A";
                                            // No date is read from the row, so "N/A" is stored in
                                            // its place.
                                            torrent.Date = "N/A";

                                            _InternalErrorPointer = "setting torrent.DirectLink = false";
                                            torrent.DirectLink = false;

                                            _InternalErrorPointer = "checking torrent.IsWellFormed";
                                            // When IsWellFormed rejects the entry, Error is set
                                            // and the rest of the page is skipped; entries added
                                            // earlier remain.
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
                                                // Integer percentage of NumMax collected so far
                                                // across all pages. With NumMax 100 and 37 results
                                                // this is 37; with NumMax 30 and 7 results, 700 / 30
                                                // truncates to 23.
                                                Int32 percent = Results.Count * 100 / NumMax;
                                                RaiseProgressChangedEvent(percent);

                                                _InternalErrorPointer = "checking Results.Count";
                                                // Checked after every added row, so collection stops
                                                // once the running total reaches NumMax and a
                                                // cancellation takes effect between rows.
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
                // Any exception from the steps above lands here. The original exception is kept in
                // ParseException, and the message appends the current step label, such as "setting
                // torrent.Size".
                Error = true;
                ParseException = e;
                ParseErrorMessage = "Il provider " + Name + " ha generato un'eccezione durante il parsing (" + _InternalErrorPointer + ").";
            }
        }

        /// <summary>
        /// Returns the provider's icon from the project resources.
        /// </summary>
        public override Bitmap Image
        {
            get
            {
                return Resource.BitSnoop;
            }
        }

        /// <summary>
        /// Reads the torrent link from a detail page: the href of the first anchor whose first text
        /// node contains "Download Torrent" is returned unchanged.
        /// </summary>
        protected override string _GetLink(HtmlNode document)
        {
            if (document.SelectSingleNode("//a[contains(text()[1],'Download Torrent')]") != null)
            {
                return document.SelectSingleNode("//a[contains(text()[1],'Download Torrent')]").Attributes["href"].Value;
            }
            else
            {
                // When no such anchor exists, an empty string is returned and the failure is
                // recorded in ParseException and ParseErrorMessage. Error is not set on this path.
                ParseException = new Exception(Name + " ha generato un'eccezione durante il parsing della pagina del dettaglio.");
                ParseErrorMessage = "Il provider " + Name + " ha generato un'eccezione durante il parsing della pagina del dettaglio.";
                return "";
            }
        }
    }
}
