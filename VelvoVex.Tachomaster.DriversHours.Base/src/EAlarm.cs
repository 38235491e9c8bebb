/*
 * Defines the alarm codes a driver's-hours check can raise, as a [Flags] ulong enum so several
 * alarms can be or-ed into one value. Members up to 0x04000000 each own a single bit. The later
 * block adds a small number, 1 to 4, to 0x08000000. The last group are extra names equal to
 * earlier members, so they add no new bits.
 */
using System;

namespace VelvoVex.Tachomaster.DriversHours.Base
{
	/// <summary>
	/// Event alarm defs as serial int.
	/// </summary>
	[Flags]
	public enum EAlarm : ulong
	{
		/// <summary>
		/// Drive and rest limit alarms take the lowest bits, 0x1 to 0x200.
		/// </summary>
		AlDailyDriveLimitExpired				= 0x00000001,
		AlCompulsoryPeriodRestDue			    = 0x00000002,
		AlNoDayRest                             = 0x00000004,

		AlFortnightlyDrivePeriodExpired			= 0x00000008,
		AlWeeklyDriveDaysExpired				= 0x00000010,
		AlWeekRestCompensationNotTaken			= 0x00000020,
		AlDayRestCompensationNotTaken			= 0x00000040,
		AlWeeklyRestNotTaken				    = 0x00000080, 
        AlPeriodDriveLimitExpired				= 0x00000100,
		AlWeeklyDriveLimitExpired				= 0x00000200,

		/// <summary>
		/// Driving-behaviour alarms, separate from the hours limits.
		/// </summary>
		AlHarshBreaking                         = 0x00000400,
		AlSpeeding                              = 0x00000800,

		/// <summary>
		/// Domestic-rule alarms begin here.
		/// </summary>
		AlLinkedDay                             = 0x00001000,
		AlDomesticDriveLimitExpired				= 0x00002000,
		AlDomesticDriveDutyExpired				= 0x00004000,
		AlDomesticDriveNoDayRest				= 0x00008000,

		/// <summary>
		/// Domestic PSV alarms take one bit each, 0x10000 to 0x100000.
		/// </summary>
		AlDomesticPsvNoFortnightRest			= 0x00010000,
		AlDomesticPsvPeriodDriveExpired			= 0x00020000,
		AlDomesticPsvDayDriveExpired			= 0x00040000,
		AlDomesticPsvNoDayRest					= 0x00080000,
		AlDomesticPsvDayDutyExpired				= 0x00100000,

		/// <summary>
		/// Card, clock and tachograph fault alarms, 0x200000 to 0x4000000.
		/// </summary>
		AlWrongCardOrder						= 0x00200000,
		AlTachoClockError						= 0x00400000,
		AlRestInterruptTooLong					= 0x00800000,
		AlTachoMissuse							= 0x01000000,
		AlTachoMalfunction						= 0x02000000,
		AlAutoWarning							= 0x04000000,

		/// <summary>
		/// These values are not single bits: AlPDNotInWork is 0x08000003, so its bits include those
		/// of AlPDNotCompleted (0x08000001) and AlPDToofast (0x08000002), and each value also
		/// contains the 0x1 to 0x4 bits used by the first three alarms.
		/// </summary>
		AlPDNotCompleted						= 0x08000001,

		AlPDToofast								= 0x08000002,
		AlPDNotInWork							= 0x08000003,

		AlFerryTrainModeBlocked					= 0x08000004,

		// Names the rule engine (DriversHours.Main07 Infringments) raises the alarms under.
		ContDriveExceededInPeriodEx				= AlDailyDriveLimitExpired,
		/// <summary>
		/// Each name equals its target's value, so Enum.ToString on such a value may give either
		/// name.
		/// </summary>
		NotSufficientRestInPeriod				= AlCompulsoryPeriodRestDue,
		DaysRestTooShort						= AlNoDayRest,
		AccumulatedFortnightContDrive			= AlFortnightlyDrivePeriodExpired,
		IntervalBetweenWeeksTooLong				= AlWeeklyDriveDaysExpired,
		ShortWeekRestNoCompensation				= AlWeekRestCompensationNotTaken,
		WeekRestTooLate							= AlWeeklyRestNotTaken,
		ContDriveExceededInPeriod				= AlPeriodDriveLimitExpired,
		AccumulatedWeekContDrive				= AlWeeklyDriveLimitExpired,
		ContDriveExceededInPeriod_Domestic		= AlDomesticDriveLimitExpired,
		ContDutyExceededInPeriod_Domestic		= AlDomesticDriveDutyExpired,
		DomesticPsvNoFortnightRest				= AlDomesticPsvNoFortnightRest,
		DomesticPsvContDriveFourHours			= AlDomesticPsvPeriodDriveExpired,
		DomesticPsvContDriveOneDayOld			= AlDomesticPsvDayDriveExpired,
		DomesticPsvNoDayRest					= AlDomesticPsvNoDayRest,
		DomesticPsvContDutyOneDayOld			= AlDomesticPsvDayDutyExpired,
		/// <summary>
		/// TimeLimitBreak shares its bit with AlRestInterruptTooLong.
		/// </summary>
		TimeLimitBreak							= AlRestInterruptTooLong,
	}
}
