/*
 * Maps rows of the tg_act table to timestamped activity entries tied to a card slot, with two
 * nested enums whose Description texts are what the table stores. The DrivingStatus and Activity
 * enum properties have no SqlName of their own. The string wrappers _drivingStatus and _activity
 * carry the column names: they turn an enum into its Description on the way out and parse the text
 * back on the way in. New rows come from the public constructor and get their Id after Insert,
 * while SelectList rebuilds stored rows through a private constructor.
 */
using System.ComponentModel;
using System.Diagnostics;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Shared;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("tg_act")]
    public class TgAct_Rrid
    {
        [SqlName("id", true)]
        public int Id { get; private set; }
        [SqlName("t")]
        public DateTime T { get; private set; }
        [SqlName("slot")]
        public byte Slot { get; private set; }
        /// <summary>
        /// For example, DrivingStatus crew makes the getter return the Description "crew" for
        /// driving_status; the setter passes the column text to the Parse extension on the enum
        /// type and casts the result back.
        /// </summary>
        [SqlName("driving_status")]
        public string _drivingStatus
        {
            get
            {
                return DrivingStatus.GetEnumDescription(); ;
            }
            set
            {
                DrivingStatus = (EDrivingStatus) typeof(EDrivingStatus).Parse(value);
            }
        }
        /// <summary>
        /// It has no SqlName attribute, so its value reaches and leaves the driving_status column
        /// only through _drivingStatus.
        /// </summary>
        public EDrivingStatus DrivingStatus { get; private set; }
        [SqlName("card_inserted")]
        public bool CardInserted { get; private set; }
        /// <summary>
        /// This is the same round trip as _drivingStatus; for example, Activity.Driving is stored
        /// as "Driving" and parsed back from it.
        /// </summary>
        [SqlName("activity")]
        public string _activity
        {
            get
            {
                return Activity.GetEnumDescription(); ;
            }
            set
            {
                Activity = (EActivity)typeof(EActivity).Parse(value);
            }
        }
        public EActivity Activity { get; private set; }
        [SqlName("manual_entry")]
        public byte ManualEntry { get; private set; }
        [SqlName("orig_id")]
        public long? OrigId { get; private set; }
        [SqlName("created", false, true, false, true)]
        public DateTime Created { get; private set; }
        [DebuggerStepThrough]
        public override string ToString()
        {
            return $"[TgAct Id='{Id}'"
                    + $" T='{T.MyDt()}'"
                    + $" Slot='{Slot}'"
                    + $" DrivingStatus='{DrivingStatus}'"
                    + $" CardInserted='{CardInserted}'"
                    + $" Activity='{Activity}'"
                    + $" ManualEntry='{ManualEntry}'"
                    + $" OrigId='{OrigId}' ]";
        }
        /// <summary>
        /// Used for new entries: the slot code is narrowed to byte, and Id and Created stay at
        /// their defaults until Insert assigns Id.
        /// </summary>
        [DebuggerStepThrough]
        public TgAct_Rrid(DateTime t, CardSlotNumberCode slot, EDrivingStatus drivingStatus, bool cardInserted, EActivity activity, byte manualEntry, long? origId) { T = t; Slot = (byte)slot; DrivingStatus = drivingStatus; CardInserted = cardInserted; Activity = activity; ManualEntry = manualEntry; OrigId = origId; }
        /// <summary>
        /// SelectList is the only caller; the constructor assigns through _drivingStatus and
        /// _activity so the stored text is parsed into the enums, and it is the only path here that
        /// sets Created.
        /// </summary>
        [DebuggerStepThrough]
        TgAct_Rrid(int id, DateTime t, byte slot, string drivingStatus, bool cardInserted, string activity, byte manualEntry, long? origId, DateTime created)
        {
            Id = id;
            T = t;
            Slot = slot;
            _drivingStatus = drivingStatus;
            CardInserted = cardInserted;
            _activity = activity;
            ManualEntry = manualEntry;
            OrigId = origId;
            Created = created;
        }
        [DebuggerStepThrough]
        public string Update(ISql sql)
        {
            var q = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(q);
            return q;
        }
        [DebuggerStepThrough]
        public string Insert(ISql sql)
        {
            // Passes false to GetInsertQuery, unlike the two parse tables, then copies the
            // connection's LastInsertID into Id as an int, so the instance carries its new row id
            // after the call.
            var q = SqlAtt.GetInsertQuery(this, false);
            sql.ExecNon(q);
            Id = (int)sql.LastInsertID;
            return q;
        }
        [DebuggerStepThrough]
        public static TgAct_Rrid? Select(ISql sql, int id)
        {
            // Unlike the other Select methods shown, this one passes the id through sql.Esc before
            // placing it in the filter.
            var w = "id = " + sql.Esc(id);
            var list = SelectList(sql, w);
            if (list.Count == 0) return null;
            return list[0];
        }
        [DebuggerStepThrough]
        public static List<TgAct_Rrid> SelectList(ISql sql, string? where = null)
        {
            var list = new List<TgAct_Rrid>();
            var q = "SELECT id, t, slot, driving_status, card_inserted, activity, manual_entry, orig_id, created FROM tg_act";
            if (!string.IsNullOrEmpty(where)) q += " WHERE " + where;
            // Nine positional reads match the SELECT; driving_status and activity come back as
            // strings for the private constructor to parse, and orig_id is read with GetInt64N to
            // fit the nullable OrigId.
            int i = 0; using (var reader = sql.Exec(q)) { while (reader.Read()) { i = 0; var dao = new TgAct_Rrid(reader.GetInt32(i++), reader.GetDateTime(i++), reader.GetByte(i++), reader.GetString(i++), reader.GetBoolean(i++), reader.GetString(i++), reader.GetByte(i++), reader.GetInt64N(i++), reader.GetDateTime(i++)); list.Add(dao); } }

            return list;
        }

        /// <summary>
        /// The numeric values run from 0 to 4, but the wrapper properties exchange the Description
        /// strings with the table, not these numbers.
        /// </summary>
        public enum EActivity
        {
            [Description("Rest")]
            Rest = 0,
            [Description("Availability")]
            Availability = 1,
            [Description("Work")]
            Work = 2,
            [Description("Driving")]
            Driving = 3,
            [Description("Unknown")]
            Unknown = 4,
        }
        /// <summary>
        /// The lower-case member names match their Description strings, so the stored text equals
        /// the enum name.
        /// </summary>
        public enum EDrivingStatus
        {
            [Description("single")]
            single = 0,
            [Description("crew")]
            crew = 1,
            [Description("unknown")]
            unknown = 2,

        }

    }
}
