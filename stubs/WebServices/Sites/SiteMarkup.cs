// Stand-in for the torrent index sites: pieces of result-page markup that several site
// stand-ins under Sites/ print the same way (the age of a torrent).
using System;

namespace WebServices
{
	/// <summary>
	/// Markup helpers shared by the site stand-ins.
	/// </summary>
	internal static class SiteMarkup
	{
		#region Methods

		/// <summary>
		/// The age of a date as the sites print it: the count of its largest whole unit
		/// ("year", "month", "week" when weeks is set, "day", "hour", "minute").
		/// </summary>
		public static int Age(DateTime added, bool weeks, out string unit)
		{
			TimeSpan age = DateTime.Now - added;
			int days = (int) age.TotalDays;
			unit = days >= 365 ? "year" : days >= 30 ? "month" : weeks && days >= 7 ? "week" : days >= 1 ? "day" : age.TotalHours >= 1 ? "hour" : "minute";
			switch (unit)
			{
				case "year": return days / 365;
				case "month": return days / 30;
				case "week": return days / 7;
				case "day": return days;
				case "hour": return (int) age.TotalHours;
				default: return (int) age.TotalMinutes;
			}
		}

		/// <summary>
		/// "2 days", "1 year": a count and its unit, the unit in the plural when the count is not 1.
		/// </summary>
		public static string Count(int count, string unit, string space)
		{
			return count + space + unit + (count == 1 ? "" : "s");
		}

		#endregion
	}
}
