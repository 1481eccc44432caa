/*
 * Turns one Fenopy results page into TorrentInfo entries added to the shared Results list, and
 * reports its outcome through the Stop, Error, ParseException and ParseErrorMessage members.
 * GetTorrents first looks for end-of-search signals, then requires two "search_table" tables. It
 * reads the seven td cells of each row, fills a TorrentInfo, checks it with IsWellFormed, adds it
 * and raises a progress event. Before each step it stores a short step name in
 * _InternalErrorPointer, so the single catch at the end can say where parsing failed. The row loop
 * ends at the first malformed row, on reaching NumMax, or when Cancel is set.
 */
using System;
using System.Linq;
using TalbeRa.Torrent.Search.Providers;
using TalbeRa.Torrent.Search;
using System.Drawing;
using HtmlAgilityPack;

namespace TalbeRa.Torrent.Search.Providers
{
  using Exception = System.Exception;
  /// <summary>
  /// Scrapes Fenopy pages, which are addressed by result offset rather than page number, so the
  /// page step is the page size of 50.
  /// </summary>
  public class FenopyTorrentSearchProvider : TorrentSearchProvider
  {

    /// <summary>
    /// The parameterless form caps the search at 100 results.
    /// </summary>
    public FenopyTorrentSearchProvider() : this(100) { }

    /// <summary>
    /// Holds the name of the current parsing step. Only the catch block reads it, so it has to be
    /// set before every step that can throw.
    /// </summary>
    private string _InternalErrorPointer = "";

    /// <summary>
    /// Zero is passed to the base constructor as the starting position.
    /// </summary>
    private const int _BasePage = 0;
    private const int _NumPerPage = 50;
    /// <summary>
    /// Compared with Page in the end-of-search test, so no page is parsed once Page is above 200.
    /// </summary>
    private const int _MaxPage = 200;
 


    public FenopyTorrentSearchProvider(int numMax) :
      base(_BasePage)
    {
      NumMax = numMax;
      PageIncrement = _NumPerPage;
      Name = "Fenopy";
      SearchUrl = "http://fenopy.com/?keyword={0}&order=2&start={1}";
      BaseUrl = "http://fenopy.com";
    }

