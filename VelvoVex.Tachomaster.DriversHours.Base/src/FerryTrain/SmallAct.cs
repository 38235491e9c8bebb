/*
 * Minimal IDrivingData holding just a time, an activity, a ferry flag and a scope, the four
 * members the ferry/train rest parse reads. All other members throw NotSupportedException, so a
 * SmallAct can only be passed to code that touches those four.
 */
using VelvoVex.Core.DAO;
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Shared;
using System;

namespace VelvoVex.Tachomaster.DriversHours.Base.src.FerryTrain
{
	public class SmallAct :IDrivingData
	{
		public long ActId => throw new NotSupportedException();

		public DateTime T { get; private set; }

		public EDrive Act { get; private set; }

		public ECrew GetCrew() {
			throw new NotSupportedException();
		}

		public string VehCode => throw new NotSupportedException();

		public EScope Scope { get; private set; }

		public bool FerryFlag { get; private set; }

		public ERuleType VehicleRule => throw new NotSupportedException();

		public EDutyEvent Duty => throw new NotSupportedException();

		public string C0 => throw new NotSupportedException();

		public int C5 => throw new NotSupportedException();

		public uint C8 => throw new NotSupportedException();

		public CardSlotNumberCode Slot => throw new NotSupportedException();

		public ETachoMode Mode => throw new NotSupportedException();

		public void SetT(DateTime t) {
			throw new NotSupportedException();
		}

		/// <summary>
		/// Scope defaults to immediate, which the parse needs in order to count Act as driving or
		/// work; with any other scope the parse treats the item as unknown, like rest.
		/// </summary>
		public SmallAct(EDrive act, DateTime t, bool ferryFlag = false,EScope scope = EScope.immediate)
		{
			T = t;
			Act = act;
			FerryFlag = ferryFlag;
			Scope = scope;
		}

		public override string ToString() {
			return $"[TestAct t='{T.MyDtMin()}' act='{Act}' ferryFlag='{FerryFlag}' scope='{Scope}']";
		}
	}
}
