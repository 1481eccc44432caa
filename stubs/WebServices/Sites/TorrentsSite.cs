// Stand-in for the Torrents.net site (www.torrents.net): its search result pages, built from the
// Catalogue and the query, its "No results" block and the .torrent files it links to.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;

namespace WebServices
{
	/// <summary>
	/// /find/&lt;query&gt;/?page=&lt;page from 1&gt; lists 50 torrents a page as the items of the
	/// "table-list newly" list; /down/&lt;id&gt;/&lt;name&gt;.torrent is the file.
	/// </summary>
	public class TorrentsSite : Site
	{
		#region Constants

		private const int _PerPage = 50;

		#endregion

		#region Properties

		public override string Host
		{
			get { return "www.torrents.net"; }
		}

		#endregion

		#region Methods

		public override byte[] Answer(Uri url, NameValueCollection p, out string contentType)
		{
			contentType = null;
			if (Segment(url, 0) == "down")
				return Torrent(Segment(url, 1), out contentType);
			if (Segment(url, 0) != "find")
				return null;

			IList<CatalogueEntry> page = Slice(Catalogue.Find(Segment(url, 1)), Number(p["page"], 1) - 1, _PerPage);
			var html = new StringBuilder("<html><head><title>Torrents.net</title></head><body>");
			if (page.Count == 0)
				return Html(html.AppendFormat("<div class=\"news-block\">No results found for \"{0}\".</div></body></html>", Encode(Segment(url, 1))).ToString(), out contentType);

			html.Append("<ul class=\"table-list newly\">");
			foreach (CatalogueEntry e in page)
			{
				html.AppendFormat("<li><div class=\"name\"><a href=\"down/{0}/{1}.torrent\" class=\"dl\"></a><strong><a href=\"torrent/{0}/{1}/\">{2}</a></strong></div>" +
					"<span class=\"category\">{3}</span><span class=\"size\">{4}</span><span class=\"comments\">0</span><span class=\"seeds\">{5}</span><span class=\"peers\">{6}</span></li>",
					e.Id, Slug(e.Name), Encode(e.Name), Encode(e.Category), Size(e.Size), e.Seeds, e.Leechs);
			}
			return Html(html.Append("</ul></body></html>").ToString(), out contentType);
		}

		#endregion
	}
}
