/*
 * Parses one results page of the TorrentDownloads site into TorrentInfo entries and appends them
 * to the inherited Results list. GetTorrents first checks for a "no torrents" message, then
 * requires exactly two torrentlist blocks and reads each six-column row from the second block. A
 * page that stops short, or a row that fails a check, sets the inherited Stop or Error flags.
 * _InternalErrorPointer is updated before each step, so when a step throws, the catch block names
 * that step in ParseErrorMessage.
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
  public class DownloadsTorrentSearchProvider : TorrentSearchProvider
  {

    /// <summary>
    /// With no argument, at most 100 results are collected.
    /// </summary>
    public DownloadsTorrentSearchProvider() : this(100) { }

    /// <summary>
    /// Holds the label of the step in progress, which the catch block copies into the error
    /// message.
    /// </summary>
    private string _InternalErrorPointer = "";

    /// <summary>
    /// Passed to the base constructor as the first page number.
    /// </summary>
    private const int _BasePage = 1;
    /// <summary>
    /// A page with fewer rows than this sets Stop.
    /// </summary>
    private const int _NumPerPage = 50; 


    public DownloadsTorrentSearchProvider(int numMax) :
      base(_BasePage)
    {
      NumMax = numMax;
      PageIncrement = 1;
      Name = "TorrentDownloads";
      // Placeholder {0} sits in the search parameter and {1} in the page parameter.
      SearchUrl = "http://www.torrentdownloads.net/search/?search={0}&page={1}&srt=seeds&order=desc";
      BaseUrl = "http://www.torrentdownloads.net";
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
            // An empty search shows its message as text in the second torrentlist block. In that
            // case Stop is set and nothing is added.
            if ((document.SelectSingleNode("//div[@class='torrentlist'][2][text()]") != null && document.SelectSingleNode("//div[@class='torrentlist'][2]/text()[1]").InnerText.ToLower().Contains("no torrents")))
            {
              Stop = true;
              return;
            }

            _InternalErrorPointer = "checking table";
            // Rows are read only when there are exactly two torrentlist blocks. Any other count
            // sets Stop in the else branch.
            if (document.SelectNodes("//div[@class='torrentlist']") != null && document.SelectNodes("//div[@class='torrentlist']").Count == 2)
            {
              _InternalErrorPointer = "getting rows";
              // Keeps ul elements that have no class or the class 'even'. A ul with any other
              // class is skipped.
              HtmlNodeCollection rows = document.SelectNodes("//div[@class='torrentlist'][2]/ul[not(@class) or @class='even']");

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
              // For example, 37 rows is below 50, so Stop becomes true. A full page of 50 rows
              // leaves Stop false.
              Stop = (rows.Count < _NumPerPage);

              foreach (HtmlNode htmlTR in rows)
              {
                _InternalErrorPointer = "gettting columns";
                HtmlNodeCollection columns = htmlTR.SelectNodes("li");

                _InternalErrorPointer = "checking columns";
                // Column 1 holds the link and the name, 2 the size, 3 the seeds and 4 the
                // leechers. A bad row ends the loop with Error set, and rows added before it stay
                // in Results.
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
                if (columns[1].SelectSingleNode("a[1]") != null && columns[1].SelectSingleNode("a[1]").Attributes["href"] != null)
                {
                  // The detail path becomes the download path by swapping "/torrent/" for
                  // "/download/"; the href is relative to the site, so BaseUrl is prefixed.
                  torrent.Link = BaseUrl + columns[1].SelectSingleNode("a[1]").Attributes["href"].Value.Replace("/torrent/", "/download/");
                }

                _InternalErrorPointer = "setting torrent.Description";
                torrent.Description = Clean(columns[1].InnerText);

                _InternalErrorPointer = "setting torrent.Size";
                torrent.Size = ConvertSize(Clean(columns[2].InnerText));

                _InternalErrorPointer = "setting torrent.Seeds";
                int nSeeds;
                // If parsing fails, TryParse leaves nSeeds at 0. The same holds for leechers
                // below.
                int.TryParse(Clean(columns[3].InnerText), out nSeeds);
                torrent.Seeds = nSeeds;

                _InternalErrorPointer = "setting torrent.Leechers";
                int nLeechers;
                int.TryParse(Clean(columns[4].InnerText), out nLeechers);
                torrent.Leechers = nLeechers;

                _InternalErrorPointer = "calculating torrent.Health";
                torrent.Health = CalculateRanking(torrent.Seeds, torrent.Leechers);

                _InternalErrorPointer = "setting torrent.category = N/A";
                // The listing gives no category, date, comment count or file count, so fixed
                // placeholder values are stored.
                torrent.Category = "N/A";

                _InternalErrorPointer = "setting torrent.Date = N/A";
                torrent.Date = "N/A";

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
                // Integer division: 25 results with NumMax 100 gives 25. A NumMax of 0 throws
                // DivideByZeroException, which the catch below records as a parse error.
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
            else
            {
              Stop = true;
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

    protected override long ConvertSize(string strSize)
    {
      // Thousands separators are removed before the base conversion, so "1,024.5 MB" becomes
      // "1024.5 MB".
      return base.ConvertSize(strSize.Replace(",", ""));
    }

    public override Bitmap Image
    {
      get { return Resource.TorrentDownloads; }
    }


  }  
}
