/*
 * Parses a Mininova search results page into TorrentInfo entries and appends them to the shared
 * Results list. GetTorrents first looks for a maintenance page or a no-results page and sets Stop
 * if it finds one. Otherwise it takes the rows of the results table, skips the header row and maps
 * six cells per row to date, category, comment count, link, description, size, seeds and leechers.
 * ConvertDate turns the site's day, abbreviated month name and two-digit year into a DateTime and
 * passes it to DateToStr. Exceptions are caught and recorded in Error, ParseException and
 * ParseErrorMessage, and _InternalErrorPointer names the last step reached so the message says
 * where parsing stopped.
 */
using System;
using HtmlAgilityPack;
using System.Drawing;


namespace TalbeRa.Torrent.Search.Providers
{
    using Exception = System.Exception;
    /// <summary>
    /// Provider Mininova.
    /// </summary>
    public class MininovaTorrentSearchProvider : TorrentSearchProvider
    {
        #region fields
        /// <summary>
        /// Pagina base dell'url per la ricerca.
        /// </summary>
        private const int _BasePage = 1;
        /// <summary>
        /// Numero risultati massimi.
        /// </summary>
        private const int _NumPerPage = 200;
        /// <summary>
        /// Punto di elaborazione corrente, usato nei messaggi di errore.
        /// </summary>
        private string _InternalErrorPointer = "";
        #endregion

        #region constructor
        /// <summary>
        /// Costruttore di default.
        /// </summary>
        public MininovaTorrentSearchProvider()
            : this(100)
        {
        }
        #endregion

        #region methods
        /// <summary>
        /// Costruttore.
        /// </summary>
        /// <param name="numMax">Numero massimo di Torrent da ricercare.</param>
        public MininovaTorrentSearchProvider(int numMax)
            : base(_BasePage)
        {
            // numMax caps how many torrents GetTorrents collects and is also the divisor of the
            // progress percentage; the parameterless constructor passes 100.
            this.NumMax = numMax;
            this.PageIncrement = 1;
            this.Name = "Mininova";
            // The {0} slot takes the search text and {1} the page number, as the trailing example
            // shows.
            this.SearchUrl = "http://www.mininova.org/search/{0}/seeds/{1}"; //http://www.mininova.org/search/eragon/seeds/2
            // BaseUrl is put in front of the relative /get/ paths found in each row to build
            // absolute download links.
            this.BaseUrl = "http://www.mininova.org";
        }

