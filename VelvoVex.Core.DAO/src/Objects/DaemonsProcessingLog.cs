/*
 * Maps rows of the daemons_processing_log table to objects and writes them back through an ISql
 * connection. Callers build a row with the public constructor and call Insert, which executes the
 * SQL and then copies the new log_id into LogId. SelectList runs a fixed SELECT and rebuilds each
 * row through the private constructor; the columns it reads must stay in the same order as in its
 * query. Select wraps SelectList with a log_id filter. BulkInsert batches many rows into multi-row
 * insert statements, and the SQL text comes from the SqlAtt helpers driven by the SqlName
 * attributes on the properties.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.Lib;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// Mapping class for `daemons_processing_log` SQL table
    /// </summary>
    [SqlName("daemons_processing_log")]
    public class DaemonsProcessingLog :
        IDbCrud
    {
        #region Table columns properties
        /// <summary>
        /// SQL column name: `log_id`
        /// </summary>
        [SqlName("log_id", true, true, false, false, true)]
        public int LogId { get; private set; }

        /// <summary>
        /// SQL column name: `t`
        /// </summary>
        [SqlName("t", false, true, false, true)]
        public DateTime T { get; private set; }

        /// <summary>
        /// SQL column name: `daemon_id`
        /// </summary>
        [SqlName("daemon_id")]
        public int DaemonId { get; set; }

        /// <summary>
        /// SQL column name: `daemon`
        /// </summary>
        [SqlName("daemon")]
        public string Daemon { get; set; }

        /// <summary>
        /// SQL column name: `comp_code`
        /// </summary>
        [SqlName("comp_code")]
        public string CompCode { get; set; }

        /// <summary>
        /// SQL column name: `process`
        /// </summary>
        [SqlName("process")]
        public string Process { get; set; }

        /// <summary>
        /// SQL column name: `server_name`
        /// </summary>
        [SqlName("server_name")]
        public string ServerName { get; set; }

        /// <summary>
        /// SQL column name: `server_pid`
        /// </summary>
        [SqlName("server_pid")]
        public int? ServerPid { get; set; }

        /// <summary>
        /// SQL column name: `t_start`
        /// </summary>
        [SqlName("t_start")]
        public DateTime? TStart { get; set; }

        /// <summary>
        /// SQL column name: `stale`
        /// </summary>
        [SqlName("stale")]
        public bool Stale { get; set; }

        /// <summary>
        /// SQL column name: `is_live`
        /// </summary>
        [SqlName("is_live")]
        public bool IsLive { get; set; }

        /// <summary>
        /// SQL column name: `bytes_memory_vir`
        /// </summary>
        [SqlName("bytes_memory_vir")]
        public ulong? BytesMemoryVir { get; set; }

        /// <summary>
        /// SQL column name: `bytes_memory_rss`
        /// </summary>
        [SqlName("bytes_memory_rss")]
        public ulong? BytesMemoryRss { get; set; }
        #endregion TABLE COLUMNS PROPERTIES

        #region Mapping Class methods
        /// <summary>
        /// Shows column values
        /// </summary>
        [DebuggerStepThrough]
        public override string ToString()
        {
            // Joins every mapped column except T into one bracketed string; TStart goes through
            // MyDt before it is printed.
            return
                $"[{nameof(DaemonsProcessingLog)} " +
                    $"{nameof(this.LogId)}='{this.LogId}' " +
                    $"{nameof(this.DaemonId)}='{this.DaemonId}' " +
                    $"{nameof(this.Daemon)}='{this.Daemon}' " +
                    $"{nameof(this.CompCode)}='{this.CompCode}' " +
                    $"{nameof(this.Process)}='{this.Process}' " +
                    $"{nameof(this.ServerName)}='{this.ServerName}' " +
                    $"{nameof(this.ServerPid)}='{this.ServerPid}' " +
                    $"{nameof(this.TStart)}='{this.TStart.MyDt()}' " +
                    $"{nameof(this.Stale)}='{this.Stale}' " +
                    $"{nameof(this.IsLive)}='{this.IsLive}' " +
                    $"{nameof(this.BytesMemoryVir)}='{this.BytesMemoryVir}' " +
                    $"{nameof(this.BytesMemoryRss)}='{this.BytesMemoryRss}' " +
                $"]";
        }

        /// <summary>
        /// Shows primary key
        /// </summary>
        [DebuggerStepThrough]
        public string ToString_PrimaryKey()
        {
            // Prints only LogId, the column that Select uses as its key.
            return
                $"[PK {nameof(this.LogId)}='{this.LogId}' ]";
        }

        /// <summary>
        /// Mapping Class Constructor (insert constructor)
        /// </summary>
        [DebuggerStepThrough]
        public DaemonsProcessingLog(
            int daemon_id,
            string daemon,
            string compCode,
            string process,
            string serverName,
            int? serverPid,
            DateTime? tStart,
            bool stale,
            bool isLive,
            ulong? bytesMemoryVir,
            ulong? bytesMemoryRss)
        {
            // LogId and T are not set here, so they keep their default values until Insert assigns
            // LogId from the server; T is only filled when a row is read back.
            this.DaemonId = daemon_id;
            this.Daemon = daemon;
            this.CompCode = compCode;
            this.Process = process;
            this.ServerName = serverName;
            this.ServerPid = serverPid;
            this.TStart = tStart;
            this.Stale = stale;
            this.IsLive = isLive;
            this.BytesMemoryVir = bytesMemoryVir;
            this.BytesMemoryRss = bytesMemoryRss;
        }

        /// <summary>
        /// Mapping Class Constructor (server private use)
        /// </summary>
        [DebuggerStepThrough]
        private DaemonsProcessingLog(
            int logId,
            DateTime t,
            int daemon_id,
            string daemon,
            string compCode,
            string process,
            string serverName,
            int? serverPid,
            DateTime? tStart,
            bool stale,
            bool isLive,
            ulong? bytesMemoryVir,
            ulong? bytesMemoryRss)
        {
            // This constructor is used only by SelectList, so it is the only path that sets T and
            // the only path that sets LogId apart from Insert.
            this.LogId = logId;
            this.T = t;
            this.DaemonId = daemon_id;
            this.Daemon = daemon;
            this.CompCode = compCode;
            this.Process = process;
            this.ServerName = serverName;
            this.ServerPid = serverPid;
            this.TStart = tStart;
            this.Stale = stale;
            this.IsLive = isLive;
            this.BytesMemoryVir = bytesMemoryVir;
            this.BytesMemoryRss = bytesMemoryRss;
        }
        #endregion Mapping Class methods

        #region Database methods
        /// <summary>
        /// Update (client can update primary key rows only)
        /// </summary>
        [DebuggerStepThrough]
        public string Update(ISql sql)
        {
            // The statement is built from the current property values and executed at once; the
            // same text is returned so the caller can log it.
            var query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);

            return query;
        }

        /// <summary>
        /// Insert into table
        /// </summary>
        [DebuggerStepThrough]
        public string Insert(ISql sql)
        {
            // Same as the two-argument overload with the None option.
            return this.Insert(sql, SqlAtt.EInsertOption.None);
        }

        [DebuggerStepThrough]
        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            // The insert text is built from the property values and their SqlName attributes, with
            // false as the second argument.
            var query = SqlAtt.GetInsertQuery(this, false, insertOption);

            sql.ExecNon(query);

            // This must run after ExecNon, because LastInsertID reflects the statement just
            // executed on this connection; the value is cast to int, so LogId changes from its
            // default to the new key.
            this.LogId = (int)sql.LastInsertID;

            return query;
        }

        /// <summary>
        /// Select a single row from table
        /// </summary>
        [DebuggerStepThrough]
        public static DaemonsProcessingLog Select(
            ISql sql,
            int logId)
        {
            // The key is escaped with sql.Esc before it goes into the filter, because SelectList
            // appends the filter text as it is.
            var where =
                $"log_id = {sql.Esc(logId)}";

            var rows = SelectList(sql, where);

            // Returns null when no row matches; otherwise the first row of the list is returned
            // and any further rows are ignored.
            if (rows.Count == 0)
                return null;

            return rows[0];
        }

        /// <summary>
        /// Select rows from server
        /// </summary>
        [DebuggerStepThrough]
        public static List<DaemonsProcessingLog> SelectList(
            ISql sql,
            string where = null)
        {
            List<DaemonsProcessingLog> ret = new List<DaemonsProcessingLog>();

            // The column order here must match the order of the reads below, since the reader is
            // accessed by position and not by name.
            string query =
                "SELECT log_id, t, daemon_id, daemon, comp_code, process, server_name, server_pid, t_start, stale, is_live, bytes_memory_vir, bytes_memory_rss FROM daemons_processing_log";

            // A null or empty filter selects the whole table. Any other text is added after WHERE
            // unchanged, so its values must already be escaped.
            if (!string.IsNullOrEmpty(where))
                query += $" WHERE {where}";

            int iCol = 0;

            using (var rdr = sql.Exec(query))
            {
                while (rdr.Read())
                {
                    // The column index restarts at 0 for each row, so every row is read from its
                    // first column.
                    iCol = 0;

                    // Each iCol++ moves to the next column in SELECT order. The N-suffixed reads
                    // feed the nullable constructor arguments, such as serverPid, tStart and the
                    // two memory byte counts.
                    var row = new DaemonsProcessingLog(
                        logId: rdr.GetInt32(iCol++),
                        t: rdr.GetDateTime(iCol++),
                        daemon_id: rdr.GetInt32(iCol++),
                        daemon: rdr.GetString(iCol++),
                        compCode: rdr.GetString(iCol++),
                        process: rdr.GetString(iCol++),
                        serverName: rdr.GetStringN(iCol++),
                        serverPid: rdr.GetInt32N(iCol++),
                        tStart: rdr.GetDateTimeN(iCol++),
                        stale: rdr.GetBoolean(iCol++),
                        isLive: rdr.GetBoolean(iCol++),
                        bytesMemoryVir: rdr.GetUInt64N(iCol++),
                        bytesMemoryRss: rdr.GetUInt64N(iCol++)
                        );

                    ret.Add(row);
                }
            }

            return ret;
        }

        /// <summary>
        /// Bulk insert of items.
        /// Includes all or none of the primary keys.
        /// </summary>
        [DebuggerStepThrough]
        public static void BulkInsert(
            ISql sql,
            IEnumerable<DaemonsProcessingLog> items,
            bool includePrimaryKey = false,
            SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.None)
        {
            // A null or empty sequence returns without sending any SQL. Count() enumerates the
            // items once before the loop enumerates them again.
            if (items == null || items.Count() == 0)
                return;

            var builder = new StringBuilder();

            foreach (var item in items)
            {
                // An empty builder means a new statement is starting, either the first one or the
                // one after a flush, so it gets the insert header built from this item; later
                // items are joined with ", ".
                if (builder.Length == 0)
                    builder.Append(
                        SqlAtt.GetInsertHeader(
                            o: item,
                            includePrimaryKey: includePrimaryKey,
                            insertOption: insertOption));
                else
                    builder.Append(", ");

                // Appends this item's value tuple, with or without the primary key column as
                // includePrimaryKey says.
                builder.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

                // Once the text passes 1047552 characters, the statement is executed and the
                // builder is cleared. For example, if the 5000th row pushes it past that length,
                // rows 1 to 5000 are sent together and row 5001 starts a new header.
                if (builder.Length > 1047552)
                {
                    sql.ExecNon(builder);
                    builder.Length = 0;
                }
            }

            // Sends any rows left over after the last flush; when the final row triggered a flush,
            // the builder is empty and nothing more is sent.
            if (builder.Length > 0)
                sql.ExecNon(builder);
        }
        #endregion Database methods
    }
}
