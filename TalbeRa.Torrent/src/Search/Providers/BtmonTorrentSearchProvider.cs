/*
 * Turns one btmon results page into TorrentInfo entries as a TorrentSearchProvider subclass, set
 * up with a first page of 1, a page step of 1 and a default cap of 100 results. GetTorrents finds
 * the torr_table, keeps only rows that have no class attribute and no sponsored span, reads fixed
 * cell positions from each row, and adds complete entries to Results while raising progress.
 * Before each step a label is stored in _InternalErrorPointer, so the single catch at the end can
 * name the step that failed. ConvertDate turns relative ages such as "5min" or "1y 2m" into a date
 * string through DateToStr.
 */
using TalbeRa.Torrent.Properties;
using HtmlAgilityPack;
using System;
using System.Drawing;

namespace TalbeRa.Torrent.Search.Providers
{
    using Exception = System.Exception;
    public class BtmonTorrentSearchProvider : TorrentSearchProvider
    {
        #region Constants (1)

        /// <summary>
        /// Page number passed to the base constructor as the first page to request.
        /// </summary>
        private const int _BasePage = 1;

        #endregion Constants

        #region Initialization

        /// <summary>
        /// Without an argument the provider stops after 100 results.
        /// </summary>
        public BtmonTorrentSearchProvider() : this(100) { }
        /// <summary>
        /// Holds the label of the step in progress; the catch in GetTorrents puts it into
        /// ParseErrorMessage.
        /// </summary>
        private string _InternalErrorPointer = "";

        public BtmonTorrentSearchProvider(int numMax)
            : base(_BasePage)
        {
            // Upper bound on Results; GetTorrents also divides by it to work out the progress
            // percentage.
            NumMax = numMax;
            PageIncrement = 1;
            Name = "Btmon";
            // The URL carries two format placeholders; this class does not fill them itself.
            SearchUrl = "http://www.btmon.com/torrent/peers/verified/{0}?pk={1}";
            // Prefixed to the relative href read from each row to build torrent.Link.
            BaseUrl = "http://www.btmon.com";
        }

        #endregion Initialization

        #region Overrides (3)

