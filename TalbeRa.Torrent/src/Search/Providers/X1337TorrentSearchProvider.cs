/*
 * Parses one search results page of a torrent site into TorrentInfo entries and builds a download
 * address for each. GetTorrents expects two tables of class torrents and reads the body rows of
 * the second. Eight cells per row are mapped onto a TorrentInfo, which is added to the shared
 * Results until NumMax is reached or Cancel is set. A page without that layout ends paging rather
 * than recording an error. The ConvertSize override puts a space before the unit, so the base
 * conversion can read sizes written without one.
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
    public class X1337TorrentSearchProvider : TorrentSearchProvider
    {
        /// <summary>
        /// Starting page value handed to the base constructor; on this provider it starts at 0.
        /// </summary>
        private const int _BasePage = 0;
        /// <summary>
        /// Rows on a full page; a page with fewer rows ends paging.
        /// </summary>
        private const int _NumPerPage = 20;
        private string _InternalErrorPointer = "";

        /// <summary>
        /// The parameterless form caps the search at 100 results.
        /// </summary>
        public X1337TorrentSearchProvider() : this(100) { }

        public X1337TorrentSearchProvider(int numMax)
            : base(_BasePage)
        {
            NumMax = numMax;
            PageIncrement = 1;
            Name = "1337x";
            SearchUrl = "http://1337x.org/search/{0}/{1}/";
            BaseUrl = "http://1337x.org";
        }

        protected override void GetTorrents(HtmlNode document)
        {
            try
            {
                if (document != null && !Cancel)
                {
                    _InternalErrorPointer = "checking table";
                    // Without exactly two such tables, the else branch only sets Stop and no error
                    // is recorded.
                    if (document.SelectNodes("//table[@class='torrents']") != null && document.SelectNodes("//table[@class='torrents']").Count == 2)
                    {
                        _InternalErrorPointer = "getting rows";
                        // Only rows inside the first tbody of the second table are read; rows
                        // outside a tbody are never seen.
                        HtmlNodeCollection rows = document.SelectNodes("//table[@class='torrents']")[1].SelectNodes("tbody[1]/tr");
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
                                Stop = rows.Count < _NumPerPage;

                                foreach (HtmlNode row in rows)
                                {
                                    _InternalErrorPointer = "gettting columns";
                                    HtmlNodeCollection cols = row.SelectNodes("td");

                                    _InternalErrorPointer = "checking columns";
                                    // Exactly eight cells are required per row; the first mismatch
                                    // records an error and drops the rest of the page.
                                    if (cols == null || cols.Count != 8)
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

                                        _InternalErrorPointer = "setting torrent.category";
                                        // Category and name are the plain cleaned text of the
                                        // first two cells.
                                        torrent.Category = Clean(cols[0].InnerText);

                                        _InternalErrorPointer = "setting torrent.Description";
                                        torrent.Description = Clean(cols[1].InnerText);

                                        _InternalErrorPointer = "setting torrent.Link";
                                        if (cols[1].SelectSingleNode("a[1]") != null && cols[1].SelectSingleNode("a[1]").Attributes["href"] != null)
                                        {
                                            // The link is rebuilt from the row's href.
                                            // "/torrent/123/some-name/" loses "/torrent/" to give
                                            // "123/some-name/", is cut at the first slash to
                                            // "123", and becomes BaseUrl + "/download/123/". An
                                            // href with no slash left after the removal makes
                                            // Substring throw, and the catch reports it under the
                                            // Link step.
                                            String strLink = cols[1].SelectSingleNode("a[1]").Attributes["href"].Value.Replace("/torrent/", "");
                                            strLink = strLink.Substring(0, strLink.IndexOf('/'));

                                            torrent.Link = BaseUrl + "/download/" + strLink + "/";
                                        }

                                        _InternalErrorPointer = "setting torrent.Seeds";
                                        Int32 seed = 0;
                                        // Unparsable seed or leecher text gives 0.
                                        Int32.TryParse(Clean(cols[2].InnerText), out seed);
                                        torrent.Seeds = seed;

                                        _InternalErrorPointer = "setting torrent.Leechers";
                                        Int32 lee = 0;
                                        Int32.TryParse(Clean(cols[3].InnerText), out lee);
                                        torrent.Leechers = lee;

                                        _InternalErrorPointer = "setting torrent.Size";
                                        // Size is read from the sixth cell through the ConvertSize
                                        // override below.
                                        torrent.Size = ConvertSize(Clean(cols[5].InnerText));

                                        _InternalErrorPointer = "calculating torrent.Health";
                                        // Seeds and leechers are set first, since the ranking is
                                        // computed from them.
                                        torrent.Health = CalculateRanking(torrent.Seeds, torrent.Leechers);

                                        _InternalErrorPointer = "setting torrent.Date = N/A";
                                        // No date, comment count or file count is read from this
                                        // page, so fixed values are stored.
                                        torrent.Date = "N/A";

                                        _InternalErrorPointer = "setting torrent.NumComments = 0";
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
                                            // Truncated percentage of NumMax collected so far: 20
                                            // of 100 gives 20.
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
                                }
                            }
                        }
                    }
                    else
                    {
                        Stop = true;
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

        public override Bitmap Image
        {
            get
            {
                // Returns the provider's icon from the project resources.
                return Resource.x1337;
            }
        }

        /// <summary>
        /// Inserts a space before the first letter and then defers to the base conversion, so
        /// "1.4GB" becomes "1.4 GB". Text without any letter passes through unchanged.
        /// </summary>
        protected override long ConvertSize(string strSize)
        {
            for (Int32 i = 0; i < strSize.Length; i++)
            {
                if (Char.IsLetter(strSize[i]))
                {
                    strSize = strSize.Substring(0, i) + " " + strSize.Substring(i);
                    break;
                }
            }
            return base.ConvertSize(strSize);
        }
    }
}
