// Stand-in for the KickassTorrents site (www.kickasstorrents.com): its search result pages, built
// from the Catalogue and the query, its "Nothing found" page and the .torrent files it links to.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;

namespace WebServices
{
	/// <summary>
	/// /search/&lt;query&gt;/&lt;page from 1&gt;/ lists 25 torrents a page in the second table;
	/// /download/&lt;id&gt;/&lt;name&gt;.torrent is the file.
	/// </summary>
	public class KickassSite : Site
	{
		#region Constants

		private const int _PerPage = 25;

		#endregion

		#region Properties

		public override string Host
		{
			get { return "www.kickasstorrents.com"; }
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

			IList<CatalogueEntry> found = Catalogue.Find(Segment(url, 1));
			IList<CatalogueEntry> page = Slice(found, Number(Segment(url, 2), 1) - 1, _PerPage);
			if (page.Count == 0)
				return Html("<html><head><title>Nothing found! - KickassTorrents</title></head><body><div class=\"errorpage\"><h2 class=\"firstonpage\">Nothing found!</h2></div></body></html>", out contentType);

			var html = new StringBuilder("<html><head><title>Search results - KickassTorrents</title></head><body>");
			html.AppendFormat("<table class=\"doublecelltable\"><tr><td><h2>{0} results</h2></td></tr></table>", found.Count);
			html.Append("<table class=\"data\"><tr class=\"firstr\"><th>torrent name</th><th>size</th><th>files</th><th>age</th><th>seed</th><th>leech</th></tr>");
			for (int i = 0; i < page.Count; i++)
			{
				CatalogueEntry e = page[i];
				string unit;
				int age = SiteMarkup.Age(e.Added, true, out unit);
				string detail = "/" + Slug(e.Name) + "-t" + e.Id + ".html";
				html.AppendFormat("<tr class=\"{0}\"><td><div class=\"iaconbox\"><a class=\"idownload\" href=\"http://{1}/download/{2}/{3}.torrent\">Download torrent file</a></div>" +
					"<div class=\"torrentname\"><a href=\"{4}\" class=\"torType\"></a><a href=\"{4}\">{5}</a> <span id=\"cat_{2}\">Posted in <a href=\"/{7}/\">{6}</a></span></div></td>",
					i % 2 == 0 ? "odd" : "even", Host, e.Id, Slug(e.Name), detail, Encode(e.Name), Encode(e.Category), Slug(e.Category));
				html.AppendFormat("<td class=\"nobr\">{0}</td><td class=\"center\">{1}</td><td class=\"center\">{2}</td><td class=\"green center\">{3}</td><td class=\"red lasttd center\">{4}</td></tr>",
					Size(e.Size), e.Files.Length, unit == "day" && age == 1 ? "yesterday" : unit == "minute" ? age + "&nbsp;min." : SiteMarkup.Count(age, unit, "&nbsp;"), e.Seeds, e.Leechs);
			}
			return Html(html.Append("</table></body></html>").ToString(), out contentType);
		}

		#endregion
	}
}
