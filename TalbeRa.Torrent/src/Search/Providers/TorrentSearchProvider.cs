using System;
using System.IO;
using System.Net;
using System.Drawing;
using System.Threading;
using System.Reflection;
using System.Collections.Generic;
using System.ComponentModel;

using HtmlAgilityPack;

namespace TalbeRa.Torrent.Search.Providers
{
	using Exception = System.Exception;
	/// <summary>
	/// Provider di risultati per la ricerca di torrent
	/// </summary>
	public abstract class TorrentSearchProvider
	{
		#region Constants

		/// <summary>
		/// Tempo massimo in millisecondi per l'attesa dei risultati.
		/// </summary>
		private const int _DEFAULT_OPERATION_TIME_OUT = 10000;

		#endregion

		#region Fields

		/// <summary>
		/// Numero massimo di risultati da ritornare.
		/// </summary>
		private int _NumMax;

		/// <summary>
		/// Url per la ricerca customizabile con {0} = SearchParam e {1} = Page.
		/// </summary>
		private string _SearchUrl;

		/// <summary>
		/// Risultati della ricerca.
		/// </summary>
		private IList<TorrentInfo> _Results;

		/// <summary>
		/// Oggetto che gestisce la connessione
		/// </summary>
		private HttpWebRequest _HttpFirstPage;

		/// <summary>
		/// Oggetto che gestisce la connessione
		/// </summary>
		private HttpWebRequest _HttpSecondPage;

		/// <summary>
		/// Pagina corrente di pagina dei risultati, usato per ricerche multi-pagina.
		/// </summary>
		private int _Page;

		/// <summary>
		/// Page di partenza della ricerca.
		/// </summary>
		private int _BasePage;

		/// <summary>
		/// Parametro della ricerca.
		/// </summary>
		private string _SearchParam;

		/// <summary>
		/// Dimensione incremento di pagine.
		/// es. PageIncrement = 10, al termine della pagina corrente la successiva sarà Page + 10.
		/// </summary>
		private int _PageIncrement;

		/// <summary>
		/// Timeout in millisecondi per il completamento di un azione.
		/// </summary>
		private int _SearchTimeout;

		/// <summary>
		/// Dimensione minima del parametro di ricerca, utilizzata per skippare le ricerche corte.
		/// </summary>
		private int _MinLengthSearchParam;

		/// <summary>
		/// Worker di parsing della pagina.
		/// </summary>
		private BackgroundWorker _Parser;

		/// <summary>
		/// Worker della pagina di risultati.
		/// </summary>
		private BackgroundWorker _Getter;

		/// <summary>
		/// Worker di scaricamento e parsing della pagina.
		/// </summary>
		private BackgroundWorker _SecondPageWorker;

		/// <summary>
		/// Eccezione raccolta durante il parsing.
		/// </summary>
		private Exception _ParseException;

		/// <summary>
		/// Messaggio di errore durante il parsing.
		/// </summary>
		private string _ParseErrorMessage;

		/// <summary>
		/// Url del sito.
		/// </summary>
		private string _BaseUrl;

		/// <summary>
		/// Nome del provider.
		/// </summary>
		private string _Name;

		/// <summary>
		/// Variabile di stato per verificare che non ci siano<para></para>
		/// ulteriori risultati.
		/// </summary>
		private volatile bool _Stop;

		/// <summary>
		/// Variabile di stato per verificare se è avvenuto un errore durante il parsing.
		/// </summary>
		private volatile bool _Error;

		/// <summary>
		/// Variabile di stato per verificare se la ricerca è stata interrotta dall'utente.
		/// </summary>
		private volatile bool _Cancel;

		#endregion

		#region Delegates

		/// <summary>
		/// Delegato per il completamento del backgroundworker.
		/// </summary>
		/// <param name="sender">Oggetto che ha generato l'evento.</param>
		/// <param name="results">Risultati della ricerca.</param>
		public delegate void SearchCompleteEvent(TorrentSearchProvider sender, IList<TorrentInfo> results);

