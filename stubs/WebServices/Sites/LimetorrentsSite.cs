// Stand-in for the LimeTorrents site (www.limetorrents.com): its search result pages, built from
// the Catalogue and the query, its "No results found" page and the .torrent files it links to.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Text;

namespace WebServices
{
	/// <summary>
	/// /search/all/&lt;query&gt;/seeds/&lt;page from 1&gt;/ lists 20 torrents a page in its one table,
	/// a name longer than 25 characters shortened to "..";
	/// /download/&lt;name&gt;-&lt;id&gt;/ is the file.
	/// </summary>
	public class LimetorrentsSite : Site
	{
		#region Constants

		private const int _PerPage = 20;

		#endregion

		#region Properties

		public override string Host
		{
			get { return "www.limetorrents.com"; }
		}

		#endregion

		#region Methods

		public override byte[] Answer(Uri url, NameValueCollection p, out string contentType)
		{
			contentType = null;
			if (Segment(url, 0) == "download")
				return Torrent(Segment(url, 1).Substring(Segment(url, 1).LastIndexOf('-') + 1), out contentType);
			if (Segment(url, 0) != "search")
				return null;

			IList<CatalogueEntry> page = Slice(Catalogue.Find(Segment(url, 2)), Number(Segment(url, 4), 1) - 1, _PerPage);
			var html = new StringBuilder("<html><head><title>LimeTorrents</title></head><body><div id=\"content\">");
			if (page.Count == 0)
				return Html(html.Append("<h2>No results found</h2></div></body></html>").ToString(), out contentType);

			html.Append("<table class=\"table2\"><tr><th>Torrent Name</th><th>Added</th><th>Size</th><th>Seed</th><th>Leech</th><th>Health</th></tr>");
			foreach (CatalogueEntry e in page)
			{
				string unit;
				int age = SiteMarkup.Age(e.Added, false, out unit);
				html.AppendFormat("<tr><td class=\"tdleft\"><div class=\"tt-name\"><a href=\"/download/{0}-{1}/\" class=\"csprite_dl14\"></a><a href=\"/{0}-torrent-{1}.html\">{2}</a></div></td>",
					Slug(e.Name), e.Id, Encode(e.Name.Length > 25 ? e.Name.Substring(0, 23) + ".." : e.Name));
				html.AppendFormat("<td class=\"tdnormal\">{0} - in <a href=\"/browse-torrents/{1}/\">{1}</a></td><td class=\"tdnormal\">{2}</td><td class=\"tdseed\">{3}</td><td class=\"tdleech\">{4}</td><td class=\"tdright\"></td></tr>",
					unit == "day" && age == 1 ? "Yesterday" : unit == "month" && age == 1 ? "Last Month" : SiteMarkup.Count(age, unit, " ") + " ago",
					Encode(e.Category), Size(e.Size), e.Seeds.ToString("N0", CultureInfo.InvariantCulture), e.Leechs.ToString("N0", CultureInfo.InvariantCulture));
			}
			return Html(html.Append("</table></div></body></html>").ToString(), out contentType);
		}

		#endregion
	}
}
