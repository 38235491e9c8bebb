/*
 * Maps rows of three MySQL tables, tachosys_unknown_unit, tachosys_veh_open and
 * teltonika_msg_audit, to objects whose properties carry SqlName attributes naming their columns.
 * Inserts and updates build their SQL through SqlAtt from those attributes and run it with
 * ISql.ExecNon. Reads go the other way: SelectList writes an explicit column list, reads each row
 * by position and feeds a private constructor, and Select narrows that to one key. BulkInsert
 * joins many rows into multi-row INSERT statements split by length. For the two classes whose
 * Insert reads sql.LastInsertID, the key is stored in the object only after that call.
 */
using MySqlConnector;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace VelvoVex.Core.DAO.Objects
{

    /// <summary>
    /// Row of tachosys_unknown_unit keyed by a serial number that the caller supplies. The public
    /// constructor leaves Created and Updated at default(DateTime), so only objects read by
    /// SelectList carry the stored timestamps.
    /// </summary>
    [SqlName("tachosys_unknown_unit", false, true, false, false, false)]
    public class TachosysUnknownUnit : IDbCrud
    {
        /// <summary>
        /// Key column, as reported by ToString_PrimaryKey and matched by Select's WHERE clause; it
        /// can only be set through a constructor.
        /// </summary>
        [SqlName("serial_number", true, true, false, false, false)]
        public string SerialNumber { get; private set; }

        [SqlName("t_first_connect", false, true, false, false, false)]
        public DateTime TFirstConnect { get; private set; }

        [SqlName("t_last_connect", false, true, false, false, false)]
        public DateTime TLastConnect { get; set; }

        [SqlName("connect_count", false, true, false, false, false)]
        public int ConnectCount { get; set; }

        [SqlName("device_type", false, true, false, false, false)]
        public string DeviceType { get; private set; }

        [SqlName("comment", false, true, false, false, false)]
        public string Comment { get; set; }

        [SqlName("created", false, true, false, true, false)]
        public DateTime Created { get; private set; }

        [SqlName("updated", false, true, false, true, false)]
        public DateTime Updated { get; private set; }

        /// <summary>
        /// MyDt formats the two connect times; Created and Updated are not included in the text.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public override string ToString()
            => $"[TachosysUnknownUnit SerialNumber='{SerialNumber}' TFirstConnect='{TFirstConnect.MyDt()}' TLastConnect='{TLastConnect.MyDt()}' ConnectCount='{ConnectCount}' DeviceType='{DeviceType}' Comment='{Comment}' ]";

        /// <summary>
        /// Short form naming only the key, for example [PK SerialNumber='A1' ].
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public string ToString_PrimaryKey()
            => $"[PK SerialNumber='{SerialNumber}' ]";

        /// <summary>
        /// New rows are built here; chaining to the private constructor keeps one place that
        /// assigns all eight properties.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public TachosysUnknownUnit(string serialNumber, DateTime tFirstConnect, DateTime tLastConnect, int connectCount, string deviceType, string comment)
            : this(serialNumber, tFirstConnect, tLastConnect, connectCount, deviceType, comment, default(DateTime), default(DateTime))
        {
        }

        /// <summary>
        /// Used by SelectList with every column of a row, including the created and updated values
        /// that callers cannot set.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        private TachosysUnknownUnit(string serialNumber, DateTime tFirstConnect, DateTime tLastConnect, int connectCount, string deviceType, string comment, DateTime created, DateTime updated)
        {
            this.SerialNumber = serialNumber;
            this.TFirstConnect = tFirstConnect;
            this.TLastConnect = tLastConnect;
            this.ConnectCount = connectCount;
            this.DeviceType = deviceType;
            this.Comment = comment;
            this.Created = created;
            this.Updated = updated;
        }

        /// <summary>
        /// Builds the UPDATE from the attributes via SqlAtt.GetUpdateQuery, runs it and hands back
        /// the SQL text that was executed.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public string Update(ISql sql)
        {
            var q = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(q);
            return q;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public string Insert(ISql sql)
            => Insert(sql, SqlAtt.EInsertOption.Default);

        /// <summary>
        /// The true argument matches this class's BulkInsert default for includePrimaryKey. Unlike
        /// the other two classes, no LastInsertID is read back afterwards, since the serial number
        /// comes from the caller.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            var q = SqlAtt.GetInsertQuery(this, true, insertOption);
            sql.ExecNon(q);
            return q;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public static TachosysUnknownUnit Select(ISql sql, string serialNumber)
        {
            // The value goes through sql.Esc before it is spliced into the WHERE text, because
            // SelectList appends the clause verbatim.
            var where = "serial_number = " + sql.Esc(serialNumber);
            var result = SelectList(sql, where);
            // No matching row gives null; otherwise the first row the reader returns is used, with
            // no ORDER BY.
            if (result.Count == 0)
            {
                return null;
            }

            return result[0];
        }

        /// <summary>
        /// Returns every row when where is null or empty; any other text is appended after WHERE
        /// unchanged, so callers must escape values themselves. Columns are read by position, so
        /// the order of this SELECT list must match the private constructor's parameter order, and
        /// adding a column means changing both.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public static List<TachosysUnknownUnit> SelectList(ISql sql, string where = null)
        {
            var result = new List<TachosysUnknownUnit>();
            var query = "SELECT " +
            "serial_number, " +
            "t_first_connect, " +
            "t_last_connect, " +
            "connect_count, " +
            "device_type, " +
            "comment, " +
            "created, " +
            "updated FROM tachosys_unknown_unit";
            if (!string.IsNullOrEmpty(where))
            {
                query += " WHERE " + where;
            }

            var idx = 0;

            using (var rdr = sql.Exec(query))
            {
                while (rdr.Read())
                {
                    // Resets the column index for each row; the idx++ arguments run left to right,
                    // so columns 0 to 7 reach the constructor's parameters in order.
                    idx = 0;
                    var item = new TachosysUnknownUnit(
                    rdr.GetString(idx++), // SerialNumber
                    rdr.GetDateTime(idx++), // TFirstConnect
                    rdr.GetDateTime(idx++), // TLastConnect
                    rdr.GetInt32(idx++), // ConnectCount
                    rdr.GetString(idx++), // DeviceType
                    rdr.GetStringN(idx++), // Comment
                    rdr.GetDateTime(idx++), // Created
                    rdr.GetDateTime(idx++)
                    );
                    result.Add(item);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns at once for a null or empty sequence. Rows are comma-joined after one INSERT
        /// header; once the text is longer than SqlAtt.maxPacketSize minus 1024 it is executed and
        /// cleared, so the next item opens a new statement with its own header. With three items
        /// where the limit is crossed only after the second row, one statement carries rows one and
        /// two and a second carries row three.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public static void BulkInsert(ISql sql, IEnumerable<TachosysUnknownUnit> items, bool includePrimaryKey = true, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Default)
        {
            // Count() walks the sequence once here and the foreach walks it again, so a lazily
            // built sequence is enumerated twice.
            if (items == null || items.Count() == 0)
            {
                return;
            }

            var query = new System.Text.StringBuilder();
            foreach (var item in items)
            {
                if (query.Length == 0)
                {
                    query.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
                }
                else
                {
                    query.Append(", ");
                }

                query.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

                // The check runs after the row is appended, so a batch can pass the threshold by
                // up to one row's length before it is sent.
                if (query.Length > SqlAtt.maxPacketSize - 1024) // Max allowed packet size = 1M
                {
                    sql.ExecNon(query);
                    query.Length = 0;
                }
            }

            // Sends the final partial batch; if the last item triggered a flush inside the loop,
            // the builder is empty and nothing more runs.
            if (query.Length > 0)
            {
                sql.ExecNon(query);
            }
        }

    } // class TachosysUnknownUnit
} // namespace
namespace VelvoVex.Core.DAO.Objects
{

    /// <summary>
    /// Row of tachosys_veh_open. New objects start with Id 0 and T at default(DateTime); Insert
    /// fills Id, and T is filled only on objects read back by SelectList.
    /// </summary>
    [SqlName("tachosys_veh_open", false, true, false, false, false)]
    public class TachosysVehOpen : IDbCrud
    {
        [SqlName("id", true, true, false, false, true)]
        public int Id { get; private set; }

        [SqlName("t", false, true, false, true, false)]
        public DateTime T { get; private set; }

        [SqlName("comp_code", false, true, false, false, false)]
        public string CompCode { get; private set; }

        [SqlName("veh_code", false, true, false, false, false)]
        public string VehCode { get; private set; }

        [SqlName("seconds_since_last", false, true, false, false, false)]
        public uint? SecondsSinceLast { get; private set; }

        [SqlName("server_name", false, true, false, false, false)]
        public string ServerName { get; private set; }

        [SqlName("comp_card_hit", false, true, false, false, false)]
        public string CompCardHit { get; private set; }

        /// <summary>
        /// T is left out of this text, so two rows that differ only in time print the same apart
        /// from Id.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public override string ToString()
            => $"[TachosysVehOpen Id='{Id}' CompCode='{CompCode}' VehCode='{VehCode}' SecondsSinceLast='{SecondsSinceLast}' ServerName='{ServerName}' CompCardHit='{CompCardHit}' ]";

        [System.Diagnostics.DebuggerStepThrough]
        public string ToString_PrimaryKey()
            => $"[PK Id='{Id}' ]";

        [System.Diagnostics.DebuggerStepThrough]
        public TachosysVehOpen(string compCode, string vehCode, uint? secondsSinceLast, string serverName, string compCardHit)
            : this(default(int), default(DateTime), compCode, vehCode, secondsSinceLast, serverName, compCardHit)
        {
        }

        [System.Diagnostics.DebuggerStepThrough]
        private TachosysVehOpen(int id, DateTime t, string compCode, string vehCode, uint? secondsSinceLast, string serverName, string compCardHit)
        {
            this.Id = id;
            this.T = t;
            this.CompCode = compCode;
            this.VehCode = vehCode;
            this.SecondsSinceLast = secondsSinceLast;
            this.ServerName = serverName;
            this.CompCardHit = compCardHit;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public string Update(ISql sql)
        {
            var q = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(q);
            return q;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public string Insert(ISql sql)
            => Insert(sql, SqlAtt.EInsertOption.Default);

        /// <summary>
        /// Passes false, the same value this class's BulkInsert uses by default for
        /// includePrimaryKey, then stores sql.LastInsertID, cast to int, in Id. Update and
        /// ToString_PrimaryKey use Id, so on a new object they see 0 until Insert has run.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            var q = SqlAtt.GetInsertQuery(this, false, insertOption);
            sql.ExecNon(q);
            this.Id = (int)sql.LastInsertID;
            return q;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public static TachosysVehOpen Select(ISql sql, int id)
        {
            // The int key still goes through sql.Esc before it is joined into the WHERE text.
            var where = "id = " + sql.Esc(id);
            var result = SelectList(sql, where);
            if (result.Count == 0)
            {
                return null;
            }

            return result[0];
        }

        /// <summary>
        /// Same positional mapping as the other classes: the seven columns listed here feed the
        /// private constructor in that order, starting with id and t, which the public constructor
        /// cannot set.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public static List<TachosysVehOpen> SelectList(ISql sql, string where = null)
        {
            var result = new List<TachosysVehOpen>();
            var query = "SELECT " +
            "id, " +
            "t, " +
            "comp_code, " +
            "veh_code, " +
            "seconds_since_last, " +
            "server_name, " +
            "comp_card_hit FROM tachosys_veh_open";
            if (!string.IsNullOrEmpty(where))
            {
                query += " WHERE " + where;
            }

            var idx = 0;

            using (var rdr = sql.Exec(query))
            {
                while (rdr.Read())
                {
                    idx = 0;
                    var item = new TachosysVehOpen(
                    rdr.GetInt32(idx++), // Id
                    rdr.GetDateTime(idx++), // T
                    rdr.GetString(idx++), // CompCode
                    rdr.GetString(idx++), // VehCode
                    rdr.GetUInt32N(idx++), // SecondsSinceLast
                    rdr.GetStringN(idx++), // ServerName
                    rdr.GetStringN(idx++)
                    );
                    result.Add(item);
                }
            }

            return result;
        }

        /// <summary>
        /// Works like TachosysUnknownUnit.BulkInsert, but includePrimaryKey defaults to false, and
        /// Id is not filled in on the inserted objects because no LastInsertID is read.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public static void BulkInsert(ISql sql, IEnumerable<TachosysVehOpen> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Default)
        {
            if (items == null || items.Count() == 0)
            {
                return;
            }

            var query = new System.Text.StringBuilder();
            foreach (var item in items)
            {
                if (query.Length == 0)
                {
                    query.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
                }
                else
                {
                    query.Append(", ");
                }

                query.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

                if (query.Length > SqlAtt.maxPacketSize - 1024) // Max allowed packet size = 1M
                {
                    sql.ExecNon(query);
                    query.Length = 0;
                }
            }

            if (query.Length > 0)
            {
                sql.ExecNon(query);
            }
        }

    } // class TachosysVehOpen
} // namespace
namespace VelvoVex.Core.DAO.Objects
{

    /// <summary>
    /// Audit row for a command sent to a terminal, tracked through ERequestState. Unlike the other
    /// classes, every property here has a public setter and a parameterless constructor exists. The
    /// state is stored as text through _requestState.
    /// </summary>
    [SqlName("teltonika_msg_audit", false, true, false, false, false)]
    public class TeltonikaMsgAudit : IDbCrud
    {
        /// <summary>
        /// Queues a command by inserting a row stamped with DateTime.UtcNow, state pending, empty
        /// response and error text, and no run time. The returned object has RecId set by Insert,
        /// so it can later be changed and saved with Update.
        /// </summary>
        static public TeltonikaMsgAudit InsertCommand(ISql sqlMain, string terminalId, string requestCommand)
        {
            var msgAudit = new TeltonikaMsgAudit(
                    terminalId: terminalId,
                    t: DateTime.UtcNow,
                    requestCommand: requestCommand,
                    requestResponse: "",
                    requestState: ERequestState.pending,
                    tRun: default(DateTime?),
                    errorString: ""
                    );

            msgAudit.Insert(sqlMain);
            return msgAudit;
        }

        /// <summary>
        /// The Description text of each member is what _requestState writes to request_state; for
        /// example, completeOk is stored as complete_ok.
        /// </summary>
        public enum ERequestState
        {
            [System.ComponentModel.Description("hold")]
            hold,
            [System.ComponentModel.Description("pending")]
            pending,
            [System.ComponentModel.Description("running")]
            running,
            [System.ComponentModel.Description("complete_ok")]
            completeOk,
            [System.ComponentModel.Description("complete_error")]
            completeError,
            [System.ComponentModel.Description("complete_timeout")]
            completeTimeout,
        };

        [SqlName("rec_id", true, true, false, false, false)]
        public int RecId { get; set; }

        [SqlName("terminal_id", false, true, false, false, false)]
        public string TerminalId { get; set; }

        [SqlName("t", false, true, false, false, false)]
        public DateTime T { get; set; }

        [SqlName("request_command", false, true, false, false, false)]
        public string RequestCommand { get; set; }

        [SqlName("request_response", false, true, false, false, false)]
        public string RequestResponse { get; set; }

        /// <summary>
        /// Column-mapped view of RequestState. Reading gives the member's description text, or
        /// null; writing parses the text back through EnumExtension.Parse, which is how
        /// SelectList's string column ends up in RequestState.
        /// </summary>
        [SqlName("request_state", false, true, false, false, false)]
        public string _requestState
        {
            get
            {
                if (this.RequestState == null)
                {
                    return null;
                }
                else
                {
                    return this.RequestState.GetEnumDescription();
                }
            }

            set
            {
                if (value == null)
                {
                    this.RequestState = null;
                }
                else
                {
                    // The result is cast to ERequestState, so Parse has to return a boxed member
                    // of that enum.
                    this.RequestState = (ERequestState)EnumExtension.Parse(typeof(ERequestState), value);
                }
            }
        }

        /// <summary>
        /// Has no SqlName, so it reaches the database only through _requestState.
        /// </summary>
        public ERequestState? RequestState { get; set; }

        [SqlName("t_run", false, true, false, false, false)]
        public DateTime? TRun { get; set; }

        [SqlName("error_string", false, true, false, false, false)]
        public string ErrorString { get; set; }

        [SqlName("updated", false, true, false, true, false)]
        public DateTime Updated { get; set; }

        [System.Diagnostics.DebuggerStepThrough]
        public override string ToString()
            => $"[TeltonikaMsgAudit RecId='{RecId}' TerminalId='{TerminalId}' T='{T.MyDt()}' RequestCommand='{RequestCommand}' RequestResponse='{RequestResponse}' RequestState='{RequestState}' TRun='{TRun.MyDt()}' ErrorString='{ErrorString}' ]";

        [System.Diagnostics.DebuggerStepThrough]
        public string ToString_PrimaryKey()
            => $"[PK RecId='{RecId}' ]";

        /// <summary>
        /// Leaves every property at its default, for callers that set properties one by one.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public TeltonikaMsgAudit()
        {
        }

        [System.Diagnostics.DebuggerStepThrough]
        public TeltonikaMsgAudit(string terminalId, DateTime t, string requestCommand, string requestResponse, ERequestState? requestState, DateTime? tRun, string errorString)
        {
            this.TerminalId = terminalId;
            this.T = t;
            this.RequestCommand = requestCommand;
            this.RequestResponse = requestResponse;
            this.RequestState = requestState;
            this.TRun = tRun;
            this.ErrorString = errorString;
        }

        /// <summary>
        /// Takes request_state as text and assigns it through _requestState, which parses it into
        /// RequestState.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        private TeltonikaMsgAudit(int recId, string terminalId, DateTime t, string requestCommand, string requestResponse, string requestState, DateTime? tRun, string errorString, DateTime updated)
        {
            this.RecId = recId;
            this.TerminalId = terminalId;
            this.T = t;
            this.RequestCommand = requestCommand;
            this.RequestResponse = requestResponse;
            this._requestState = requestState;
            this.TRun = tRun;
            this.ErrorString = errorString;
            this.Updated = updated;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public string Update(ISql sql)
        {
            var q = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(q);
            return q;
        }

        /// <summary>
        /// Has no overload with an insert option. It passes false, as TachosysVehOpen does, then
        /// copies sql.LastInsertID into RecId, which InsertCommand relies on for the object it
        /// returns.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public string Insert(ISql sql)
        {
            var q = SqlAtt.GetInsertQuery(this, false, SqlAtt.EInsertOption.Default);
            sql.ExecNon(q);
            this.RecId = (int)sql.LastInsertID;
            return q;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public static TeltonikaMsgAudit Select(ISql sql, int recId)
        {
            var where = "rec_id = " + sql.Esc(recId);
            var result = SelectList(sql, where);
            if (result.Count == 0)
            {
                return null;
            }

            return result[0];
        }

        /// <summary>
        /// request_state comes back as text and is parsed in the constructor, so a where filter on
        /// state must compare against the description strings, for example request_state =
        /// 'pending'.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public static List<TeltonikaMsgAudit> SelectList(ISql sql, string where = null)
        {
            var result = new List<TeltonikaMsgAudit>();
            var query = "SELECT " +
            "rec_id, " +
            "terminal_id, " +
            "t, " +
            "request_command, " +
            "request_response, " +
            "request_state, " +
            "t_run, " +
            "error_string, " +
            "updated FROM teltonika_msg_audit";
            if (!string.IsNullOrEmpty(where))
            {
                query += " WHERE " + where;
            }

            var idx = 0;

            using (var rdr = sql.Exec(query))
            {
                while (rdr.Read())
                {
                    idx = 0;
                    var item = new TeltonikaMsgAudit(
                    rdr.GetInt32(idx++), // RecId
                    rdr.GetString(idx++), // TerminalId
                    rdr.GetDateTime(idx++), // T
                    rdr.GetStringN(idx++), // RequestCommand
                    rdr.GetStringN(idx++), // RequestResponse
                    rdr.GetStringN(idx++), // RequestState
                    rdr.GetDateTimeN(idx++), // TRun
                    rdr.GetString(idx++), // ErrorString
                    rdr.GetDateTime(idx++)
                    );
                    result.Add(item);
                }
            }

            return result;
        }

        /// <summary>
        /// Unlike the other two BulkInsert methods, there is no null check here, so a null items
        /// throws ArgumentNullException from Count(). The insert option is fixed to Default, and
        /// RecId is not filled in on the items.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public static void BulkInsert(ISql sqlPar, IEnumerable<TeltonikaMsgAudit> items, bool includePrimaryKey = false)
        {
            if (items.Count() == 0)
            {
                return;
            }

            var query = new System.Text.StringBuilder();
            foreach (var item in items)
            {
                if (query.Length == 0)
                {
                    query.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, SqlAtt.EInsertOption.Default));
                }
                else
                {
                    query.Append(", ");
                }

                query.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

                // Same length threshold as the other classes; a flush restarts the statement with
                // a fresh header on the next item.
                if (query.Length > SqlAtt.maxPacketSize - 1024) // Max allowed packet size = 1M
                {
                    sqlPar.ExecNon(query);
                    query.Length = 0;
                }
            }

            if (query.Length > 0)
            {
                sqlPar.ExecNon(query);
            }
        }

    } // class TeltonikaMsgAudit
} // namespace
