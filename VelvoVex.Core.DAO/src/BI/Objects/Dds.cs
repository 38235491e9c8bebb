/*
 * Holds one timestamped reading: a mode plus many optional counters and flags. Every setter is
 * protected and no constructor is declared, so only derived classes fill the values, and any value
 * they leave unset stays null.
 */
using System;

namespace VelvoVex.Core.DAO.BI.Objects
{
	public class Dds
	{
		/// <summary>
		/// T and Mode are not nullable, so an unfilled instance reports DateTime.MinValue and the
		/// enum's default value.
		/// </summary>
		public DateTime T { get; protected set; }
		public ETachoMode Mode { get; protected set; }
		public ushort? Duration { get; protected set; }
		public byte? TimeRelatedState { get; protected set; }
		public ushort? ContinousDrive { get; protected set; }
		public ushort? DailyDrive { get; protected set; }
		public ushort? WeeklyDrive { get; protected set; }
		public ushort? FortnightlyDrive { get; protected set; }
		public ushort? CumulativeBreak { get; protected set; }
		public ushort? CumulativeRest { get; protected set; }
		public ushort? TimeLeftUntilNextDailyRest { get; protected set; }
		public ushort? TimeLeftUntilNextWeeklyRest { get; protected set; }
		public ushort? MinimumDurationOfNextDailyRest { get; protected set; }
		public ushort? MinimumDurationOfNextWeeklyRest { get; protected set; }
		public byte? MaximumDailyDrive { get; protected set; }
		public byte? ExtendedDriveUsed { get; protected set; }
		public byte? ReducedRestUsed { get; protected set; }
		public ushort? RemainingDrive { get; protected set; }
		public ushort? TimeLeftUntilNextRestPeriod { get; protected set; }
		public ushort? DurationOfNextBreakRest { get; protected set; }
		public ushort? RemainingBreakRest { get; protected set; }
		public ushort? TimeLeftUntilNextDrivingPeriod { get; protected set; }
		public ushort? MaximumDurationOfNextDrivingPeriod { get; protected set; }
		public ushort? RemainingDailyDrive { get; protected set; }
		public ushort? RemainingWeeklyDrive { get; protected set; }
		public ushort? BitMask { get; protected set; }

		public override string ToString()
		{
			// Shows only time, mode, duration, time-related state, continuous drive and cumulative
			// break, and the last one appears under the label contBreak. Null values print as the
			// word null, so a missing counter can be told apart from an empty field.
			return string.Format("[Dds t='{0}' mode='{1}' duration='{2}' timeRelatedState='{3}' contDrive='{4}' contBreak='{5}' >",
				T.MyDt(), Mode, Duration == null ? "null" : Duration.Value.ToString(), 
				TimeRelatedState == null ? "null" : TimeRelatedState.Value.ToString(),
				ContinousDrive == null ? "null" : ContinousDrive.Value.ToString(),
				CumulativeBreak == null ? "null" : CumulativeBreak.Value.ToString());
		}
	}
}
