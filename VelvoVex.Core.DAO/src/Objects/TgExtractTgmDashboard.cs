/*
 * Maps one row of the tg_extract_tgm_dashboard table to an object and holds its read, insert,
 * update and bulk-insert code. Each property is tied to a column by SqlName. The public
 * constructor builds an unsaved row, while the private one is filled by SelectList from a data
 * reader, in the SELECT column order. Insert and Update pass the query text from GetInsertQuery or
 * GetUpdateQuery to ISql.ExecNon and return that text, and Insert then copies the new key from
 * LastInsertID into Id. The two Select overloads narrow SelectList with a WHERE clause and keep
 * only its first row, and BulkInsert packs many rows into multi-row statements.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System.Linq;
using System.Text;
#nullable enable

namespace VelvoVex.Core.DAO.Objects;

[SqlName("tg_extract_tgm_dashboard")]
public class TgExtractTgmDashboard: IDbCrud
{
    /// <summary>
    /// Id has a private setter, so it stays 0 on objects made by the public constructor until
    /// Insert stores the generated key or SelectList loads the row.
    /// </summary>
    [SqlName("id", PrimaryKey: true, AutoIncrement: true)]
    public int Id { get; private set; }

    /// <summary>
    /// DbmsMain is set only through a constructor, and it is the column the string Select overload
    /// filters on.
    /// </summary>
    [SqlName("dbms_main")]
    public string DbmsMain {get; private set; }

    [SqlName("server_name")]
    public string ServerName {get; set; }

    [SqlName("pid")]
    public int Pid {get; set; }

    [SqlName("uptime_secs")]
    public int UptimeSecs {get; set; }

    /// <summary>
    /// build_time and rtcf_port are the only nullable columns here; SelectList reads them with
    /// GetDateTimeN and GetInt32N into the private constructor's nullable parameters.
    /// </summary>
    [SqlName("build_time")]
    public DateTime? BuildTime {get; set; }

    [SqlName("bytes_memory_vir")]
    public long BytesMemoryVir {get; set; }

    [SqlName("bytes_memory_rss")]
    public long BytesMemoryRss {get; set; }

    [SqlName("rtcf_port")]
    public int? RtcfPort {get; set; }

    [SqlName("percent_running")]
    public decimal PercentRunning {get; set; }

    [SqlName("time_secs_last_run")]
    public decimal TimeSecsLastRun {get; set; }

    [SqlName("time_secs_mean")]
    public decimal TimeSecsMean {get; set; }

    [SqlName("time_secs_gross")]
    public decimal TimeSecsGross {get; set; }

    [SqlName("cards_last_run")]
    public int CardsLastRun {get; set; }

    [SqlName("cards_mean")]
    public int CardsMean {get; set; }

    [SqlName("cards_gross")]
    public long CardsGross {get; set; }

    [SqlName("vehicles_last_run")]
    public int VehiclesLastRun {get; set; }

    [SqlName("vehicles_mean")]
    public int VehiclesMean {get; set; }

    [SqlName("vehicles_gross")]
    public long VehiclesGross {get; set; }

    [SqlName("exceptions_error")]
    public int ExceptionsError {get; set; }

    [SqlName("exceptions_warn")]
    public int ExceptionsWarn {get; set; }

    [SqlName("exceptions_info")]
    public int ExceptionsInfo {get; set; }

    /// <summary>
    /// created and updated are flagged ReadOnly and have private setters; the public constructor
    /// leaves both at default(DateTime), so they hold stored values only on rows returned by
    /// SelectList.
    /// </summary>
    [SqlName("created", ReadOnly: true)]
    public DateTime Created {get; private set; }

    [SqlName("updated", ReadOnly: true)]
    public DateTime Updated {get; private set; }


    /// <summary>
    /// Lists every mapped column except created and updated; BuildTime is formatted through MyDt.
    /// </summary>
    [DebuggerStepThrough]
    public override string ToString() => $"[TgExtractTgmDashboard Id='{Id}' DbmsMain='{DbmsMain}' ServerName='{ServerName}' Pid='{Pid}' UptimeSecs='{UptimeSecs}' BuildTime='{BuildTime.MyDt()}' BytesMemoryVir='{BytesMemoryVir}' BytesMemoryRss='{BytesMemoryRss}' RtcfPort='{RtcfPort}' PercentRunning='{PercentRunning}' TimeSecsLastRun='{TimeSecsLastRun}' TimeSecsMean='{TimeSecsMean}' TimeSecsGross='{TimeSecsGross}' CardsLastRun='{CardsLastRun}' CardsMean='{CardsMean}' CardsGross='{CardsGross}' VehiclesLastRun='{VehiclesLastRun}' VehiclesMean='{VehiclesMean}' VehiclesGross='{VehiclesGross}' ExceptionsError='{ExceptionsError}' ExceptionsWarn='{ExceptionsWarn}' ExceptionsInfo='{ExceptionsInfo}' ]";
    [DebuggerStepThrough]
    public string ToString_PrimaryKey() => $"[PK Id='{Id}' ]";

    /// <summary>
    /// Builds a row that is not yet in the table; it takes every column except the key and the two
    /// ReadOnly timestamps.
    /// </summary>
    [DebuggerStepThrough]
    public TgExtractTgmDashboard(string dbmsMain, string serverName, int pid, int uptimeSecs, DateTime? buildTime, long bytesMemoryVir, long bytesMemoryRss, int? rtcfPort, decimal percentRunning, decimal timeSecsLastRun, decimal timeSecsMean, decimal timeSecsGross, int cardsLastRun, int cardsMean, long cardsGross, int vehiclesLastRun, int vehiclesMean, long vehiclesGross, int exceptionsError, int exceptionsWarn, int exceptionsInfo)
    {
        DbmsMain = dbmsMain;
        ServerName = serverName;
        Pid = pid;
        UptimeSecs = uptimeSecs;
        BuildTime = buildTime;
        BytesMemoryVir = bytesMemoryVir;
        BytesMemoryRss = bytesMemoryRss;
        RtcfPort = rtcfPort;
        PercentRunning = percentRunning;
        TimeSecsLastRun = timeSecsLastRun;
        TimeSecsMean = timeSecsMean;
        TimeSecsGross = timeSecsGross;
        CardsLastRun = cardsLastRun;
        CardsMean = cardsMean;
        CardsGross = cardsGross;
        VehiclesLastRun = vehiclesLastRun;
        VehiclesMean = vehiclesMean;
        VehiclesGross = vehiclesGross;
        ExceptionsError = exceptionsError;
        ExceptionsWarn = exceptionsWarn;
        ExceptionsInfo = exceptionsInfo;
    }

    /// <summary>
    /// Called only by SelectList; values are passed by position, so the parameter order must match
    /// the column order of its SELECT text.
    /// </summary>
    [DebuggerStepThrough]
    private TgExtractTgmDashboard(int id, string dbmsMain, string serverName, int pid, int uptimeSecs, DateTime? buildTime, long bytesMemoryVir, long bytesMemoryRss, int? rtcfPort, decimal percentRunning, decimal timeSecsLastRun, decimal timeSecsMean, decimal timeSecsGross, int cardsLastRun, int cardsMean, long cardsGross, int vehiclesLastRun, int vehiclesMean, long vehiclesGross, int exceptionsError, int exceptionsWarn, int exceptionsInfo, DateTime created, DateTime updated)

    {
        Id = id;
        DbmsMain = dbmsMain;
        ServerName = serverName;
        Pid = pid;
        UptimeSecs = uptimeSecs;
        BuildTime = buildTime;
        BytesMemoryVir = bytesMemoryVir;
        BytesMemoryRss = bytesMemoryRss;
        RtcfPort = rtcfPort;
        PercentRunning = percentRunning;
        TimeSecsLastRun = timeSecsLastRun;
        TimeSecsMean = timeSecsMean;
        TimeSecsGross = timeSecsGross;
        CardsLastRun = cardsLastRun;
        CardsMean = cardsMean;
        CardsGross = cardsGross;
        VehiclesLastRun = vehiclesLastRun;
        VehiclesMean = vehiclesMean;
        VehiclesGross = vehiclesGross;
        ExceptionsError = exceptionsError;
        ExceptionsWarn = exceptionsWarn;
        ExceptionsInfo = exceptionsInfo;
        Created = created;
        Updated = updated;
    }

    /// <summary>
    /// Runs the statement built by GetUpdateQuery from the current property values and returns the
    /// statement text; no affected-row count is returned.
    /// </summary>
    [DebuggerStepThrough]
    public string Update(ISql sql)                       
    {
        string query = (this).GetUpdateQuery();
        sql.ExecNon(query);
        return query;
    }

    /// <summary>
    /// Shorthand for the two-argument overload with EInsertOption.Normal.
    /// </summary>
    [DebuggerStepThrough]
    public string Insert(ISql sql) => Insert(sql, SqlAtt.EInsertOption.Normal);

    /// <summary>
    /// After ExecNon runs the insert, Id is set from whatever sql.LastInsertID reports, cast to
    /// int.
    /// </summary>
    [DebuggerStepThrough]
    public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
    {
        string query = (this).GetInsertQuery(false, insertOption);
        sql.ExecNon(query);
        Id = (int) sql.LastInsertID;
        return query;
    }

    [DebuggerStepThrough]
    public static TgExtractTgmDashboard? Select(ISql sql, int id)
    {
        // Key lookup: an empty list gives null, otherwise the first row is returned.
        string where = "id = " + sql.Esc(id);
        List<TgExtractTgmDashboard> list = SelectList(sql, where);
        if (list.Count == 0) { return null; }
        return list[0];
    }

    [DebuggerStepThrough]
    public static TgExtractTgmDashboard? Select(ISql sql, string dbmsMain)
    {
        // There is no ORDER BY, so if several rows share this dbms_main value, the one returned is
        // whichever the database lists first.
        string where = "dbms_main = " + sql.Esc(dbmsMain);
        List<TgExtractTgmDashboard> list = SelectList(sql, where);
        if (list.Count == 0) { return null; }
        return list[0];
    }

    [DebuggerStepThrough]
    public static List<TgExtractTgmDashboard> SelectList(ISql sql, string? where = null)
    {
        List<TgExtractTgmDashboard> ret = new();

        // This column order fixes the reader indexes used below; adding or moving a column means
        // changing this text, the reader calls and the private constructor together.
        string query = @"SELECT id, dbms_main, server_name, pid, uptime_secs, build_time, bytes_memory_vir, bytes_memory_rss, rtcf_port, percent_running, time_secs_last_run, time_secs_mean, time_secs_gross, cards_last_run, cards_mean, cards_gross, vehicles_last_run, vehicles_mean, vehicles_gross, exceptions_error, exceptions_warn, exceptions_info, created, updated FROM tg_extract_tgm_dashboard";
        // where is appended verbatim after WHERE, so it must be a complete condition with values
        // already escaped, as both Select overloads do with sql.Esc; null or empty returns every
        // row.
        if (!String.IsNullOrEmpty(where)) { query += " WHERE " + where; }

        int i = 0;
        using (IRtMySqlDataReader reader = sql.Exec(query))
        {
            while (reader.Read())
            {
                // i restarts at 0 on each row so index 0 is id again; C# evaluates arguments left
                // to right, so each i++ steps through the 24 columns in SELECT order.
                i = 0;
                TgExtractTgmDashboard tg_extract_tgm_dashboard = new(
                          reader.GetInt32(i++) // id
                        , reader.GetString(i++) // dbms_main
                        , reader.GetString(i++) // server_name
                        , reader.GetInt32(i++) // pid
                        , reader.GetInt32(i++) // uptime_secs
                        , reader.GetDateTimeN(i++) // build_time
                        , reader.GetInt64(i++) // bytes_memory_vir
                        , reader.GetInt64(i++) // bytes_memory_rss
                        , reader.GetInt32N(i++) // rtcf_port
                        , reader.GetDecimal(i++) // percent_running
                        , reader.GetDecimal(i++) // time_secs_last_run
                        , reader.GetDecimal(i++) // time_secs_mean
                        , reader.GetDecimal(i++) // time_secs_gross
                        , reader.GetInt32(i++) // cards_last_run
                        , reader.GetInt32(i++) // cards_mean
                        , reader.GetInt64(i++) // cards_gross
                        , reader.GetInt32(i++) // vehicles_last_run
                        , reader.GetInt32(i++) // vehicles_mean
                        , reader.GetInt64(i++) // vehicles_gross
                        , reader.GetInt32(i++) // exceptions_error
                        , reader.GetInt32(i++) // exceptions_warn
                        , reader.GetInt32(i++) // exceptions_info
                        , reader.GetDateTime(i++) // created
                        , reader.GetDateTime(i++) // updated
                );
                ret.Add(tg_extract_tgm_dashboard);
            }
        }
        return ret;
    }

    [DebuggerStepThrough]
    public static void BulkInsert(ISql sql, IEnumerable<TgExtractTgmDashboard> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Normal)
    {
        // Null or empty input returns without touching the database.
        if (items == null || items.Count() == 0) { return; }
        // Length, in StringBuilder characters, past which the current batch is sent.
        const int MAX_SIZE = 1047552;

        StringBuilder sb = new();
        foreach (TgExtractTgmDashboard x in items)
        {
            // Each batch opens with a fresh header; later rows in the same batch are joined with a
            // comma, giving one multi-row INSERT.
            if (sb.Length == 0) {sb.Append(x.GetInsertHeader(includePrimaryKey, insertOption)); }
            else { sb.Append(", "); }
            sb.Append(x.GetInsertRow(includePrimaryKey));
            // Checked after a row is added, so a batch can pass MAX_SIZE by up to one row: at
            // length 1047500, a comma and a 200-character row bring it to 1047702, which is sent,
            // and the next item opens a new batch with its own header.
            if (sb.Length > MAX_SIZE) 
            {
                sql.ExecNon(sb);
                sb.Length = 0;
            }
        }
        // Sends the last partial batch; if the final row caused a flush, the builder is empty and
        // nothing more runs.
        if (sb.Length > 0) { sql.ExecNon(sb); }
    }
}
