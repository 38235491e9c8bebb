/*
 * Event data naming the driver-hours object and the DhPeriod it concerns, both fixed at
 * construction.
 */
using VelvoVex.Tachomaster.DriversHours.Base.src;

namespace VelvoVex.Tachomaster.DriversHours.Base.Events
{
	public class PeriodEndEventArgs
	{
		public PeriodEndEventArgs(DriverHoursBase driverHours, DhPeriod dhPeriod, string vehInPeriod = null)
		{
			DriverHours = driverHours;
			DhPeriod = dhPeriod;
			VehInPeriod = vehInPeriod;
		}

		public DriverHoursBase DriverHours
		{ get; private set; }

		public DhPeriod DhPeriod
		{ get; private set; }
		/// <summary>
		/// Defaults to null when the constructor gets no vehicle; unlike the other two properties,
		/// handlers can still set it.
		/// </summary>
		public string VehInPeriod { get; set; }

		public override string ToString()
		{
			return $"[PeriodEndEventArgs dhPeriod={DhPeriod}]";
		}
	}
}
