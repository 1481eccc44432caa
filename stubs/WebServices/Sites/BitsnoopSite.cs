// Stand-in for the BitSnoop site (bitsnoop.com): its search result pages, built from the Catalogue
// and the query, its "nothing was found" page, the torrent detail pages and the .torrent files.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Text;

namespace WebServices
{
	/// <summary>
	/// /search/all/&lt;query&gt;/s/d/&lt;page from 1&gt;/ lists 30 torrents a page as items of the one "ol";
	/// /&lt;name&gt;-q&lt;id&gt;.html is the detail page; /dl/&lt;id&gt;/&lt;name&gt;.torrent the file.
	/// </summary>
	public class BitsnoopSite : Site
	{
		#region Constants

		private const int _PerPage = 30;

		#endregion

		#region Properties

		public override string Host
		{
			get { return "bitsnoop.com"; }
		}

		#endregion

		#region Methods

		public override byte[] Answer(Uri url, NameValueCollection p, out string contentType)
		{
			contentType = null;
			string first = Segment(url, 0);
			if (first == "dl")
				return Torrent(Segment(url, 1), out contentType);
			if (first.EndsWith(".html") && first.LastIndexOf("-q") > 0)
				return Detail(Catalogue.ById(Number(first.Substring(first.LastIndexOf("-q") + 2, first.Length - first.LastIndexOf("-q") - 7), -1)), out contentType);
			if (first != "search")
				return null;

			string query = Segment(url, 2);
			IList<CatalogueEntry> page = Slice(Catalogue.Find(query), Number(Segment(url, 5), 1) - 1, _PerPage);
			var html = new StringBuilder("<html><head><title>" + Encode(query) + " - BitSnoop</title></head><body><div id=\"search\">");
			if (page.Count == 0)
				return Html(html.Append("<h2>Search results for " + Encode(query) + "</h2><p>Sorry, nothing was found.</p></div></body></html>").ToString(), out contentType);

			html.Append("<h2>Search results for " + Encode(query) + "</h2><ol>");
			foreach (CatalogueEntry e in page)
			{
				html.AppendFormat(CultureInfo.InvariantCulture, "<li><span class=\"icon cat_{0}\" title=\"{1} torrent\"></span><a href=\"/{2}-q{3}.html\">{4}</a>" +
					"<span id=\"hdr\"><span class=\"icon comment\"></span><span>0</span></span>" +
					"<div class=\"torInfo\"><span class=\"seeders\">{5:#,0}</span> <span class=\"leechers\">{6:#,0}</span></div>" +
					"<div id=\"sz\"><table><tr><td>{7}<div>{8} {9}</div></td></tr></table></div></li>",
					Slug(e.Category), Encode(e.Category), Slug(e.Name), e.Id, Encode(e.Name), e.Seeds, e.Leechs, Size(e.Size), e.Files.Length, e.Files.Length == 1 ? "file" : "files");
			}
			return Html(html.Append("</ol></div></body></html>").ToString(), out contentType);
		}

		private byte[] Detail(CatalogueEntry entry, out string contentType)
		{
			contentType = null;
			if (entry == null)
				return null;
			return Html(string.Format("<html><head><title>{0} - BitSnoop</title></head><body><h1>{0}</h1><p>Size: {1}</p><p>Hash: {2}</p>" +
				"<a href=\"http://{3}/dl/{4}/{5}.torrent\">Download Torrent</a></body></html>",
				Encode(entry.Name), Size(entry.Size), entry.InfoHash, Host, entry.Id, Slug(entry.Name)), out contentType);
		}

		#endregion
	}
}
