/*
 * Turns one RarBG results page into TorrentInfo entries added to the shared Results list, and sets
 * Stop, or Error together with ParseException and ParseErrorMessage, for the caller. GetTorrents
 * requires exactly one "lista2" table and selects its data rows. It checks that each row has eight
 * cells, reads the fields, rebuilds the download address from the detail link, and validates each
 * entry before adding it and raising progress. ConvertDate is called for every row; it rearranges
 * the site's date into Italian day/month/year order and falls back to the current time.
 * _InternalErrorPointer names each step so the single catch can report where parsing failed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TalbeRa.Torrent.Search.Providers;
using TalbeRa.Torrent.Search;
using System.Drawing;
using HtmlAgilityPack;

namespace TalbeRa.Torrent.Search.Providers
{
  using Exception = System.Exception;
  /// <summary>
  /// Scrapes RarBG result pages from the single table with class "lista2", skipping rows whose
  /// cells are headers.
  /// </summary>
  public class RarbgTorrentSearchProvider : TorrentSearchProvider
  {
    /// <summary>
    /// Numbering starts at page 0; PageIncrement below moves one page at a time.
    /// </summary>
    private const int _BasePage = 0;
    /// <summary>
    /// Used only for last-page detection: a page with fewer rows than this is taken as the final
    /// one.
    /// </summary>
    private const int _NumPerPage = 25; 

    /// <summary>
    /// The parameterless form caps the search at 100 results.
    /// </summary>
    public RarbgTorrentSearchProvider() : this(100) { }

    /// <summary>
    /// Holds the name of the step in progress. The catch block reads it, so it must be set before
    /// any step that can throw.
    /// </summary>
    private string _InternalErrorPointer = "";

    public RarbgTorrentSearchProvider(int numMax) :
      base(_BasePage)
    {
      NumMax = numMax;
      PageIncrement = 1;
      Name = "RarBG";
      // The query asks the site to sort by seeders in descending order. {0} and {1} are the two
      // format slots.
      SearchUrl = "http://rarbg.com/torrents.php?search={0}&order=seeders&by=DESC&page={1}";
      BaseUrl = "http://rarbg.com";
    }

    protected override void GetTorrents(HtmlNode document)
    {
      try
      {

        if (document != null)
        {
          if (!Cancel)
          {
            _InternalErrorPointer = "checking table";
            // Exactly one results table is required; zero or several is reported as "table not
            // found".
            if (document.SelectNodes("//table[@class='lista2']") != null && document.SelectNodes("//table[@class='lista2']").Count == 1)
            {
              _InternalErrorPointer = "getting rows";
              // Keeps tr elements that have at least one td whose class attribute exists and is
              // not "header". Under XPath rules, a td with no class attribute does not satisfy
              // @class!='header'.
              HtmlNodeCollection rows = document.SelectNodes("//table[@class='lista2'][1]/tr[td[@class!='header']]");

              _InternalErrorPointer = "checking rows";
              // No data rows means the search is exhausted, so this is a stop, not an error.
              if (rows == null || rows.Count == 0)
              {
                Stop = true;
                return;
              }

              _InternalErrorPointer = "checking cancel";
              if (Cancel)
              {
                // Returning here leaves Stop and Results untouched for this page.
                return;
              }

              _InternalErrorPointer = "checking rows number";
              // Fewer than 25 rows marks the last page.
              Stop = (rows.Count < _NumPerPage);

              foreach (HtmlNode htmlTR in rows)
              {
                _InternalErrorPointer = "gettting columns";
                HtmlNodeCollection columns = htmlTR.SelectNodes("td");

                _InternalErrorPointer = "checking columns";
                // Cell layout: 1 title and link, 2 date, 3 size, 4 seeds, 5 leechers and 6
                // comments; cells 0 and 7 are not read.
                if (columns == null || columns.Count != 8)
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
                // The download address is rebuilt from the detail link: the last path segment is
                // cut off, then the segment before it is used as the id. For "/torrent/abc/name"
                // this gives "abc" and the link ".../download.php?id=abc".
                if (columns[1].SelectSingleNode("descendant::a[1]") != null && columns[1].SelectSingleNode("descendant::a[1]").Attributes["href"] != null)
                {
                  string tmpString = columns[1].SelectSingleNode("descendant::a[1]").Attributes["href"].Value;
                  // Throws if the href holds no '/'; the catch then reports the "setting
                  // torrent.Link" step.
                  tmpString = tmpString.Remove(tmpString.LastIndexOf('/'));
                  // If no '/' is left, LastIndexOf gives -1 and the +1 makes it 0, so the whole
                  // string is kept. For example, "abc/name" becomes "abc" after the Remove and
                  // stays "abc" here.
                  tmpString = tmpString.Substring(tmpString.LastIndexOf('/') + 1);
                  torrent.Link = this.BaseUrl + "/download.php?id=" + tmpString;
                }

                _InternalErrorPointer = "setting torrent.Description";
                // The whole cell text is used, so text from any other elements in the cell ends up
                // in Description.
                torrent.Description = Clean(columns[1].InnerText);

                _InternalErrorPointer = "setting torrent.Date";
                // ConvertDate catches its own failures and returns the current time, so this step
                // never fails a row.
                torrent.Date = ConvertDate(Clean(columns[2].InnerText));

                _InternalErrorPointer = "setting torrent.Size";
                torrent.Size = ConvertSize(Clean(columns[3].InnerText));

                _InternalErrorPointer = "setting torrent.Seeds";
                int nSeeds;
                int.TryParse(Clean(columns[4].InnerText), out nSeeds);
                torrent.Seeds = nSeeds;

                _InternalErrorPointer = "setting torrent.Leechers";
                int nLeechers;
                int.TryParse(Clean(columns[5].InnerText), out nLeechers);
                torrent.Leechers = nLeechers;

                _InternalErrorPointer = "setting torrent.NumComments";
                int nComments;
                int.TryParse(Clean(columns[6].InnerText), out nComments);
                // Unreadable text leaves the comment count at 0.
                torrent.NumComments = nComments;

                _InternalErrorPointer = "calculating torrent.Health";
                torrent.Health = CalculateRanking(torrent.Seeds, torrent.Leechers);                

                _InternalErrorPointer = "setting torrent.NumFiles = -1";
                torrent.NumFiles = -1;

                _InternalErrorPointer = "setting torrent.category = N/A";
                torrent.Category = "N/A";

                _InternalErrorPointer = "checking torrent.IsWellFormed";
                // The first incomplete entry sets Error and ends the loop; entries added before it
                // stay in Results.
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
                // Integer percentage of NumMax, for example 50 of 100 gives 50; NumMax of zero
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
              // Covers both no "lista2" table and more than one.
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
        // For example, an href with no '/' throws in Remove and is reported as "setting
        // torrent.Link".
        ParseErrorMessage = "Il provider " + Name + " ha generato un'eccezione durante il parsing (" + _InternalErrorPointer + ").";
      }

    }

    protected override string ConvertDate(string strDate)
    {
      try
      {
        // The site gives "yyyy-mm-dd hh:mm"; only the date part is kept and reordered to
        // "dd/mm/yyyy" for the Italian culture, so "2010-03-07 12:00" becomes "07/03/2010".
        string[] tmpDate = strDate.Split(' ')[0].Split('-');

        IFormatProvider culture = new CultureInfo("it-IT", true);
        DateTime date;

        // Fewer than three dash-separated parts makes tmpDate[2] throw; the catch below then
        // returns the current time.
        string tmpString = string.Format("{0}/{1}/{2}", tmpDate[2], tmpDate[1], tmpDate[0]);

        // AssumeLocal reads the parsed date as local time. A string that cannot be parsed, such as
        // a month of 13, falls back to now.
        if (!DateTime.TryParse(tmpString, culture, DateTimeStyles.AssumeLocal, out date))
        {
          date = DateTime.Now;
        }

        // Both paths return through DateToStr, so every row's date has the same output format.
        return this.DateToStr(date);
      }
      catch
      {
        return this.DateToStr(DateTime.Now);
      }
    }

    public override Bitmap Image
    {
      // The provider icon comes from the project's resource class.
      get { return Resource.RarBg; }
    }


  }  
}
