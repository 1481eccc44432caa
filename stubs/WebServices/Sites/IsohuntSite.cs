// Stand-in for the IsoHunt site (isohunt.com): its search result pages, built from the Catalogue
// and the query, its "no results" page, the torrent detail pages and the .torrent files.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;

namespace WebServices
{
	/// <summary>
	/// /torrents/?ihq=&lt;query&gt;&amp;ihp=&lt;page from 1&gt; lists 20 torrents a page in table "serps";
	/// /torrent_details/&lt;id&gt;/&lt;name&gt; is the detail page; /download/&lt;id&gt;/&lt;name&gt;.torrent the file.
	/// </summary>
	public class IsohuntSite : Site
	{
		#region Constants

		private const int _PerPage = 20;

		#endregion

		#region Properties

		public override string Host
		{
			get { return "isohunt.com"; }
		}

		#endregion

		#region Methods

		public override byte[] Answer(Uri url, NameValueCollection p, out string contentType)
		{
			contentType = null;
			switch (Segment(url, 0))
			{
				case "download":
					return Torrent(Segment(url, 1), out contentType);
				case "torrent_details":
					CatalogueEntry entry = Catalogue.ById(Number(Segment(url, 1), -1));
					if (entry == null)
						return null;
					return Html(string.Format("<html><head><title>{0} - isoHunt</title></head><body><h1>{0}</h1><p>Size: {1}, {2} files</p>" +
						"<a id=\"_tlink\" href=\"http://{3}/download/{4}/{5}.torrent\">Download .torrent</a></body></html>",
						Encode(entry.Name), Size(entry.Size), entry.Files.Length, Host, entry.Id, Slug(entry.Name)), out contentType);
				case "torrents":
					return Results(p["ihq"], Number(p["ihp"], 1), out contentType);
				default:
					return null;
			}
		}

		private byte[] Results(string query, int page, out string contentType)
		{
			IList<CatalogueEntry> found = Catalogue.Find(query);
			var html = new StringBuilder("<html><head><title>isoHunt - " + Encode(query) + "</title></head><body>");
			if (found.Count == 0)
				return Html(html.Append("<div id=\"noResults\">No results found for \"" + Encode(query) + "\"</div></body></html>").ToString(), out contentType);

			html.Append("<table id=\"serps\"><tr class=\"hlHeader\"><th>Category</th><th>Age</th><th>Torrent</th><th>Files</th><th>Size</th><th>S</th><th>L</th></tr>");
			foreach (CatalogueEntry e in Slice(found, page - 1, _PerPage))
			{
				string unit;
				int age = SiteMarkup.Age(e.Added, true, out unit);
				html.AppendFormat("<tr class=\"hlRow\"><td>{0}</td><td>{1}</td><td><a href=\"/torrent_details/{2}/{3}?tab=summary\">{4}</a></td><td>{5}</td><td>{6}</td><td>{7}</td><td>{8}</td></tr>",
					Encode(e.Category), unit == "minute" || unit == "hour" ? (int) (DateTime.Now - e.Added).TotalHours + "h" : age + unit.Substring(0, 1),
					e.Id, Slug(e.Name), Encode(e.Name), e.Files.Length, Size(e.Size), e.Seeds, e.Leechs);
			}
			return Html(html.Append("</table></body></html>").ToString(), out contentType);
		}

		#endregion
	}
}
