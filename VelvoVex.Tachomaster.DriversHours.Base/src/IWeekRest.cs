using System;

namespace VelvoVex.Tachomaster.DriversHours.Base
{
	/* Definition of IWeekRest as used for parsing period-end week rests. */

	public interface IWeekRest
	{
		/// <summary>
		/// Read-only, so consumers can inspect a week rest but not change it.
		/// </summary>
		DateTime Start { get; }
		int Length { get; }
		bool Reduced { get; }
		int ReducedMakeup { get; }
		int RegularExtra { get; }
	}
}
