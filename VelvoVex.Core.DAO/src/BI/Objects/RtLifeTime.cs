/*
 * Represents a duration as a short code made of a count followed by a unit letter, builds that
 * code from a string or a TimeSpan, and adds the duration to a date. Unit letters are case
 * sensitive where it matters: 'M' is minutes, 'm' is months, and 'i' means no end.
 */
using System;

namespace VelvoVex.Core.DAO.BI.Objects
{
	public class RtLifeTime
	{

		public string LifeTime { get; private set; }
		public int Length { get; private set; }
		public char Unit { get; private set; }

		/// <summary>
		/// The last character is the unit and the rest is a count. Example: "90d" gives Unit 'd'
		/// and Length 90. The code "i" gives Unit 'i'; other codes of one character keep Unit '0' and Length 0.
		/// </summary>
		public RtLifeTime(string lifeTime)
		{
			LifeTime = lifeTime;
			Unit = '0';
			Length = 0;
			if (LifeTime.Length > 1)
			{
				Unit = LifeTime[LifeTime.Length - 1];
				try
				{
					// The unit letter is not checked here, so an unknown one fails only in Add.
					Length = Convert.ToInt32(LifeTime.Substring(0, LifeTime.Length - 1));
				}
				catch (Exception ) { throw new Exception(string.Format("Unhandled RtLifeTime: '{0}'", LifeTime)); }
			}
			else if (LifeTime == "i")
			{
				Unit = 'i';
			}
		}

		public RtLifeTime(TimeSpan? ts)
		{
			Unit = '0';
			Length = 0;
			if (ts == null)
			{
				LifeTime = null;
				return;
			}
			else if (ts.Value == TimeSpan.Zero)
			{
				// Zero keeps Unit '0', so Add returns the date unchanged.
				LifeTime = "0";
				return;
			}
			else if (ts == TimeSpan.MaxValue)
			{
				LifeTime = "i";
				Unit = 'i';
				return;
			}

			// Uses the largest of days, hours and minutes that fits exactly, or else whole
			// seconds: 36 hours gives "36H" and 90 seconds gives "90S".
			if (ts.Value.TotalDays == (int)ts.Value.TotalDays)
			{
				LifeTime = string.Format("{0}d", ts.Value.TotalDays);
				Unit = 'd';
				Length = (int)ts.Value.TotalDays;
				return;
			}

			if (ts.Value.TotalHours == (int)ts.Value.TotalHours)
			{
				LifeTime = string.Format("{0}H", ts.Value.TotalHours);
				Unit = 'H';
				Length = (int)ts.Value.TotalHours;
				return;
			}

			if (ts.Value.TotalMinutes == (int)ts.Value.TotalMinutes)
			{
				LifeTime = string.Format("{0}M", ts.Value.TotalMinutes);
				Unit = 'M';
				Length = (int)ts.Value.TotalMinutes;
				return;
			}

			LifeTime = string.Format("{0}S", (int)ts.Value.TotalSeconds);
			Unit = 'S';
			Length = (int)ts.Value.TotalSeconds;
		}

		public override string ToString()
		{
			return string.Format("[RtLifeTime life='{0}' Unit='{1}' Length='{2}' ]", LifeTime, Unit, Length);
		}

		public DateTime Add(DateTime dt)
		{
			if (string.IsNullOrEmpty(LifeTime))
			{
				return dt;
			}
			switch (Unit)
			{
				case '0':
					return dt;
				case 'S':
				case 's':
					return dt.AddSeconds(Length);
				case 'M':
					return dt.AddMinutes(Length);
				case 'H':
				case 'h':
					return dt.AddHours(Length);
				case 'd':
					return dt.AddDays(Length);
				case 'w':
					return dt.AddDays(Length * 7);
				case 'm':
					// Months and years vary in length, so the same code adds different spans from
					// different dates.
					return dt.AddMonths(Length);
				case 'y':
					return dt.AddYears(Length);
				case 'i':
					return DateTime.MaxValue;
			}
			throw new Exception(string.Format("Unhandled RtLifeTime: '{0}'", LifeTime));
		}

		public TimeSpan GetTimeSpanFromNow()
		{
			DateTime dt = DateTime.UtcNow;
			// From 31 Jan, "1m" ends on the last day of February, so the span is 28 or 29 days.
			DateTime dtEnd = this.Add(dt);
			return dtEnd - dt;
		}

		public static DateTime Add(DateTime dt, string lifeTime)
		{
			RtLifeTime rtLifeTime = new RtLifeTime(lifeTime);
			return rtLifeTime.Add(dt);
		}
	}
}
