// Stand-in for the 1337x site (1337x.org): its search result pages, built from the Catalogue and
// the query, its "No results" page and the .torrent files it links to.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Text;

namespace WebServices
{
	/// <summary>
	/// /search/&lt;query&gt;/&lt;page from 0&gt;/ lists 20 torrents a page in the body of the second
	/// "torrents" table; /download/&lt;id&gt;/ is the file.
	/// </summary>
	public class X1337Site : Site
	{
		#region Constants

		private const int _PerPage = 20;

		#endregion

		#region Properties

		public override string Host
		{
			get { return "1337x.org"; }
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
			IList<CatalogueEntry> page = Slice(found, Number(Segment(url, 2), 0), _PerPage);
			var html = new StringBuilder("<html><head><title>1337x</title></head><body>");
			if (page.Count == 0)
				return Html(html.Append("<div class=\"box-info\"><p>No results were returned. Please refine your search.</p></div></body></html>").ToString(), out contentType);

			html.AppendFormat("<table class=\"torrents\"><tr><td>Search results for: {0}</td><td>{1} torrents</td></tr></table>", Encode(Segment(url, 1)), found.Count);
			html.Append("<table class=\"torrents\"><thead><tr><th>Category</th><th>Name</th><th>Seeds</th><th>Leeches</th><th>Added</th><th>Size</th><th>Uploader</th><th>Files</th></tr></thead><tbody>");
			foreach (CatalogueEntry e in page)
			{
				html.AppendFormat("<tr><td>{0}</td><td><a href=\"/torrent/{1}/{2}/\">{3}</a></td><td>{4}</td><td>{5}</td><td>{6}</td><td>{7}</td><td></td><td>{8}</td></tr>",
					Encode(e.Category), e.Id, Slug(e.Name), Encode(e.Name), e.Seeds, e.Leechs, e.Added.ToString("MMM. d yyyy", CultureInfo.InvariantCulture), Size(e.Size).Replace(" ", ""), e.Files.Length);
			}
			return Html(html.Append("</tbody></table></body></html>").ToString(), out contentType);
		}

		#endregion
	}
}