    /// <summary>
    /// A null document, or Cancel already set, returns without touching Results or any flag.
    /// </summary>
    protected override void GetTorrents(HtmlNode document)
    {
      try
      {

        if (document != null)
        {
          if (!Cancel)
          {
            _InternalErrorPointer = "checking page results";
            // The search ends when the page says "no match found", when only one search_table is
            // present (no results table), or when the offset passes 200.
            if ((document.SelectSingleNode("//div[@class='results'][1]/descendant::h2[1]") != null && document.SelectSingleNode("//div[@class='results'][1]/descendant::h2[1]").InnerText.ToLower().Contains("no match found")) || 
              ((document.SelectNodes("//table[@id='search_table']") != null && document.SelectNodes("//table[@id='search_table']").Count == 1) || Page > _MaxPage))
            {
              Stop = true;
              return;
            }

            _InternalErrorPointer = "checking table";
            // A results page carries two tables with id "search_table", and rows are read from the
            // first one.
            if (document.SelectNodes("//table[@id='search_table']") != null && document.SelectNodes("//table[@id='search_table']").Count == 2)
            {
              _InternalErrorPointer = "getting rows";
              // Rows are the tr children of the first tbody in the first of the two tables.
              HtmlNodeCollection rows = document.SelectNodes("//table[@id='search_table'][1]/tbody[1]/tr");

              _InternalErrorPointer = "checking rows";
              // Missing rows are a normal end only when the results so far fill whole pages; a
              // partial count means the page broke mid-search.
              if (rows == null && (Results.Count % _NumPerPage) == 0)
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
              // Returning here leaves Stop and Results unchanged for this page.
              if (Cancel)
              {
                return;
              }

              _InternalErrorPointer = "checking rows number";
              // Fewer than 50 rows marks the last page.
              Stop = (rows.Count < _NumPerPage);

              foreach (HtmlNode htmlTR in rows)
              {
                _InternalErrorPointer = "gettting columns";
                // Cell layout: 0 title link, 3 seeds, 4 leechers, 5 size and 6 download link;
                // cells 1 and 2 are not read.
                HtmlNodeCollection columns = htmlTR.SelectNodes("td");

                _InternalErrorPointer = "checking columns";
                // A bad row sets Error and breaks out of the loop. Rows already added from this
                // page stay in Results, and later rows are dropped.
                if (columns == null || columns.Count != 7)
                {
                  Error = true;
                  ParseException = new Exception();
                  ParseErrorMessage = "Il provider " + Name + " ha generato un'eccezione durante il parsing dei dati - Numero di colonne errato.";
                  break;
                }

                _InternalErrorPointer = "instantiating new TorrentInfo";
                TorrentInfo torrent = new TorrentInfo();

                _InternalErrorPointer = "set torrent.Source";
                torrent.Source = this;

                _InternalErrorPointer = "setting torrent.Description";
                // The title attribute of the first link is used, not the link text. If the link or
                // attribute is missing, Description stays unset and IsWellFormed decides whether
                // the row fails.
                if (columns[0].SelectSingleNode("a[1]") != null && columns[0].SelectSingleNode("a[1]").Attributes["title"] != null)
                {
                  torrent.Description = Clean(columns[0].SelectSingleNode("a[1]").Attributes["title"].Value);
                }

                _InternalErrorPointer = "setting torrent.Seeds";
                int nSeeds;
                // Unreadable text leaves nSeeds at 0, so a blank cell yields zero seeds rather
                // than an error.
                int.TryParse(Clean(columns[3].InnerText), out nSeeds);
                torrent.Seeds = nSeeds;

                _InternalErrorPointer = "setting torrent.Leechers";
                int nLeechers;
                int.TryParse(Clean(columns[4].InnerText), out nLeechers);
                torrent.Leechers = nLeechers;

                _InternalErrorPointer = "setting torrent.Size";
                // This class has no ConvertSize override, so the inherited parser receives the
                // cleaned text as is.
                torrent.Size = ConvertSize(Clean(columns[5].InnerText));

                _InternalErrorPointer = "setting torrent.Link";
                // Only the first link in cell 6 that wraps an img whose alt contains "Download" is
                // used; any other links in that cell are ignored.
                if (columns[6].SelectSingleNode("a[img[contains(@alt, 'Download')]][1]") != null && columns[6].SelectSingleNode("a[img[contains(@alt, 'Download')]][1]").Attributes["href"] != null)
                {
                  // The href is site-relative and already begins with a slash, so no separator is
                  // added.
                  torrent.Link = BaseUrl + columns[6].SelectSingleNode("a[img[contains(@alt, 'Download')]][1]").Attributes["href"].Value;
                }

                _InternalErrorPointer = "calculating torrent.Health";
                // Health depends on the counts parsed above, so it must come after Seeds and
                // Leechers.
                torrent.Health = CalculateRanking(torrent.Seeds, torrent.Leechers);

                _InternalErrorPointer = "setting torrent.NumComments = 0";
                torrent.NumComments = 0;

                _InternalErrorPointer = "setting torrent.category = N/A";
                torrent.Category = "N/A";

                _InternalErrorPointer = "setting torrent.NumFiles = -1";
                torrent.NumFiles = -1;

                _InternalErrorPointer = "setting torrent.Date = N/A";
                // The site gives no date, category or comment count here, so fixed placeholders
                // are used and IsWellFormed has to accept them.
                torrent.Date = "N/A";

                _InternalErrorPointer = "checking torrent.IsWellFormed";
                // Breaking stops the whole page at the first incomplete entry instead of skipping
                // just that row.
                if (!torrent.IsWellFormed)
                {
                  Error = true;
                  ParseException = new Exception();
                  ParseErrorMessage = "Il provider " + Name + " ha generato un'eccezione durante il parsing dei dati - Dati sul torrent non sufficienti.";
                  break;
                }

                _InternalErrorPointer = "adding torrent to Results";
                // Results collects entries from every page, so Count and the NumMax checks cover
                // the whole search.
                Results.Add(torrent);

                _InternalErrorPointer = "calculating percentage and raise progress event";
                // Integer percentage of NumMax, for example 25 of 100 gives 25; NumMax of zero
                // would throw.
                int percentage = (Results.Count * 100 / NumMax);
                RaiseProgressChangedEvent(percentage);

                _InternalErrorPointer = "checking Results.Count";
                // Reaching NumMax only breaks the loop; Stop keeps the value set from the row
                // count.
                if (Results.Count == NumMax || Cancel)
                {
                  break;
                }
              }



            }
            else
            {
              // Reached when the number of "search_table" tables is neither one nor two, including
              // when there are none at all.
              Error = true;
              ParseException = new Exception();
              ParseErrorMessage = "Il provider " + Name + " ha generato un'eccezione durante il parsing dei dati - Tabella non trovata.";

            }
          }
        }

      }
      catch (Exception excp)
      {
        Error = true;
        ParseException = excp;
        // The step name is included in the message. For example, an exception thrown by
        // ConvertSize is reported with "setting torrent.Size".
        ParseErrorMessage = "Il provider " + Name + " ha generato un'eccezione durante il parsing (" + _InternalErrorPointer + ").";
      }

    }

    public override Bitmap Image
    {
      // The provider icon comes from the project's resource class.
      get { return Resource.Fenopy; }
    }


  }  
}
