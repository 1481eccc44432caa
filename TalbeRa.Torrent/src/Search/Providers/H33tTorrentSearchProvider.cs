/*
 * Parses one results page of the H33T site into TorrentInfo entries and appends them to the
 * inherited Results list. Rows come from the fifth table with class 'lista'. The header row is
 * skipped, and each data row must have eleven cells before it is read. A "no torrents here" row, a
 * short page, or a failed check sets the inherited Stop or Error flags. ConvertDate reads dates in
 * Italian day-first order and falls back to the current time.
 */
using System;
using System.Globalization;
using System.Linq;
using TalbeRa.Torrent.Search.Providers;
using TalbeRa.Torrent.Search;
using System.Drawing;
using HtmlAgilityPack;

namespace TalbeRa.Torrent.Search.Providers
{
  using Exception = System.Exception;
  public class H33tTorrentSearchProvider : TorrentSearchProvider
  {

    public H33tTorrentSearchProvider() : this(100) { }

    /// <summary>
    /// Holds the label of the step in progress, which the catch block copies into the error
    /// message.
    /// </summary>
    private string _InternalErrorPointer = "";
 
    /// <summary>
    /// Page numbering starts at 0 for this site.
    /// </summary>
    private const int _BasePage = 0;
    /// <summary>
    /// rows.Count includes the skipped header row. A page of 50 torrents plus the header gives 51,
    /// which leaves Stop false.
    /// </summary>
    private const int _NumPerPage = 51; 


    public H33tTorrentSearchProvider(int numMax) :
      base(_BasePage)
    {
      NumMax = numMax;
      PageIncrement = 1;
      Name = "H33T";
      SearchUrl = "http://www.h33t.com/torrents.php?active=1&search={0}&order=seeds&by=DESC&page={1}";
      BaseUrl = "http://www.h33t.com";
    }

    protected override void GetTorrents(HtmlNode document)
    {
      try
      {

        if (document != null)
        {
          if (!Cancel)
          {
            _InternalErrorPointer = "getting rows";
            // Takes the fifth 'lista' table by index. If there are fewer tables, the call throws,
            // and the catch below records it with this step's label.
            HtmlNodeCollection rows = document.SelectNodes("//table[@class='lista']")[4].SelectNodes("tr");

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
            {
              return;
            }

            _InternalErrorPointer = "checking rows number";
            Stop = (rows.Count < _NumPerPage);

            int i = 0;
            foreach (HtmlNode htmlTR in rows)
            {
              // The first tr is the header, so it is skipped.
              if (i < 1) //Skip first row
              {
                _InternalErrorPointer = "skipping first row";
                i++;
                continue;
              }

              _InternalErrorPointer = "gettting columns";
              HtmlNodeCollection columns = htmlTR.SelectNodes("td");

              _InternalErrorPointer = "checking page results";
              // An empty search shows a single cell spanning 11 or more columns that starts with
              // "no torrents here". That case sets Stop and ends parsing.
              if (columns[0].Attributes["colspan"] != null && (int.Parse(columns[0].Attributes["colspan"].Value) >= 11 && columns[0].InnerText.ToLower().StartsWith("no torrents here")))
              {
                Stop = true;
                return;
              }

              _InternalErrorPointer = "checking columns";
              // Cells used: 0 category, 1 name, 2 link, 3 date, 4 size, 6 seeds, 7 leechers.
              if (columns == null || columns.Count != 11)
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

              _InternalErrorPointer = "setting torrent.category";
              // The category comes from the title of the first link with "hot torrents" removed.
              // An empty result falls back to "N/A".
              torrent.Category = Clean(columns[0].SelectSingleNode("a[1]").Attributes["title"].Value.Replace("hot torrents", "").Trim());
              if (string.IsNullOrEmpty(torrent.Category))
              {
                torrent.Category = "N/A";
              }

              _InternalErrorPointer = "setting torrent.Description";
              if (columns[1].SelectSingleNode("a[1]") != null)
              {
                torrent.Description = Clean(columns[1].SelectSingleNode("a[1]").InnerText);
              }

              _InternalErrorPointer = "setting torrent.Link";
              if (columns[2].SelectSingleNode("a[1]") != null && columns[2].SelectSingleNode("a[1]").Attributes["href"] != null)
              {
                // The href is joined to BaseUrl with a slash.
                torrent.Link = BaseUrl + "/" + columns[2].SelectSingleNode("a[1]").Attributes["href"].Value;
              }

              _InternalErrorPointer = "setting torrent.Date";
              torrent.Date = ConvertDate(Clean(columns[3].InnerText));

              _InternalErrorPointer = "setting torrent.Size";
              torrent.Size = ConvertSize(Clean(columns[4].InnerText));

              _InternalErrorPointer = "setting torrent.Seeds";
              int nSeeds;
              // If parsing fails, TryParse leaves nSeeds at 0. The same holds for leechers below.
              int.TryParse(Clean(columns[6].InnerText), out nSeeds);
              torrent.Seeds = nSeeds;

              _InternalErrorPointer = "setting torrent.Leechers";
              int nLeechers;
              int.TryParse(Clean(columns[7].InnerText), out nLeechers);
              torrent.Leechers = nLeechers;

              _InternalErrorPointer = "calculating torrent.Health";
              torrent.Health = CalculateRanking(torrent.Seeds, torrent.Leechers);              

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

              _InternalErrorPointer = "adding torrent to Results";
              Results.Add(torrent);

              _InternalErrorPointer = "calculating percentage and raise progress event";
              // Integer division: 30 results with NumMax 100 gives 30.
              int percentage = (Results.Count * 100 / NumMax);
              RaiseProgressChangedEvent(percentage);

              _InternalErrorPointer = "checking Results.Count";
              // The loop stops once NumMax results are reached or Cancel is set.
              if (Results.Count == NumMax || Cancel)
              {
                break;
              }
            }
          }
        }

      }
      catch (Exception excp)
      {
        // Any exception thrown in the steps above is stored, with the current step label included
        // in the message.
        Error = true;
        ParseException = excp;
        ParseErrorMessage = "Il provider " + Name + " ha generato un'eccezione durante il parsing (" + _InternalErrorPointer + ").";
      }

    }

    /// <summary>
    /// Parses the listing date with the it-IT culture, which reads numeric dates day first. The
    /// result is handed to DateToStr.
    /// </summary>
    protected override string ConvertDate(string strDate)
    {
      try
      {
        IFormatProvider culture = new CultureInfo("it-IT", true);
        DateTime date;

        // AssumeLocal treats a date with no zone as local time. Text that fails to parse is
        // replaced by the current time.
        if (!DateTime.TryParse(strDate, culture, DateTimeStyles.AssumeLocal, out date))
        {
          date = DateTime.Now;
        }

        return this.DateToStr(date);
      }
      catch
      {
        // If anything in the parse or format path throws, the current time is formatted instead.
        return this.DateToStr(DateTime.Now);
      }
    }

    public override Bitmap Image
    {
      get { return Resource.H33T; }
    }


  }  
}
