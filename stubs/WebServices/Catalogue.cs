// Stand-in for the content of the torrent index sites the search providers read: one small
// catalogue from which every site builds its result pages, detail pages and .torrent files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace WebServices
{
	/// <summary>
	/// One torrent of the catalogue.
	/// </summary>
	public class CatalogueEntry
	{
		public int Id { get; set; }

		public string Name { get; set; }

		/// <summary>
		/// Movies, Music, Applications, Books or Games.
		/// </summary>
		public string Category { get; set; }

		/// <summary>
		/// Total size in bytes (the sum of FileSizes).
		/// </summary>
		public long Size { get; set; }

		public int Seeds { get; set; }

		public int Leechs { get; set; }

		public DateTime Added { get; set; }

		/// <summary>
		/// Paths of the files, '/' between folders; one file means a single-file torrent.
		/// </summary>
		public string[] Files { get; set; }

		public long[] FileSizes { get; set; }

		/// <summary>
		/// SHA-1 of the bencoded info dictionary of the .torrent, 40 lower-case hex digits.
		/// </summary>
		public string InfoHash { get; set; }
	}

	/// <summary>
	/// The torrents every site stand-in lists.
	/// </summary>
	public static class Catalogue
	{
		#region Constants

		private const long _MB = 1024L * 1024L;

		private const string _Announce = "http://tracker.openbittorrent.com/announce";

		#endregion

		#region Fields

		private static readonly IList<CatalogueEntry> _Entries = Build();

		#endregion

		#region Properties

		/// <summary>
		/// All entries, most seeded first, as the sites sort them.
		/// </summary>
		public static IList<CatalogueEntry> Entries
		{
			get { return _Entries; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Entries whose Name holds every word of the query (case-insensitive); "" or null gives all.
		/// </summary>
		public static IList<CatalogueEntry> Find(string query)
		{
			string[] words = (query ?? "").Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			return _Entries.Where(e => words.All(w => e.Name.IndexOf(w, StringComparison.OrdinalIgnoreCase) >= 0)).ToList();
		}

		/// <summary>
		/// The entry with the given id, or null.
		/// </summary>
		public static CatalogueEntry ById(int id)
		{
			return _Entries.FirstOrDefault(e => e.Id == id);
		}

		/// <summary>
		/// The bencoded .torrent of the entry: announce and info (name, piece length, pieces, length or files).
		/// </summary>
		public static byte[] TorrentFile(CatalogueEntry entry)
		{
			var torrent = new SortedDictionary<string, object>(StringComparer.Ordinal);
			torrent["announce"] = _Announce;
			torrent["creation date"] = (long) (entry.Added - new DateTime(1970, 1, 1)).TotalSeconds;
			torrent["info"] = Info(entry);
			return Bencode(torrent);
		}

		private static SortedDictionary<string, object> Info(CatalogueEntry entry)
		{
			long pieceLength = entry.Size > 1024 * _MB ? 4 * _MB : entry.Size > 128 * _MB ? _MB : 256 * 1024;
			var info = new SortedDictionary<string, object>(StringComparer.Ordinal);
			info["name"] = entry.Files.Length == 1 ? entry.Files[0] : entry.Name;
			info["piece length"] = pieceLength;
			info["pieces"] = Pieces(entry.Size, pieceLength);
			if (entry.Files.Length == 1)
				info["length"] = entry.FileSizes[0];
			else
			{
				var files = new List<object>();
				for (int i = 0; i < entry.Files.Length; i++)
				{
					var file = new SortedDictionary<string, object>(StringComparer.Ordinal);
					file["length"] = entry.FileSizes[i];
					file["path"] = entry.Files[i].Split('/').Cast<object>().ToList();
					files.Add(file);
				}
				info["files"] = files;
			}
			return info;
		}

		/// <summary>
		/// SHA-1 of each piece of zero-filled data of the given size: every full piece has the same hash.
		/// </summary>
		private static byte[] Pieces(long size, long pieceLength)
		{
			long full = size / pieceLength;
			int rest = (int) (size % pieceLength);
			using (var sha1 = SHA1.Create())
			using (var pieces = new MemoryStream())
			{
				byte[] fullHash = sha1.ComputeHash(new byte[pieceLength]);
				for (long i = 0; i < full; i++)
					pieces.Write(fullHash, 0, fullHash.Length);
				if (rest > 0)
				{
					byte[] restHash = sha1.ComputeHash(new byte[rest]);
					pieces.Write(restHash, 0, restHash.Length);
				}
				return pieces.ToArray();
			}
		}

		/// <summary>
		/// Bencodes strings, byte arrays, longs, lists and (sorted) dictionaries.
		/// </summary>
		private static byte[] Bencode(object value)
		{
			using (var stream = new MemoryStream())
			{
				Bencode(stream, value);
				return stream.ToArray();
			}
		}

		private static void Bencode(Stream stream, object value)
		{
			if (value is string)
				value = Encoding.UTF8.GetBytes((string) value);

			if (value is byte[])
			{
				byte[] bytes = (byte[]) value;
				Write(stream, bytes.Length + ":");
				stream.Write(bytes, 0, bytes.Length);
			}
			else if (value is long)
				Write(stream, "i" + value + "e");
			else if (value is IDictionary<string, object>)
			{
				Write(stream, "d");
				foreach (var pair in (IDictionary<string, object>) value)
				{
					Bencode(stream, pair.Key);
					Bencode(stream, pair.Value);
				}
				Write(stream, "e");
			}
			else
			{
				Write(stream, "l");
				foreach (object item in (IEnumerable<object>) value)
					Bencode(stream, item);
				Write(stream, "e");
			}
		}

		private static void Write(Stream stream, string text)
		{
			byte[] bytes = Encoding.ASCII.GetBytes(text);
			stream.Write(bytes, 0, bytes.Length);
		}

		private static CatalogueEntry Entry(int id, string name, string category, int seeds, int leechs, int daysAgo, params object[] filesAndSizesInMB)
		{
			var entry = new CatalogueEntry { Id = id, Name = name, Category = category, Seeds = seeds, Leechs = leechs, Added = DateTime.Today.AddDays(-daysAgo) };
			entry.Files = new string[filesAndSizesInMB.Length / 2];
			entry.FileSizes = new long[filesAndSizesInMB.Length / 2];
			for (int i = 0; i < entry.Files.Length; i++)
			{
				entry.Files[i] = (string) filesAndSizesInMB[2 * i];
				entry.FileSizes[i] = (long) (Convert.ToDouble(filesAndSizesInMB[2 * i + 1]) * _MB);
			}
			entry.Size = entry.FileSizes.Sum();
			using (var sha1 = SHA1.Create())
				entry.InfoHash = BitConverter.ToString(sha1.ComputeHash(Bencode(Info(entry)))).Replace("-", "").ToLowerInvariant();
			return entry;
		}

		private static IList<CatalogueEntry> Build()
		{
			var entries = new List<CatalogueEntry>
			{
				Entry(1001, "Ubuntu 10.10 Desktop i386", "Applications", 2412, 310, 2, "ubuntu-10.10-desktop-i386.iso", 693.5),
				Entry(1002, "Big Buck Bunny 1080p", "Movies", 1830, 95, 40, "big_buck_bunny_1080p_h264.mov", 691.3),
				Entry(1003, "Ubuntu 10.04 Server amd64", "Applications", 950, 120, 9, "ubuntu-10.04-server-amd64.iso", 684.0),
				Entry(1004, "Sintel 720p Open Movie", "Movies", 760, 48, 15, "Sintel 720p/sintel-720p.mkv", 632.25, "Sintel 720p/sintel-en.srt", 0.05, "Sintel 720p/poster.jpg", 1.2),
				Entry(1005, "Debian 6.0 Netinst amd64", "Applications", 510, 33, 1, "debian-6.0.0-amd64-netinst.iso", 168.0),
				Entry(1006, "Elephants Dream 1080p", "Movies", 402, 60, 120, "elephants-dream-1080p.avi", 1843.2),
				Entry(1007, "Free Jazz Collection Vol 1", "Music", 233, 41, 30, "Free Jazz Collection Vol 1/01 - Blue Morning.mp3", 7.4, "Free Jazz Collection Vol 1/02 - Late Train.mp3", 8.1, "Free Jazz Collection Vol 1/03 - Rain Walk.mp3", 6.6),
				Entry(1008, "Linux Kernel Source 2.6.36", "Applications", 180, 12, 60, "linux-2.6.36.tar.bz2", 67.8),
				Entry(1009, "OpenOffice 3.3 Portable", "Applications", 145, 22, 5, "OpenOfficePortable_3.3.0.paf.exe", 118.4),
				Entry(1010, "Project Gutenberg Classics Collection", "Books", 98, 7, 200, "Gutenberg Classics/moby-dick.epub", 1.3, "Gutenberg Classics/pride-and-prejudice.epub", 0.8, "Gutenberg Classics/ulysses.epub", 1.6),
				Entry(1011, "Ubuntu 10.10 Netbook Remix", "Applications", 64, 5, 20, "ubuntu-10.10-netbook-i386.iso", 705.9),
				Entry(1012, "OpenArena 0.8.5 Linux Game", "Games", 12, 0, 365, "openarena-0.8.5.zip", 410.2)
			};
			return entries.OrderByDescending(e => e.Seeds).ToList();
		}

		#endregion
	}
}
