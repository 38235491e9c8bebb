/*
 * Maps rows of tachosys_device_command to objects and back. The public constructor builds a new
 * record; the private one, called by PopRec, fills every column from a reader. Insert and Update
 * let SqlAtt build SQL from the SqlName attributes. Select by key can go through the static cache
 * under keys of the form "PK_<RecId>", and SelectList_Int adds list results under the same keys.
 * BulkInsert packs many rows into multi-row inserts that are split by size.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Core.DAO.Objects {
    [SqlName("tachosys_device_command")]
    public partial class TachosysDeviceCommand : IDbCrud {

        // Properties

        [SqlName("rec_id", true, true, false, false, true)]
        public int RecId { get; private set; }

        [SqlName("serial_number")]
        public string SerialNumber { get; set; }

        [SqlName("command")]
        public string Command { get; set; }

        [SqlName("command_name")]
        public string CommandName { get; set; }

        [SqlName("hidden")]
        public bool Hidden { get; set; }

        [SqlName("response")]
        public string Response { get; set; }

        [SqlName("t_response")]
        public DateTime? TResponse { get; set; }

        [SqlName("t_send")]
        public DateTime? TSend { get; set; }

        [SqlName("created", false, true, false, true)]
        public DateTime Created { get; set; }

        [SqlName("updated", false, true, false, true)]
        public DateTime Updated { get; set; }


        // Rec Overrides

        [DebuggerStepThrough]
        public string ToString_PrimaryKey() {
            return $"[PK RecId='{RecId}' ]";
        }

        [DebuggerStepThrough]
        public override string ToString() {
            return $"[TachosysDeviceCommand RecId='{RecId}' SerialNumber='{SerialNumber}' Command='{Command}' CommandName='{CommandName}' Hidden='{Hidden}' Response='{Response}' TResponse='{TResponse.MyDt()}' TSend='{TSend.MyDt()}' ]";
        }


        // Constructors
        [DebuggerStepThrough]
        public TachosysDeviceCommand(string serialNumber, string command, string commandName, bool hidden, string response,DateTime? tResponse, DateTime? tSend) {
            // RecId stays 0 until Insert sets it, and Created and Updated keep the default
            // DateTime.
            SerialNumber = serialNumber;
            Command = command;
            CommandName = commandName;
            Hidden = hidden;
            Response = response;
            TResponse = tResponse;
            TSend = tSend;
        }

        [DebuggerStepThrough]
        private TachosysDeviceCommand(int recId, string serialNumber, string command, string commandName, bool hidden, string response,DateTime? tResponse, DateTime? tSend, DateTime created, DateTime updated) {
            // Used only by PopRec, with every column read from the database.
            RecId = recId;
            SerialNumber = serialNumber;
            Command = command;
            CommandName = commandName;
            Hidden = hidden;
            Response = response;
            TResponse = tResponse;
            TSend = tSend;
            Created = created;
            Updated = updated;
        }


        // Object Methods

        [DebuggerStepThrough]
        public string Update(ISql sql) {
            // The query comes from the current property values through the attributes, and the
            // text that was executed is returned to the caller.
            string q = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(q);
            return q;
        }

        [DebuggerStepThrough]
        public string Insert(ISql sql) {
            return Insert(sql, SqlAtt.EInsertOption.None);
        }

        [DebuggerStepThrough]
        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption) {
            string q = SqlAtt.GetInsertQuery(this, false, insertOption);
            sql.ExecNon(q);
            // RecId is read back from LastInsertID straight after the insert, so no other insert
            // may run on the same sql object in between. The value is narrowed to int.
            RecId = (int) sql.LastInsertID;
            return q;
        }


        // Static Methods

        [DebuggerStepThrough]
        public static TachosysDeviceCommand Select(ISql sql, int recId, bool useCache = false) {
            if (useCache) {
                // For recId 42 the key is "PK_42", the same format SelectList_Int uses, so rows
                // loaded by a list are served here. On a miss the method calls itself without the
                // cache and stores the result. A null result for an absent id cannot be told apart
                // from a miss, so that id reaches the database on every call.
                string key = string.Format("PK_{0}", recId);
                TachosysDeviceCommand rec = _cache.Get(key);
                if (rec != null) return rec;
                rec = Select(sql, recId);
                _cache.Set(key, rec);
                return rec;
            }
            // The id goes through sql.Esc, and only the first row is read.
            string query = TachosysDeviceCommand.SelectFieldList + " WHERE `tachosys_device_command`.`rec_id` = " + sql.Esc(recId);
            using(IRtMySqlDataReader r = sql.Exec(query)) {
                if (r.Read()) {
                    return PopRec(r);
                }
            }
            return null;
        }

        [DebuggerStepThrough]
        public static List<TachosysDeviceCommand> SelectList(ISql sql, string where = null, bool addResultToCache = false) {
            string query = SelectFieldList;
            // where is raw SQL appended as given, so callers escape any values themselves; null or
            // empty selects every row.
            if (!string.IsNullOrEmpty(where)) query += " WHERE " + where;
            return SelectList_Int(sql, query, addResultToCache);
        }

        [DebuggerStepThrough]
        public static List<TachosysDeviceCommand> SelectList_WithJoin(ISql sql, string join, string where = null, bool addResultToCache = false) {
            // The join text goes after JOIN unchanged and must name the table and its ON
            // condition. Only this table's columns are selected.
            string query = TachosysDeviceCommand.SelectFieldList + " JOIN " + join;
            if (!string.IsNullOrEmpty(where)) query += " WHERE " + where;
            return SelectList_Int(sql, query, addResultToCache);
        }

        private static List<TachosysDeviceCommand> SelectList_Int(ISql sql, string query, bool addResultToCache) {
            List<TachosysDeviceCommand> list = new List<TachosysDeviceCommand>();
            using(IRtMySqlDataReader r = sql.Exec(query)) {
                while(r.Read()) {
                    list.Add(PopRec(r));
                }
            }
            // Each row replaces any entry under its key and restarts that entry's age.
            if (addResultToCache) {
                foreach(var rec in list) {
                    string key = string.Format("PK_{0}", rec.RecId);
                    _cache.Set(key, rec);
                }
            }
            return list;
        }

        private static TachosysDeviceCommand PopRec(IRtMySqlDataReader r) {
            // The ordinals 0 through 9 follow SelectFieldList. Ordinals 6 and 7 are read as
            // nullable dates.
            return new TachosysDeviceCommand(r.GetInt32(0), r.GetString(1), r.GetString(2), r.GetString(3), r.GetBoolean(4), r.GetString(5), r.GetDateTimeN(6), r.GetDateTimeN(7), r.GetDateTime(8), r.GetDateTime(9));
        }

        [DebuggerStepThrough]
        public static void BulkInsert(ISql sql, IEnumerable<TachosysDeviceCommand> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.None) {
            // A null or empty sequence sends nothing. Count() enumerates items once before the
            // loop walks them again.
            if (items == null || items.Count() == 0) return;
            StringBuilder sb = new StringBuilder();
            foreach (var item in items) {
                // Each batch opens with the insert header, and every later row in the same batch
                // is prefixed with ", ".
                if (sb.Length == 0) {
                    sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
                }
                else {
                    sb.Append(", ");
                }
                sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
                // The check runs after a row is appended, so a batch can pass the threshold by at
                // most one row; the 1024 characters below maxPacketSize are headroom. Clearing the
                // builder makes the next item start a new header.
                if (sb.Length > (SqlAtt.maxPacketSize - 1024)) {
                    sql.ExecNon(sb);
                    sb.Length = 0;
                }
            }
            // Whatever remains below the threshold is sent as a final batch.
            if (sb.Length > 0) {
                sql.ExecNon(sb);
            }
        }
    }
}
