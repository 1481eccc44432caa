// Stand-in for the TorrentReactor site (www.torrentreactor.net): its search result pages, built
// from the Catalogue and the query, its "No results" row and the .torrent files it links to.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Text;

namespace WebServices
{
	/// <summary>
	/// /search.php?words=&lt;query&gt;&amp;skip=&lt;first, from 0&gt; lists 35 torrents a page in the
	/// second "styled" table, after a header row; /download.php?id=&lt;id&gt; is the file.
	/// </summary>
	public class ReactorSite : Site
	{
		#region Constants

		private const int _PerPage = 35;

		#endregion

		#region Properties

		public override string Host
		{
			get { return "www.torrentreactor.net"; }
		}

		#endregion

		#region Methods

		public override byte[] Answer(Uri url, NameValueCollection p, out string contentType)
		{
			contentType = null;
			if (url.AbsolutePath == "/download.php")
				return Torrent(p["id"], out contentType);
			if (url.AbsolutePath != "/search.php")
				return null;

			IList<CatalogueEntry> found = Catalogue.Find(p["words"]);
			IList<CatalogueEntry> page = Slice(found, Number(p["skip"], 0) / _PerPage, _PerPage);
			var html = new StringBuilder("<html><head><title>TorrentReactor</title></head><body><div id=\"main\">");
			html.AppendFormat("<table class=\"styled\"><tr><td>Search: {0}</td><td>{1} torrents</td></tr></table>", Encode(p["words"]), found.Count);
			html.Append("<table class=\"styled\"><tr><th>Added</th><th>Name</th><th>Size</th><th>Seeds</th><th>Peers</th><th>Category</th><th>Rating</th></tr>");
			if (page.Count == 0)
				html.Append("<tr><td colspan=\"7\">No results</td></tr>");
			foreach (CatalogueEntry e in page)
			{
				html.AppendFormat("<tr><td>{0}</td><td><a href=\"http://{1}/download.php?id={2}\"><img src=\"/images/dl.gif\"/></a> <a href=\"/torrents/{2}/{3}\">{4}</a></td>" +
					"<td>{5}</td><td>{6}</td><td>{7}</td><td>{8}</td><td></td></tr>",
					e.Added.ToString("MM/dd/yy", CultureInfo.InvariantCulture), Host, e.Id, Slug(e.Name), Encode(e.Name), Size(e.Size), e.Seeds, e.Leechs, Encode(e.Category));
			}
			return Html(html.Append("</table></div></body></html>").ToString(), out contentType);
		}

		#endregion
	}
}