        /// <summary>
        /// Does nothing if the document is null or Cancel is already set. Every failure ends up as
        /// Error plus ParseException plus ParseErrorMessage rather than a thrown exception, and
        /// entries added before a failing row stay in Results.
        /// </summary>
        protected override void GetTorrents(HtmlNode document)
        {
            try
            {
                if ((document != null) && !Cancel)
                {
                    _InternalErrorPointer = "checking table";
                    // With no results table, the page counts as a parse error, not as an empty
                    // result.
                    if (document.SelectSingleNode("//table[@class='torr_table']") != null)
                    {
                        _InternalErrorPointer = "getting rows";
                        // Rows with a class attribute and rows containing a sponsored span are
                        // left out, so only plain torrent rows remain.
                        HtmlNodeCollection rows = document.SelectNodes("//table[@class='torr_table']/tr[not(@class)][not(descendant::span[@class='sponsored'])]");

                        _InternalErrorPointer = "checking cancel";
                        // Cancel is checked again after the node query, before any rows are
                        // processed.
                        if (Cancel) return;

                        _InternalErrorPointer = "checking rows";
                        // If the table holds no matching rows, the else branch sets Stop, which
                        // ends the search without marking an error.
                        if (rows != null)
                        {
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
                                // A row with any count other than 10 cells aborts the whole page
                                // with an error; the indexes below (1 to 7) assume this layout.
                                if ((tds == null) || (tds.Count != 10))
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
                                //   [1]: Link
                                //   [2]: Description
                                //   [3]: Date
                                //   [4]: Size
                                //   [6]: Seeds
                                //   [7]: Leechers
                                _InternalErrorPointer = "set torrent.Source";
                                torrent.Source = this;

                                _InternalErrorPointer = "setting torrent.Link";
                                // The href is taken from the first anchor of cell 1 and joined to
                                // BaseUrl; if either is missing, Link is left unset and the
                                // IsWellFormed check decides.
                                if ((tds[1].SelectSingleNode("a[1]") != null) && (tds[1].SelectSingleNode("a[1]").Attributes["href"] != null))
                                    torrent.Link = BaseUrl + tds[1].SelectSingleNode("a[1]").Attributes["href"].Value;

                                _InternalErrorPointer = "setting torrent.Description";
                                if (tds[2].SelectSingleNode("a[1]") != null)
                                    torrent.Description = Clean(tds[2].SelectSingleNode("a[1]").InnerText);

                                _InternalErrorPointer = "setting torrent.Date";
                                // Cell 3 holds a relative age; ConvertDate never throws and falls
                                // back to the current time.
                                torrent.Date = ConvertDate(Clean(tds[3].InnerText));

                                _InternalErrorPointer = "setting torrent.Size";
                                torrent.Size = ConvertSize(Clean(tds[4].InnerText));

                                _InternalErrorPointer = "setting torrent.Seeds";
                                int parsedSeeds = 0;
                                // TryParse writes 0 on failure, so a blank or non-numeric cell
                                // yields 0 seeds instead of an exception; cell 5 is not read.
                                Int32.TryParse(Clean(tds[6].InnerText), out parsedSeeds);
                                torrent.Seeds = parsedSeeds;

                                _InternalErrorPointer = "setting torrent.Leechers";
                                int parsedLeechers = 0;
                                Int32.TryParse(Clean(tds[7].InnerText), out parsedLeechers);
                                torrent.Leechers = parsedLeechers;

                                _InternalErrorPointer = "calculating torrent.Health";
                                torrent.Health = CalculateRanking(torrent.Seeds, torrent.Leechers);

                                // -------------------------------
                                // Category
                                // -------------------------------
                                _InternalErrorPointer = "setting torrent.category = N/A";
                                // The page layout gives no category, file count or comment count,
                                // so fixed placeholder values are stored.
                                torrent.Category = "N/A";

                                // -------------------------------
                                // NumFiles
                                // -------------------------------
                                _InternalErrorPointer = "setting torrent.NumFiles = -1";
                                torrent.NumFiles = -1;

                                // -------------------------------
                                // NumComments
                                // -------------------------------
                                _InternalErrorPointer = "setting torrent.NumComments = 0";
                                torrent.NumComments = 0;

                                // -------------------------------
                                // 4.6 Check torrent information
                                // -------------------------------
                                _InternalErrorPointer = "checking torrent.IsWellFormed";
                                // An entry lacking required data stops parsing of the rest of the
                                // page and flags an error.
                                if (!torrent.IsWellFormed)
                                {
                                    Error = true;
                                    ParseException = new System.Exception();
                                    ParseErrorMessage = "Il provider " + Name + " ha generato un'eccezione durante il parsing dei dati - Dati sul torrent non sufficienti.";
                                    break;
                                }

                                _InternalErrorPointer = "adding torrent to Results";
                                Results.Add(torrent);

                                _InternalErrorPointer = "calculating percentage and raise progress event";
                                // Integer percentage of the cap, e.g. 37 results with NumMax 100
                                // gives 37, and 1 result with NumMax 3 gives 33.
                                int progress = Results.Count * 100 / NumMax;
                                RaiseProgressChangedEvent(progress);

                                _InternalErrorPointer = "checking Results.Count";
                                // Reaching the cap exactly, or a cancel request, ends the loop
                                // after the current row has been added.
                                if (Results.Count == NumMax || Cancel) break;
                            }
                        }
                        else
                            Stop = true; // there are no results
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
                ParseErrorMessage = "Il provider " + Name + " ha generato un'eccezione durante il parsing (" + this._InternalErrorPointer + ").";
            }
        }

        /// <summary>
        /// Each space-separated token is read by its unit suffix and subtracted from DateTime.Now,
        /// e.g. "1y 2m" moves back one year and then two months. Tokens with an unknown suffix are
        /// ignored, and an empty string returns the current time.
        /// </summary>
        protected override string ConvertDate(string strDate)
        {
            // Time format
            // 1min, 5min, 1h, 1d, 1m, 1y
            DateTime myDate;
            string[] sTime;
            int i;
            string dateStr;
            try
            {
                myDate = DateTime.Now;
                sTime = strDate.Split(' ');
                for (i = 0; i < sTime.Length; i++)
                {
                    // The order of the suffix tests matters: "m" means months, and "5min" does not
                    // match it because it ends in "n", so it reaches the last branch, where three
                    // characters are cut to leave "5" minutes.
                    if (sTime[i].EndsWith("y"))
                        myDate = myDate.AddYears(-int.Parse(sTime[i].Substring(0, sTime[i].Length - 1)));

                    else if (sTime[i].EndsWith("m"))
                        myDate = myDate.AddMonths(-int.Parse(sTime[i].Substring(0, sTime[i].Length - 1)));

                    else if (sTime[i].EndsWith("d"))
                        myDate = myDate.AddDays(-int.Parse(sTime[i].Substring(0, sTime[i].Length - 1)));

                    else if (sTime[i].EndsWith("h"))
                        myDate = myDate.AddHours(-int.Parse(sTime[i].Substring(0, sTime[i].Length - 1)));

                    else if (sTime[i].EndsWith("min"))
                        myDate = myDate.AddMinutes(-int.Parse(sTime[i].Substring(0, sTime[i].Length - 3)));
                }
                // All providers' dates go through DateToStr, so results share one format.
                dateStr = DateToStr(myDate);
            }
            catch
            {
                // A non-numeric prefix makes int.Parse throw; the date then falls back to the
                // current time, so a bad age never discards the torrent.
                dateStr = DateToStr(DateTime.Now);
            }
            return dateStr;
        }

        /// <summary>
        /// Provider icon taken from the embedded resources.
        /// </summary>
        public override Bitmap Image
        {
            get { return Resource.Btmon; }
        }

        #endregion Overrides
    }
}
