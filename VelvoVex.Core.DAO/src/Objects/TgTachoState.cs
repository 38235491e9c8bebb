/*
 * Adds construction and persistence to TgTachoState. SelectList reads rows with a fixed SELECT
 * whose column positions must line up with the private string-based constructor. The three
 * single-row lookups wrap SelectList with a WHERE fragment and take the first match. Insert and
 * Update build their SQL from the attribute mapping, run it on the given ISql and return the query
 * text. SetTimeAndSource and the slot helpers keep the per-source timestamps and the two member
 * code slots consistent.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Shared;
using System;
using System.Collections.Generic;
using System.Text;

namespace VelvoVex.Core.DAO.Objects
{
    public partial class TgTachoState
    {
        /// <summary>
        /// Parameterless constructor for filling a new row property by property before Insert.
        /// </summary>
        public TgTachoState()
        {
        }

        /// <summary>
        /// Called only by SelectList. The tacho modes, source and type arrive as raw column text
        /// and are assigned through the underscore properties, so their setters parse them into the
        /// enums.
        /// </summary>
        private TgTachoState(
            // all parameters
            int vehRtid,
            string compCode,
            string vehCode,
            int? memCode0,
            int? memCode1,
            string tachoMode0,
            string tachoMode1,
            int? odo,
            int? speedKmH,
            bool? ignitionOn,
            string source,
            string tachoType,
            DateTime? tLastData,
            DateTime? tLastFalconData,
            DateTime? tLastDriverData,
            DateTime? tLastWtdData,
            DateTime created,
            DateTime updated,
            DateTime? tLastCardData)
        {
            VehRtid = vehRtid;
            CompCode = compCode;
            VehCode = vehCode;
            MemCode0 = memCode0;
            MemCode1 = memCode1;
            this._tachoMode0 = tachoMode0;
            this._tachoMode1 = tachoMode1;
            Odo = odo;
            SpeedKmH = speedKmH;
            IgnitionOn = ignitionOn;
            this._source = source;
            this._tachoType = tachoType;
            TLastData = tLastData;
            TLastFalconData = tLastFalconData;
            // The tLastDriverData argument carries the t_last_vt_data column value into
            // TLastVtData.
            TLastVtData = tLastDriverData;
            TLastWtdData = tLastWtdData;
            Created = created;
            Updated = updated;
            TLastCardData = tLastCardData;
        }

        /// <summary>
        /// Public constructor taking typed enums. Created and Updated are not parameters and stay
        /// at their defaults until the row is read back through SelectList.
        /// </summary>
        public TgTachoState(
           // all parameters
           int vehRtid,
           string compCode,
           string vehCode,
           int? memCode0,
           int? memCode1,
           ETachoMode? tachoMode0,
           ETachoMode? tachoMode1,
           int? odo,
           int? speedKmH,
           bool? ignitionOn,
           EVTSource source,
           ETachoType tachoType,
           DateTime? tLastData,
           DateTime? tLastFalconData,
           DateTime? tLastDriverData,
           DateTime? tLastWtdData,
           DateTime? tLastCardData)
        {
            VehRtid = vehRtid;
            CompCode = compCode;
            VehCode = vehCode;
            MemCode0 = memCode0;
            MemCode1 = memCode1;
            TachoMode0 = tachoMode0;
            TachoMode1 = tachoMode1;
            Odo = odo;
            SpeedKmH = speedKmH;
            IgnitionOn = ignitionOn;
            Source = source;
            TachoType = tachoType;
            TLastData = tLastData;
            TLastFalconData = tLastFalconData;
            TLastVtData = tLastDriverData;
            TLastWtdData = tLastWtdData;
            TLastCardData = tLastCardData;
        }

        /// <summary>
        /// Runs an UPDATE that SqlAtt builds from the mapped properties, then returns the executed
        /// SQL text.
        /// </summary>
        public string Update(ISql sqlPar)
        {
            string query = SqlAtt.GetUpdateQuery(this);
            sqlPar.ExecNon(query);
            return query;
        }

        /// <summary>
        /// The key column is written from VehRtid and nothing is read back afterwards, so VehRtid
        /// must already hold the vehicle's id before calling.
        /// </summary>
        public string Insert(ISql sqlPar)
        {
            string query = SqlAtt.GetInsertQuery(this, includePrimaryKey: true, insertOption: SqlAtt.EInsertOption.Regular);
            sqlPar.ExecNon(query);
            return query;
        }

        /// <summary>
        /// Returns null when no row has this veh_rtid; the integer is concatenated directly into
        /// the condition.
        /// </summary>
        public static TgTachoState SelectVeh(ISql sqlPar, int vehRtid)
        {
            string where = "veh_rtid = " + vehRtid.ToString();
            List<TgTachoState> result = SelectList(sqlPar, where);
            if (result.Count == 0)
                return null;
            return result[0];
        }

        /// <summary>
        /// Matches the member code in either slot. If several rows match, the query has no ORDER
        /// BY, so which one comes first is up to the database. GetSlotFromMemCode then tells which
        /// slot the code sits in.
        /// </summary>
        public static TgTachoState SelectMem(ISql sqlPar, int memCode)
        {
            string where = "(mem_code_0 = " + memCode.ToString() + " OR mem_code_1 = " + memCode.ToString() + ")";
            List<TgTachoState> result = SelectList(sqlPar, where);
            if (result.Count == 0)
                return null;
            return result[0];
        }

        public static TgTachoState Select(ISql sqlPar, string compCode, string vehCode)
        {
            // Both text codes pass through sqlPar.Esc before being spliced into the WHERE clause.
            string where = "comp_code = " + sqlPar.Esc(compCode) + " AND veh_code = " + sqlPar.Esc(vehCode);
            List<TgTachoState> result = SelectList(sqlPar, where);
            if (result.Count == 0)
                return null;
            return result[0];
        }

        /// <summary>
        /// The where argument is appended verbatim after WHERE, so callers pass a ready fragment;
        /// null or empty selects every row of the table.
        /// </summary>
        public static List<TgTachoState> SelectList(ISql sqlPar, string where = null)
        {
            List<TgTachoState> result = new List<TgTachoState>();
            string query = "SELECT veh_rtid, comp_code, veh_code, mem_code_0, mem_code_1, tacho_mode_0, tacho_mode_1, odo, speed_km_h, ignition_on, source, tacho_type, t_last_data, t_last_falcon_data, t_last_vt_data, t_last_wtd_data, created, updated, t_last_card_data FROM tg_tacho_state";
            if (!string.IsNullOrEmpty(where))
                query += " WHERE " + where;
            // i is a running column index that restarts for each row, so the argument order below
            // must match the SELECT list. For example, source is column 10 and t_last_card_data,
            // listed last, is column 18, so a new column has to go in at the same position in both
            // places.
            int i = 0;
            using (IRtMySqlDataReader reader = sqlPar.Exec(query))
            {
                while (reader.Read())
                {
                    i = 0;
                    TgTachoState item = new(
                        vehRtid: reader.GetInt32(i++),
                        compCode: reader.GetString(i++),
                        vehCode: reader.GetString(i++),
                        memCode0: reader.GetInt32N(i++),
                        memCode1: reader.GetInt32N(i++),
                        tachoMode0: reader.GetStringN(i++),
                        tachoMode1: reader.GetStringN(i++),
                        odo: reader.GetInt32N(i++),
                        speedKmH: reader.GetInt32N(i++),
                        ignitionOn: reader.GetBooleanN(i++),
                        source: reader.GetString(i++),
                        tachoType: reader.GetString(i++),
                        tLastData: reader.GetDateTimeN(i++),
                        tLastFalconData: reader.GetDateTimeN(i++),
                        tLastDriverData: reader.GetDateTimeN(i++),
                        tLastWtdData: reader.GetDateTimeN(i++),
                        created: reader.GetDateTime(i++),
                        updated: reader.GetDateTime(i++),
                        tLastCardData: reader.GetDateTimeN(i++)
                    );
                    result.Add(item);
                }
            }
            return result;
        }

        /// <summary>
        /// Records that data arrived from a source at time t. The matching per-source timestamp is
        /// set first, then TLastData and Source. An unhandled source throws before any field
        /// changes, so the object is not left partly updated.
        /// </summary>
        public void SetTimeAndSource(EVTSource source, DateTime t)
        {
            switch (source)
            {
                case EVTSource.vt:
                    TLastVtData = t;
                    break;
                case EVTSource.falcon:
                    TLastFalconData = t;
                    break;
                case EVTSource.wtd:
                    TLastWtdData = t;
                    break;
                case EVTSource.card:
                    TLastCardData = t;
                    break;
                default:
                    throw new Exception("Unhandled EVTource: " + source.ToString());
            }
            // always update last data time, too
            TLastData = t;
            Source = source;
        }

        /// <summary>
        /// Slot0 is checked first, so if both codes equal memCode the result is Slot0. A null slot
        /// code never equals an int, so with MemCode0 = null and MemCode1 = 42, the value 42 gives
        /// Slot1.
        /// </summary>
        public CardSlotNumberCode? GetSlotFromMemCode(int memCode)
        {
            if (MemCode0 == memCode)
                return CardSlotNumberCode.Slot0;
            if (MemCode1 == memCode)
                return CardSlotNumberCode.Slot1;

            // no slot found for given memcode
            return null;
        }

        /// <summary>
        /// Same mapping as GetMemCode, with NotApplicable also falling back to MemCode0.
        /// </summary>
        public int? GetMemCodeFromSlot(CardSlotNumberCode slot)
        {
            switch (slot)
            {
                case CardSlotNumberCode.Slot0:
                case CardSlotNumberCode.NotApplicable:
                    return MemCode0;
                case CardSlotNumberCode.Slot1:
                    return MemCode1;
                default:
                    throw new Exception("Bad slot: " + slot.ToString());
            }
        }
    }
}
