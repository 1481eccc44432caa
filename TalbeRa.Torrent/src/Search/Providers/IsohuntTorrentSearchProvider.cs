using HtmlAgilityPack;
using System;
using System.Drawing;

namespace TalbeRa.Torrent.Search.Providers
{
    using Exception = System.Exception;
    /// <summary>
    /// Search provider for IsoHunt. Each row of the 'serps' table becomes a TorrentInfo whose link
    /// is the detail page; the .torrent link is read from that page by _GetLink.
    /// </summary>
    public class IsohuntTorrentSearchProvider : TorrentSearchProvider
    {
        #region Constants (2)

        /// <summary>
        /// Number of the first result page.
        /// </summary>
        private const int _BasePage = 1;
        /// <summary>
        /// A full page holds this many rows; a shorter page is the last one.
        /// </summary>
        private const int _NumPerPage = 20;

        #endregion Constants

        #region Initialization

        /// <summary>
        /// Defaults to collecting at most 100 results.
        /// </summary>
        public IsohuntTorrentSearchProvider() : this(100) { }
        /// <summary>
        /// Names the step being run, so the catch block can say where parsing failed.
        /// </summary>
        private string _InternalErrorPointer = "";

        /// <summary>
        /// numMax caps the result count and is the divisor of the progress percentage, so it must
        /// be greater than zero.
        /// </summary>
        public IsohuntTorrentSearchProvider(int numMax)
            : base(_BasePage)
        {
            NumMax = numMax;
            PageIncrement = 1;
            Name = "IsoHunt";
            // Rows sorted by seeds, highest first.
            SearchUrl = "http://isohunt.com/torrents/?ihq={0}&iht=-1&ihp={1}&ihs1=1&iho1=d";
            BaseUrl = "http://isohunt.com";
        }

        #endregion Initialization

        #region Overrides (4)

