// Stand-in for the RarBG site (rarbg.com): its search result pages, built from the Catalogue and
// the query (a table with the header row only when nothing matches) and the .torrent files it
// links to.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Text;

namespace WebServices
{
	/// <summary>
	/// /torrents.php?search=&lt;query&gt;&amp;page=&lt;page from 0&gt; lists 25 torrents a page in the
	/// "lista2" table; /download.php?id=&lt;id&gt; is the file.
	/// </summary>
	public class RarbgSite : Site
	{
		#region Constants

		private const int _PerPage = 25;

		#endregion

		#region Properties

		public override string Host
		{
			get { return "rarbg.com"; }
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

			var html = new StringBuilder("<html><head><title>RARBG</title></head><body><table class=\"lista2\"><tr class=\"lista2\">");
			foreach (string header in new[] { "Cat.", "File", "Added", "Size", "S.", "L.", "C.", "Uploader" })
				html.AppendFormat("<td class=\"header\">{0}</td>", header);
			html.Append("</tr>");
			foreach (CatalogueEntry e in Slice(Catalogue.Find(p["search"]), Number(p["page"], 0), _PerPage))
			{
				html.AppendFormat("<tr class=\"lista2\"><td class=\"lista\"><a href=\"/torrents.php?category={0}\"><img alt=\"{0}\" src=\"/images/{0}.gif\"/></a></td>" +
					"<td class=\"lista\"><a href=\"/torrent/{1}/{2}\">{3}</a></td><td class=\"lista\">{4}</td><td class=\"lista\">{5}</td>" +
					"<td class=\"lista\">{6}</td><td class=\"lista\">{7}</td><td class=\"lista\">0</td><td class=\"lista\"></td></tr>",
					Encode(e.Category), e.Id, Slug(e.Name), Encode(e.Name), e.Added.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture), Size(e.Size), e.Seeds, e.Leechs);
			}
			return Html(html.Append("</table></body></html>").ToString(), out contentType);
		}

		#endregion
	}
}
