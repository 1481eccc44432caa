/*
 * Pairs a culture name with a display label, and lists the installed specific cultures sorted by a
 * label built from each one's region.
 */
using System.Collections.Generic;
using System.Globalization;

namespace TalbeRa.Component {
	public class Location {

		private string _Culture;
		public string Culture {
			get { return _Culture; }
		}

		private string _Region;
		public string Region {
			get { return _Region; }
		}

		public Location(string culture, string region) {
			_Culture = culture;
			_Region = region;
		}

		/// <summary>
		/// Builds a new list on every read, so callers may change the result freely.
		/// </summary>
		public static IList<Location> InstalledLocations {
			get {
				List<Location> locs = new List<Location>();
				CultureInfo[] installedCultures = CultureInfo.GetCultures(CultureTypes.InstalledWin32Cultures | CultureTypes.SpecificCultures);
				foreach (CultureInfo ci in installedCultures) {
					try {
						// A culture whose LCID gives no RegionInfo throws here and is left out of
						// the list.
						RegionInfo ri = new RegionInfo(ci.LCID);
						locs.Add(new Location(ci.ToString(), string.Format("{0} ({1})", ri.EnglishName, ci.ToString())));
					}
					catch {
					}
				}
				// Sorts by label, so "Germany (de-DE)" comes before "Japan (ja-JP)".
				locs.Sort(delegate(Location l1, Location l2) { return l1.Region.CompareTo(l2.Region); });
				return locs;
			}
		}
	}
}
