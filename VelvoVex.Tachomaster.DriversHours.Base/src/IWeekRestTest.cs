/*
 * Result of a week-rest test: the rests checked, test time, outcome, and reduced/regular counts.
 */
using System;

namespace VelvoVex.Tachomaster.DriversHours.Base
{
	public interface IWeekRestTest
	{
		IWeekRest[] Rest { get; }
		DateTime Test { get; }
		bool Passed { get; }
		int CountReduced { get; }
		int CountRegular { get; }
	}
}
