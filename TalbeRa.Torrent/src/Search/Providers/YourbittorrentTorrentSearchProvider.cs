/*
 * Parses a YourBitTorrent search results page into TorrentInfo entries and appends them to the
 * shared Results list. GetTorrents detects an empty page or a warning page and sets Stop.
 * Otherwise it reads the rows of the last results table, skips the header and maps the first five
 * cells to link, description, date, size, seeds and leechers, filling category, comment count and
 * file count with fixed values. The expected page size depends on whether the search text equals a
 * category name, and a page shorter than that size sets Stop. ConvertDate reads 'today',
 * 'yesterday' or a month-first numeric date and falls back to the current date. Exceptions are
 * caught and recorded in Error, ParseException and ParseErrorMessage, and _InternalErrorPointer
 * names the step reached.
 */
using System;
using System.Collections.Generic;
using HtmlAgilityPack;
using System.Drawing;

namespace TalbeRa.Torrent.Search.Providers
{
    using Exception = System.Exception;
    /// <summary>
    /// Provider YourBitTorrent.
    /// </summary>
    public class YourbittorrentTorrentSearchProvider : TorrentSearchProvider
    {
        #region fields
        /// <summary>
        /// Pagina base dell'url per la ricerca.
        /// </summary>
        private const int _BasePage = 1;
        /// <summary>
        /// Numero torrent per pagina.
        /// </summary>
        private const int _NumPerPage = 50;
        /// <summary>
        /// Punto di elaborazione corrente, usato nei messaggi di errore.
        /// </summary>
        private string _InternalErrorPointer = "";
        /// <summary>
        /// Categorie di ricerca.
        /// </summary>
        private IList<string> categories = new List<string>(new string[] { "movies", "music", "television", "games", "software", "anime" });
        #endregion

        #region constructor
        /// <summary>
        /// Costruttore di default.
        /// </summary>
        public YourbittorrentTorrentSearchProvider()
            : this(100)
        {
        }
        #endregion

        #region methods
        /// <summary>
        /// Costruttore.
        /// </summary>
        /// <param name="numMax">Numero massimo di Torrent da ricercare.</param>
        public YourbittorrentTorrentSearchProvider(int numMax)
            : base(_BasePage)
        {
            // numMax caps how many torrents are collected and is the divisor of the progress
            // percentage; the parameterless constructor passes 100.
            this.NumMax = numMax;
            this.PageIncrement = 1;
            this.Name = "YourBitTorrent";
            // {0} takes the search text and {1} the page number, and the query string asks for
            // results sorted by seeds in descending order.
            this.SearchUrl = "http://www.yourbittorrent.com/?q={0}&page={1}&sort=seeds&order=desc"; //?q=eragon&page=0&sort=&order=desc
            // BaseUrl is put in front of the relative /down/ paths found in each row.
            this.BaseUrl = "http://www.yourbittorrent.com";
        }

