/*
 * Marks a work start or end; the three later names alias existing values.
 */
namespace VelvoVex.Tachomaster.DriversHours.Base
{
	public enum EDutyEvent
	{
		none,
		startWork,
		endWork,
		notSet = none,
		start = startWork,
		NoRestDay = startWork
	}
}
