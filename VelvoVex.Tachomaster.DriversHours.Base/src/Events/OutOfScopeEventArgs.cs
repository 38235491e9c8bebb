/*
 * Event data carrying the driver-hours object and a StartOOS flag, both fixed once in the
 * constructor; ToString reports only the flag.
 */
namespace VelvoVex.Tachomaster.DriversHours.Base.Events
{
	public class OutOfScopeEventArgs
	{

		public OutOfScopeEventArgs(DriverHoursBase driverHours, bool startOOS) {
			DriverHours = driverHours;
			StartOOS = startOOS;
		}

		public DriverHoursBase DriverHours
		{ get; private set; }

		public bool StartOOS
		{ get; private set; }

		public override string ToString()
		{
			return $"[OutOfScopeEventArgs start='{StartOOS}']";
		}
	}
}
