/*
 * Holds one vehicle-usage period: vehicle code, begin and end time, odometer plus rec_id and
 * orig_id at each end, an optional card slot, and flags for repeated begin or end events. DtEnd
 * equal to DateTime.MinValue marks an open period. The basic constructors leave the period open,
 * and SetEnd closes it. Sorting compares begin times only, ascending or, while the static
 * SortReverse is set, descending.
 */
using System;
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Shared;

namespace VelvoVex.Core.DAO.Cache;
public class VehicleCacheRec_BeginEnd : IComparable<VehicleCacheRec_BeginEnd>
{
    #region Public variables

    public long RecIdBegin { get; private set; }
    public long RecIdEnd { get; private set; }
    public DateTime DtBegin { get; private set; }
    public DateTime DtEnd { get; private set; }
    public string VehCode { get; private set; }
    public int OdoBegin { get; private set; }
    public int OdoEnd { get; private set; }
    public long OrigIdBegin { get; private set; }
    public long OrigIdEnd { get; private set; }
    /// <summary>
    /// Set by the pairing code when a second begin or end arrives for the same open period;
    /// together with Length they decide IsMultipleRecord.
    /// </summary>
    public bool MultipleStart { get; set; }
    public bool MultipleEnd { get; set; }
    public int? Slot { get; private set; }

    /// <summary>
    /// Converts Slot to and from CardSlotNumberCode, passing through byte on read; null maps to
    /// null in both directions.
    /// </summary>
    public CardSlotNumberCode? SlotName
    {
        get => Slot.HasValue ? (CardSlotNumberCode)(byte)Slot.Value : null;
        set
        {
            if (value == null)
            {
                Slot = null;
                return;
            }

            Slot = (int)value.Value;
        }
    }

    #endregion

    #region Constructors & Setters


    public VehicleCacheRec_BeginEnd(DateTime dtBegin, string vehCode, int odoBegin, long recIdBegin, long origIdBegin, int? slot)
        : this(dtBegin, vehCode, odoBegin, recIdBegin, origIdBegin)
    {
        Slot = slot;
    }

    public VehicleCacheRec_BeginEnd(DateTime dtBegin, string vehCode, int odoBegin, long recIdBegin, long origIdBegin,
        CardSlotNumberCode? slot)
        : this(dtBegin, vehCode, odoBegin, recIdBegin, origIdBegin)
    {
        SlotName = slot;
    }

    public VehicleCacheRec_BeginEnd(DateTime dtBegin) : this(dtBegin, string.Empty, 0, 0, 0)
    {
    }

    /// <summary>
    /// Time-only periods have an empty vehicle code and zero odometer and ids.
    /// </summary>
    public VehicleCacheRec_BeginEnd(DateTime dtBegin, DateTime dtEnd)
        : this(dtBegin, dtEnd, string.Empty, 0, 0, 0, 0, 0, 0)
    {
    }

    public VehicleCacheRec_BeginEnd(DateTime dtBegin, DateTime dtEnd, string vehCode) : this(dtBegin, dtEnd, vehCode, 0,
        0, 0, 0, 0, 0)
    {
    }
        

    [Obsolete]
    public VehicleCacheRec_BeginEnd(DateTime dtBegin, string vehCode, int odoBegin, int? slot) : this(dtBegin, vehCode,
        odoBegin)
    {
        Slot = slot;
    }

    public VehicleCacheRec_BeginEnd(DateTime dtBegin, string vehCode, int odoBegin, CardSlotNumberCode? slot,
        long recIdBegin, long origIdBegin) : this(dtBegin, vehCode, odoBegin, recIdBegin, origIdBegin)
    {
        SlotName = slot;
    }
        /// <summary>
        /// Clone a record (for utility reasons or other needs)
        /// </summary>
        /// <param name="cloneSoure"></param>
        public VehicleCacheRec_BeginEnd(VehicleCacheRec_BeginEnd cloneSoure)
        {
            // Copies every stored property, including both multiple flags, so the copy can be
            // closed with SetEnd without changing the source.
            DtBegin = cloneSoure.DtBegin;
            DtEnd = cloneSoure.DtEnd;
            MultipleEnd = cloneSoure.MultipleEnd;
            MultipleStart = cloneSoure.MultipleStart;
            OdoBegin = cloneSoure.OdoBegin;
            OdoEnd = cloneSoure.OdoEnd;
            OrigIdBegin = cloneSoure.OrigIdBegin;
            OrigIdEnd = cloneSoure.OrigIdEnd;
            RecIdBegin = cloneSoure.RecIdBegin;
            RecIdEnd = cloneSoure.RecIdEnd;
            Slot = cloneSoure.Slot;
            VehCode = cloneSoure.VehCode;
        }


        [Obsolete]
    public VehicleCacheRec_BeginEnd(DateTime dtBegin, DateTime dtEnd, string vehCode, int odoBegin, int odoEnd) :
        this(dtBegin, vehCode, odoBegin)
    {
        DtEnd = dtEnd;
        OdoEnd = odoEnd;
    }

    public VehicleCacheRec_BeginEnd(DateTime dtBegin, DateTime dtEnd, string vehCode, int odoBegin, int odoEnd,
        long recIdBegin, long origIdBegin) : this(dtBegin, vehCode, odoBegin, recIdBegin, origIdBegin)
    {
        DtEnd = dtEnd;
        OdoEnd = odoEnd;
    }

