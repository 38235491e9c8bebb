/*
 * Declares the column half of TgTachoState, which maps one vehicle's tacho state row to
 * tg_tacho_state through SqlName attributes, with veh_rtid as the primary key. Enum values are
 * stored as text. The underscore-prefixed string properties carry the mapped columns and convert
 * to and from the typed enum properties, so other code reads and writes the typed ones. GetMemCode
 * resolves a card slot to one of the two member code columns.
 */
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital;
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Shared;
using System;
using System.ComponentModel;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("tg_tacho_state")]
    public partial class TgTachoState
    {
        [SqlName("veh_rtid", PrimaryKey: true)]
        public int VehRtid { get; set; }

        [SqlName("comp_code")]
        public string CompCode { get; set; }

        [SqlName("veh_code")]
        public string VehCode { get; set; }


        /// <summary>
        /// Slot0 and NotApplicable both resolve to MemCode0, so a reading without a slot is treated
        /// as the first slot. Any other slot value throws, while a null result means that slot
        /// holds no member code.
        /// </summary>
        public int? GetMemCode(CardSlotNumberCode slot)
        {
            switch (slot)
            {
                case CardSlotNumberCode.Slot0:
                case CardSlotNumberCode.NotApplicable:
                    return MemCode0;
                case CardSlotNumberCode.Slot1:
                    return MemCode1;
                default:
                    throw new Exception("Unhandled CardSlotNumberCode: " + slot.ToString());
            }
        }

        [SqlName("mem_code_0")]
        public int? MemCode0 { get; set; }

        [SqlName("mem_code_1")]
        public int? MemCode1 { get; set; }

        /// <summary>
        /// This is the text form of TachoMode0 for the tacho_mode_0 column. A null on either side
        /// stays null, and a non-null string is parsed back into ETachoMode through
        /// EnumExtension.Parse.
        /// </summary>
        [SqlName("tacho_mode_0")]
        public string _tachoMode0
        {
            get
            {
                return TachoMode0 == null ? null : TachoMode0.GetEnumDescription();
            }
            set
            {
                TachoMode0 = value == null ? null : (ETachoMode)EnumExtension.Parse(typeof(ETachoMode), value);
            }
        }

        public ETachoMode? TachoMode0 { get; set; }

        /// <summary>
        /// Same conversion as _tachoMode0, for the second slot's tacho_mode_1 column.
        /// </summary>
        [SqlName("tacho_mode_1")]
        public string _tachoMode1
        {
            get
            {
                return TachoMode1 == null ? null : TachoMode1.GetEnumDescription();
            }
            set
            {
                TachoMode1 = value == null ? null : (ETachoMode)EnumExtension.Parse(typeof(ETachoMode), value);
            }
        }

        public ETachoMode? TachoMode1 { get; set; }

        [SqlName("odo")]
        public int? Odo { get; set; }

        [SqlName("speed_km_h")]
        public int? SpeedKmH { get; set; }

        [SqlName("ignition_on")]
        public bool? IgnitionOn { get; set; }

        /// <summary>
        /// There is no null guard here, unlike the mode columns, because Source is a non-nullable
        /// enum and SelectList reads the column as a non-null string.
        /// </summary>
        [SqlName("source")]
        public string _source
        {
            get { return Source.GetEnumDescription(); }
            set { Source = (EVTSource)EnumExtension.Parse(typeof(EVTSource), value); }
        }

        public EVTSource Source { get; set; }

        [SqlName("tacho_type")]
        public string _tachoType
        {
            get { return TachoType.GetEnumDescription(); }
            set { TachoType = (ETachoType)EnumExtension.Parse(typeof(ETachoType), value); }
        }

        public ETachoType TachoType { get; set; }

        /// <summary>
        /// The Description strings are what the _tachoType getter writes to tacho_type, so changing
        /// one alters the stored text for that member.
        /// </summary>
        public enum ETachoType
        {
            [Description("unknown")]
            unknown,

            [Description("vt")]
            vt,

            [Description("real")]
            real
        }


        [SqlName("t_last_data")]
        public DateTime? TLastData { get; set; }

        [SqlName("t_last_falcon_data")]
        public DateTime? TLastFalconData { get; set; }

        /// <summary>
        /// The per-source timestamps have private setters, so they change only through the
        /// constructors and SetTimeAndSource, and the latter also moves TLastData along with them.
        /// </summary>
        [SqlName("t_last_vt_data")]
        public DateTime? TLastVtData { get; private set; }

        [SqlName("t_last_wtd_data")]
        public DateTime? TLastWtdData { get; private set; }

        [SqlName("t_last_card_data")]
        public DateTime? TLastCardData { get; private set; }

        /// <summary>
        /// Created and Updated are filled from the row by SelectList; the public enum-based
        /// constructor leaves both at DateTime's default.
        /// </summary>
        [SqlName("created", CreatedTimeStamp: true)]
        public DateTime Created { get; private set; }

        [SqlName("updated", ReadOnly: true)]
        public DateTime Updated { get; private set; }

        /// <summary>
        /// Timestamps are formatted through MyDt, while the enums print by their member names
        /// rather than their Description text.
        /// </summary>
        public override string ToString()
        {
            return string.Format("[TgTachoState VehRtid='{0}' CompCode='{1}' VehCode='{2}' MemCode0='{3}' MemCode1='{4}' TachoMode0='{5}' TachoMode1='{6}' Odo='{7}' SpeedKmH='{8}' IgnitionOn='{9}' Source='{10}' TachoType='{11}' TLastData='{12}' TLastFalconData='{13}' TLastDriverData='{14}' TLastWtdData='{15}' TLastCardDate='{16}' ]",
                VehRtid,
                CompCode,
                VehCode,
                MemCode0,
                MemCode1,
                TachoMode0,
                TachoMode1,
                Odo,
                SpeedKmH,
                IgnitionOn,
                Source,
                TachoType,
                TLastData.MyDt(),
                TLastFalconData.MyDt(),
                TLastVtData.MyDt(),
                TLastWtdData.MyDt(),
                TLastCardData.MyDt()
            );
        }
    }
}
