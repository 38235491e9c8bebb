/*
 * Maps the fl_state_2 table, with one row per terminal_id, onto FlState2 objects and provides
 * single-row update and insert, a keyed select, a filtered list select and a batched bulk insert,
 * all through ISql. Two enum properties are stored as strings: wrapper properties convert them
 * through EnumExtension when values are read from the database or written to it. The static event
 * helpers keep per-terminal counters in this table. A process-wide set of terminal ids that are
 * known to have a row lets the existence check and creating INSERT run only once per terminal,
 * before each UPDATE that adds one to a tally and stamps its time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Foundation.BaseException;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("fl_state_2")]
    public class FlState2 : IDbCrud
    {
        #region Inner Types

        public enum EDotLastMode
        {
            [Description("u")]
            u = 0,
            [Description("w")]
            w = 1,
            [Description("r")]
            r = 2,
            [Description("d")]
            d = 3,
            [Description("a")]
            a = 4
        }

        public enum EDotLastModeSource
        {
            [Description("u")]
            u = 0,
            [Description("f")]
            f = 1,
            [Description("c")]
            c = 2,
            [Description("k")]
            k = 3
        }
        #endregion

        #region properties

        /// <summary>
        /// terminal_id is the key that Select filters on and that ToString_PrimaryKey prints. It is
        /// read with GetString rather than GetStringN in SelectList.
        /// </summary>
        [SqlName("terminal_id", true)]
        public string TerminalId { get; set; }

        [SqlName("comp_code")]
        public string CompCode { get; set; }

        [SqlName("veh_code")]
        public string VehCode { get; set; }

        [SqlName("tml_falcon_modes_tally")]
        public int TmlFalconModesTally { get; set; }

        [SqlName("tml_falcon_modes_last")]
        public DateTime? TmlFalconModesLast { get; set; }

        [SqlName("tml_falcon_dds_tally")]
        public int TmlFalconDdsTally { get; set; }

        [SqlName("tml_falcon_dds_last")]
        public DateTime? TmlFalconDdsLast { get; set; }

        [SqlName("tml_tachosys_modes_tally")]
        public int TmlTachosysModesTally { get; set; }

        [SqlName("tml_tachosys_modes_last")]
        public DateTime? TmlTachosysModesLast { get; set; }

        [SqlName("tml_tachosys_dds_tally")]
        public int TmlTachosysDdsTally { get; set; }

        [SqlName("tml_tachosys_dds_last")]
        public DateTime? TmlTachosysDdsLast { get; set; }

        [SqlName("tml_vt_mode_tally")]
        public int TmlVtModeTally { get; set; }

        [SqlName("tml_vt_mode_last")]
        public DateTime? TmlVtModeLast { get; set; }

        [SqlName("dot_sqrl_pwr")]
        public bool DotSqrlPwr { get; set; }

        /// <summary>
        /// This string view of DotLastMode is what the SqlName attribute maps to the column. The
        /// getter converts the enum through EnumExtension.GetEnumDescription, and the setter parses
        /// the text back into the enum through EnumExtension.Parse.
        /// </summary>
        [SqlName("dot_last_mode")]
        public string _dotLastMode
        {
            get { return EnumExtension.GetEnumDescription(DotLastMode); }
            set { DotLastMode = (EDotLastMode)EnumExtension.Parse(typeof(EDotLastMode), value); }
        }

        public EDotLastMode DotLastMode { get; set; }

        [SqlName("dot_last_mode_t")]
        public DateTime? DotLastModeT { get; set; }

        /// <summary>
        /// This is the string counterpart of DotLastModeSource and works the same way as
        /// _dotLastMode.
        /// </summary>
        [SqlName("dot_last_mode_source")]
        public string _dotLastModeSource
        {
            get { return EnumExtension.GetEnumDescription(DotLastModeSource); }
            set { DotLastModeSource = (EDotLastModeSource)EnumExtension.Parse(typeof(EDotLastModeSource), value); }
        }

        public EDotLastModeSource DotLastModeSource { get; set; }

        [SqlName("dot_last_mode_ign")]
        public bool DotLastModeIgn { get; set; }

        [SqlName("dot_install_complete")]
        public bool DotInstallComplete { get; set; }

        [SqlName("dot_install_complete_t")]
        public DateTime? DotInstallCompleteT { get; set; }

        [SqlName("dot_install_complete_clear")]
        public bool DotInstallCompleteClear { get; set; }

        [SqlName("dot_install_complete_user")]
        public string DotInstallCompleteUser { get; set; }

        [SqlName("dot_install_complete_notes")]
        public string DotInstallCompleteNotes { get; set; }

        /// <summary>
        /// Created and Updated are not in the public constructor. They are set only by the private
        /// constructor that SelectList uses, so an object built by callers keeps DateTime.MinValue
        /// in both until it is reloaded.
        /// </summary>
        [SqlName("created", false, true, false, true)]
        public DateTime Created { get; set; }

        [SqlName("updated", false, true, false, true)]
        public DateTime Updated { get; set; }

        [SqlName("parked_veh")]
        public int? ParkedVeh { get; set; }

        #endregion

        #region to_string

        public override string ToString()
        {
            return string.Format("[FlState2 TerminalId='{0}' CompCode='{1}' VehCode='{2}' TmlFalconModesTally='{3}' TmlFalconModesLast='{4}' TmlFalconDdsTally='{5}' TmlFalconDdsLast='{6}' TmlTachosysModesTally='{7}' TmlTachosysModesLast='{8}' TmlTachosysDdsTally='{9}' TmlTachosysDdsLast='{10}' TmlVtModeTally='{11}' TmlVtModeLast='{12}' DotSqrlPwr='{13}' DotLastMode='{14}' DotLastModeT='{15}' DotLastModeSource='{16}' DotLastModeIgn='{17}' DotInstallComplete='{18}' DotInstallCompleteT='{19}' DotInstallCompleteClear='{20}' DotInstallCompleteUser='{21}' DotInstallCompleteNotes='{22}' ParkedVeh='{23}' ]",
                TerminalId, CompCode, VehCode,
                TmlFalconModesTally, TmlFalconModesLast.MyDt(),
                TmlFalconDdsTally, TmlFalconDdsLast.MyDt(),
                TmlTachosysModesTally, TmlTachosysModesLast.MyDt(),
                TmlTachosysDdsTally, TmlTachosysDdsLast.MyDt(),
                TmlVtModeTally, TmlVtModeLast.MyDt(),
                DotSqrlPwr, DotLastMode, DotLastModeT.MyDt(), DotLastModeSource, DotLastModeIgn,
                DotInstallComplete, DotInstallCompleteT.MyDt(), DotInstallCompleteClear,
                DotInstallCompleteUser, DotInstallCompleteNotes, ParkedVeh);
        }

        /// <summary>
        /// Prints only the key column, which is enough to identify the row.
        /// </summary>
        public string ToString_PrimaryKey()
        {
            return string.Format("[PK TerminalId='{0}' ]", TerminalId);
        }

        #endregion

        #region constructors

        /// <summary>
        /// Builds a row from typed values, taking the enums directly rather than their text.
        /// Created and Updated are left at their defaults.
        /// </summary>
        public FlState2(string terminalId, string compCode, string vehCode, int tmlFalconModesTally, DateTime? tmlFalconModesLast, int tmlFalconDdsTally, DateTime? tmlFalconDdsLast, int tmlTachosysModesTally, DateTime? tmlTachosysModesLast, int tmlTachosysDdsTally, DateTime? tmlTachosysDdsLast, int tmlVtModeTally, DateTime? tmlVtModeLast, bool dotSqrlPwr, EDotLastMode dotLastMode, DateTime? dotLastModeT, EDotLastModeSource dotLastModeSource, bool dotLastModeIgn, bool dotInstallComplete, DateTime? dotInstallCompleteT, bool dotInstallCompleteClear, string dotInstallCompleteUser, string dotInstallCompleteNotes, int? parkedVeh)
        {
            TerminalId = terminalId;
            CompCode = compCode;
            VehCode = vehCode;
            TmlFalconModesTally = tmlFalconModesTally;
            TmlFalconModesLast = tmlFalconModesLast;
            TmlFalconDdsTally = tmlFalconDdsTally;
            TmlFalconDdsLast = tmlFalconDdsLast;
            TmlTachosysModesTally = tmlTachosysModesTally;
            TmlTachosysModesLast = tmlTachosysModesLast;
            TmlTachosysDdsTally = tmlTachosysDdsTally;
            TmlTachosysDdsLast = tmlTachosysDdsLast;
            TmlVtModeTally = tmlVtModeTally;
            TmlVtModeLast = tmlVtModeLast;
            DotSqrlPwr = dotSqrlPwr;
            DotLastMode = dotLastMode;
            DotLastModeT = dotLastModeT;
            DotLastModeSource = dotLastModeSource;
            DotLastModeIgn = dotLastModeIgn;
            DotInstallComplete = dotInstallComplete;
            DotInstallCompleteT = dotInstallCompleteT;
            DotInstallCompleteClear = dotInstallCompleteClear;
            DotInstallCompleteUser = dotInstallCompleteUser;
            DotInstallCompleteNotes = dotInstallCompleteNotes;
            ParkedVeh = parkedVeh;
        }

        /// <summary>
        /// Used only by SelectList. The parameters must follow the exact column order of its
        /// SELECT, and the two enum arguments arrive as database text. Assigning them to
        /// _dotLastMode and _dotLastModeSource runs EnumExtension.Parse to set the enum properties.
        /// </summary>
        private FlState2(string terminalId, string compCode, string vehCode, int tmlFalconModesTally, DateTime? tmlFalconModesLast, int tmlFalconDdsTally, DateTime? tmlFalconDdsLast, int tmlTachosysModesTally, DateTime? tmlTachosysModesLast, int tmlTachosysDdsTally, DateTime? tmlTachosysDdsLast, int tmlVtModeTally, DateTime? tmlVtModeLast, bool dotSqrlPwr, string dotLastMode, DateTime? dotLastModeT, string dotLastModeSource, bool dotLastModeIgn, bool dotInstallComplete, DateTime? dotInstallCompleteT, bool dotInstallCompleteClear, string dotInstallCompleteUser, string dotInstallCompleteNotes, DateTime created, DateTime updated, int? parkedVeh)
        {
            TerminalId = terminalId;
            CompCode = compCode;
            VehCode = vehCode;
            TmlFalconModesTally = tmlFalconModesTally;
            TmlFalconModesLast = tmlFalconModesLast;
            TmlFalconDdsTally = tmlFalconDdsTally;
            TmlFalconDdsLast = tmlFalconDdsLast;
            TmlTachosysModesTally = tmlTachosysModesTally;
            TmlTachosysModesLast = tmlTachosysModesLast;
            TmlTachosysDdsTally = tmlTachosysDdsTally;
            TmlTachosysDdsLast = tmlTachosysDdsLast;
            TmlVtModeTally = tmlVtModeTally;
            TmlVtModeLast = tmlVtModeLast;
            DotSqrlPwr = dotSqrlPwr;
            _dotLastMode = dotLastMode;
            DotLastModeT = dotLastModeT;
            _dotLastModeSource = dotLastModeSource;
            DotLastModeIgn = dotLastModeIgn;
            DotInstallComplete = dotInstallComplete;
            DotInstallCompleteT = dotInstallCompleteT;
            DotInstallCompleteClear = dotInstallCompleteClear;
            DotInstallCompleteUser = dotInstallCompleteUser;
            DotInstallCompleteNotes = dotInstallCompleteNotes;
            Created = created;
            Updated = updated;
            ParkedVeh = parkedVeh;
        }

        #endregion

        #region crud

        /// <summary>
        /// The statement built by SqlAtt is executed and then returned to the caller as text.
        /// </summary>
        public string Update(ISql sql)
        {
            string qs = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(qs);
            return qs;
        }

        public string Insert(ISql sql)
        {
            // This overload uses the plain insert option and always includes the primary key.
            return Insert(sql, SqlAtt.EInsertOption.insert);
        }

        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            string qs = SqlAtt.GetInsertQuery(this, true, insertOption);
            sql.ExecNon(qs);
            return qs;
        }

        /// <summary>
        /// The id is escaped by sql.Esc before it is placed in the WHERE text. If no row matches,
        /// the method returns null, and if several rows came back it would return the first one.
        /// </summary>
        public static FlState2 Select(ISql sql, string terminalId)
        {
            string where = "terminal_id = " + sql.Esc(terminalId);
            List<FlState2> list = SelectList(sql, where);
            if (list.Count == 0)
            {
                return null;
            }
            return list[0];
        }

        /// <summary>
        /// where is added after WHERE as raw SQL, so callers must escape any values in it
        /// themselves, as Select does. Null or empty where returns every row in the table.
        /// </summary>
        public static List<FlState2> SelectList(ISql sql, string where = null)
        {
            List<FlState2> list = new List<FlState2>();
            // The column order here decides the reader index for each field. Adding or moving a
            // column means changing this list, the reader calls below and the private constructor
            // together.
            string qs = "SELECT terminal_id, comp_code, veh_code, tml_falcon_modes_tally, tml_falcon_modes_last, tml_falcon_dds_tally, tml_falcon_dds_last, tml_tachosys_modes_tally, tml_tachosys_modes_last, tml_tachosys_dds_tally, tml_tachosys_dds_last, tml_vt_mode_tally, tml_vt_mode_last, dot_sqrl_pwr, dot_last_mode, dot_last_mode_t, dot_last_mode_source, dot_last_mode_ign, dot_install_complete, dot_install_complete_t, dot_install_complete_clear, dot_install_complete_user, dot_install_complete_notes, created, updated, parked_veh FROM fl_state_2";
            if (!string.IsNullOrEmpty(where))
            {
                qs = qs + " WHERE " + where;
            }
            int i = 0;
            using (IRtMySqlDataReader dr = sql.Exec(qs))
            {
                while (dr.Read())
                {
                    // i is reset for each row, and each i++ moves it to the next column. For
                    // example, index 13 is dot_sqrl_pwr, read with GetBoolean.
                    i = 0;
                    FlState2 item = new FlState2(dr.GetString(i++), dr.GetStringN(i++), dr.GetStringN(i++), dr.GetInt32(i++), dr.GetDateTimeN(i++), dr.GetInt32(i++), dr.GetDateTimeN(i++), dr.GetInt32(i++), dr.GetDateTimeN(i++), dr.GetInt32(i++), dr.GetDateTimeN(i++), dr.GetInt32(i++), dr.GetDateTimeN(i++), dr.GetBoolean(i++), dr.GetString(i++), dr.GetDateTimeN(i++), dr.GetString(i++), dr.GetBoolean(i++), dr.GetBoolean(i++), dr.GetDateTimeN(i++), dr.GetBoolean(i++), dr.GetStringN(i++), dr.GetStringN(i++), dr.GetDateTime(i++), dr.GetDateTime(i++), dr.GetInt32N(i++));
                    list.Add(item);
                }
            }
            return list;
        }

        #endregion

        #region bulk_insert

        /// <summary>
        /// Works the same way as FlState.BulkInsert: the INSERT header is written at the start of
        /// each batch and rows are joined with commas. A batch is flushed once the buffer passes
        /// SqlAtt.maxPacketSize - 1024, and whatever remains is sent at the end.
        /// </summary>
        public static void BulkInsert(ISql sql, IEnumerable<FlState2> items, bool includePrimaryKey = true, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.insert)
        {
            if (items == null || items.Count() == 0)
            {
                return;
            }
            StringBuilder sb = new StringBuilder();
            foreach (var item in items)
            {
                if (sb.Length == 0)
                {
                    sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
                }
                else
                {
                    sb.Append(", ");
                }
                sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
                if (sb.Length > SqlAtt.maxPacketSize - 1024)
                {
                    sql.ExecNon(sb);
                    sb.Length = 0;
                }
            }
            if (sb.Length > 0)
            {
                sql.ExecNon(sb);
            }
        }

        #endregion

        #region memory

        /// <summary>
        /// Holds terminal ids that already have a row in fl_state_2, or that had an INSERT IGNORE
        /// issued for them. The set is static and shared by every caller in the process, and it is
        /// also the lock object. Nothing in this class removes entries, so it grows by one for each
        /// distinct terminal seen.
        /// </summary>
        private static HashSet<string> _htInsertValid = new HashSet<string>();

        #endregion

        #region event processors

        /// <summary>
        /// Each public wrapper takes (compCode, vehCode, terminalId) but passes terminalId first to
        /// IncTmlField_int. The fieldName argument is one of five fixed column prefixes.
        /// </summary>
        public static void IncTmlFalconModes(ISql sqlNdb, string compCode, string vehCode, string terminalId)
        {
            IncTmlField_int(sqlNdb, terminalId, compCode, vehCode, "tml_falcon_modes");
        }

        public static void IncTmlFalconDds(ISql sqlNdb, string compCode, string vehCode, string terminalId)
        {
            IncTmlField_int(sqlNdb, terminalId, compCode, vehCode, "tml_falcon_dds");
        }

        public static void IncTmlTachosysModes(ISql sqlNdb, string compCode, string vehCode, string terminalId)
        {
            IncTmlField_int(sqlNdb, terminalId, compCode, vehCode, "tml_tachosys_modes");
        }

        public static void IncTmlTachosysDds(ISql sqlNdb, string compCode, string vehCode, string terminalId)
        {
            IncTmlField_int(sqlNdb, terminalId, compCode, vehCode, "tml_tachosys_dds");
        }

        public static void IncTmlVTModes(ISql sqlNdb, string compCode, string vehCode, string terminalId)
        {
            IncTmlField_int(sqlNdb, terminalId, compCode, vehCode, "tml_vt_mode");
        }
        
        /// <summary>
        /// fieldName is a column prefix joined directly into the SQL, so only the constant prefixes
        /// from the wrappers above should reach it. Any exception is caught and passed to
        /// RTException.AddException, which means callers never see a failure.
        /// </summary>
        private static void IncTmlField_int(ISql sqlNdb, string terminalId, string compCode, string vehCode, string fieldName)
        {
            try
            {
                string qs = null;
                // The lock stays held across the COUNT and INSERT calls. First-time checks for
                // different terminals therefore wait for each other, but ids already in the set
                // skip the database entirely.
                lock (_htInsertValid)
                {
                    if (!_htInsertValid.Contains(terminalId))
                    {
                        qs = "SELECT COUNT(*) FROM fl_state_2 WHERE terminal_id = " + sqlNdb.Esc(terminalId);
                        // INSERT IGNORE also handles a row created by another process between the
                        // COUNT and this insert. Only the three id columns are given, and the rest
                        // of the row takes the table defaults.
                        if (sqlNdb.ExecScInt(qs) == 0)
                        {
                            qs = "INSERT IGNORE INTO fl_state_2 (terminal_id, comp_code, veh_code) VALUES (" + sqlNdb.Esc(terminalId) + "," + sqlNdb.Esc(compCode) + "," + sqlNdb.Esc(vehCode) + ")";
                            sqlNdb.ExecNon(qs);
                        }
                        // The id is added only after the check and insert succeed. If either
                        // throws, control jumps to the catch, and the next call for that terminal
                        // checks again.
                        _htInsertValid.Add(terminalId);
                    }
                }
                // For fieldName "tml_vt_mode" this builds tml_vt_mode_tally = tml_vt_mode_tally +
                // 1 and tml_vt_mode_last = NOW(). It also overwrites comp_code and veh_code with
                // the values from this call, so the row keeps the latest company and vehicle for
                // the terminal.
                qs = "UPDATE fl_state_2 SET ";
                qs += fieldName + "_tally = " + fieldName + "_tally + 1";
                qs += ", " + fieldName + "_last = NOW()";
                qs += ", comp_code = " + sqlNdb.Esc(compCode);
                qs += ", veh_code = " + sqlNdb.Esc(vehCode);
                qs += " WHERE terminal_id = " + sqlNdb.Esc(terminalId);
                sqlNdb.ExecNon(qs);
            }
            catch (Exception e)
            {
                RTException.AddException(e);
            }
        }

        #endregion
    }
}
