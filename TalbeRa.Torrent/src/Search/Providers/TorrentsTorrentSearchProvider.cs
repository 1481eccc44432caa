/*
 * Turns one Torrents.net results page into TorrentInfo entries added to the shared Results list,
 * and sets Stop, or Error with ParseException and ParseErrorMessage, for the caller. GetTorrents
 * treats a "no results" notice as a normal end, then requires exactly one results list. Each li
 * item must have six div or span children, which supply the download link, the title, category,
 * size, comments, seeds and leechers. The title is not read from text; it is cut out of the detail
 * link's path. CleanSearchParam overrides how the search words are prepared, because they are
 * placed inside the URL path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalbeRa.Torrent.Search.Providers;
using TalbeRa.Torrent.Search;
using System.Drawing;
using HtmlAgilityPack;

namespace TalbeRa.Torrent.Search.Providers
{
  using Exception = System.Exception;
  /// <summary>
  /// Scrapes Torrents.net pages, where results are li items in the "table-list newly" list and the
  /// fields are their div and span children.
  /// </summary>
  public class TorrentsTorrentSearchProvider : TorrentSearchProvider
  {
    /// <summary>
    /// The parameterless form caps the search at 100 results.
    /// </summary>
    public TorrentsTorrentSearchProvider() : this(100) { }

    /// <summary>
    /// Holds the name of the step in progress so the catch block can report it; it is updated
    /// before each step.
    /// </summary>
    private string _InternalErrorPointer = "";

    /// <summary>
    /// Numbering starts at page 1 and moves one page at a time, per PageIncrement below.
    /// </summary>
    private const int _BasePage = 1;
    private const int _NumPerPage = 50; 
 


    public TorrentsTorrentSearchProvider(int numMax) :
      base(_BasePage)
    {
      NumMax = numMax;
      PageIncrement = 1;
      Name = "Torrents";
      // {0} sits inside the path rather than the query string, which is why CleanSearchParam
      // removes quotes.
      SearchUrl = "http://www.torrents.net/find/{0}/?&page={1}&sort=seeds&order=desc";
      BaseUrl = "http://www.torrents.net";
    }

    protected override void GetTorrents(HtmlNode document)
    {
      try
      {

        if (document != null)
        {
          if (!Cancel)
          {
            _InternalErrorPointer = "checking page results";
            // The first news block saying "no results" marks an empty search and ends it normally.
            if (document.SelectSingleNode("//div[@class='news-block'][1]") != null && document.SelectSingleNode("//div[@class='news-block'][1]").InnerText.ToLower().Contains("no results"))
            {
              Stop = true;
              return;
            }

            _InternalErrorPointer = "checking table";
            // Anything other than exactly one such list, including none, goes to the "Tabella non
            // trovata" error below.
            if (document.SelectNodes("//ul[@class='table-list newly']") != null && document.SelectNodes("//ul[@class='table-list newly']").Count == 1)
            {
              _InternalErrorPointer = "getting rows";
              // Only li elements that are direct children of the list are taken.
              HtmlNodeCollection rows = document.SelectNodes("//ul[@class='table-list newly'][1]/li");

              _InternalErrorPointer = "checking rows";
              // An empty search is already handled by the news-block check above, so a list with
              // no li items is treated as a parse error.
              if (rows == null)
              {
                Error = true;
                ParseException = new Exception();
                ParseErrorMessage = "Il provider " + Name + " ha generato un'eccezione durante il parsing dei dati - Righe non trovate.";
                return;
              }

              _InternalErrorPointer = "checking cancel";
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
                // The union keeps div and span children in document order, so indexes 0 to 5
                // follow the on-page layout.
                HtmlNodeCollection columns = htmlTR.SelectNodes("div|span");

                _InternalErrorPointer = "checking columns";
                // Column map: 0 links, 1 category, 2 size, 3 comments, 4 seeds, 5 leechers.
                if (columns == null || columns.Count != 6)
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

                _InternalErrorPointer = "setting torrent.Link";
                // The "down/" link must be a direct child of cell 0, whereas the title link below
                // is searched among all descendants.
                if (columns[0].SelectSingleNode("a[starts-with(@href, 'down/')]") != null && columns[0].SelectSingleNode("a[starts-with(@href, 'down/')]").Attributes["href"] != null)
                {
                  // The "down/" href is relative without a leading slash, hence the added
                  // separator.
                  torrent.Link = BaseUrl + "/" + columns[0].SelectSingleNode("a[starts-with(@href, 'down/')]").Attributes["href"].Value;
                }

                _InternalErrorPointer = "setting torrent.Description";
                // Without a "torrent/" link, Description stays unset and IsWellFormed decides
                // whether the row fails.
                if (columns[0].SelectSingleNode("descendant::a[starts-with(@href, 'torrent/')]") != null && columns[0].SelectSingleNode("descendant::a[starts-with(@href, 'torrent/')]").Attributes["href"] != null)
                {
                  // The title is taken from the detail href: the final character (expected to be a
                  // trailing slash) is dropped, then everything up to the last '/' is removed, so
                  // "torrent/123/some-name/" gives "some-name".
                  string tmpString = Clean(columns[0].SelectSingleNode("descendant::a[starts-with(@href, 'torrent/')]").Attributes["href"].Value);
                  tmpString = tmpString.Substring(0, tmpString.Length - 1);
                  // The path slug is kept as written, so words stay joined by hyphens, as in
                  // "some-name".
                  torrent.Description = tmpString.Remove(0, tmpString.LastIndexOf('/') + 1);
                }

                _InternalErrorPointer = "setting torrent.category";
                // The category is the plain cell text. An empty cell gives an empty string, and no
                // "N/A" fallback is applied.
                torrent.Category = Clean(columns[1].InnerText);

                _InternalErrorPointer = "setting torrent.Size";
                torrent.Size = ConvertSize(Clean(columns[2].InnerText));

                _InternalErrorPointer = "setting torrent.NumComments";
                int nComments;
                int.TryParse(Clean(columns[3].InnerText), out nComments);
                // Unreadable text leaves the count at 0, as with seeds and leechers.
                torrent.NumComments = nComments;

                _InternalErrorPointer = "setting torrent.Seeds";
                int nSeeds;
                int.TryParse(Clean(columns[4].InnerText), out nSeeds);
                torrent.Seeds = nSeeds;

                _InternalErrorPointer = "setting torrent.Leechers";
                int nLeechers;
                int.TryParse(Clean(columns[5].InnerText), out nLeechers);
                torrent.Leechers = nLeechers;

                // This step sets no step name of its own, so an exception here would be reported
                // as "setting torrent.Leechers".
                torrent.Health = CalculateRanking(torrent.Seeds, torrent.Leechers);

                _InternalErrorPointer = "setting torrent.NumFiles = -1";
                torrent.NumFiles = -1;

                _InternalErrorPointer = "setting torrent.Date = N/A";
                // The site provides no date here, so a fixed placeholder is used.
                torrent.Date = "N/A";

                _InternalErrorPointer = "checking torrent.IsWellFormed";
                // The first incomplete entry sets Error and ends the loop; entries added before it
                // remain in Results.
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
                // Integer percentage of NumMax, for example 10 of 100 gives 10; NumMax of zero
                // would throw.
                int percentage = (Results.Count * 100 / NumMax);
                RaiseProgressChangedEvent(percentage);

                _InternalErrorPointer = "checking Results.Count";
                // Results spans all pages, so the cap applies to the whole search. Reaching it
                // breaks the loop without changing Stop.
                if (Results.Count == NumMax || Cancel)
                {
                  break;
                }
              }



            }
            else
            {
              // The message text says the table was not found.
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
        // For example, a failure in ConvertSize is reported with "setting torrent.Size".
        ParseErrorMessage = "Il provider " + Name + " ha generato un'eccezione durante il parsing (" + _InternalErrorPointer + ").";
      }

    }

    public override Bitmap Image
    {
      // The provider icon comes from the project's resource class.
      get { return Resource.Torrents; }
    }

    /// <summary>
    /// Each single or double quote becomes one space and nothing else changes, so "it's" becomes
    /// "it s". A null argument throws at the first Replace.
    /// </summary>
    protected override string CleanSearchParam(string searchParam)
    {
      // Quotes are turned into spaces before the term goes into the address path of the search
      // URL.
      return searchParam.Replace("'", " ").Replace('"', ' ');
    }


  }  
}
