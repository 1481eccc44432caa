// Stand-in for the BTmon site (www.btmon.com): its search result pages, built from the Catalogue
// and the query (an empty "torr_table" when nothing, or nothing more, matches) and the .torrent files.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;

namespace WebServices
{
	/// <summary>
	/// /torrent/peers/verified/&lt;query&gt;?pk=&lt;page from 1&gt; lists 10 torrents a page in table
	/// "torr_table"; /download/&lt;id&gt;/&lt;name&gt;.torrent is the file.
	/// </summary>
	public class BtmonSite : Site
	{
		#region Constants

		private const int _PerPage = 10;

		#endregion

		#region Properties

		public override string Host
		{
			get { return "www.btmon.com"; }
		}

		#endregion

		#region Methods

		public override byte[] Answer(Uri url, NameValueCollection p, out string contentType)
		{
			contentType = null;
			if (Segment(url, 0) == "download")
				return Torrent(Segment(url, 1), out contentType);
			if (Segment(url, 0) != "torrent")
				return null;

			string query = Segment(url, 3);
			var html = new StringBuilder("<html><head><title>" + Encode(query) + " torrents - BTmon</title></head><body>");
			html.Append("<table class=\"torr_table\"><tr class=\"header\"><td></td><td></td><td>Name</td><td>Age</td><td>Size</td><td>Files</td><td>Seeds</td><td>Peers</td><td>Health</td><td></td></tr>");
			foreach (CatalogueEntry e in Slice(Catalogue.Find(query), Number(p["pk"], 1) - 1, _PerPage))
			{
				string unit;
				int age = SiteMarkup.Age(e.Added, false, out unit);
				html.AppendFormat("<tr><td>{0}</td><td><a href=\"/download/{1}/{2}.torrent\">Download</a></td><td><a href=\"/{2}-t{1}.html\">{3}</a></td><td>{4}{5}</td>" +
					"<td>{6}</td><td>{7}</td><td>{8}</td><td>{9}</td><td>{10}%</td><td></td></tr>",
					Encode(e.Category), e.Id, Slug(e.Name), Encode(e.Name), age, unit == "minute" ? "min" : unit.Substring(0, 1), Size(e.Size), e.Files.Length, e.Seeds, e.Leechs,
					e.Seeds * 100 / Math.Max(1, e.Seeds + e.Leechs));
			}
			return Html(html.Append("</table></body></html>").ToString(), out contentType);
		}

		#endregion
	}
}
