using System;

namespace VelvoVex.Core.DAO.Cache
{
	// Optimized for a file reader - which can store many thousands.

	public class VehicleCacheRec_Simple : IComparable<VehicleCacheRec_Simple>
	{
		public DateTime Dt { get; private set; }
		public string VehCode { get; private set; }
		public int Odo { get; private set; }
		public long RecId { get; private set; }
		public long OrigId { get; private set; }

		/// <summary>
		/// Leaves RecId and OrigId at 0.
		/// </summary>
		[Obsolete]
		public VehicleCacheRec_Simple(DateTime dt, string vehCode, int odo)
		{
			Dt = dt.ZeroSeconds();      // sestricts to 1min precision - because that is all we get from DG card records
			VehCode = vehCode;
			Odo = odo;
		}

		public VehicleCacheRec_Simple(DateTime dt, string vehCode, int odo, long recId, long origId)
		{
			Dt = dt.ZeroSeconds();      // sestricts to 1min precision - because that is all we get from DG card records
			VehCode = vehCode;
			Odo = odo;
			RecId = recId;
			OrigId = origId;
		}

		public override string ToString()
		{
			return string.Format("[VehList dt='{0}' veh='{1}' odo='{2}']", Dt.MyDtMin(), VehCode, Odo);
		}

		/// <summary>
		/// Vehicle code and odometer play no part, so two records in the same minute compare as
		/// equal whatever vehicle they belong to.
		/// </summary>
		public int CompareTo(VehicleCacheRec_Simple other)
		{
			return Dt.CompareTo(other.Dt);      // sort by date only  - times same as other.dt will be mixed at random.
		}

		// -------------------------------------------------------------------------------------------------------
		// Cache Key
		public static string Key(string vehCode, DateTime dt)
		{
			return vehCode + "_" + dt.MyDtMin();
		}

		/// <summary>
		/// Dt is already cut to the minute, so two readings of one vehicle within the same minute
		/// give the same key.
		/// </summary>
		public string Key()
		{
			return Key(VehCode, Dt);
		}
	}
}