        /// <summary>
        /// Aggiorna la lista dei Torrent.
        /// </summary>
        /// <param name="document">Documento DOM.</param>
        protected override void GetTorrents(HtmlAgilityPack.HtmlNode document)
        {
            try
            {
                // A null document or a pending cancel returns at once and leaves Stop and Error
                // unchanged.
                if (document == null || this.Cancel)
                {
                    return;
                }

                //Controllo presenza torrent.
                this._InternalErrorPointer = "checking page results";
                // A title containing 'maintenance', or a content heading containing 'no results',
                // is treated as an empty search: Stop is set and no error is recorded.
                if ((document.SelectSingleNode("//title") != null && document.SelectSingleNode("//title").InnerText.ToLowerInvariant().Contains("maintenance")) ||
                    document.SelectSingleNode("//div[@id='content'][1]/h1[1]").InnerText.ToLower().Contains("no results"))
                {
                    //La ricerca ha prodotto 0 risultati.
                    this.Stop = true;
                    return;
                }

                this._InternalErrorPointer = "checking table";
                // One table means a single result and two mean several; any other count, or no
                // table at all, falls through to the 'table not found' error after this if.
                if (document.SelectNodes("//table") != null &&
                    (document.SelectNodes("//table").Count == 1 ||    //Se ho un solo risultato.
                     document.SelectNodes("//table").Count == 2))     //Se ho più di 1 risultato.
                {

                    this._InternalErrorPointer = "getting rows";
                    // Rows come from the first table under its parent; the first of them is a
                    // header row, which the loop below skips.
                    HtmlNodeCollection nodes = document.SelectNodes("//table[1]/tr");

                    this._InternalErrorPointer = "checking rows";
                    // A found table without rows is a parse error; ParseException gets a plain
                    // Exception because nothing was thrown.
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

                    this._InternalErrorPointer = "checking rows number";
                    // The count includes the header row: 150 rows sets Stop to true, while 200
                    // rows leaves Stop false so another page can be requested.
                    this.Stop = nodes.Count < _NumPerPage;

                    int skippedRows = 0;
                    foreach (HtmlNode node in nodes)
                    {

                        this._InternalErrorPointer = "skipping first row";
                        // skippedRows lets exactly one row, the header, reach the continue; every
                        // later row is parsed.
                        if (skippedRows < 1)
                        {
                            skippedRows++;
                            continue;
                        }

                        this._InternalErrorPointer = "gettting columns";
                        HtmlNodeCollection columns = node.SelectNodes("td");

                        this._InternalErrorPointer = "checking columns";
                        // Every data row must have exactly six cells; the first row that does not
                        // sets Error and ends the loop, and rows already added stay in Results.
                        if (columns == null || columns.Count != 6)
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

                        this._InternalErrorPointer = "setting torrent.Date";
                        // Cell 0 holds the upload date; ConvertDate falls back to the current date
                        // instead of throwing when the text cannot be read.
                        torrent.Date = this.ConvertDate(this.Clean(columns[0].InnerText));

                        this._InternalErrorPointer = "setting torrent.category";
                        torrent.Category = this.Clean(columns[1].InnerText); //Movies-Other

                        this._InternalErrorPointer = "setting torrent.NumComments";
                        int numComments = 0;
                        // The comment count is the text of an anchor whose href starts with /com/;
                        // if there is no such anchor, or its text is not a number, numComments
                        // stays 0.
                        if (columns[2].SelectSingleNode("a[starts-with(@href, '/com/')]") != null)
                        {
                            int.TryParse(columns[2].SelectSingleNode("a[starts-with(@href, '/com/')]").InnerText, out numComments); // <a href="/com/2805153">3</a>
                        }
                        torrent.NumComments = numComments;

                        this._InternalErrorPointer = "setting torrent.Link";
                        // A direct /get/ anchor is preferred, and its relative href is appended to
                        // BaseUrl.
                        if (columns[2].SelectSingleNode("a[starts-with(@href, '/get/')]") != null &&  // cerco nel DOM il <a> con "href='/get/"
                            columns[2].SelectSingleNode("a[starts-with(@href, '/get/')]").Attributes["href"] != null)
                        {
                            torrent.Link = this.BaseUrl + columns[2].SelectSingleNode("a[starts-with(@href, '/get/')]").Attributes["href"].Value;  //<a href="/get/3933393">
                        }
                        else if (columns[2].SelectSingleNode("a[starts-with(@href, '/tor/')]") != null &&  // cerco nel DOM il <a> con "href='/tor/" e prendo il href
                                columns[2].SelectSingleNode("a[starts-with(@href, '/tor/')]").Attributes["href"] != null)
                        {
                            // Without a /get/ anchor, the id after the last slash of the /tor/
                            // href is reused: /tor/123 becomes BaseUrl + /get/123. If neither
                            // anchor exists, Link stays empty and IsWellFormed below rejects the
                            // row.
                            string link = columns[2].SelectSingleNode("a[starts-with(@href, '/tor/')]").Attributes["href"].Value; //<a href="/tor/3393393">
                            link = link.Substring(link.LastIndexOf('/') + 1);
                            torrent.Link = this.BaseUrl + "/get/" + link;
                        }

                        this._InternalErrorPointer = "setting torrent.Description";
                        if (columns[2].SelectSingleNode("a[starts-with(@href, '/tor/')]") != null) // cerco nel DOM il <a> con "href='/tor/"
                        {
                            // The description is the cleaned text of the /tor/ anchor; when that
                            // anchor is missing the description stays empty and the row fails
                            // IsWellFormed.
                            torrent.Description = this.Clean(columns[2].SelectSingleNode("a[starts-with(@href, '/tor/')]").InnerText); // <a href="/tor/3393393">Salt (2010) 480p - 425MB</a>
                        }

                        this._InternalErrorPointer = "setting torrent.Size";
                        // Cell 3 holds a size with a unit suffix, which ConvertSize turns into the
                        // long byte count that TorrentInfo.Size stores.
                        torrent.Size = this.ConvertSize(this.Clean(columns[3].InnerText)); // <td>496MB</td>

                        this._InternalErrorPointer = "setting torrent.Seeds";
                        int seeds;
                        // A seeds or leechers cell that does not parse gives 0 through TryParse,
                        // replacing the -1 default set by the TorrentInfo constructor.
                        int.TryParse(this.Clean(columns[4].InnerText), out seeds); // <td class="sn">2312</sn>
                        torrent.Seeds = seeds;

                        this._InternalErrorPointer = "setting torrent.Leechers";
                        int leechers;
                        int.TryParse(this.Clean(columns[5].InnerText), out leechers); // <td>133</td>
                        torrent.Leechers = leechers;

                        this._InternalErrorPointer = "calculating torrent.Health";
                        // Health is computed from the seed and leecher counts by CalculateRanking,
                        // so both must be set before this line.
                        torrent.Health = this.CalculateRanking(torrent.Seeds, torrent.Leechers);

                        this._InternalErrorPointer = "setting torrent.NumFiles = -1";
                        // Mininova rows carry no file count; -1 makes NumFilesFormatted show N/A.
                        torrent.NumFiles = -1;

                        this._InternalErrorPointer = "checking torrent.IsWellFormed";
                        // IsWellFormed needs a Source and a non-empty Link, Date, Category and
                        // Description; a single incomplete row ends parsing with Error set.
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
                        // division: 37 results with NumMax 100 gives 37, and 1 of 3 gives 33.
                        int percentage = (this.Results.Count * 100) / this.NumMax;
                        this.RaiseProgressChangedEvent(percentage);

                        this._InternalErrorPointer = "checking Results.Count";
                        // Reaching NumMax or a cancel stops reading rows even if this page has
                        // more; Stop keeps the value computed from the row count.
                        if (this.Results.Count == this.NumMax || this.Cancel)
                        {
                            break;
                        }
                    }

                    // Returning here skips the 'table not found' error that follows the if block.
                    return;
                }

                this.Error = true;
                this.ParseException = new Exception();
                this.ParseErrorMessage = "Il provider " + this.Name + " ha generato un'eccezione durante il parsing dei dati - Tabella non trovata.";
            }
            catch (Exception ex)
            {
                // Any exception raised while parsing is recorded here instead of being rethrown,
                // and _InternalErrorPointer puts the step that was running into the message.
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
                // Character 160 is the non-breaking space; a date cell of the form 'DD Mon YY'
                // splits into the day, the month name and the two-digit year.
                char separator = (char)160;
                string[] strArr = strDate.Split(separator);// giorno, mese, anno separati da spazio non divisibile

                // A cell with fewer than two parts throws here, and the catch returns the current
                // date; lowercasing lets 'Aug' match the case 'aug'.
                string strMonth = strArr[1].ToLower();
                // An unrecognised month name is left as text, so the later TryParse fails and the
                // current date is used.
                switch (strMonth)
                {
                    case "jan":
                        strMonth = "01";
                        break;
                    case "feb":
                        strMonth = "02";
                        break;
                    case "mar":
                        strMonth = "03";
                        break;
                    case "apr":
                        strMonth = "04";
                        break;
                    case "may":
                        strMonth = "05";
                        break;
                    case "jun":
                        strMonth = "06";
                        break;
                    case "jul":
                        strMonth = "07";
                        break;
                    case "aug":
                        strMonth = "08";
                        break;
                    case "sep":
                        strMonth = "09";
                        break;
                    case "oct":
                        strMonth = "10";
                        break;
                    case "nov":
                        strMonth = "11";
                        break;
                    case "dec":
                        strMonth = "12";
                        break;
                }

                //Formatter invariante del sistema.
                var provider = new System.Globalization.CultureInfo("it-IT", true);

                //Date format.
                string sDateFormatted = String.Format("{0}/{1}/{2}", strArr[0], strMonth, "20" + strArr[2]);
                DateTime date;
                // The parts are joined as 'DD/MM/20YY' and read with the it-IT culture, day first:
                // 'DD Mar YY' becomes 'DD/03/20YY'. AssumeLocal treats the parsed value as local
                // time.
                if (!DateTime.TryParse(sDateFormatted, provider, System.Globalization.DateTimeStyles.AssumeLocal, out date))
                {
                    date = DateTime.Now;
                }
                // The DateTime goes through the inherited DateToStr, so the string stored in
                // TorrentInfo.Date has the same form the base class gives it.
                return this.DateToStr(date);
            }
            catch
            {
                // A failure in splitting or indexing still yields a date string, built from the
                // current date, instead of an exception.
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
                return Resource.Mininova;
            }
        }
        #endregion
    }
}
