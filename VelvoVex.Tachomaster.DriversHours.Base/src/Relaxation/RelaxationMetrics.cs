/*
 * Holds one relaxation: an id, the TFrom to TTo window it applies over, and nullable limits that
 * stay null where the relaxation sets none. GetMetric maps an ERelaxationMetric to one of these
 * fields, so RelaxationCache can choose a value by enum. Alias names in the enum equal earlier
 * members and so reach the same switch case.
 */
using System;

namespace VelvoVex.Tachomaster.DriversHours.Base.Relaxation
{

	public class RelaxationMetrics
	{
		public int RelaxationId;
		public System.DateTime TFrom;
		public System.DateTime TTo;
		public int? DayDriveLimit;
		public int? LongDailyRest;
		public int? WeekDrive;
		public int? FortnightDrive;
		public int? WeekRestSepartion;
		public int? PeriodDrive;
		/// <summary>
		/// No constructor parameter fills this, so it stays null unless assigned directly.
		/// </summary>
		public int? TestingNotUsed;
		public int? DDutyLimit;
		public int? DDayDriveLimit;
		public bool? AltBiWeekRest1;
		public int? IntCount;
		public int? IntLength;
		public bool? AltBreak1;
		public int? CountLongDrivingDays;

		/// <summary>
		/// Leaves id 0, both times DateTime.MinValue and every limit null.
		/// </summary>
		public RelaxationMetrics()
		{
		}

		/// <summary>
		/// Parameters follow the field order but skip TestingNotUsed.
		/// </summary>
		public RelaxationMetrics(int relaxationId,System.DateTime tFrom,System.DateTime tTo,		int ? dayDriveLimit,int ? longDailyRest,int ? weekDrive,		int ? fortnightlyDrive,int ? weekRestSeprartion,int ? periodDrive,		int ? dDutyLimit,int ? dDayDriveLimit,bool ? altBiWeekRest1,		int ? intCount,int ? intLength,bool ? altBreak1,		int ? countLongDrivingDays )
		{
			RelaxationId = relaxationId;
			TFrom = tFrom;
			TTo = tTo;
			DayDriveLimit = dayDriveLimit;
			LongDailyRest = longDailyRest;
			WeekDrive = weekDrive;
			FortnightDrive = fortnightlyDrive;
			WeekRestSepartion = weekRestSeprartion;
			PeriodDrive = periodDrive;
			DDutyLimit = dDutyLimit;
			DDayDriveLimit = dDayDriveLimit;
			AltBiWeekRest1 = altBiWeekRest1;
			IntCount = intCount;
			IntLength = intLength;
			AltBreak1 = altBreak1;
			CountLongDrivingDays = countLongDrivingDays;
		}
		public override string ToString()
		{
			return $"[RelaxationMetrics TFrom='{TFrom.MyDtMin()}' TTo='{TTo.MyDtMin()}' Id='{RelaxationId}']";
		}

		/// <summary>
		/// Boolean metrics come out as 1 for true and 0 for false or null, never null; PeriodRest
		/// alone gives null where AltBreak1 is not true.
		/// </summary>
		public int? GetMetric(ERelaxationMetric metric)
		{
			// Alias names land on their target's case: GetMetric(DriveFourHours) returns
			// PeriodDrive.
			switch (metric) {
				case ERelaxationMetric.DayDriveLimit:
					return DayDriveLimit;
				case ERelaxationMetric.FortnightDrive:
					return FortnightDrive;
				case ERelaxationMetric.LongDailyRest:
					return LongDailyRest;
				case ERelaxationMetric.PeriodDrive:
					return PeriodDrive;
				case ERelaxationMetric.WeekDrive:
					return WeekDrive;
				case ERelaxationMetric.WeekRestSepartion:
					return WeekRestSepartion;
				case ERelaxationMetric.TestingNotUsed:
					return TestingNotUsed;
				case ERelaxationMetric.DDutyLimit:
					return DDutyLimit;
				case ERelaxationMetric.DDayDriveLimit:
					return DDayDriveLimit;
				case ERelaxationMetric.AltBiWeekRest1:
					return AltBiWeekRest1 == true ? 1 : 0;
				case ERelaxationMetric.IntCount:
					return IntCount;
				case ERelaxationMetric.IntLength:
					return IntLength;
				case ERelaxationMetric.AltBreak1:
					return AltBreak1 == true ? 1 : 0;
				case ERelaxationMetric.CountLongDrivingDays:
					return CountLongDrivingDays;
				case ERelaxationMetric.PeriodRest:
					// Where AltBreak1 is false, the AltBreak1 case above gives 0 but this case
					// gives null.
					return AltBreak1 == true ? 1 : null;
			}
			// Only reached by a value no case names, such as a number cast to ERelaxationMetric.
			throw new System.Exception("Unhandled enumerator: " + metric.ToString());
		}
	}

	/// <summary>
	/// The metrics GetMetric can return, plus extra names equal to existing members.
	/// </summary>
	public enum ERelaxationMetric
	{
		DayDriveLimit,
		LongDailyRest,
		WeekDrive,
		FortnightDrive,
		WeekRestSepartion,
		PeriodDrive,
		TestingNotUsed,
		DDutyLimit,
		DDayDriveLimit,
		AltBiWeekRest1,
		IntCount,
		IntLength,
		AltBreak1,
		CountLongDrivingDays,
		// AltBreak1 read as 1 where it holds and null elsewhere: the period-rest check (DriversHours.Main07) cites
		// every relaxation whose value is not null.
		PeriodRest,

		// Names the rules (DriversHours.Main07) look relaxations up by.
		DayRest = LongDailyRest,
		/// <summary>
		/// One member can carry several names: DayRest and DailyRestRequirement both equal
		/// LongDailyRest.
		/// </summary>
		DailyRestRequirement = LongDailyRest,
		DriveFourHours = PeriodDrive,
		MaximumDrivingTimeWithoutBreak = PeriodDrive,
		DomesticGbDriveTime = DDayDriveLimit,
		DomesticGbDutyTime = DDutyLimit,
		WeekPresence = WeekRestSepartion,
		WeekContDrive = WeekDrive,
		FortnightContDrive = FortnightDrive,
		FullWeeklyRest = CountLongDrivingDays,
		DailyInterruptionsCount = IntCount,
	}
}
