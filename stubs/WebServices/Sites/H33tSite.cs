// Stand-in for the H33T site (www.h33t.com): its search result pages, built from the Catalogue
// and the query, its "No torrents here" row and the .torrent files it links to.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Text;

namespace WebServices
{
	/// <summary>
	/// /torrents.php?search=&lt;query&gt;&amp;page=&lt;page from 0&gt; lists 50 torrents a page in the
	/// fifth "lista" table, after a header row; /download.php?id=&lt;id&gt; is the file.
	/// </summary>
	public class H33tSite : Site
	{
		#region Constants

		private const int _PerPage = 50;

		#endregion

		#region Properties

		public override string Host
		{
			get { return "www.h33t.com"; }
		}

		#endregion

		#region Methods

		public override byte[] Answer(Uri url, NameValueCollection p, out string contentType)
		{
			contentType = null;
			if (url.AbsolutePath == "/download.php")
				return Torrent(p["id"], out contentType);
			if (url.AbsolutePath != "/torrents.php")
				return null;

			IList<CatalogueEntry> found = Catalogue.Find(p["search"]);
			IList<CatalogueEntry> page = Slice(found, Number(p["page"], 0), _PerPage);

			var html = new StringBuilder("<html><head><title>H33T</title></head><body>");
			html.Append("<table class=\"lista\"><tr><td><a href=\"/\">H33T</a></td></tr></table>");
			html.Append("<table class=\"lista\"><tr><td><a href=\"/torrents.php\">Torrents</a></td><td><a href=\"/upload.php\">Upload</a></td></tr></table>");
			html.AppendFormat("<table class=\"lista\"><tr><td><form action=\"/torrents.php\"><input name=\"search\" value=\"{0}\"/></form></td></tr></table>", Encode(p["search"]));
			html.AppendFormat("<table class=\"lista\"><tr><td>{0} torrents found</td></tr></table>", found.Count);
			html.Append("<table class=\"lista\"><tr><td class=\"header\">Cat.</td><td class=\"header\">Name</td><td class=\"header\">DL</td><td class=\"header\">Added</td><td class=\"header\">Size</td>" +
				"<td class=\"header\">Files</td><td class=\"header\">S</td><td class=\"header\">L</td><td class=\"header\">C</td><td class=\"header\">Health</td><td class=\"header\">By</td></tr>");
			if (page.Count == 0)
				html.Append("<tr><td class=\"lista\" colspan=\"11\">No torrents here...</td></tr>");
			foreach (CatalogueEntry e in page)
			{
				html.AppendFormat("<tr><td class=\"lista\"><a href=\"/torrents.php?category={0}\" title=\"{0} hot torrents\"><img src=\"/images/{0}.gif\"/></a></td>" +
					"<td class=\"lista\"><a href=\"/details.php?id={1}\">{2}</a></td><td class=\"lista\"><a href=\"download.php?id={1}\"><img src=\"/images/download.gif\"/></a></td>",
					Encode(e.Category), e.Id, Encode(e.Name));
				html.AppendFormat("<td class=\"lista\">{0}</td><td class=\"lista\">{1}</td><td class=\"lista\">{2}</td><td class=\"lista\">{3}</td><td class=\"lista\">{4}</td>" +
					"<td class=\"lista\"></td><td class=\"lista\"></td><td class=\"lista\"></td></tr>",
					e.Added.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture), Size(e.Size), e.Files.Length, e.Seeds, e.Leechs);
			}
			return Html(html.Append("</table></body></html>").ToString(), out contentType);
		}

		#endregion
	}
}
