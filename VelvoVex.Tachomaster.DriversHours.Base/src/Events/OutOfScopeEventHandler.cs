/*
 * Delegate signature for handlers receiving OutOfScopeEventArgs from a sender.
 */
namespace VelvoVex.Tachomaster.DriversHours.Base.Events
{
	public delegate void OutOfScopeEventHandler(object sender, OutOfScopeEventArgs e);
}
