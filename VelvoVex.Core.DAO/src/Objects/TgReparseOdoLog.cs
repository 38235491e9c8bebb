/*
 * Maps rows of the tg_reparse_odo_log table to objects and back. SelectList builds a fixed-column
 * SELECT, adds the caller's filter text, and reads each row by position into the load constructor;
 * Select narrows this to a single id. Insert and Update pass the object to SqlAtt to build the
 * statement, run it through ISql, and return the SQL text. After running its statement, Insert
 * copies the generated key into Id.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.CompilerServices;

using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Core.DAO.Objects;


[SqlName("tg_reparse_odo_log", false)]
public class TgReparseOdoLog {

/// <summary> Entity Constructor. </summary>
public TgReparseOdoLog() {}

/// <summary> Entity constructor to retrieve. </summary>
public TgReparseOdoLog(int id) {
    Id = id;
}

/// <summary> Entity constructor to insert. </summary>
public TgReparseOdoLog(
string vehCode,
string compCode,
string reason,
string systemName,
string systemUser,
long queueId,
DateTime tStart,
int? compLogId) {
    // Id and Created keep their defaults here; Id gets its value from Insert.
    VehCode = vehCode;
    CompCode = compCode;
    Reason = reason;
    SystemName = systemName;
    SystemUser = systemUser;
    QueueId = queueId;
    TStart = tStart;
    CompLogId = compLogId;
}

/// <summary> Entity constructor to load. </summary>
public TgReparseOdoLog(
int id,
string vehCode,
DateTime created,
string compCode,
string reason,
string systemName,
string systemUser,
long queueId,
DateTime tStart,
int? compLogId) {
    Id = id;
    VehCode = vehCode;
    Created = created;
    CompCode = compCode;
    Reason = reason;
    SystemName = systemName;
    SystemUser = systemUser;
    QueueId = queueId;
    TStart = tStart;
    CompLogId = compLogId;
}

[SqlName("id", true)] public int Id { get; private set; }
[SqlName("veh_code")] public string VehCode { get; private set; }
[SqlName("created", false, true, false, true)] public DateTime Created { get; private set; }
[SqlName("comp_code")] public string CompCode { get; private set; }
[SqlName("reason")] public string Reason { get; private set; }
[SqlName("system_name")] public string SystemName { get; private set; }
[SqlName("system_user")] public string SystemUser { get; private set; }
[SqlName("queue_id")] public long QueueId { get; private set; }
[SqlName("t_start")] public DateTime TStart { get; private set; }
[SqlName("comp_log_id")] public int? CompLogId { get; private set; }

[System.Diagnostics.DebuggerStepThrough]
public override string ToString() => $"[TgReparseOdoLog Id='{Id}' VehCode='{VehCode}' CompCode='{CompCode}' Reason='{Reason}' SystemName='{SystemName}' SystemUser='{SystemUser}' QueueId='{QueueId}' TStart='{TStart.MyDt()}' CompLogId='{CompLogId}' ]";

public string Update(ISql sql) {
    var rowUpd = SqlAtt.GetUpdateQuery(this);
    sql.ExecNon(rowUpd);
    return rowUpd;
}

public string Insert(ISql sql) {
    var rowIns = SqlAtt.GetInsertQuery(this);
    sql.ExecNon(rowIns);
    // Reads the key generated by the statement just run, so it has to follow ExecNon on the same
    // ISql.
    Id = (int) sql.LastInsertID;
    return rowIns;
}

public static TgReparseOdoLog Select(ISql sql, int id) {
    // The id is an int, so it can go straight into the filter text without quoting.
    var where = $"id = {id}";
    var lst = SelectList(sql, @where);
    // Returns null when no row matches; if more than one row matches, the first one read is
    // returned.
    return (lst.Count == 0 ? (TgReparseOdoLog)null : lst[0]);
}

public static List<TgReparseOdoLog> SelectList(ISql sql, string @where = null) {
    var lst = new List<TgReparseOdoLog>();
    string q = "SELECT id, veh_code, created, comp_code, reason, system_name, system_user, queue_id, t_start, comp_log_id FROM tg_reparse_odo_log";
    // A null or empty filter returns every row. Any other filter is added to the query exactly as
    // given.
    if(!string.IsNullOrEmpty(@where)) q += $" WHERE {@where}";
    int i = 0;
    
    using(var rdr = sql.Exec(q)) {
        while(rdr.Read()) {
            // Resetting i on each row keeps ordinals 0 to 9 in line with the column order in q, so
            // changing the order of one without the other breaks the mapping.
            i = 0;
            // Only comp_log_id is read with GetInt32N, matching the int? CompLogId property.
            var item = new TgReparseOdoLog(rdr.GetInt32(i++),rdr.GetString(i++),rdr.GetDateTime(i++),rdr.GetString(i++),rdr.GetString(i++),rdr.GetString(i++),rdr.GetString(i++),rdr.GetInt64(i++),rdr.GetDateTime(i++),rdr.GetInt32N(i++));
            lst.Add(item);
        }
    }
    return lst;
}
}
