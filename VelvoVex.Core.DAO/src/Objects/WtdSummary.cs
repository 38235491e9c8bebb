/*
 * Maps rows of the wtd_summary table to objects and back: each persisted property carries a
 * SqlName attribute naming its column. SelectList builds a SELECT with an optional WHERE clause
 * and reads each row by column position into the full constructor. Select narrows that to one
 * rec_id. Insert and Update run the query text from GetInsertQuery or GetUpdateQuery through ISql
 * and return that text. The period is held as an EPeriod but crosses the column boundary as text
 * through _period.
 */
using System;
using System.Collections.Generic;
using System.Text;
using VelvoVex.Data.DataClients.Lib;
using VelvoVex.Core.DAO.Objects;
using System.ComponentModel;
using static VelvoVex.Core.DAO.Objects.WtdSummary;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("wtd_summary", false, true, false, false, false)]
    public class WtdSummary
    {
        [SqlName("rec_id", true, true, false, false, false)]
        public long RecId { get; private set; }

        [SqlName("mem_code", false, true, false, false, false)]
        public int MemCode { get; private set; }

        [SqlName("comp_code", false, true, false, false, false)]
        public string CompCode { get; private set; }

        /// <summary>
        /// Column-facing string form of Period. The getter returns the enum's Description text, and
        /// the setter parses the incoming text back into EPeriod. Because each description equals
        /// its member name, "week" becomes EPeriod.week and comes back as "week".
        /// </summary>
        [SqlName("period", false, true, false, false, false)]
        public string _period
        {
            get
            {
                return this.Period.GetEnumDescription();
            }
            set
            {
                this.Period = (EPeriod)typeof(EPeriod).Parse(value);
            }
        }

        /// <summary>
        /// Has no SqlName of its own, so it is written and read only through _period.
        /// </summary>
        public EPeriod Period { get; private set; }

        [SqlName("t", false, true, false, false, false)]
        public DateTime T { get; private set; }

        [SqlName("work_mins", false, true, false, false, false)]
        public int WorkMins { get; private set; }

        [SqlName("break_mins", false, true, false, false, false)]
        public int BreakMins { get; private set; }

        [SqlName("poa_mins", false, true, false, false, false)]
        public int PoaMins { get; private set; }

        [SqlName("leave_mins", false, true, false, false, false)]
        public int LeaveMins { get; private set; }

        [SqlName("WPE", false, true, false, false, false)]
        public int Wpe { get; private set; }

        [SqlName("IB", false, true, false, false, false)]
        public int Ib { get; private set; }

        [SqlName("MWW", false, true, false, false, false)]
        public int Mww { get; private set; }

        [SqlName("AWW", false, true, false, false, false)]
        public int Aww { get; private set; }

        [SqlName("TFE", false, true, false, false, false)]
        public int Tfe { get; private set; }

        [SqlName("last_update", false, true, false, true, false)]
        public DateTime LastUpdate { get; private set; }

        [System.Diagnostics.DebuggerStepThrough]
        public override string ToString()
        {
            // Omits LastUpdate, and formats T with MyDt rather than the default DateTime
            // formatting.
            return $"[WtdSummary RecId='{RecId}' MemCode='{MemCode}' CompCode='{CompCode}' Period='{Period}' T='{T.MyDt()}' WorkMins='{WorkMins}' BreakMins='{BreakMins}' PoaMins='{PoaMins}' LeaveMins='{LeaveMins}' Wpe='{Wpe}' Ib='{Ib}' Mww='{Mww}' Aww='{Aww}' Tfe='{Tfe}' ]";
        }

        public WtdSummary () {} 

        /// <summary>
        /// Sets only RecId; every other property keeps its default (zero, null, DateTime.MinValue,
        /// EPeriod.day). The int argument is widened to the long RecId.
        /// </summary>
        public WtdSummary(int recId)
        {
            this.RecId = recId;
        }

        public WtdSummary(
            long recId, 
            int memCode, 
            string compCode, 
            string period, 
            DateTime t, 
            int workMins, 
            int breakMins, 
            int poaMins, 
            int leaveMins, 
            int wpe, 
            int ib, 
            int mww, 
            int aww, 
            int tfe, 
            DateTime lastUpdate)
        {
            this.RecId = recId;
            this.MemCode = memCode;
            this.CompCode = compCode;
            // Assigns through _period rather than Period, so the raw column text is parsed into
            // the enum here.
            this._period = period;
            this.T = t;
            this.WorkMins = workMins;
            this.BreakMins = breakMins;
            this.PoaMins = poaMins;
            this.LeaveMins = leaveMins;
            this.Wpe = wpe;
            this.Ib = ib;
            this.Mww = mww;
            this.Aww = aww;
            this.Tfe = tfe;
            this.LastUpdate = lastUpdate;
        }

        /// <summary>
        /// Returns the executed query text, so a caller can log exactly what ran.
        /// </summary>
        public string Update(ISql sql)
        { 
            string updateQuery = this.GetUpdateQuery();
            sql.ExecNon(updateQuery);
            return updateQuery;
        }

        public string Insert(ISql sql)
        {
            // RecId is read from sql.LastInsertID only after ExecNon, because the database assigns
            // the id during the insert.
            string insertQuery = this.GetInsertQuery();
            sql.ExecNon(insertQuery);
            this.RecId = sql.LastInsertID;
            return insertQuery;
        }

        /// <summary>
        /// Each Description matches its member name, which the _period getter and setter rely on to
        /// round-trip values.
        /// </summary>
        public enum EPeriod
        {

            [Description("day")]
            day,

            [Description("week")]
            week,

            [Description("month")]
            month,

            [Description("year")]
            year,

        }

        public static WtdSummary Select(ISql sql, int recId)
        {
            // The id is an int, so the filter is a plain numeric comparison, for example "rec_id =
            // 42".
            string where = $"rec_id = {recId}";
            List<WtdSummary> wtdSummaryS = SelectList(sql, where);
            // No matching row yields null rather than an exception. With several matches, only the
            // first one read is returned.
            if (wtdSummaryS.Count == 0)
            {
                return null;
            }

            return wtdSummaryS[0];
        }

        /// <summary>
        /// The where text is appended verbatim after WHERE. Null or empty returns every row in the
        /// table.
        /// </summary>
        public static List<WtdSummary> SelectList(ISql sql, string? where = null)
        {
            List<WtdSummary> wtdSummaryS = new List<WtdSummary>();

            // The column order here must match both the reader indexes below and the constructor's
            // parameter order. Reordering either one shifts values into the wrong properties.
            string query = @"SELECT rec_id, mem_code, comp_code, period, t, work_mins, break_mins, poa_mins, leave_mins, WPE, IB, MWW, AWW, TFE, last_update FROM wtd_summary";
            if (!string.IsNullOrEmpty(where))
            {
                query += $" WHERE {where}";
            }

            int i = 0;
            using (IRtMySqlDataReader reader = sql.Exec(query))
            {
                while (reader.Read())
                {
                    // Resets the index for each row, so rec_id is read at 0, comp_code at 2
                    // through GetStringN, period at 3, and last_update at 14.
                    i = 0;
                    WtdSummary wtdSummary = new WtdSummary
                        (
                        reader.GetInt64(i++),
                        reader.GetInt32(i++),
                        reader.GetStringN(i++),
                        reader.GetString(i++),
                        reader.GetDateTime(i++),
                        reader.GetInt32(i++),
                        reader.GetInt32(i++),
                        reader.GetInt32(i++),
                        reader.GetInt32(i++),
                        reader.GetInt32(i++),
                        reader.GetInt32(i++),
                        reader.GetInt32(i++),
                        reader.GetInt32(i++),
                        reader.GetInt32(i++),
                        reader.GetDateTime(i++)
                        );
                    wtdSummaryS.Add(wtdSummary);
                }
            }
            return wtdSummaryS;
        }
    }
}
