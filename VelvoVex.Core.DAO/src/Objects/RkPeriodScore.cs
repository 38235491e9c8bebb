/*
 * Turns period profiles into risk scores; each profile has MaxPeriod text, Points and an Illegal
 * flag. GetScore_ExpiryDate keeps the profiles whose period, added to dtNow, reaches past the
 * expiry date, and returns the points of the closest one as a RiskScore. GetScore turns every
 * period into a date counted from the current UTC time, sorts those dates, and returns the points
 * of the first one later than checkDate. ConvertDate handles the unit letters d, w, m, y and '0',
 * and throws on any other unit.
 */
namespace VelvoVex.Core.DAO.Objects
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using VelvoVex.Data.DataClients.Interface;
	using VelvoVex.Data.DataClients.MySqlConnector;
	using VelvoVex.Core.DAO.BI.Objects;

	public static class RkPeriodScore
	{
		public static RiskScore GetScore_ExpiryDate(ISql sqlMain, int profileId, int itemId, DateTime dtNow, DateTime dtExpiry)
		{
			var itemPeriods = RkItemPeriodProfile.SelectList(sqlMain, itemId, profileId);
			// When there are no profile rows for the item and profile, this throws instead of
			// returning a zero score.
			if (itemPeriods == null || itemPeriods.Count ==0 ) throw new Exception(string.Format("No Period Profile (rk_item_period_profile) found for profile='{0}' and item='{1}'.", profileId, itemId));
			return GetScore_ExpiryDate(itemPeriods, dtNow, dtExpiry);
		}

		public static RiskScore GetScore_ExpiryDate(List<RkItemPeriodProfile> itemPeriods, DateTime dtNow, DateTime dtExpiry)
		{
			// rk_item_period_profile - get periods while you move forward from dtExpiry, from date of today!

			// these are the periods we should match
			var itemPeriodsBelowExpiry = itemPeriods.Where(x =>
			{
				RtLifeTime format = new RtLifeTime(x.MaxPeriod);
				// The comparison is strict, so a period that ends exactly on the expiry date does
				// not qualify.
				return format.Add(dtNow) > dtExpiry;
			})
			.ToList();

			if (itemPeriodsBelowExpiry.Count == 0)
			{
				// STATE: We didn't find them
				return RiskScore.ScoreZero;
			}

			// STATE: We found periods that might apply to us, now find the closest matched one
			var ip = GetClosestItemPeriod(itemPeriodsBelowExpiry);
			// When a profile is found, the third RiskScore argument is set to true; the ScoreZero
			// path above returns no such flag.
			return new RiskScore(ip.Points, ip.Illegal, true);
		}

		/// <summary>
		/// For each profile this works out a date from MaxPeriod and keeps the index of the
		/// smallest span from now; a tie keeps the earlier profile. For example, "3d" gives the
		/// digits "3" and the unit 'd', so the date is three days from now.
		/// </summary>
		public static RkItemPeriodProfile GetClosestItemPeriod(List<RkItemPeriodProfile> itemPeriodsBelowExpiry)
		{
			var indexOfclosestItemIdx = 0;
			var index = 0;
			var tsClose = new TimeSpan();
			var tsCompare = new TimeSpan();
			var dateNow = DateTime.UtcNow;

			foreach (var itemPeriod in itemPeriodsBelowExpiry)
			{
				var units = itemPeriod.MaxPeriod.Where(c => c == 'd' || c == 'w' || c == 'm' || c == 'y');
				units.FirstOrDefault();
				// With none of d, w, m or y in the text, FirstOrDefault returns '\0', which equals
				// 0, so the search falls back to '0' characters; ConvertDate treats '0' as zero
				// days.
				if (units.FirstOrDefault() == 0)
				{
					// Nothing was matched, then we treat it as if the matched what is the first 'number'
					units = itemPeriod.MaxPeriod.Where(c => c == '0');
				}

				var indexOfDayPeriod = itemPeriod.MaxPeriod.IndexOf(units.FirstOrDefault());
				// The number is everything but the last character, so the unit is taken to be at
				// the end: "12m" gives "12". An empty result becomes "0".
				var numberOfDaysString = itemPeriod.MaxPeriod.Substring(0, itemPeriod.MaxPeriod.Length - 1);
				var periodString = itemPeriod.MaxPeriod.Substring(indexOfDayPeriod);
				if (numberOfDaysString == "")
				{
					numberOfDaysString = "0";
				}

				DateTime compareDate;
				try
				{
					compareDate = ConvertDate(Convert.ToInt32(numberOfDaysString), periodString.FirstOrDefault());
				}
				catch (Exception)
				{
					// Any failure here, whether the digits don't parse or the unit is unknown, is
					// raised as NotImplementedException.
					throw new NotImplementedException();
				}

				tsCompare = compareDate - dateNow;

				if (tsClose == new TimeSpan())
				{
					// The first span seeds tsClose; after that, only a strictly smaller span moves
					// the index.
					tsClose = tsCompare;
				}

				if (tsCompare < tsClose)
				{
					tsClose = tsCompare;
					indexOfclosestItemIdx = index;
				}

				index++;
			}

			return itemPeriodsBelowExpiry.ElementAtOrDefault(indexOfclosestItemIdx);
		}

		public static decimal GetScore(List<RkItemPeriodProfile> itemPeriods, DateTime checkDate, out bool illegal)
		{
			// Only the date part of checkDate is compared; its time of day is dropped.
			checkDate = checkDate.Date;

			illegal = false;
			decimal score = 0;

			if (itemPeriods.Count == 0)
			{
				throw new Exception(string.Format("No itemPeriods passed. (Most likely cause: no 'Max_Periods' set up for the profile item)"));
			}

			var maxDurations = ConvertPeriods(itemPeriods.Select(x => new RtLifeTime(x.MaxPeriod)).ToList());
			foreach (var maxDuration in maxDurations)
			{
				// The dates are sorted in ascending order, so the first date past checkDate is the
				// shortest period that covers it. For example, with "1w" and "1m" and a checkDate
				// ten days ahead, seven days does not pass and about thirty days does, so the
				// points for "1m" are returned.
				if (maxDuration.Dt > checkDate)
				{
					// The profile is found again by matching its MaxPeriod text; if two profiles
					// share that text, the first one wins.
					score = itemPeriods.Where(x => x.MaxPeriod == maxDuration.RtLifeTime.LifeTime).Select(x => x.Points).FirstOrDefault();
					illegal = itemPeriods.Where(x => x.MaxPeriod == maxDuration.RtLifeTime.LifeTime).Select(x => x.Illegal).FirstOrDefault();
					return score;
				}
			}
			// If no period date is later than checkDate, the result is 0 and illegal stays false.
			return score;
		}

		#region Utils
		private static List<PeriodDateTime> ConvertPeriods(List<RtLifeTime> timeSpansIn)
		{
			var periods = new List<PeriodDateTime>();
			foreach (var lifeTime in timeSpansIn)
			{
				var dt = ConvertDate(lifeTime.Length, lifeTime.Unit);
				periods.Add(new PeriodDateTime(lifeTime, dt));
			}
			// Sort uses PeriodDateTime.CompareTo, which compares only Dt; List.Sort is not stable,
			// so periods with equal dates may change order.
			periods.Sort();
			return periods;
		}

		private static DateTime ConvertDate(int length, char unit)
		{
			// Every call reads UtcNow afresh. Months and years use AddMonths and AddYears, so
			// their length in days depends on the calendar.
			var dateNow = DateTime.UtcNow;
			switch (unit)
			{
				case '0':
					return dateNow.AddDays(0);
				case 'd':
					return dateNow.AddDays(length);
				case 'w':
					return dateNow.AddDays(length * 7);
				case 'm':
					return dateNow.AddMonths(length);
				case 'y':
					return dateNow.AddYears(length);
				default:
					throw new Exception(string.Format("Unhandled Unit: '{0}'", unit));
			}
		}

		/// <summary>
		/// Pairs a lifetime with the date it works out to, so ConvertPeriods can sort by date and
		/// GetScore can still read the MaxPeriod text.
		/// </summary>
		private class PeriodDateTime : IComparable<PeriodDateTime>
		{
			public RtLifeTime RtLifeTime { get; private set; }
			public DateTime Dt { get; private set; }
			public PeriodDateTime(RtLifeTime rtLifeTime, DateTime dt)
			{
				RtLifeTime = rtLifeTime;
				Dt = dt;
			}

			public override string ToString()
			{
				return String.Format("[PeriodDateTime lifeTime='{0}' dt='{1}']", RtLifeTime, Dt.MyDt());
			}

			public int CompareTo(PeriodDateTime other)
			{
				return Dt.CompareTo(other.Dt);
			}
		}
		#endregion
	}
}
