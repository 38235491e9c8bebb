using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Lib;
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Shared;
using VelvoVex.Foundation.BaseException;

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// Persists tachograph history input records.
    /// </summary>
    [SqlName("tg_vt_input_log", false, true, false, false, false)]
    public class TgVtInputLog
    {
        /// <summary>
        /// Tachograph history acts
        /// </summary>
        public enum EAct
        {
            /// <summary>
            /// The Description text, not the number, is what _act writes to and parses from the act
            /// column. Changing a Description breaks reading rows already stored with the old text.
            /// </summary>
            [Description("work")]
            work = 0,
            [Description("poa")]
            poa = 1,
            [Description("rest")]
            rest = 2,
            [Description("drive")]
            drive = 3,
            [Description("begin-duty")]
            beginduty = 4,
            [Description("end-duty")]
            endduty = 5,
            [Description("speed-hi")]
            speedhi = 6,
            [Description("speed-lo")]
            speedlo = 7,
        }

        /// <summary>
        /// Serial ID of record
        /// </summary>
        [SqlName("id", PrimaryKey: true)]
        public long Id
        {
            get;
            private set;
        }

        /// <summary>
        /// The timestamp relates to
        /// </summary>
        [SqlName("t")]
        public DateTime T
        {
            get; set;
        }

        /// <summary>
        /// The 3-char company code of the tachograph involved.
        /// </summary>
        [SqlName("comp_code", false, true, false, false, false)]
        public string CompCode
        {
            get; private set;
        }

        /// <summary>
        /// The member code of the driver (valid for driver card users only).
        /// </summary>
        [SqlName("mem_code", false, true, false, false, false)]
        public int? MemCode
        {
            get; private set;
        }

        /// <summary>
        /// The 9-char vehicle code of the tachograph involved.
        /// </summary>
        [SqlName("veh_code", false, true, false, false, false)]
        public string VehCode
        {
            get; private set;
        }

        /// <summary>
        /// The 4-byte vehicle RTID of the tachograph involved.
        /// </summary>
        [SqlName("veh_rtid", false, true, false, false, false)]
        public int VehRtid
        {
            get; private set;
        }

        /// <summary>
        /// Maps the act column to Act through the EAct Description text.
        /// </summary>
        [SqlName("act", false, true, false, false, false)]
        public string _act
        {
            get { return Act.GetEnumDescription(); }
            set { Act = (EAct)EnumExtension.Parse(typeof(EAct), value); }
        }
        public EAct Act
        {
            get; private set;
        }

        /// <summary>
        /// Same scheme as _act, applied to the source column using EVTSource Descriptions.
        /// </summary>
        [SqlName("source", false, true, false, false, false)]
        public string _source
        {
            get { return Source.GetEnumDescription(); }
            set { Source = (EVTSource)EnumExtension.Parse(typeof(EVTSource), value); }
        }

        public EVTSource Source
        {
            get; private set;
        }

        /// <summary>
        /// Unlike act and source, slot is stored as the CardSlotNumberCode member name from
        /// ToString and parsed back from that name.
        /// </summary>
        [SqlName("slot", false, true, false, false, false)]
        public string _slot
        {
            get
            {
                string resultString = Slot.ToString();
                if (string.IsNullOrEmpty(resultString))
                {
                    throw new Exception($"Bad slot no.  Input slot = '{Slot}' output = '{resultString}'");
                }
                return resultString;
            }
            set
            {
                Slot = (CardSlotNumberCode)EnumExtension.Parse(typeof(CardSlotNumberCode), value);
            }
        }

        public CardSlotNumberCode Slot
        {
            get; private set;
        }

        [SqlName("place_name", false, true, false, false, false)]
        public string PlaceName
        {
            get; private set;
        }

        [SqlName("odo", false, true, false, false, false)]
        public int? Odo
        {
            get; private set;
        }

        [SqlName("speed_km_h", false, true, false, false, false)]
        public int? SpeedKmH
        {
            get; private set;
        }

        [SqlName("ignition_on", false, true, false, false, false)]
        public bool? IgnitionOn
        {
            get; set;
        }

        [SqlName("orig_id", false, true, false, false, false)]
        public long? OrigId
        {
            get; private set;
        }

        /// <summary>
        /// Flagged as a default timestamp. The public constructors leave Created at
        /// DateTime.MinValue, and only rows read back carry the stored value.
        /// </summary>
        [SqlName("created", CreatedTimeStamp: true)]
        public DateTime Created
        {
            get; set;
        }

        /// <summary>
        /// Carries no SqlName column mapping. Every constructor starts it at false.
        /// </summary>
        public bool RepeatMode
        {
            get; set;
        }

        override public string ToString()
        {
            return $"[TgVtInputLog " +
                $"Id='{Id}' " +
                $"T='{T.MyDt()}' " +
                $"CompCode='{CompCode}' " +
                $"MemCode='{MemCode}' " +
                $"VehCode='{VehCode}' " +
                $"VehRtid='{VehRtid}' " +
                $"Act='{Act}' " +
                $"Source='{Source}' " +
                $"Slot='{Slot}' " +
                $"PlaceName='{PlaceName}' " +
                $"Odo='{Odo}' " +
                $"SpeedKmH='{SpeedKmH}' " +
                $"OrigId='{OrigId}' "+
                $"IgnitonOn='{IgnitionOn}' " +
                $"Repeat='{RepeatMode}'" +
                $"]";
        }

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="t"></param>
        /// <param name="compCode"></param>
        /// <param name="memCode"></param>
        /// <param name="vehCode"></param>
        /// <param name="vehRtid"></param>
        /// <param name="act"></param>
        /// <param name="source"></param>
        /// <param name="slot"></param>
        /// <param name="placeName"></param>
        /// <param name="odo"></param>
        /// <param name="speedKmH"></param>
        public TgVtInputLog(DateTime t, string compCode, int? memCode, string vehCode, int vehRtid, EAct act, EVTSource source, CardSlotNumberCode slot, string placeName, int? odo, int? speedKmH, long? origId, bool? ignitionOn)
        {
            // For new records, Id stays 0 until Insert, and Created keeps its default. memCode may
            // be null for records not tied to a driver card.
            T = t;
            CompCode = compCode;
            MemCode = memCode;
            VehCode = vehCode;
            VehRtid = vehRtid;
            Act = act;
            Source = source;
            Slot = slot;
            PlaceName = placeName;
            Odo = odo;
            SpeedKmH = speedKmH;
            OrigId = origId;
            IgnitionOn = ignitionOn;

            RepeatMode = false;
        }

        /// <summary>
        /// Constructor for records read from the database.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="t"></param>
        /// <param name="compCode"></param>
        /// <param name="memCode"></param>
        /// <param name="vehCode"></param>
        /// <param name="vehRtid"></param>
        /// <param name="act"></param>
        /// <param name="source"></param>
        /// <param name="slot"></param>
        /// <param name="placeName"></param>
        /// <param name="odo"></param>
        /// <param name="speedKmH"></param>
        /// <param name="created"></param>
        private TgVtInputLog(long id, DateTime t, string compCode, int? memCode, string vehCode, int vehRtid, string act
            , string source, string slot, string placeName, int? odo, int? speedKmH, long? origId, DateTime created, bool? ignitionOn)
        {
            // Used by SelectList with raw column values. Act, source and slot go through the
            // string setters, so they are parsed from their stored text.
            Id = id;
            T = t;
            CompCode = compCode;
            MemCode = memCode;
            VehCode = vehCode;
            VehRtid = vehRtid;
            _act = act;
            _source = source;
            _slot = slot;
            PlaceName = placeName;
            Odo = odo;
            SpeedKmH = speedKmH;
            OrigId = origId;
            Created = created;
            IgnitionOn = ignitionOn;

            RepeatMode = false;
        }


        /// <summary>
        /// Constructors
        /// </summary>
        /// <param name="state"></param>
        /// <param name="memCode"></param>
        /// <param name="t"></param>
        /// <param name="act"></param>
        /// <param name="source"></param>
        /// <param name="slot"></param>
        /// <param name="placeName"></param>
        /// <param name="odo"></param>
        /// <param name="speedKmH"></param>
        public TgVtInputLog(TgTachoState state, int memCode, DateTime t, EAct act, EVTSource source, CardSlotNumberCode slot, string placeName, int? odo, int? speedKmH, long? origId, bool? ignitionOn)
        {
            // Takes the company code, vehicle code and rtid from state. memCode is required here,
            // unlike in the other public constructor.
            CompCode = state.CompCode;
            T = t;
            VehCode = state.VehCode;
            VehRtid = state.VehRtid;
            MemCode = memCode;
            Act = act;
            Source = source;
            Slot = slot;
            PlaceName = placeName;
            Odo = odo;
            SpeedKmH = speedKmH;
            OrigId = origId;
            IgnitionOn = ignitionOn;

            RepeatMode = false;
        }

        /// <summary>
        /// Saves an update.
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public string Update(ISql sql)
        {
            string updateStatement = SqlAtt.GetUpdateQuery(this);

            sql.ExecNon(updateStatement);

            return updateStatement;
        }

        /// <summary>
        /// Saves an insert.
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public string Insert(ISql sql)
        {
            string insertStatement = SqlAtt.GetInsertQuery(this, false, SqlAtt.EInsertOption.Default);

            sql.ExecNon(insertStatement);

            // Reads the id generated by the INSERT just run on this same connection.
            Id = sql.LastInsertID;

            return insertStatement;
        }

        /// <summary>
        /// Select a specific log event for a specific primary key.
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        static public TgVtInputLog Select(ISql sql, int id)
        {
            // id is an int, so this overload cannot reach ids above 2,147,483,647 although Id is a
            // long.
            string whereClause = "id = " + id.ToString();
            List<TgVtInputLog> selectedList = TgVtInputLog.SelectList(sql, whereClause);
            if (selectedList.Count == 0)
            {
                return null;
            }

            return selectedList[0];
        }

        /// <summary>
        /// Select a list of log events.
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="where"></param>
        /// <returns></returns>
        static public List<TgVtInputLog> SelectList(ISql sql, string where = null)
        {
            // where is raw SQL text appended after WHERE and may carry ORDER BY or LIMIT, as the
            // paged overload does. Values in it must already be escaped. Null or empty returns
            // every row.
            List<TgVtInputLog> list = new List<TgVtInputLog>();
            string query = "SELECT id, t, comp_code, mem_code, veh_code, veh_rtid, act, source, slot, place_name, odo, speed_km_h, orig_id, created, ignition_on FROM tg_vt_input_log";

            if (!string.IsNullOrEmpty(where))
            {
                query = query + " WHERE " + where;
            }

            int column = 0;
            using (IRtMySqlDataReader reader = sql.Exec(query))
            {
                while (reader.Read())
                {
                    column = 0;
                    // Arguments follow the SELECT column order. mem_code, place_name, odo,
                    // speed_km_h, orig_id and ignition_on are read with the nullable N readers.
                    TgVtInputLog item = new TgVtInputLog(
                        reader.GetInt64(column++)               // id
                        , reader.GetDateTime(column++)          // t
                        , reader.GetString(column++)            // comp_code
                        , reader.GetInt32N(column++)             // mem_code
                        , reader.GetString(column++)            // veh_code
                        , reader.GetInt32(column++)             // veh_rtid
                        , reader.GetString(column++)            // act
                        , reader.GetString(column++)            // source
                        , reader.GetString(column++)            // slot
                        , reader.GetStringN(column++)          // place_name
                        , reader.GetInt32N(column++)            // odo
                        , reader.GetInt32N(column++)            // speed_km_h
                        , reader.GetInt64N(column++)            // orig_id
                        , reader.GetDateTime(column++)          // created
                        , reader.GetBooleanN(column++)          // ignition_on
                        );
                    list.Add(item);
                }
            }

            return list;
        }

        /// <summary>
        /// Select a list of log events.
        /// Returns the details of the record with the maximum id - to be used to check for new records next time.
        /// </summary>
        /// <param name="sqlPar"></param>
        /// <param name="startPos">Starts reading imput_logn from this pos - beware of missed log records - so do not static this value.</param>
        /// <param name="maxId">The maximum id found - return the highest value from the returned list - without having to iterate the list (null=none found)</param>
        /// <param name="recordsRead">The total number of records read - without having to iterate the list</param>
        /// <param name="limit">null=default</param>
        /// <returns></returns>
        static public List<TgVtInputLog> SelectList(ISql sqlPar, long startPos, out long? maxId, out int recordsRead, int? limit = null)
        {
            // Reads from startPos inclusive. ORDER BY id makes LIMIT return the lowest ids first,
            // so among rows present at query time a page leaves no gap below maxId. To continue,
            // pass maxId + 1. For example, startPos 100 with limit 50 over ids 100 to 149 gives
            // maxId 149, so the next call starts at 150. Ids can have gaps, so recordsRead may be
            // less than maxId - startPos + 1.
            string query = "id >= " + startPos.ToString() + " ORDER BY id";

            if (limit != null)
            {
                // A null limit leaves the query unbounded, reading every row from startPos on.
                query = query + " LIMIT " + limit.ToString();
            }

            List<TgVtInputLog> dataCollected = SelectList(sqlPar, query);

            recordsRead = dataCollected.Count;
            if (dataCollected.Count > 0)
            {
                maxId = dataCollected.Max(x => x.Id);
            }
            else
            {
                // maxId is null only when no rows were read. Keep the same startPos for the next
                // call.
                maxId = null;
            }

            return dataCollected;
        }
    }
}
