// Stand-in for the Fenopy site (fenopy.com): its search result pages, built from the Catalogue and
// the query, its "No match found" page and the .torrent files.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;

namespace WebServices
{
	/// <summary>
	/// /?keyword=&lt;query&gt;&amp;start=&lt;offset from 0&gt; lists 50 torrents a page in the first of two
	/// "search_table" tables (the second is the pager); /torrent/&lt;name&gt;/&lt;id&gt;/download.torrent is the file.
	/// </summary>
	public class FenopySite : Site
	{
		#region Constants

		private const int _PerPage = 50;

		#endregion

		#region Properties

		public override string Host
		{
			get { return "fenopy.com"; }
		}

		#endregion

		#region Methods

		public override byte[] Answer(Uri url, NameValueCollection p, out string contentType)
		{
			contentType = null;
			if (Segment(url, 0) == "torrent")
				return Torrent(Segment(url, 2), out contentType);
			if (url.AbsolutePath != "/")
				return null;

			string query = p["keyword"] ?? "";
			IList<CatalogueEntry> found = Catalogue.Find(query);
			int start = Number(p["start"], 0);
			var html = new StringBuilder("<html><head><title>" + Encode(query) + " - Fenopy</title></head><body><div class=\"results\">");
			if (found.Count == 0)
				return Html(html.Append("<h2>No match found for " + Encode(query) + "</h2></div></body></html>").ToString(), out contentType);

			html.Append("<h2>Search results for " + Encode(query) + "</h2>");
			html.Append("<table id=\"search_table\"><thead><tr><th>Name</th><th>Category</th><th>Added</th><th>Seeds</th><th>Leechers</th><th>Size</th><th></th></tr></thead><tbody>");
			foreach (CatalogueEntry e in Slice(found, start / _PerPage, _PerPage))
			{
				html.AppendFormat("<tr><td><a href=\"/torrent/{0}/{1}\" title=\"{2}\">{2}</a></td><td>{3}</td><td>{4:yyyy-MM-dd}</td><td>{5}</td><td>{6}</td><td>{7}</td>" +
					"<td><a href=\"/torrent/{0}/{1}/download.torrent\"><img src=\"/img/download.png\" alt=\"Download torrent\"/></a></td></tr>",
					Slug(e.Name), e.Id, Encode(e.Name), Encode(e.Category), e.Added, e.Seeds, e.Leechs, Size(e.Size));
			}
			html.Append("</tbody></table><table id=\"search_table\"><tr>");
			for (int offset = 0; offset < found.Count; offset += _PerPage)
				html.AppendFormat("<td><a href=\"/?keyword={0}&amp;order=2&amp;start={1}\">{2}</a></td>", Uri.EscapeDataString(query), offset, offset / _PerPage + 1);
			return Html(html.Append("</tr></table></div></body></html>").ToString(), out contentType);
		}

		#endregion
	}
}