        /// <summary>
        /// Aggiorna la lista dei Torrent.
        /// </summary>
        /// <param name="document">Documento DOM.</param>
        protected override void GetTorrents(HtmlAgilityPack.HtmlNode document)
        {
            try
            {
                // A null document or a pending cancel returns at once without touching Stop or
                // Error.
                if (document == null || this.Cancel)
                {
                    return;
                }

                //Controllo presenza torrent.
                this._InternalErrorPointer = "checking page results";
                // A page counts as empty in two cases: there is a single results table and the
                // content div contains 'no results found', or the content div has a bold element
                // whose first text contains 'Warning'. Either case sets Stop without recording an
                // error.
                if ((document.SelectNodes("//table[@class='table']") != null && document.SelectNodes("//table[@class='table']").Count == 1 && document.SelectSingleNode("//div[@id='content']").InnerHtml.ToLowerInvariant().Contains("no results found"))
                   || (document.SelectSingleNode("//div[@id='content']/b[contains(text()[1],'Warning')]") != null))
                {
                    //La ricerca ha prodotto 0 risultati.
                    this.Stop = true;
                    return;
                }

                this._InternalErrorPointer = "checking table";
                // One or two tables with class 'table' mean rows are present; any other count
                // falls through to the checks after this if.
                if (document.SelectNodes("//table[@class='table']") != null &&
                    (document.SelectNodes("//table[@class='table']").Count == 1 ||
                     document.SelectNodes("//table[@class='table']").Count == 2)) //NB: se ho più di un torrent compare la barra di paginazione (se ho 1 o 0 torrent la paginazione non compare).
                {

                    this._InternalErrorPointer = "getting rows";
                    // The [last()] predicate takes the last matching table among its siblings, so
                    // when two matching tables share a parent the rows are read from the later
                    // one.
                    HtmlNodeCollection nodes = document.SelectNodes("//table[@class='table'][last()]/tr");

                    this._InternalErrorPointer = "checking rows";
                    // A table without rows is a parse error; a plain Exception is stored because
                    // nothing was thrown.
                    if (nodes == null)
                    {
                        this.Error = true;
                        this.ParseException = new Exception();
                        this.ParseErrorMessage = "Il provider " + this.Name + " ha generato un'eccezione durante il parsing dei dati - Righe non trovate.";
                        return;
                    }

                    this._InternalErrorPointer = "checking cancel";
                    if (this.Cancel)
                    {
                        return;
                    }

                    this._InternalErrorPointer = "checking categories";
                    // A search text equal to one of the category names, in any letter case,
                    // expects 100 rows per page instead of 50: 'Music' lowercases to 'music' and
                    // matches.
                    int numPerPage = _NumPerPage;
                    if (this.categories.Contains(this.SearchParam.ToLowerInvariant()))
                    {
                        numPerPage = 100;
                    }

                    // With the default of 50, a page of 51 rows (the header plus 50) leaves Stop
                    // false, while a page of 41 rows sets it.
                    this._InternalErrorPointer = "checking rows number";
                    // A page shorter than the expected size, not counting the header row, is the
                    // last one. A full page lets the caller fetch the next page.
                    this.Stop = nodes.Count - 1 < numPerPage;

                    int skippedRows = 0;
                    foreach (HtmlNode node in nodes)
                    {

                        this._InternalErrorPointer = "skipping first row";
                        // skippedRows lets only the header row reach the continue.
                        if (skippedRows < 1)
                        {
                            skippedRows++;
                            continue;
                        }
                        this._InternalErrorPointer = "gettting columns";
                        HtmlNodeCollection columns = node.SelectNodes("td");

                        this._InternalErrorPointer = "checking columns";
                        // Only cells 0 to 4 are read; any count other than five or six sets Error
                        // and ends the loop, and rows already added stay in Results.
                        if (columns == null || (columns.Count != 5 && columns.Count != 6)) ///NB: dipende dal fatto se compare la colonna desc
                        {
                            this.Error = true;
                            this.ParseException = new Exception();
                            this.ParseErrorMessage = "Il provider " + this.Name + " ha generato un'eccezione durante il parsing dei dati - Numero di colonne errato.";
                            break;
                        }

                        this._InternalErrorPointer = "instantiating new TorrentInfo";
                        TorrentInfo torrent = new TorrentInfo();

                        this._InternalErrorPointer = "set torrent.Source";
                        torrent.Source = this;

                        this._InternalErrorPointer = "setting torrent.Link";
                        // The download link is built only from a /down/ anchor in cell 0; without
                        // one, Link stays empty and the row fails IsWellFormed.
                        if (columns[0].SelectSingleNode("a[starts-with(@href, '/down/')]") != null &&  // cerco nel DOM il <a> con "href='/down/" e prendo il href
                            columns[0].SelectSingleNode("a[starts-with(@href, '/down/')]").Attributes["href"] != null)
                        {
                            torrent.Link = this.BaseUrl + columns[0].SelectSingleNode("a[starts-with(@href, '/down/')]").Attributes["href"].Value;
                        }

                        this._InternalErrorPointer = "setting torrent.Description";
                        if (columns[0].SelectSingleNode("a[starts-with(@href, '/torrent/')]") != null)
                        {
                            // The description is the cleaned text of the /torrent/ anchor; if that
                            // anchor is missing, the description stays empty and IsWellFormed
                            // rejects the row.
                            torrent.Description = this.Clean(columns[0].SelectSingleNode("a[starts-with(@href, '/torrent/')]").InnerText);
                        }


                        this._InternalErrorPointer = "setting torrent.Date";
                        // ConvertDate accepts the words today and yesterday as well as a numeric
                        // date, and uses the current date when the text cannot be read.
                        torrent.Date = this.ConvertDate(this.Clean(columns[1].InnerText));

                        this._InternalErrorPointer = "setting torrent.Size";
                        // ConvertSize turns a size with a unit suffix, such as the trailing
                        // example, into the byte count stored in Size.
                        torrent.Size = this.ConvertSize(this.Clean(columns[2].InnerText));//1.46GB

                        this._InternalErrorPointer = "setting torrent.Seeds";
                        int seeds;
                        // A cell that does not parse gives 0 through TryParse, replacing the -1
                        // default set by the TorrentInfo constructor; the leechers cell is handled
                        // the same way.
                        int.TryParse(this.Clean(columns[3].InnerText), out seeds);
                        torrent.Seeds = seeds;//18

                        this._InternalErrorPointer = "setting torrent.Leechers";
                        int leechers;
                        int.TryParse(this.Clean(columns[4].InnerText), out leechers);
                        torrent.Leechers = leechers;//1

                        this._InternalErrorPointer = "calculating torrent.Health";
                        // Health is computed from the seed and leecher counts just set, so this
                        // line must stay after them.
                        torrent.Health = this.CalculateRanking(torrent.Seeds, torrent.Leechers);

                        this._InternalErrorPointer = "setting torrent.NumComments = 0";
                        // This provider supplies no comment count, file count or category, so
                        // fixed values fill them; a file count of -1 makes NumFilesFormatted show
                        // N/A.
                        torrent.NumComments = 0;

                        this._InternalErrorPointer = "setting torrent.NumFiles = -1";
                        torrent.NumFiles = -1;

                        this._InternalErrorPointer = "setting torrent.category = N/A";
                        // 'N/A' is non-empty, so the category check in IsWellFormed passes for
                        // every row from this provider.
                        torrent.Category = "N/A";

                        this._InternalErrorPointer = "checking torrent.IsWellFormed";
                        // IsWellFormed needs a Source and a non-empty Link, Date, Category and
                        // Description; the first incomplete row ends parsing with Error set.
                        if (!torrent.IsWellFormed)
                        {
                            this.Error = true;
                            this.ParseException = new Exception();
                            this.ParseErrorMessage = "Il provider " + this.Name + " ha generato un'eccezione durante il parsing dei dati - Dati sul torrent non sufficienti.";
                            break;
                        }

                        this._InternalErrorPointer = "adding torrent to Results";
                        this.Results.Add(torrent);

                        this._InternalErrorPointer = "calculating percentage and raise progress event";
                        // Progress is the filled share of NumMax in whole percent by integer
                        // division: 50 results with NumMax 100 gives 50.
                        int percentage = (this.Results.Count * 100) / this.NumMax;
                        this.RaiseProgressChangedEvent(percentage);

                        this._InternalErrorPointer = "checking Results.Count";
                        // Reaching NumMax or a cancel stops reading rows even if this page has
                        // more.
                        if (this.Results.Count == this.NumMax || this.Cancel)
                        {
                            break;
                        }
                    }
                    // Returning here skips the checks for a missing table that follow this if
                    // block.
                    return;
                }

                //Controllo presenza torrent.
                this._InternalErrorPointer = "checking page results";
                if (document.SelectNodes("//table[@class='table']") != null &&
                    document.SelectNodes("//table[@class='table']").Count == 1 &&
                    document.SelectSingleNode("//div[@id='content']").InnerHtml.ToLowerInvariant().Contains("no results found"))
                {
                    this.Stop = true;
                }
                else
                {
                    // Any other table layout is reported as a missing table, with a plain
                    // Exception in ParseException.
                    this.Error = true;
                    this.ParseException = new Exception();
                    this.ParseErrorMessage = "Il provider " + this.Name + " ha generato un'eccezione durante il parsing dei dati - Tabella non trovata.";
                }
            }
            catch (Exception ex)
            {
                // Any exception raised while parsing is recorded instead of being rethrown, and
                // the message includes the step held in _InternalErrorPointer.
                this.Error = true;
                this.ParseException = ex;
                this.ParseErrorMessage = "Il provider " + this.Name + " ha generato un'eccezione durante il parsing (" + this._InternalErrorPointer + ").";
            }
        }

