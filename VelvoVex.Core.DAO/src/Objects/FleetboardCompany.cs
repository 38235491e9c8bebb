/*
 * Maps rows of the fleetboard_company table to objects and back. Each row holds a company's code,
 * login, live flags, run counters and error fields, plus a second set of fields suffixed Pa. A new
 * record is built with the public constructor and written with Insert, which copies the generated
 * key back into Id. Reads go through SelectList, which runs a fixed column list and passes each
 * row, by position, to the private constructor. Update and Insert get their SQL text from SqlAtt,
 * run it on the given ISql and return it, while BulkInsert packs many records into size-capped
 * multi-row statements.
 */
using MySqlConnector;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("fleetboard_company")]
    public class FleetboardCompany : IDbCrud
    {
        /// <summary>
        /// Id has a private setter, so only Insert (from LastInsertID) and the private constructor
        /// fill it; a record built with the public constructor reads 0 until it is inserted.
        /// </summary>
        [SqlName("id", true, true, false, false, true)]
        public Int32 Id { get; private set; }

        [SqlName("comp_code", false, true, false, false, false)]
        public String CompCode { get; set; }

        [SqlName("is_live", false, true, false, false, false)]
        public bool IsLive { get; set; }

        [SqlName("username", false, true, false, false, false)]
        public String Username { get; set; }

        /// <summary>
        /// The password is held and written as a plain string; ToString is the member here that
        /// masks it.
        /// </summary>
        [SqlName("pass", false, true, false, false, false)]
        public String Pass { get; set; }

        [SqlName("fleet_name", false, true, false, false, false)]
        public String FleetName { get; set; }


        [SqlName("last_run", false, true, false, false, false)]
        public DateTime? LastRun { get; set; }

        [SqlName("total_runs", false, true, false, false, false)]
        public int TotalRuns { get; set; }

        [SqlName("in_error", false, true, false, false, false)]
        public bool InError { get; set; }

        [SqlName("last_error", false, true, false, false, false)]
        public String LastError { get; set; }

        [SqlName("last_driver_pa_count", false, true, false, false, false)]
        public int LastDriverPaCount { get; set; }

        [SqlName("is_live_pa", false, true, false, false, false)]
        public bool IsLivePa { get; set; }


        /// <summary>
        /// Created and Updated share a different attribute flag from the other columns and have
        /// private setters, so only rows read back through SelectList fill them.
        /// </summary>
        [SqlName("created", false, true, false, true, false)]
        public DateTime Created { get; private set; }

        [SqlName("updated", false, true, false, true, false)]
        public DateTime Updated { get; private set; }


        /// <summary>
        /// The column and property keep the spelling last_drvier_download_count, and the SELECT
        /// list in SelectList uses the same spelling.
        /// </summary>
        [SqlName("last_drvier_download_count", false, true, false, false, false)]
        public int LastDrvierDownloadCount { get; set; }
        [SqlName("last_vu_download_count", false, true, false, false, false)]
        public int LastVuDownloadCount { get; set; }

        [SqlName("last_run_pa", false, true, false, false, false)]
        public DateTime? LastRunPa { get; set; }

        [SqlName("total_runs_pa", false, true, false, false, false)]
        public int TotalRunsPa { get; set; }

        [SqlName("in_error_pa", false, true, false, false, false)]
        public bool InErrorPa { get; set; }

        [SqlName("last_error_pa", false, true, false, false, false)]
        public String LastErrorPa { get; set; }

        [SqlName("summary_processed_date", false, true, false, false, false)]
        public DateTime? SummaryProcessedDate { get; set; }

        [SqlName("summary_processed_count", false, true, false, false, false)]
        public int SummaryProcessedCount { get; set; }


        #region Constructors

        /// <summary>
        /// Considered to be the default constructor
        /// </summary>
        public FleetboardCompany
        (
                String compCode
                , bool isLive
                , String username
                , String pass
                , String fleetName
                , DateTime? lastRun
                , int totalRuns
                , bool inError
                , String lastError
                , int lastDriverPaCount
                , bool isLivePa
                , int lastDrvierDownloadCount
                , int lastVuDownloadCount
                , DateTime? lastRunPa
                , int totalRunsPa
                , bool inErrorPa
                , String lastErrorPa
                , DateTime? summaryProcessedDate
                , int summaryProcessedCount)
        {
            // Id, Created and Updated are left at their defaults here; they get values only from
            // Insert or when the row is read back.
            CompCode = compCode;
            IsLive = isLive;
            Username = username;
            Pass = pass;
            FleetName = fleetName;
            LastRun = lastRun;
            TotalRuns = totalRuns;
            InError = inError;
            LastError = lastError;
            LastDriverPaCount = lastDriverPaCount;
            IsLivePa = isLivePa;
            LastDrvierDownloadCount = lastDrvierDownloadCount;
            LastVuDownloadCount = lastVuDownloadCount;
            LastRunPa = lastRunPa;
            TotalRunsPa = totalRunsPa;
            InErrorPa = inErrorPa;
            LastErrorPa = lastErrorPa;
            SummaryProcessedDate = summaryProcessedDate;
            SummaryProcessedCount = summaryProcessedCount;
        }

        /// <summary>
        /// Considered to be the default private constructor
        /// </summary>
        private FleetboardCompany
        (
                Int32 id
                , String compCode
                , bool isLive
                , String username
                , String pass
                , String fleetName
                , DateTime? lastRun
                , int totalRuns
                , bool inError
                , String lastError
                , int lastDriverPaCount
                , bool isLivePa
                , DateTime created
                , DateTime updated
                , int lastDrvierDownloadCount
                , int lastVuDownloadCount
                , DateTime? lastRunPa
                , int totalRunsPa
                , bool inErrorPa
                , String lastErrorPa
                , DateTime? summaryProcessedDate
                , int summaryProcessedCount)
        {
            // Only SelectList calls this, passing the columns in SELECT order, which makes it the
            // one path that sets Created and Updated.
            Id = id;
            CompCode = compCode;
            IsLive = isLive;
            Username = username;
            Pass = pass;
            FleetName = fleetName;
            LastRun = lastRun;
            TotalRuns = totalRuns;
            InError = inError;
            LastError = lastError;
            LastDriverPaCount = lastDriverPaCount;
            IsLivePa = isLivePa;
            Created = created;
            Updated = updated;
            LastDrvierDownloadCount = lastDrvierDownloadCount;
            LastVuDownloadCount = lastVuDownloadCount;
            LastRunPa = lastRunPa;
            TotalRunsPa = totalRunsPa;
            InErrorPa = inErrorPa;
            LastErrorPa = lastErrorPa;
            SummaryProcessedDate = summaryProcessedDate;
            SummaryProcessedCount = summaryProcessedCount;
        }

        #endregion


        public override string ToString()
        {
            // Pass prints as stored when it is null or empty and as **** otherwise, so a set
            // password is not written out; the three nullable dates are formatted through MyDt.
            return $"[FleetboardCompany Id='{Id}' CompCode='{CompCode}' IsLive='{IsLive}' Username='{Username}' Pass='{(string.IsNullOrEmpty(Pass) ? Pass : "****")}' FleetName='{FleetName}' LastRun='{LastRun.MyDt()}' TotalRuns='{TotalRuns}' InError='{InError}' LastError='{LastError}' LastDriverPaCount='{LastDriverPaCount}' IsLivePa='{IsLivePa}' LastDrvierDownloadCount='{LastDrvierDownloadCount}' LastVuDownloadCount='{LastVuDownloadCount}' LastRunPa='{LastRunPa.MyDt()}' TotalRunsPa='{TotalRunsPa}' InErrorPa='{InErrorPa}' LastErrorPa='{LastErrorPa}' SummaryProcessedDate='{SummaryProcessedDate.MyDt()}' SummaryProcessedCount='{SummaryProcessedCount}' ]";
        }

        public string ToString_PrimaryKey()
        {
            // Gives only the key column, for messages that identify one record.
            return $"[PK Id='{Id}' ]";
        }

        #region IDBCRUD Methods

        public string Update(ISql sql)
        {
            // The statement is built by SqlAtt from this object and run before it is returned, so
            // the caller gets the exact text that was executed.
            String query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }

        public string Insert(ISql sql)
        {
            // Defaults to the byInsert option.
            return Insert(sql, SqlAtt.EInsertOption.byInsert);
        }

        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            // False is passed where BulkInsert passes includePrimaryKey, so Id comes from the
            // database and not from this object.
            String query = SqlAtt.GetInsertQuery(this, false, insertOption);
            sql.ExecNon(query);
            // Reads the new key right after ExecNon on the same ISql, then casts it to int to fit
            // Id.
            Id = (int)sql.LastInsertID;
            return query;
        }

        public static FleetboardCompany Select(ISql sql, int id)
        {
            // The id goes through sql.Esc before entering the WHERE text; the result is the first
            // row matched, or null when there is none.
            var where = $"id = {sql.Esc(id)}";
            var recs = SelectList(sql, where);
            if (recs.Count == 0)
                return null;
            return recs[0];
        }

        public static List<FleetboardCompany> SelectList(ISql sql, String where = null)
        {
            var recs = new List<FleetboardCompany>();
            // Rows are read by position, so this column order must match the private constructor's
            // parameters and the reader calls below; adding a column means changing all three.
            var query = $"SELECT id, comp_code, is_live, username, pass, fleet_name, last_run, total_runs, in_error, last_error, last_driver_pa_count, is_live_pa, created, updated, last_drvier_download_count, last_vu_download_count, last_run_pa, total_runs_pa, in_error_pa, last_error_pa, summary_processed_date, summary_processed_count FROM fleetboard_company";
            // A null or empty where returns every row; otherwise the text is appended as it is
            // after WHERE, so the caller must pass a complete condition with its values already
            // escaped.
            if (!String.IsNullOrEmpty(where))
                query += $" WHERE {where}";
            Int32 c = 0;
            // The using block disposes the reader after the last row, or when building a row
            // throws.
            using (IRtMySqlDataReader dr = sql.Exec(query))
            {
                while (dr.Read())
                {
                    // c restarts at 0 for each row, so the calls below take columns 0 to 21 in
                    // turn: 0 is id, 6 is last_run, 12 is created and 21 is
                    // summary_processed_count, and the nullable dates at 6, 16 and 20 use
                    // GetDateTimeN.
                    c = 0;
                    var rec = new FleetboardCompany(
                        dr.GetInt32(c++),
                        dr.GetString(c++),
                        dr.GetBoolean(c++),
                        dr.GetString(c++),
                        dr.GetString(c++),
                        dr.GetString(c++),
                        dr.GetDateTimeN(c++),
                        dr.GetInt32(c++),
                        dr.GetBoolean(c++),
                        dr.GetString(c++),
                        dr.GetInt32(c++),
                        dr.GetBoolean(c++),
                        dr.GetDateTime(c++),
                        dr.GetDateTime(c++),
                        dr.GetInt32(c++),
                        dr.GetInt32(c++),
                        dr.GetDateTimeN(c++),
                        dr.GetInt32(c++),
                        dr.GetBoolean(c++),
                        dr.GetString(c++),
                        dr.GetDateTimeN(c++),
                        dr.GetInt32(c++)
                        );
                    recs.Add(rec);
                }
            }
            return recs;
        }

        public static void BulkInsert(ISql sql, IEnumerable<FleetboardCompany> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.byInsert)
        {
            // Null or empty input returns without running any query; Count() walks the sequence
            // once before the loop walks it again.
            if (items == null || items.Count() == 0)
                return;

            // The limit is compared with the builder's length in characters, not in bytes.
            const uint maxSqlSize = 1047552;
            var sb = new System.Text.StringBuilder();
            foreach (var item in items)
            {
                // An empty builder means a new statement, so it starts with the insert header;
                // each later row is joined to it with a comma.
                if (sb.Length == 0)
                    sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
                else
                    sb.Append(", ");
                // The same includePrimaryKey goes to the header and to every row, so the column
                // list and the values agree.
                sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
                // The check runs after a row is appended, so a statement can pass the limit by one
                // row. With a 100-character header and 1,000-character rows, the length is 98 +
                // 1,002n, so the first flush comes at n = 1,046 with 1,048,190 characters.
                // Clearing the builder then makes the next row start a new header.
                if (sb.Length > maxSqlSize)
                {
                    sql.ExecNon(sb);
                    sb.Length = 0;
                }
            }
            // Sends the last partial batch; it is skipped when the loop ended right after a flush.
            if (sb.Length > 0)
            {
                sql.ExecNon(sb);
            }
        }

        #endregion
    }
}