        /// <summary>
        /// Parses one result page and appends its rows to Results.
        /// </summary>
        protected override void GetTorrents(HtmlNode document)
        {
            try
            {
                if ((document != null) && !Cancel)
                {
                    _InternalErrorPointer = "checking page results";
                    // An empty search ends paging without an error.
                    if (document.SelectSingleNode("//div[@id='noResults'][1]") != null && document.SelectSingleNode("//div[@id='noResults'][1]").InnerText.ToLower().Contains("no results"))
                    {
                        Stop = true;
                        return;
                    }

                    _InternalErrorPointer = "checking table";
                    if (document.SelectSingleNode("//table[@id='serps']") != null)
                    {
                        _InternalErrorPointer = "getting rows";
                        // The header row carries the class 'hlHeader' and is left out.
                        HtmlNodeCollection rows = document.SelectNodes("//table[@id='serps']/tr[@class='hlRow']");

                        _InternalErrorPointer = "checking rows";
                        // No rows after whole pages is the end of the results; after a partial
                        // count it is a broken page.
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
                        if (Cancel) return;

                        _InternalErrorPointer = "checking rows number";
                        Stop = rows.Count < _NumPerPage;

                        foreach (HtmlNode row in rows)
                        {
                            _InternalErrorPointer = "gettting columns";
                            HtmlNodeCollection tds = row.SelectNodes("td");

                            _InternalErrorPointer = "checking columns";
                            if ((tds == null) || (tds.Count != 7))
                            {
                                Error = true;
                                ParseException = new Exception();
                                ParseErrorMessage = "Il provider " + Name + " ha generato un'eccezione durante il parsing dei dati - Numero di colonne errato.";
                                break;
                            }

                            //   [0]: Category
                            //   [1]: Age
                            //   [2]: Link to the detail page and description
                            //   [3]: Files
                            //   [4]: Size
                            //   [5]: Seeds
                            //   [6]: Leechers
                            _InternalErrorPointer = "instantiating new TorrentInfo";
                            TorrentInfo torrent = new TorrentInfo();

                            _InternalErrorPointer = "set torrent.Source";
                            torrent.Source = this;

                            _InternalErrorPointer = "setting torrent.category";
                            torrent.Category = Clean(tds[0].InnerText);

                            _InternalErrorPointer = "setting torrent.Date";
                            torrent.Date = ConvertDate(Clean(tds[1].InnerText));

                            _InternalErrorPointer = "setting torrent.Link";
                            if ((tds[2].SelectSingleNode("a[1]") != null) && (tds[2].SelectSingleNode("a[1]").Attributes["href"] != null))
                                torrent.Link = BaseUrl + tds[2].SelectSingleNode("a[1]").Attributes["href"].Value;

                            _InternalErrorPointer = "setting torrent.Description";
                            if (tds[2].SelectSingleNode("a[1]") != null)
                                torrent.Description = Clean(tds[2].SelectSingleNode("a[1]").InnerText);

                            _InternalErrorPointer = "setting torrent.NumFiles";
                            int numFiles;
                            torrent.NumFiles = Int32.TryParse(Clean(tds[3].InnerText), out numFiles) ? numFiles : -1;

                            _InternalErrorPointer = "setting torrent.Size";
                            torrent.Size = ConvertSize(Clean(tds[4].InnerText));

                            _InternalErrorPointer = "setting torrent.Seeds";
                            int seeds;
                            Int32.TryParse(Clean(tds[5].InnerText), out seeds);
                            torrent.Seeds = seeds;

                            _InternalErrorPointer = "setting torrent.Leechers";
                            int leechers;
                            Int32.TryParse(Clean(tds[6].InnerText), out leechers);
                            torrent.Leechers = leechers;

                            _InternalErrorPointer = "calculating torrent.Health";
                            torrent.Health = CalculateRanking(torrent.Seeds, torrent.Leechers);

                            _InternalErrorPointer = "setting torrent.NumComments = 0";
                            torrent.NumComments = 0;

                            _InternalErrorPointer = "setting torrent.DirectLink = false";
                            // The link is the detail page; the .torrent link is on it.
                            torrent.DirectLink = false;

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
                            int progress = Results.Count * 100 / NumMax;
                            RaiseProgressChangedEvent(progress);

                            _InternalErrorPointer = "checking Results.Count";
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
                Error = true;
                ParseException = Ex;
                ParseErrorMessage = "Il provider " + Name + " ha generato un'eccezione durante il parsing (" + this._InternalErrorPointer + ").";
            }
        }

        /// <summary>
        /// Turns an age such as "5h", "3d", "2w", "4m" or "1y" into a date measured back from now.
        /// </summary>
        protected override string ConvertDate(string strDate)
        {
            try
            {
                DateTime myDate = DateTime.Now;
                int amount = int.Parse(strDate.Substring(0, strDate.Length - 1));
                switch (strDate[strDate.Length - 1])
                {
                    case 'y': myDate = myDate.AddYears(-amount); break;
                    case 'm': myDate = myDate.AddMonths(-amount); break;
                    case 'w': myDate = myDate.AddDays(-amount * 7); break;
                    case 'd': myDate = myDate.AddDays(-amount); break;
                    case 'h': myDate = myDate.AddHours(-amount); break;
                }
                return DateToStr(myDate);
            }
            catch
            {
                return DateToStr(DateTime.Now);
            }
        }

        public override Bitmap Image
        {
            get { return Resource.IsoHunt; }
        }

        /// <summary>
        /// Reads the .torrent link from a detail page; "" and a parse error when it is absent.
        /// </summary>
        protected override string _GetLink(HtmlNode document)
        {
            if (document.SelectSingleNode("//a[@id='_tlink']") != null)
            {
                return document.SelectSingleNode("//a[@id='_tlink']").Attributes["href"].Value;
            }
            else
            {
                ParseException = new Exception(Name + " ha generato un'eccezione durante il parsing della pagina del dettaglio.");
                ParseErrorMessage = "Il provider " + Name + " ha generato un'eccezione durante il parsing della pagina del dettaglio.";
                return "";
            }
        }

        #endregion Overrides
    }
}
