// Stand-in for the Mininova site (www.mininova.org): its search result pages, built from the
// Catalogue and the query, its "No results" page and the .torrent files it links to.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Text;

namespace WebServices
{
	/// <summary>
	/// /search/&lt;query&gt;/seeds/&lt;page from 1&gt; lists 200 torrents a page in the first table,
	/// after a header row, and a table of page links when more than one torrent matches;
	/// /get/&lt;id&gt; is the file.
	/// </summary>
	public class MininovaSite : Site
	{
		#region Constants

		private const int _PerPage = 200;

		#endregion

		#region Properties

		public override string Host
		{
			get { return "www.mininova.org"; }
		}

		#endregion

		#region Methods

		public override byte[] Answer(Uri url, NameValueCollection p, out string contentType)
		{
			contentType = null;
			if (Segment(url, 0) == "get")
				return Torrent(Segment(url, 1), out contentType);
			if (Segment(url, 0) != "search")
				return null;

			string query = Segment(url, 1);
			IList<CatalogueEntry> found = Catalogue.Find(query);
			IList<CatalogueEntry> page = Slice(found, Number(Segment(url, 3), 1) - 1, _PerPage);
			var html = new StringBuilder("<html><head><title>Mininova - Search</title></head><body><div id=\"content\">");
			if (page.Count == 0)
				return Html(html.AppendFormat("<h1>No results for \"{0}\"</h1></div></body></html>", Encode(query)).ToString(), out contentType);

			html.Append("<h1>Search results</h1><table class=\"maintable\"><tr><th>Added</th><th>Category</th><th>Name</th><th>Size</th><th>Seeds</th><th>Leechers</th></tr>");
			foreach (CatalogueEntry e in page)
			{
				html.AppendFormat("<tr><td>{0}</td><td><a href=\"/cat/{1}\">{1}</a></td><td><a href=\"/get/{2}\" title=\"Download torrent\"><img src=\"/images/down.gif\"/></a> <a href=\"/tor/{2}\">{3}</a></td>" +
					"<td>{4}</td><td class=\"sn\">{5}</td><td>{6}</td></tr>",
					e.Added.ToString("dd'&nbsp;'MMM'&nbsp;'yy", CultureInfo.InvariantCulture), Encode(e.Category), e.Id, Encode(e.Name), Size(e.Size).Replace(" ", "&nbsp;"), e.Seeds, e.Leechs);
			}
			html.Append("</table>");
			if (found.Count > 1)
			{
				html.Append("<table class=\"pages\"><tr>");
				for (int i = 1; (i - 1) * _PerPage < found.Count; i++)
					html.AppendFormat("<td><a href=\"/search/{0}/seeds/{1}\">{1}</a></td>", Uri.EscapeDataString(query), i);
				html.Append("</tr></table>");
			}
			return Html(html.Append("</div></body></html>").ToString(), out contentType);
		}

		#endregion
	}
}
