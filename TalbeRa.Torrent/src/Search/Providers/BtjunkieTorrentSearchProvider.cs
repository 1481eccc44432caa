/*
 * Scrapes one page of results into TorrentInfo records and adds them to the shared Results list,
 * raising progress after each one. The base class downloads each page, passes the HTML through
 * CorrectHtml before loading it, then calls GetTorrents on a worker thread. After each page, the
 * base reads the Stop, Error and Cancel flags set here. If none is set and fewer than NumMax
 * results exist, it fetches the next page. Sizes and dates are rewritten into the forms the base
 * helpers expect.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.ComponentModel;
using System.Collections.Generic;

using HtmlAgilityPack;

namespace TalbeRa.Torrent.Search.Providers
{
	using Exception = System.Exception;
	public class BtjunkieTorrentSearchProvider : TorrentSearchProvider
	{
		#region Constants

		/// <summary>
		/// First page number given to the base; with PageIncrement 1 the pages requested are 1, 2,
		/// 3 and so on.
		/// </summary>
		private const int _BasePage = 1;

		#endregion

		#region Fields

		/// <summary>
		/// Set to a step name before each risky step, so the catch in GetTorrents can say where an
		/// exception was thrown.
		/// </summary>
		private string _InternalErrorPointer = "";

		#endregion

		#region Constructors

		public BtjunkieTorrentSearchProvider() : this(100)
		{

		}

		public BtjunkieTorrentSearchProvider(int numMax) : base(_BasePage)
		{
			NumMax = numMax;
			// GetterDoWork sets Error and skips the request when the escaped search parameter is
			// shorter than this.
			MinLengthSearchParam = 2;
			PageIncrement = 1;
			Name = "Btjunkie";
			// {0} receives the escaped search parameter and {1} the current page.
			SearchUrl = "http://btjunkie.org/search?q={0}&o=52&p={1}";
			BaseUrl = "http://btjunkie.org";
		}

		#endregion

		#region Methods

		/// <summary>
		/// Each page marker check sets Stop, so the base ends the search and raises Complete
		/// instead of fetching another page.
		/// </summary>
		protected override void GetTorrents(HtmlNode document)
		{
			try
			{
				if (document != null)
				{
					// controllo se sono state trovate le pagine
					if (!Cancel)
					{
						_InternalErrorPointer = "checking page results";
						if (document.SelectSingleNode("//strong[contains(text(), '0 matches')]") != null)
						{
							Stop = true;
							return;
						}
						// Torrent non trovati
						if (document.SelectNodes("//table[@class='tab_results']") != null && document.SelectNodes("//table[@class='tab_results']").Count == 1)
						{
							Stop = true;
							return;
						}
						// Parametro di ricerca troppo corto
						if (document.SelectSingleNode("//b[contains(text(), 'Search must be at least 2 characters')]") != null)
						{
							Stop = true;
							return;
						}
						// Sito in manutenzione
						if (document.SelectSingleNode("//b[contains(text(), 'Performing site maintenance')]") != null)
						{
							Stop = true;
							return;
						}
						_InternalErrorPointer = "checking table";
						// vi sono i torrent ottengo la TABLE
						if (document.SelectNodes("//table[@class='tab_results']") != null && document.SelectNodes("//table[@class='tab_results']").Count == 2)
						{
							// estrapolo le righe della table contente i torrent - esclude l'intestazione
							_InternalErrorPointer = "getting rows";
							// Takes rows of the first results table that have no class attribute
							// and more than one th cell, which leaves out the header row.
							HtmlNodeCollection rows = document.SelectNodes("//table[@class='tab_results'][1]/tr[not(@class)][count(th)>1]");
							_InternalErrorPointer = "checking rows";
							if (rows == null)
							{
								Error = true;
								ParseException = new Exception();
								ParseErrorMessage = "Il provider " + Name + " ha generato un'eccezione durante il parsing dei dati - Righe non trovate.";
								return;
							}
							_InternalErrorPointer = "checking cancel";
							if (Cancel)
								return;
							// ora processo ogni singola riga della table
							foreach (HtmlNode node in rows)
							{
								// ottengo le colonne di ogni riga
								_InternalErrorPointer = "gettting columns";
								HtmlNodeCollection columns = node.SelectNodes("th");
								_InternalErrorPointer = "checking columns";
								// A row without exactly 7 th cells sets Error and ends the loop,
								// which also ends the whole search.
								if (columns == null || columns.Count != 7)
								{
									Error = true;
									ParseException = new Exception();
									ParseErrorMessage = "Il provider " + Name + " ha generato un'eccezione durante il parsing dei dati - Numero di colonne errato.";
									break;
								}

								// li aggiungo alla collezioni di torrent
								_InternalErrorPointer = "instantiating new TorrentInfo";
								TorrentInfo torrent = new TorrentInfo();
								_InternalErrorPointer = "set torrent.Source";
								torrent.Source = this;
								_InternalErrorPointer = "setting torrent.Link";
								// A row without a link wrapping the down.gif image is skipped
								// without being counted or added.
								if (columns[0].SelectSingleNode("descendant::a[img[contains(@src,'down.gif')]][1]") != null)
								{
									torrent.Link = columns[0].SelectSingleNode("descendant::a[img[contains(@src,'down.gif')]][1]").Attributes["href"].Value;
									_InternalErrorPointer = "setting torrent.Description";
									if (columns[0].SelectSingleNode("descendant::a[starts-with(@href,'/torrent/')][1]") != null && columns[0].SelectSingleNode("descendant::a[starts-with(@href,'/torrent/')][1]").Attributes["href"] != null)
									{
										// Example: "/torrent/Some-Name/abc" loses its leading
										// slash, then everything through the next slash, giving
										// "Some-Name/abc". It is then cut at the remaining slash,
										// giving "Some Name". If no slash remains, IndexOf returns
										// -1, Substring throws, and the catch reports "setting
										// torrent.Description".
										string desc = Clean(columns[0].SelectSingleNode("descendant::a[starts-with(@href,'/torrent/')][1]").Attributes["href"].Value);
										desc = desc.Remove(0, 1);
										desc = desc.Remove(0, desc.IndexOf('/') + 1);

										torrent.Description = desc.Substring(0, desc.IndexOf('/')).Replace('-', ' ');
									}
									_InternalErrorPointer = "setting torrent.NumComments";
									if (columns[0].SelectSingleNode("descendant::div[contains(@style,'comment_icon.png')][1]") != null)
									{
										int numComments;
										// If the text does not parse, TryParse leaves the count at
										// 0.
										int.TryParse(Clean(columns[0].SelectSingleNode("descendant::div[contains(@style,'comment_icon.png')][1]").InnerText), out numComments);
										torrent.NumComments = numComments;
									}
									else
										torrent.NumComments = 0;
									_InternalErrorPointer = "setting torrent.category";
									torrent.Category = Clean(columns[1].InnerText);
									_InternalErrorPointer = "setting torrent.Size";
									torrent.Size = ConvertSize(Clean(columns[2].InnerText));
									_InternalErrorPointer = "setting torrent.Date";
									torrent.Date = ConvertDate(Clean(columns[3].InnerText));
									_InternalErrorPointer = "setting torrent.Seeds";
									int seeds;
									int.TryParse(Clean(columns[4].InnerText), out seeds);
									torrent.Seeds = seeds;
									_InternalErrorPointer = "setting torrent.Leechers";
									int leechers;
									int.TryParse(Clean(columns[5].InnerText), out leechers);
									torrent.Leechers = leechers;
									_InternalErrorPointer = "calculating torrent.Health";
									// Seeds over leechers times 80, capped at 100, with 0 leechers
									// counted as 1; for example 10 seeds and 20 leechers give 40.
									torrent.Health = CalculateRanking(torrent.Seeds, torrent.Leechers);
									_InternalErrorPointer = "setting torrent.NumFiles = -1";
									torrent.NumFiles = -1; // non disponibile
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
									// Integer percentage of the cap; for example 25 results with
									// NumMax 100 gives 25.
									int percentage = (Results.Count * 100) / NumMax;
									RaiseProgressChangedEvent(percentage);
									_InternalErrorPointer = "checking Results.Count";
									// Reaching NumMax stops this page, and the base then sees
									// Results.Count is no longer below NumMax and raises Complete.
									if (Results.Count == NumMax || Cancel)
										break;
								}
							}
						}
						else
						{
							// Any table count other than 1 or 2 is treated as a page layout the
							// parser cannot read.
							Error = true;
							ParseException = new Exception();
							ParseErrorMessage = "Il provider " + Name + " ha generato un'eccezione durante il parsing dei dati - Tabella non trovata.";
						}
					}
				}
			}
			catch (Exception e)
			{
				Error = true;
				ParseException = e;
				ParseErrorMessage = "Il provider " + Name + " ha generato un'eccezione durante il parsing (" + _InternalErrorPointer + ").";
			}
		}

		protected override string CorrectHtml(string html)
		{
			// Adds the closing </tr> missing between a final </th> and </table>, in both the
			// inline and the indented form. Without it, the tr/th paths used by GetTorrents would
			// not match.
			string correct = html.Replace("</th></table>", "</th></tr></table>");
			correct = correct.Replace("</th>\n\t\t\t</table>", "</th></tr></table>");
			return correct;
		}

		/// <summary>
		/// Only MB sizes are kept; "700MB" becomes "700 MB", which the base turns into 734003200
		/// bytes. Any other unit becomes "0 MB", which gives 0.
		/// </summary>
		protected override long ConvertSize(string size)
		{
			string converted;
			if (size.ToLowerInvariant().Contains("mb"))
				converted = size.Substring(0, size.Length - 2) + " MB";
			else
				converted = "0 MB";

			return base.ConvertSize(converted);
		}

		protected override string ConvertDate(string strDate)
		{
			string date;
			try
			{
				var cultureInfo = new CultureInfo("it-IT", true);
				string tmpDate = "{0}{1}/{2}{3}/{4}";
				// Characters 3–4 go first and 0–1 second, with the current year added; "11-25"
				// becomes "25/11/<year>", which it-IT reads as day 25, month 11. Input shorter
				// than 5 characters throws and falls back to now.
				tmpDate = string.Format(tmpDate, strDate[3], strDate[4], strDate[0], strDate[1], DateTime.Now.Year);

				DateTime dateHelper;
				if (!DateTime.TryParse(tmpDate, cultureInfo, DateTimeStyles.AssumeLocal, out dateHelper))
					dateHelper = DateTime.Now;

				date = DateToStr(dateHelper);
			}
			catch
			{
				date = DateToStr(DateTime.Now);
			}

			return date;
		}

		#endregion

		#region Properties

		public override Bitmap Image
		{
			get { return Resource.Btjunkie; }
		}

		protected override string ProcessSearchParam(string param)
		{
			// Entitizes the raw text first; the SearchParam getter later URI-escapes the processed
			// result.
			return base.ProcessSearchParam(HtmlEntity.Entitize(param));
		}

		#endregion
	}
}
