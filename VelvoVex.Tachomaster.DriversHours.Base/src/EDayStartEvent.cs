namespace VelvoVex.Tachomaster.DriversHours.Base
{
	/// <summary>
	/// unknown is the zero value, so an unset field reads as unknown.
	/// </summary>
	public enum EDayStartEvent
	{
		unknown,
		by24h,
		byLongNightRest,            // L or a combination of N/R

		byShortNightRest,
		byShortNightRest_1,         // S+N   S=S+x     4545    
		byShortNightRest_2,         // S+N   L=S+x     5544
		byShortNightRest_3,         // S+S+N

		bySplitRest,
		byCrewRest,
		byWeekRestEnd,

		// Names Ep2_Day uses: the 1st, 2nd, 3rd and any further reduced (short) rest of the week.
		rLong = byLongNightRest,
		sShortRest = byShortNightRest,
		rSecondShortRest = byShortNightRest_1,
		rThirdShortRest = byShortNightRest_2,
		rJunkShortRest = byShortNightRest_3,
		rShortWithLongCredit = bySplitRest,
		rMultiMan = byCrewRest,
		rAfterWeekly = byWeekRestEnd,
	}
}
