// Stand-in for the TorrentHound site (www.torrenthound.com): its search result pages, built from
// the Catalogue and the query, its "did not match" page and the .torrent files.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Text;

namespace WebServices
{
	/// <summary>
	/// /search/&lt;page from 1&gt;/&lt;query&gt;/seeds:desc lists 30 torrents a page in table "searchtable";
	/// /torrent/&lt;info hash&gt; is the file.
	/// </summary>
	public class TorrenthoundSite : Site
	{
		#region Constants

		private const int _PerPage = 30;

		#endregion

		#region Properties

		public override string Host
		{
			get { return "www.torrenthound.com"; }
		}

		#endregion

		#region Methods

		public override byte[] Answer(Uri url, NameValueCollection p, out string contentType)
		{
			contentType = null;
			if (Segment(url, 0) == "torrent")
			{
				CatalogueEntry entry = Catalogue.Entries.FirstOrDefault(e => e.InfoHash == Segment(url, 1));
				return entry != null ? Torrent(entry.Id.ToString(), out contentType) : null;
			}
			if (Segment(url, 0) != "search")
				return null;

			string query = Segment(url, 2);
			IList<CatalogueEntry> found = Catalogue.Find(query);
			var html = new StringBuilder("<html><head><title>" + Encode(query) + " - TorrentHound</title></head><body>");
			if (found.Count == 0)
				return Html(html.Append("<div class=\"notice\">Your search - " + Encode(query) + " - did not match any torrents.</div></body></html>").ToString(), out contentType);

			html.Append("<table class=\"searchtable\"><tr><th>Torrent</th><th>Added</th><th>Size</th><th>Seeds</th><th>Peers</th></tr>");
			foreach (CatalogueEntry e in Slice(found, Number(Segment(url, 1), 1) - 1, _PerPage))
			{
				html.AppendFormat("<tr><td><a class=\"torrent\" href=\"/hash/{0}/torrent-info/{1}\">{2}</a> <span class=\"category\">{3}</span> <a title=\"Download torrent\" href=\"/torrent/{0}\"><img src=\"/img/download.png\" alt=\"\"/></a></td>" +
					"<td>{4}</td><td>{5}</td><td>{6}</td><td>{7}</td></tr>",
					e.InfoHash, Slug(e.Name), Encode(e.Name), Encode(e.Category), e.Added.ToString("d MMM yyyy", CultureInfo.InvariantCulture), Size(e.Size), e.Seeds, e.Leechs);
			}
			return Html(html.Append("</table></body></html>").ToString(), out contentType);
		}

		#endregion
	}
}
