// Stand-in for the btjunkie site (btjunkie.org): its search result pages, built from the Catalogue
// and the query, its "0 matches" and short-query pages and the .torrent files.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;

namespace WebServices
{
	/// <summary>
	/// /search?q=&lt;query&gt;&amp;p=&lt;page from 1&gt; lists 50 torrents a page in the first of two
	/// "tab_results" tables (cells are th; the last row is left unclosed, as on the site), the second
	/// is the pager; past the last page only the first table, with its header, remains. /download/&lt;id&gt;/&lt;name&gt;.torrent is the file.
	/// </summary>
	public class BtjunkieSite : Site
	{
		#region Constants

		private const int _PerPage = 50;

		#endregion

		#region Properties

		public override string Host
		{
			get { return "btjunkie.org"; }
		}

		#endregion

		#region Methods

		public override byte[] Answer(Uri url, NameValueCollection p, out string contentType)
		{
			contentType = null;
			if (Segment(url, 0) == "download")
				return Torrent(Segment(url, 1), out contentType);
			if (Segment(url, 0) != "search")
				return null;

			string query = p["q"] ?? "";
			var html = new StringBuilder("<html><head><title>" + Encode(query) + " - btjunkie</title></head><body>");
			if (query.Trim().Length < 2)
				return Html(html.Append("<b>Search must be at least 2 characters</b></body></html>").ToString(), out contentType);
			IList<CatalogueEntry> found = Catalogue.Find(query);
			if (found.Count == 0)
				return Html(html.Append("<p>Your search for <i>" + Encode(query) + "</i> returned <strong>0 matches</strong></p></body></html>").ToString(), out contentType);

			IList<CatalogueEntry> page = Slice(found, Number(p["p"], 1) - 1, _PerPage);
			html.Append("<table class=\"tab_results\"><tr class=\"row_header\"><th>Torrent Name</th><th>Category</th><th>Size</th><th>Date</th><th>Seed</th><th>Leech</th><th>Health</th></tr>");
			if (page.Count == 0)
				return Html(html.Append("</table></body></html>").ToString(), out contentType);

			for (int i = 0; i < page.Count; i++)
			{
				CatalogueEntry e = page[i];
				html.AppendFormat("<tr><th><a href=\"http://{0}/download/{1}/{2}.torrent\"><img src=\"/images/down.gif\" alt=\"\"></a> <a href=\"/torrent/{3}/{1}\">{4}</a>" +
					"<div style=\"background:url(/images/comment_icon.png)\">0</div></th><th>{5}</th><th>{6}MB</th><th>{7:MM-dd}</th><th>{8}</th><th>{9}</th><th>{10}</th>{11}",
					Host, e.Id, Slug(e.Name), Uri.EscapeDataString(e.Name.Replace(' ', '-')), Encode(e.Name), Encode(e.Category), e.Size / (1024 * 1024), e.Added, e.Seeds, e.Leechs,
					e.Seeds * 100 / Math.Max(1, e.Seeds + e.Leechs), i < page.Count - 1 ? "</tr>" : "");
			}
			html.AppendFormat("</table><table class=\"tab_results\"><tr class=\"row_pages\"><th>Page {0} of {1}</th></tr></table>", Number(p["p"], 1), (found.Count + _PerPage - 1) / _PerPage);
			return Html(html.Append("</body></html>").ToString(), out contentType);
		}

		#endregion
	}
}
