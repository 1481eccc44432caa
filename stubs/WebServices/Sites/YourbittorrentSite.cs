// Stand-in for the YourBitTorrent site (www.yourbittorrent.com): its search result pages, built
// from the Catalogue and the query, its "No results found" page and the .torrent files it links to.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Text;

namespace WebServices
{
	/// <summary>
	/// /?q=&lt;query&gt;&amp;page=&lt;page from 1&gt; lists 50 torrents a page (100 when the query is a
	/// category name) in the last "table" table, after a header row and a table of page links when
	/// more than one torrent matches; /down/&lt;id&gt;.torrent is the file.
	/// </summary>
	public class YourbittorrentSite : Site
	{
		#region Properties

		public override string Host
		{
			get { return "www.yourbittorrent.com"; }
		}

		#endregion

		#region Methods

		public override byte[] Answer(Uri url, NameValueCollection p, out string contentType)
		{
			contentType = null;
			if (Segment(url, 0) == "down")
				return Torrent(Segment(url, 1).Replace(".torrent", ""), out contentType);
			if (url.AbsolutePath != "/")
				return null;

			string query = p["q"] ?? "";
			int perPage = new[] { "movies", "music", "television", "games", "software", "anime" }.Contains(query.ToLowerInvariant()) ? 100 : 50;
			IList<CatalogueEntry> found = Catalogue.Find(query);
			IList<CatalogueEntry> page = Slice(found, Number(p["page"], 1) - 1, perPage);
			var html = new StringBuilder("<html><head><title>YourBittorrent</title></head><body><div id=\"content\">");
			if (page.Count == 0)
				return Html(html.Append("<table class=\"table\"><tr><td>Name</td><td>Added</td><td>Size</td><td>Seeds</td><td>Leechers</td></tr></table><p>No results found.</p></div></body></html>").ToString(), out contentType);

			if (found.Count > 1)
			{
				html.Append("<table class=\"table\"><tr>");
				for (int i = 1; (i - 1) * perPage < found.Count; i++)
					html.AppendFormat("<td><a href=\"/?q={0}&amp;page={1}\">{1}</a></td>", Uri.EscapeDataString(query), i);
				html.Append("</tr></table>");
			}
			html.Append("<table class=\"table\"><tr><td>Name</td><td>Added</td><td>Size</td><td>Seeds</td><td>Leechers</td></tr>");
			foreach (CatalogueEntry e in page)
			{
				int days = (DateTime.Today - e.Added.Date).Days;
				html.AppendFormat("<tr><td><a href=\"/down/{0}.torrent\"><img src=\"/images/dl.png\"/></a> <a href=\"/torrent/{0}/{1}.html\">{2}</a></td><td>{3}</td><td>{4}</td><td>{5}</td><td>{6}</td></tr>",
					e.Id, Slug(e.Name), Encode(e.Name), days == 0 ? "Today" : days == 1 ? "Yesterday" : e.Added.ToString("MM-dd-yyyy", CultureInfo.InvariantCulture),
					Size(e.Size), e.Seeds, e.Leechs);
			}
			return Html(html.Append("</table></div></body></html>").ToString(), out contentType);
		}

		#endregion
	}
}