		/// <summary>
		/// Delegato per il cambiamento di stato del backgroundworker.
		/// </summary>
		/// <param name="sender">Oggetto che ha generato l'evento.</param>
		/// <param name="percentage">Percentuale</param>
		public delegate void SearchProgressChangedEvent(TorrentSearchProvider sender, int percentage);

		/// <summary>
		/// Delegato per il completamento del backgroundworker per l'ottenimento<para></para>
		/// del link del torrent.
		/// </summary>
		/// <param name="sender">Provider che ha generato l'evento.</param>
		/// <param name="link">Risultati della ricerca.</param>
		public delegate void GetLinkCompletedEvent(TorrentSearchProvider sender, string link);

		#endregion

		#region Events

		/// <summary>
		/// Evento scatenato al completamento della ricerca dei torrent.
		/// </summary>
		public event SearchCompleteEvent Complete;

		/// <summary>
		/// Evento scatenato dallo stato di avanzamento della ricerca dei torrent.
		/// </summary>
		public event SearchProgressChangedEvent ProgressChanged;

		/// <summary>
		/// Evento scatenato al completamento dell'ottenimento del link del torrent.
		/// </summary>
		public event GetLinkCompletedEvent GetLinkCompleted;

		#endregion

		#region Events handler

		/// <summary>
		/// Evento attivato per far partire il backgroundworker relativo al download e parsing<para></para>
		/// del documento.
		/// </summary>
		/// <param name="sender">Oggetto che ha generato l'evento.</param>
		/// <param name="e">Argomenti dell'evento.</param>
		private void GetterRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// Runs on the thread that called StartSearch once the download ends; e.Result is the
			// parsed HtmlDocument, or null when the fetch failed or was cancelled, and
			// ParserDoWork skips parsing for null.
			_Parser = new BackgroundWorker();
			_Parser.WorkerReportsProgress = true;
			_Parser.WorkerSupportsCancellation = true;
			_Parser.DoWork += ParserDoWork;
			_Parser.RunWorkerCompleted += ParserRunWorkerCompleted;
			_Parser.ProgressChanged += ParserProgressChanged;
			_Parser.RunWorkerAsync(e.Result);
			// The getter has finished by now, so dropping it here leaves only the parser in flight
			// until ParserRunWorkerCompleted either chains the next page or raises Complete.
			_Getter = null;
		}

		/// <summary>
		/// Evento attivato per far partire il background worker che gestisce <para></para>
		/// il download della pagina dei risultati
		/// </summary>
		/// <param name="sender">Oggetto che ha generato l'evento.</param>
		/// <param name="e">Argomenti dell'evento.</param>
		private void GetterDoWork(object sender, DoWorkEventArgs e)
		{
			// SearchParam is the processed, cleaned and escaped form, so the length rule applies
			// to the escaped text, not to what the user typed. A short query sets Error and
			// returns no document, so the search ends and Complete is raised with an empty list.
			if (SearchParam.Length < MinLengthSearchParam)
			{
				Error = true;
				return;
			}

			// creo l'oggetto HtmlDocument per caricare l'html del documento da parsare
			HtmlDocument document = null;
			HttpWebResponse response = null;
			StreamReader reader = null;

			// creo l'oggetto HTTP e setto le varie proprietà
			_HttpFirstPage = WebRequest.Create(SearchUrl) as HttpWebRequest;
			// WebRequest.Timeout is in milliseconds and covers GetResponse only; ReadToEnd below
			// is bounded by ReadWriteTimeout instead.
			_HttpFirstPage.Timeout = SearchTimeout;
			_HttpFirstPage.UserAgent = "Mozilla/5.0 (Windows; U; Windows NT 5.1; en; rv:1.9.2.11) Gecko/20101012 Firefox/3.6.11";
			_HttpFirstPage.Headers.Add(HttpRequestHeader.AcceptLanguage, "en");
			// NoCacheNoStore makes every page request go to the site, so repeating a search does
			// not get stale results from the local HTTP cache.
			_HttpFirstPage.CachePolicy = new System.Net.Cache.HttpRequestCachePolicy(System.Net.Cache.HttpRequestCacheLevel.NoCacheNoStore);
			// The cookie is added after the other headers and before GetResponse, because a
			// request can no longer be changed once it has been sent.
			AddCookie(_HttpFirstPage);

			try
			{
				// processo la pagina web ottenendo l'html del documento
				string html = "";
				// Cancel is checked before every step, so StopSearch stops the chain between
				// steps. Abort on _HttpFirstPage makes a blocked GetResponse or read throw, and
				// that lands in the catch below and also sets Error.
				if (!Cancel)
					response = _HttpFirstPage.GetResponse() as HttpWebResponse;
				if (!Cancel)
					reader = new StreamReader(response.GetResponseStream());
				if (!Cancel)
					html = reader.ReadToEnd();
				if (!Cancel)
				{
					// carico l'html nell'oggetto HtmlDocument
					document = new HtmlDocument();
					// Subclasses patch the raw markup in CorrectHtml before it is parsed, so the
					// XPath queries in GetTorrents see the repaired structure.
					document.LoadHtml(CorrectHtml(html));

					// ritorno l'html da parsare su un altro thread
					e.Result = document;
				}
			}
			catch (Exception ex)
			{
				// Network failures are only written to the console and set Error. They are not
				// sent to the web service, because that report needs ParseException to be set.
				System.Console.WriteLine(this.Name + ": " + ex.Message);

				Error = true;
			}
			finally
			{
				if (reader != null)
					reader.Close();
				if (response != null)
					response.Close();
				reader = null;
				response = null;
				// Clearing the field after each request means StopSearch only aborts a request
				// that is still running.
				_HttpFirstPage = null;
			}
		}

