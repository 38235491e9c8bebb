/*
 * Reads rows of er_comp_settings_audit into objects, with no insert or update path. SelectList
 * builds a SELECT, adds an optional raw WHERE clause, and reads each row by column position into
 * the private constructor. The constructor assigns the dml and part_of_pilot text through the
 * string properties, which parse it into the Dml and PartOfPilot enums. Select wraps SelectList
 * for a single id and returns the first row or null.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;

namespace VelvoVex.Core.DAO.Objects {
    /// <summary>
    /// Read-only mapping like ErCompanySettingsAudit. Instances come only from SelectList.
    /// </summary>
    [SqlName("er_comp_settings_audit")]
    public class ErCompSettingsAudit {
        [SqlName("id", PrimaryKey: true)]
        public ulong Id { get; private set; }
        [SqlName("t", ReadOnly: true)]
        public DateTime T { get; private set; }
        /// <summary>
        /// Text form of Dml. The enum is set only through this setter.
        /// </summary>
        [SqlName("dml")]
        public string _dml { get { return Dml.GetEnumDescription(); } set { Dml = (EDml)EnumExtension.Parse(typeof(EDml), value); } }
        public EDml Dml { get; private set; }
        [SqlName("comp_code")]
        public string CompCode { get; private set; }
        /// <summary>
        /// Nullable. GetInt64N maps a NULL er_id to null.
        /// </summary>
        [SqlName("er_id")]
        public long? ErId { get; private set; }
        [SqlName("start_date")]
        public DateTime? StartDate { get; private set; }
        [SqlName("four_week_start_date")]
        public DateTime? FourWeekStartDate { get; private set; }
        /// <summary>
        /// Text form of PartOfPilot, parsed into the enum when a row is read.
        /// </summary>
        [SqlName("part_of_pilot")]
        public string _partOfPilot { get { return PartOfPilot.GetEnumDescription(); } set { PartOfPilot = (EPartOfPilot)EnumExtension.Parse(typeof(EPartOfPilot), value); } }
        /// <summary>
        /// There is no SqlName on this property, so the column value reaches it only through the
        /// _partOfPilot setter.
        /// </summary>
        public EPartOfPilot PartOfPilot { get; private set; }
        [SqlName("live")]
        public bool Live { get; private set; }

        public override string ToString() {
            // T is not printed. A null ErId appears as empty text, and the nullable dates are
            // formatted with MyDt.
            return string.Format("[ErCompSettingsAudit Id='{0}' Dml='{1}' CompCode='{2}' ErId='{3}' StartDate='{4}' FourWeekStartDate='{5}' PartOfPilot='{6}' Live='{7}' ]", Id, Dml, CompCode, ErId, StartDate.MyDt(), FourWeekStartDate.MyDt(), PartOfPilot, Live);
        }
        private ErCompSettingsAudit(ulong id, DateTime t, string dml, string compCode, long? erId, DateTime? startDate, DateTime? fourWeekStartDate, string partOfPilot, bool live) {
            Id = id;
            T = t;
            // Assigning the raw text through _dml, rather than to Dml, is what turns the stored
            // string into the enum value.
            _dml = dml;
            CompCode = compCode;
            ErId = erId;
            StartDate = startDate;
            FourWeekStartDate = fourWeekStartDate;
            _partOfPilot = partOfPilot;
            Live = live;
        }
        /// <summary>
        /// The int parameter limits lookups to ids up to 2,147,483,647, though Id is ulong.
        /// </summary>
        public static ErCompSettingsAudit Select(ISql sql, int id) {
            // The id goes into the clause through id.ToString(), without sql.Esc.
            string where = "id = " + id.ToString();

            // id is the column marked as the primary key, so at most one row is expected here.
            List<ErCompSettingsAudit> objList = SelectList(sql, where);
            if (objList.Count == 0) { return null; }

            return objList[0];
        }
        /// <summary>
        /// where is raw SQL placed after WHERE, so callers must escape any values in it. A null or
        /// empty where reads the whole table.
        /// </summary>
        public static List<ErCompSettingsAudit> SelectList(ISql sql, string where = null) {
            List<ErCompSettingsAudit> items = new List<ErCompSettingsAudit>();

            string query = "SELECT id, t, dml, comp_code, er_id, start_date, four_week_start_date, part_of_pilot, live FROM er_comp_settings_audit";

            if (!string.IsNullOrEmpty(where)) { query += " WHERE " + where; }

            int col = 0;
            using (IRtMySqlDataReader reader = sql.Exec(query)) {
                while (reader.Read()) {
                    // col is reset for every row, so each row's reads start again at the first
                    // column.
                    col = 0;
                    // Positional reads. Order must match the SELECT list and the constructor
                    // parameters.
                    ErCompSettingsAudit item = new ErCompSettingsAudit(
                          reader.GetUInt64(col++)
                        , reader.GetDateTime(col++)
                        , reader.GetString(col++)
                        , reader.GetString(col++)
                        , reader.GetInt64N(col++)
                        , reader.GetDateTimeN(col++)
                        , reader.GetDateTimeN(col++)
                        , reader.GetString(col++)
                        , reader.GetBoolean(col++)
                    );

                    items.Add(item);
                }
            }
            // Returns an empty list, not null, when no rows match.
            return items;
        }
    }
}
