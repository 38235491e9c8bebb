/*
 * Delegate signature for handlers receiving PeriodEndEventArgs from a sender.
 */
namespace VelvoVex.Tachomaster.DriversHours.Base.Events
{
	public delegate void PeriodEndEventHandler(object sender, PeriodEndEventArgs e);
}
