// Stand-in for the TorrentDownloads site (www.torrentdownloads.net): its search result pages, built
// from the Catalogue and the query, its "No torrents" page and the .torrent files.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;

namespace WebServices
{
	/// <summary>
	/// /search/?search=&lt;query&gt;&amp;page=&lt;page from 1&gt; lists 50 torrents a page as "ul" rows of the
	/// second "torrentlist" div; /torrent/&lt;id&gt;/&lt;name&gt; is the detail page, /download/&lt;id&gt;/&lt;name&gt; the file.
	/// </summary>
	public class DownloadsSite : Site
	{
		#region Constants

		private const int _PerPage = 50;

		#endregion

		#region Properties

		public override string Host
		{
			get { return "www.torrentdownloads.net"; }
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

			string query = p["search"] ?? "";
			IList<CatalogueEntry> page = Slice(Catalogue.Find(query), Number(p["page"], 1) - 1, _PerPage);
			var html = new StringBuilder("<html><head><title>" + Encode(query) + " - Torrent Downloads</title></head><body>");
			html.Append("<div class=\"torrentlist\"><ul class=\"header\"><li>Type</li><li>Torrent name</li><li>Size</li><li>Seeds</li><li>Leechers</li><li>Health</li></ul></div>");
			if (page.Count == 0)
				return Html(html.Append("<div class=\"torrentlist\">No torrents found for \"" + Encode(query) + "\"</div></body></html>").ToString(), out contentType);

			html.Append("<div class=\"torrentlist\">");
			for (int i = 0; i < page.Count; i++)
			{
				CatalogueEntry e = page[i];
				html.AppendFormat("<ul{0}><li>{1}</li><li><a href=\"/torrent/{2}/{3}\">{4}</a></li><li>{5}</li><li>{6}</li><li>{7}</li><li>{8}%</li></ul>",
					i % 2 == 1 ? " class=\"even\"" : "", Encode(e.Category), e.Id, Slug(e.Name), Encode(e.Name), Size(e.Size), e.Seeds, e.Leechs,
					e.Seeds * 100 / Math.Max(1, e.Seeds + e.Leechs));
			}
			return Html(html.Append("</div></body></html>").ToString(), out contentType);
		}

		#endregion
	}
}