		/// <summary>
		/// Evento attivato dal cambiamento dello stato del worker di parsing.
		/// </summary>
		/// <param name="sender">Oggetto che ha generato l'evento.</param>
		/// <param name="e">Argomenti dell'evento.</param>
		private void ParserProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			if (ProgressChanged != null)
				ProgressChanged(this, e.ProgressPercentage);
		}

		/// <summary>
		/// Evento attivato dal termine del parsing, se richiesto una nuova pagina dei risultati<para></para>
		/// viene scaricata segnalando altrimenti il completamento dell'operazione chiamando l'evento.
		/// </summary>
		/// <param name="sender">Oggetto che ha generato l'evento.</param>
		/// <param name="e">Argomenti dell'evento.</param>
		private void ParserRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// A parse that threw is a parse error: it ends the search and is reported below.
			if (e.Error != null)
			{
				Error = true;
				ParseException = e.Error;
				ParseErrorMessage = "Il provider " + Name + " ha generato un'eccezione durante il parsing.";
			}

			// The next page is fetched only if the result limit is not reached and no stop, error
			// or cancel flag is set; the page number moves forward by PageIncrement. Any other
			// outcome ends the search and raises Complete exactly once.
			if (Results.Count < NumMax && !Stop && !Error && !Cancel)
			{
				// If PageIncrement is left at 0, the same page is requested again on every loop,
				// until a Stop or Error flag ends it.
				Page += PageIncrement;
				StartSearch();
			}
			else
			{
				// Only parse errors where a subclass set ParseException are reported to the remote
				// service; a download error sets Error but leaves ParseException null.
				if (Error && ParseException != null)
				{
					ParseErrorMessage += " - Ricerca:" + _SearchParam + "; Pagina: " + _Page + "; n° Risultati: " + (Results != null ? Results.Count.ToString() : "0") + ";";
					System.Console.WriteLine(ParseErrorMessage);

					// This indexes [0] and uses GetEntryAssembly, so the host executable must
					// carry a GuidAttribute. Without one, the IndexOutOfRange or NullReference
					// exception is thrown here, inside the completed handler.
					string ApplicationId = ((System.Runtime.InteropServices.GuidAttribute) Assembly.GetEntryAssembly().GetCustomAttributes(typeof (System.Runtime.InteropServices.GuidAttribute), true)[0]).Value;
					string ApplicationVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();

					var ex = new TalbeRa.Exception.GenericApplicationException("http://application.example/exception/", ParseErrorMessage, ApplicationId, ApplicationVersion, ParseException);
					ex.SendToWebService();

					// Both values are reset after sending, so the next search does not report the
					// same failure again or append a second suffix to the message.
					ParseException = null;
					_ParseErrorMessage = "";
				}

				// nel caso che la ricerca è stata completata<para></para>
				// segnalo il completamento e ritorno i risultati ottenuti
				RaiseCompleteEvent();
			}

			// The parser is disposed only after StartSearch may already have started the next
			// getter. That getter replaces _Parser with a new worker once it finishes, so the
			// reference is not shared across pages.
			_Parser.Dispose();
			_Parser = null;
		}

		/// <summary>
		/// Evento attivato per far partire l'operazione "DoWork" che esegue il parsing<para></para> 
		/// del documento html.
		/// </summary>
		/// <param name="sender">Oggetto che ha generato l'evento.</param>
		/// <param name="e">Argomenti dell'evento.</param>
		private void ParserDoWork(object sender, DoWorkEventArgs e)
		{
			// A null argument (download failed or cancelled) skips GetTorrents; the argument is
			// still passed on as the result either way.
			if (e.Argument is HtmlDocument)
			{
				HtmlDocument document = e.Argument as HtmlDocument;
				GetTorrents(document.DocumentNode);
			}

			e.Result = e.Argument;
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Costruttore
		/// </summary>
		protected TorrentSearchProvider() : this(0)
		{

		}

		/// <summary>
		/// Costruttore
		/// </summary>
		protected TorrentSearchProvider(int basePage)
		{
			SearchTimeout = _DEFAULT_OPERATION_TIME_OUT;
			// Page and _BasePage start equal; StartSearch(string) later resets Page to _BasePage,
			// so every new query begins from the same page.
			Page = _BasePage = basePage;
			// Zero means the length check in GetterDoWork never rejects a query; subclasses raise
			// it.
			MinLengthSearchParam = 0; // non prevedo degli errori causati dal caratteri minimo
		}

		#endregion

		#region Methods

		/// <summary>
		/// Cancella la risorsa obbligando lo stato a <see langword="null"/>.
		/// </summary>
		~TorrentSearchProvider()
		{
			// This only drops the reference to the list. No network or worker resources are
			// released here.
			_Results = null;
		}

		/// <summary>
		/// Effettua la ricerca da parte del provider di torrent<para></para>
		/// il risultato è reso noto dall'evento Complete
		/// </summary>
		protected void StartSearch()
		{
			_Getter = new BackgroundWorker();
			_Getter.WorkerSupportsCancellation = true;
			_Getter.DoWork += GetterDoWork;
			_Getter.RunWorkerCompleted += GetterRunWorkerCompleted;
			_Getter.RunWorkerAsync();
		}

		/// <summary>
		/// Effettua la ricerca da parte del provider di torrent<para></para>
		/// il risultato è reso noto dall'evento Complete
		/// </summary>
		public void StartSearch(string searchParam)
		{
			// A new list is created for each search, so the list passed to an earlier Complete
			// handler is never changed by later searches.
			_Results = new List<TorrentInfo>();
			_SearchParam = searchParam;
			// All state flags are reset before the chain starts. Otherwise a Stop or Cancel left
			// over from the last query would end this one after its first page.
			Page = _BasePage;
			Stop = false;
			Cancel = false;
			Error = false;
			StartSearch();
		}

		/// <summary>
		/// Interrompe la ricerca da parte del provider di torrent.
		/// </summary>
		public void StopSearch()
		{
			// Cancel is set before the requests are aborted, so the exception caused by the abort
			// finds the flag already set and the chain does not go on to another page.
			Cancel = true;
			// The workers clear the fields when a request ends, so each is read once.
			HttpWebRequest firstPage = _HttpFirstPage, secondPage = _HttpSecondPage;
			if (firstPage != null)
				firstPage.Abort();
			if (secondPage != null)
				secondPage.Abort();
		}

		/// <summary>
		/// Pulisce la stringa rimuovendo spazi e caratteri di ritorno a capo.
		/// </summary>
		/// <returns>Ritorna la stringa pulita.</returns>
		protected string Clean(string str)
		{
			// Entities are decoded first, so a nbsp entity becomes character 160, which Trim
			// removes but the Replace calls leave in place.
			string clean = HtmlEntity.DeEntitize(str);
			clean = clean.Replace("\n", "");
			clean = clean.Replace("\r", "");
			clean = clean.Replace("\t", "");

			return clean.Trim();
		}
        protected string DateToStr(DateTime date)
        {
            // Day and month are padded to two digits; for example 5 March 2011 becomes
            // "05/03/2011" (day/month/year).
            string day = date.Day >= 10 ? date.Day.ToString() : "0" + date.Day.ToString();
            string month = date.Month >= 10 ? date.Month.ToString() : "0" + date.Month.ToString();
            string year = date.Year.ToString();

            return string.Format("{0}/{1}/{2}", day, month, year);
        }

		/// <summary>
		/// Scatena l'evento di completamento dell'operazione.
		/// </summary>
		protected void RaiseCompleteEvent()
		{
			if (Complete != null)
				Complete(this, Results);
		}

		/// <summary>
		/// Scatena l'evento del cambiamento dello stato di avanzamento dell'operazione.
		/// </summary>
		/// <param name="percentage">Avanzamento in percentuale.</param>
		protected void RaiseProgressChangedEvent(int percentage)
		{
			// Called from GetTorrents on the parser's worker thread; ReportProgress sends the
			// value to the thread that started the worker, which raises ProgressChanged there.
			_Parser.ReportProgress(percentage);
		}

		/// <summary>
		/// Processa la ricerca dei torrent cercando il contenuto dei parametri specifici a ogni motore<para></para>
		/// e analizza l'html per estrarre i torrent dalla pagina
		/// </summary>
		/// <param name="document">Nodo html da processare</param>
		protected abstract void GetTorrents(HtmlNode document);

		/// <summary>
		/// Prepara il documento per il parsing.
		/// </summary>
		/// <param name="html">Html da correggere e pulire.</param>
		/// <returns>Ritorna il documento pulito e corretto.</returns>
		protected virtual string CorrectHtml(string html)
		{
			return html;
		}

		/// <summary>
		/// Processa la data estratta dall'html rendendola compatibile con l'applicazione.
		/// </summary>
		/// <param name="strDate">Data da pulire e modificare.</param>
		/// <returns>Ritorna la data nel formato corretto.</returns>
		protected virtual string ConvertDate(string strDate)
		{
			return strDate;
		}

		/// <summary>
		/// Processa la dimensione estratta dall'html rendendola compatibile con l'applicazione.
		/// </summary>
		/// <param name="strSize">Dimensione da pulire e modificare.</param>
		/// <returns>Ritorna la dimensione nel formato corretto.</returns>
		protected virtual long ConvertSize(string strSize)
		{
			string sep = System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;
			// Character 160 is the non-breaking space. It is used as a second separator only when
			// splitting on a normal space gives a single part.
			char NonBreakingSpace = (char) 160; // per i siti esteri utilizzano questo carattere come whitespace se non è trovato lo splitter standard

			string[] split = strSize.Split(' ');

			// caso Non-Breaking-Space
			if (split.Length == 1)
				split = strSize.Split(NonBreakingSpace);

			// errrore, ritorno 0
			if (split.Length == 1)
				return 0;

			// The dot is replaced with the current culture's decimal separator, so "1.5" parses as
			// 1.5 under cultures that use a comma. A number part that does not parse, such as a
			// placeholder, gives 0 like any other malformed size.
			double size;
			if (!Double.TryParse(split[0].Trim().Replace(".", sep), out size))
				return 0;
			string unit = split[1].Trim().ToLower();

			// Units are 1024-based, with their binary names too; for example "1.5 MB" gives
			// 1.5 × 1048576 = 1572864 bytes. An unknown unit falls through and leaves the number unscaled.
			switch (unit)
			{
				case "byte":
				case "bytes":
				case "b":
					break;
                case "kb":
                case "kib":
                    size *= 1024;
                    break;
				case "mb":
				case "mib":
					size *= Math.Pow(1024, 2);
					break;
				case "gb":
				case "gib":
					size *= Math.Pow(1024, 3);
					break;
				case "tb":
				case "tib":
					size *= Math.Pow(1024, 4);
					break;
			}

			return (long) size;
		}

		/// <summary>
		/// Calcola il ranking nel caso il motore di ricerca non sia in grado di farlo.
		/// </summary>
		/// <param name="seeds">Seeds</param>
		/// <param name="peers">Peers</param>
		/// <returns>Ritorna il ranking del torrent.</returns>
		protected int CalculateRanking(int seeds, int peers)
		{
			// Seeds per leecher, scaled by 80 and capped at 100. For example 5 seeds and 4
			// leechers give 100 (1.25 × 80), 3 and 4 give 60, and 0 leechers count as 1, so any
			// seed count of 2 or more reaches 100.
			float val = ((float) seeds / (peers != 0 ? peers : 1)) * 80;
			return val <= 100 ? (int) val : 100;
		}

		/// <summary>
		/// Verifica se l'oggetto è uguale ad un'altro oggetto dello stesso tipo.
		/// </summary>
		/// <param name="obj">Oggetto da confrontare.</param>
		/// <returns>Ritorna se sono uguali.</returns>
		public override bool Equals(object obj)
		{
			// Equality compares only Name, and GetHashCode uses Name too; any other object differs.
			return obj is TorrentSearchProvider && _Name.Equals(((TorrentSearchProvider) obj).Name);
		}

		/// <summary>
		/// Ritorna l'HashCode dell'oggetto per effettuare delle comparazioni.
		/// </summary>
		/// <returns>Ritorna l'HashCode dell'oggetto.</returns>
		public override int GetHashCode()
		{
			return _Name.GetHashCode();
		}

		/// <summary>
		/// Estrapola il link corretto.
		/// </summary>
		/// <param name="document">Nodo html da parsare.</param>
		/// <returns>Ritorna il link del torrent.</returns>
		protected virtual string _GetLink(HtmlNode document)
		{
			return "";
		}

		/// <summary>
		/// Ottiene il link del torrent sulla pagina secondaria.
		/// </summary>
		/// <param name="link">Link da caricare.</param>
		public void GetLink(string link)
		{
			// A lookup is not cancelled by a StopSearch that came before it.
			Cancel = false;
			_SecondPageWorker = new BackgroundWorker();
			_SecondPageWorker.DoWork += secondPageWorkerDoWork;
			_SecondPageWorker.RunWorkerCompleted += secondPageWorkerRunWorkerCompleted;
			_SecondPageWorker.RunWorkerAsync(link);
		}

		/// <summary>
		/// Ottiene il link del torrent sulla pagina secondaria in maniera sincrona.
		/// </summary>
		/// <param name="link">Link da caricare.</param>
		/// <returns>Ritorna il link del torrent.</returns>
		public string GetLinkSync(string link)
		{
			Cancel = false;
			HtmlDocument document = null;
			HttpWebResponse response = null;
			StreamReader reader = null;

			// creo l'oggetto HTTP e setto le varie proprietà
			_HttpSecondPage = WebRequest.Create(link) as HttpWebRequest;
			_HttpSecondPage.Timeout = _SearchTimeout;

			try
			{
				// processo la pagina web ottenendo l'html del documento
				string html = "";
				if (!Cancel)
					response = _HttpSecondPage.GetResponse() as HttpWebResponse;
				if (!Cancel)
					reader = new StreamReader(response.GetResponseStream());
				if (!Cancel)
					html = reader.ReadToEnd();
				if (!Cancel)
				{
					// carico l'html nell'oggetto HtmlDocument
					document = new HtmlDocument();
					document.LoadHtml(CorrectHtml(html));
				}
				// On cancel the document stays null, so this throws a NullReferenceException; the
				// catch then returns null.
				return _GetLink(document.DocumentNode);
			}
			catch (Exception ex)
			{
				System.Console.WriteLine(this.Name + ": " + ex.Message);
				// Unlike the async path, this returns null rather than an empty string.
				return null;
			}
			finally
			{
				if (reader != null)
					reader.Close();
				if (response != null)
					response.Close();
				reader = null;
				response = null;
				_HttpSecondPage = null;
			}
		}

		/// <summary>
		/// Lanciato al termine dell'operazione di ricerca del link<para></para>
		/// effettua il fetch del link del torrent e segnala l'evento di completamento.
		/// </summary>
		/// <param name="sender">Oggetto che ha generato l'evento.</param>
		/// <param name="e">Argomenti dell'evento.</param>
		private void secondPageWorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (GetLinkCompleted != null)
			{
				// A failed or cancelled lookup leaves no result; the search's Error flag is not
				// involved.
				if (e.Result != null && !Cancel)
					GetLinkCompleted(this, e.Result.ToString());
				else
					GetLinkCompleted(this, "");
			}
		}

		/// <summary>
		/// Lanciato quando il backgroundworker esegue l'operazione di ricerca del link.
		/// </summary>
		/// <param name="sender">Oggetto che ha generato l'evento.</param>
		/// <param name="e">Argomenti dell'evento.</param>
		private void secondPageWorkerDoWork(object sender, DoWorkEventArgs e)
		{
			// creo l'oggetto HtmlDocument per caricare l'html del documento da parsare
			HtmlDocument document = null;
			HttpWebResponse response = null;
			StreamReader reader = null;

			// creo l'oggetto HTTP e setto le varie proprietà
			_HttpSecondPage = WebRequest.Create(e.Argument.ToString()) as HttpWebRequest;
			_HttpSecondPage.Timeout = _SearchTimeout;
			_HttpSecondPage.UserAgent = "Mozilla/5.0 (Windows; U; Windows NT 5.1; en; rv:1.9.2.11) Gecko/20101012 Firefox/3.6.11";
			_HttpSecondPage.Headers.Add(HttpRequestHeader.AcceptLanguage, "en");
			_HttpSecondPage.CachePolicy = new System.Net.Cache.HttpRequestCachePolicy(System.Net.Cache.HttpRequestCacheLevel.NoCacheNoStore);
			AddCookie(_HttpSecondPage);

			try
			{
				// processo la pagina web ottenendo l'html del documento
				string html = "";
				if (!Cancel)
					response = _HttpSecondPage.GetResponse() as HttpWebResponse;
				if (!Cancel)
					reader = new StreamReader(response.GetResponseStream());
				if (!Cancel)
					html = reader.ReadToEnd();
				if (!Cancel)
				{
					// carico l'html nell'oggetto HtmlDocument
					document = new HtmlDocument();
					document.LoadHtml(CorrectHtml(html));
				}
				// ritorno il link del torrent
				e.Result = _GetLink(document.DocumentNode);
			}
			catch (Exception ex)
			{
				System.Console.WriteLine(this.Name + ": " + ex.Message);
			}
			finally
			{
				if (reader != null)
					reader.Close();
				if (response != null)
					response.Close();
				reader = null;
				response = null;
				_HttpSecondPage = null;
			}
		}

		/// <summary>
		/// Pulisce il parametro di ricerca da caratteri non accettati da alcuni motori<para></para>
		/// esempio: il carattere '+' e alcune vocali.
		/// </summary>
		/// <param name="searchParam">Parametro da pulire.</param>
		/// <returns>Ritorna il parametro pulito.</returns>
		protected virtual string CleanSearchParam(string searchParam)
		{
			return searchParam;
		}

		/// <summary>
		/// Utilizzata per aggiungere un cookie alla richiesta di ritorno dei dati dalla pagina.<para></para>
		/// È utilizzato solo da alcuni provider.
		/// </summary>
		/// <param name="http">Richiesta a cui aggiungere un cookie.</param>
		protected virtual void AddCookie(HttpWebRequest http)
		{
		}

		/// <summary>
		/// Processa la ricerca dai parametro inseriti dall'utente per farli corrispondere a<para></para>
		/// quelli utilizzati dai motori di ricerca.<para></para>
		/// esempio: per ricerche SUL CL gli spazi vanno modificati in '-' e se gli si vuole dare più<para></para>
		/// importanza a una parola del titolo la si pospone a quello inserito<para></para>
		/// tra parentesi tonde .. quindi se si vogliono dare la stessa importanza a tutto in una stringa chiusa tra parentesi tonde.
		/// </summary>
		/// <param name="param">Parametro scritto dall'utente.</param>
		/// <returns>Ritorna il parametro pulito e modificato.</returns>
		protected virtual string ProcessSearchParam(string param)
		{
			return param;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Risultati della ricerca.
		/// </summary>
		protected IList<TorrentInfo> Results
		{
			get { return _Results; }
			set { _Results = value; }
		}

		/// <summary>
		/// Url per la ricerca customizabile con {0} = SearchParam e {1} = Page.
		/// </summary>
		protected string SearchUrl
		{
			get
			{
				// Evaluated each time it is read, so a change to Page is picked up by the next
				// request; the format string must contain {0} for the query and {1} for the page.
				return string.Format(_SearchUrl, SearchParam, _Page);
			}
			set { _SearchUrl = value; }
		}

		/// <summary>
		/// Pagina corrente dei risultati, usata per la ricerca multi-pagina.
		/// </summary>
		protected int Page
		{
			get { return _Page; }
			set { _Page = value; }
		}

		/// <summary>
		/// Titolo o altro criterio da ricercare nel provider<para></para>
		/// parametro di ricerca processato da ProcessSearchParam e pulito da CleanSearchParam<para></para>
		/// e formattato con Uri.EscapeDataString.
		/// </summary>
		protected string SearchParam
		{
			// The order is fixed: processing runs first, then cleaning, then escaping. Escaping
			// last keeps characters added by the subclass hooks safe to put into the URL.
			get { return Uri.EscapeDataString(CleanSearchParam(ProcessSearchParam(_SearchParam))); }
			set { _SearchParam = value; }
		}

		/// <summary>
		/// Dimensione dell'incremento di pagine<para></para>
		/// esempio: Page = 10 per il cl, PageIncrement = 10.
		/// </summary>
		protected int PageIncrement
		{
			get { return _PageIncrement; }
			set { _PageIncrement = value; }
		}

		/// <summary>
		/// Variabile di stato per verificare che non ci siano ulteriori risultati.
		/// </summary>
		protected bool Stop
		{
			get { return _Stop; }
			set { _Stop = value; }
		}

		/// <summary>
		/// Variabile di stato per verificare se la ricerca è stata interrotta dall'utente.
		/// </summary>
		protected bool Cancel
		{
			get { return _Cancel; }
			set { _Cancel = value; }
		}

		/// <summary>
		/// Variabile di stato per verificare se è avvenuto un errore durante il parsing.
		/// </summary>
		protected bool Error
		{
			get { return _Error; }
			set { _Error = value; }
		}

		/// <summary>
		/// Eccezione raccolta durante il parsing.
		/// </summary>
		protected Exception ParseException
		{
			get { return _ParseException; }
			set { _ParseException = value; }
		}

		/// <summary>
		/// Messaggio di errore durante il parsing.
		/// </summary>
		protected string ParseErrorMessage
		{
			get { return _ParseErrorMessage; }
			set { _ParseErrorMessage = value; }
		}

		/// <summary>
		/// Minimo di caratteri che devono comporre il parametro di ricerca.
		/// </summary>
		protected int MinLengthSearchParam
		{
			get { return _MinLengthSearchParam; }
			set { _MinLengthSearchParam = value; }
		}

		/// <summary>
		/// Nome del provider.
		/// </summary>
		public string Name
		{
			get { return _Name; }
			protected set { _Name = value; }
		}

		/// <summary>
		/// Url del sito.
		/// </summary>
		public string BaseUrl
		{
			get { return _BaseUrl; }
			protected set { _BaseUrl = value; }
		}

		/// <summary>
		/// Numero massimo di risultati da ritornare.
		/// </summary>
		public int NumMax
		{
			get { return _NumMax; }
			protected set { _NumMax = value; }
		}

		/// <summary>
		/// Immagine del provider.
		/// </summary>
		public abstract Bitmap Image
		{
			get;
		}

		/// <summary>
		/// Tempo massimo in millisecondi per l'attesa dei risultati.
		/// </summary>
		public int SearchTimeout
		{
			get { return _SearchTimeout; }
			set { _SearchTimeout = value; }
		}

		#endregion
	}
}