        /// <summary>
        /// Converte la data in formato standard (dd/mm/yyyy).
        /// </summary>
        /// <param name="strDate">Stringa con la data da convertire. Es:</param>
        /// <returns>Data in formato standard.</returns>
        protected override string ConvertDate(string strDate)
        {
            try
            {
                DateTime date = DateTime.Now;
                // The comparisons use the lowercased text, so 'Yesterday' and 'TODAY' also match;
                // 'yesterday' gives the current time minus one day, and 'today' keeps the current
                // time.
                if (strDate.ToLower().Equals("yesterday"))
                {
                    date = date.AddDays(-1);
                }
                else if (!strDate.ToLower().Equals("today"))
                {
                    //Formatter invariante del sistema.
                    var provider = new System.Globalization.CultureInfo("it-IT", true);

                    //Date format.

                    string sDateFormatted = String.Format("{0}{1}/{2}{3}/{4}", strDate[3],
                                                                                strDate[4],
                                                                                strDate[0],
                                                                                strDate[1],
                                                                                strDate.Substring(6));

                    // Characters 3-4 and 0-1 swap places and everything from index 6 on is kept,
                    // so an input 'MM-DD-YYYY' becomes 'DD/MM/YYYY', which it-IT reads day first;
                    // the characters at indexes 2 and 5 are dropped. An input shorter than six
                    // characters throws, and the catch returns the current date.
                    if (!DateTime.TryParse(sDateFormatted, provider, System.Globalization.DateTimeStyles.AssumeLocal, out date))
                    {
                        date = DateTime.Now;
                    }
                }
                // The DateTime goes through the inherited DateToStr, which gives the string form
                // stored in TorrentInfo.Date.
                return this.DateToStr(date);
            }
            catch
            {
                // Any exception from indexing or formatting, including one from a null string,
                // still yields a date string built from the current date.
                return this.DateToStr(DateTime.Now);
            }
        }
        #endregion

        #region properties
        /// <summary>
        /// Immagine del provider da usare come avatar.
        /// </summary>
        public override Bitmap Image
        {
            get
            {
                // The avatar bitmap comes from the project's Resource class.
                return Resource.YourBitTorrent;
            }
        }
        #endregion
    }
}
