/*
 * Read-only view of one recorded activity: its start time T, activity, crew, vehicle code, scope,
 * ferry flag, rule type, duty event, card slot and tachograph mode. SetT is the only member that
 * changes it.
 */
using VelvoVex.Core.DAO;
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital;
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Shared;
using System;

namespace VelvoVex.Tachomaster.DriversHours.Base.src
{
	public interface IDrivingData
	{
		long ActId { get; }
		DateTime T { get; }
		EDrive Act { get; }
		ECrew GetCrew();
		string VehCode { get; }
		EScope Scope { get; }
		bool FerryFlag { get; }
		ERuleType VehicleRule { get; }
		EDutyEvent Duty { get; }
		string C0 { get; }
		int C5 { get; }
		uint C8 { get; }
		CardSlotNumberCode Slot { get; }
		ETachoMode Mode { get; }
		void SetT(DateTime t);
	}
}