    /// <summary>
    /// Leaves RecIdBegin and OrigIdBegin at their default of 0.
    /// </summary>
    [Obsolete]
    public VehicleCacheRec_BeginEnd(DateTime dtBegin, string vehCode, int odoBegin)
    {
        VehCode = vehCode;
        DtBegin = dtBegin;
        DtEnd = DateTime.MinValue;
        OdoBegin = odoBegin;
        OdoEnd = 0;
        Slot = null;
        MultipleStart = false;
        MultipleEnd = false;
    }

    public VehicleCacheRec_BeginEnd(DateTime dtBegin, DateTime dtEnd, string vehCode, int odoBegin, int odoEnd,
        long recIdBegin, long recIdEnd, long origIdBegin, long origIdEnd) : this(dtBegin, vehCode, odoBegin, recIdBegin,
        origIdBegin)
    {
        DtEnd = dtEnd;
        OdoEnd = odoEnd;
        RecIdEnd = recIdEnd;
        OrigIdEnd = origIdEnd;
    }

    /// <summary>
    /// Base for most other constructors: sets the begin values and leaves the period open, with
    /// DtEnd at MinValue, end odometer and ids at 0, no slot and both multiple flags cleared.
    /// </summary>
    public VehicleCacheRec_BeginEnd(DateTime dtBegin, string vehCode, int odoBegin, long recIdBegin, long origIdBegin)
    {
        VehCode = vehCode;
        DtBegin = dtBegin;
        DtEnd = DateTime.MinValue;
        OdoBegin = odoBegin;
        OdoEnd = 0;
        Slot = null;
        RecIdBegin = recIdBegin;
        RecIdEnd = 0;
        OrigIdBegin = origIdBegin;
        OrigIdEnd = 0;
        MultipleStart = false;
        MultipleEnd = false;
    }

    public void SetZeroSeconds()
    {
        DtBegin = DtBegin.ZeroSeconds();
        // DtEnd is changed only when set, so an open period keeps the MinValue marker that
        // DoesHaveEndTime tests.
        if (DtEnd != DateTime.MinValue)
        {
            DtEnd = DtEnd.ZeroSeconds();
        }
    }

    [Obsolete]
    public void SetEnd(DateTime dtEnd, int odoEnd)
    {
        OdoEnd = odoEnd;
        DtEnd = dtEnd;
    }


    /// <summary>
    /// Overwrites any earlier end; the pairing code calls it again for each repeated end, so the
    /// last end wins.
    /// </summary>
    public void SetEnd(DateTime dtEnd, int odoEnd, long recIdEnd, long origIdEnd)
    {
        OdoEnd = odoEnd;
        DtEnd = dtEnd;
        RecIdEnd = recIdEnd;
        OrigIdEnd = origIdEnd;
    }

    #endregion

    /// <summary>
    /// True if full record
    /// </summary>
    public bool DoesHaveEndTime => DtEnd != DateTime.MinValue;
    /// <summary>
    /// Never null; for an open period DtEnd is MinValue, so the result is negative.
    /// </summary>
    public TimeSpan? Length => DtEnd - DtBegin;

    /// <summary>
    /// True only for a closed period with a repeated begin or end that spans more than 48 hours. A
    /// 74-hour period with MultipleEnd gives true, a 30-hour one gives false, and exactly 48 hours
    /// gives false.
    /// </summary>
    public bool IsMultipleRecord
    {
        get
        {
            if (DtEnd != DateTime.MinValue)
            {
                if (MultipleStart || MultipleEnd)
                {
                    if (Length > TimeSpan.FromHours(48))
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }

    [System.Diagnostics.DebuggerStepThrough]
    public override string ToString()
    {
        return string.Format(
            "[TgVehCahe DtBegin='{0}' DtEnd='{1}' VehCode='{2}' OdoBegin='{3}' OdoEnd='{4}' Slot='{5}']",
            DtBegin.MyDt(), DtEnd.MyDt(), VehCode, OdoBegin, OdoEnd.ToString(), SlotName);
    }

    public override int GetHashCode()
    {
        // Combines the vehicle code, the formatted begin and end and Slot, so records that differ
        // only in odometer or ids hash alike.
        var sCombinedKey = VehCode + "-" + DtBegin.MyDt() + "-" + DtEnd.MyDt() + "-" + Slot;
        return (sCombinedKey).GetHashCode();
    }

    /// <summary>
    /// Compares DtBegin only, so periods with the same begin compare equal whatever their vehicle;
    /// other must not be null.
    /// </summary>
    public int CompareTo(VehicleCacheRec_BeginEnd other)
    {
        if (SortReverse)
        {
            if (DtBegin > other.DtBegin)
            {
                return -1;
            }

            if (DtBegin < other.DtBegin)
            {
                return 1;
            }

            return 0;
        }

        if (DtBegin > other.DtBegin)
        {
            return 1;
        }

        if (DtBegin < other.DtBegin)
        {
            return -1;
        }

        return 0;
    }

    /// <summary>
    /// Static, so it flips the order of every sort of these records in the process, including the
    /// result of GetVehicleDataWithinTimeRange.
    /// </summary>
    public static bool SortReverse;
}
