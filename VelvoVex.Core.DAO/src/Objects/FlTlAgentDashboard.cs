/*
 * Maps one row of the fl_tl_agent_dashboard table to a typed object with create, read, update and
 * bulk-insert helpers over an ISql connection. Column names come from SqlName attributes, which
 * SqlAtt reads to build UPDATE and INSERT statements. SelectList holds the only hand-written
 * SELECT, and its column order has to match the private constructor's parameter order. The public
 * constructor is for rows not yet stored. Insert then gives the object its Id from the
 * connection's last insert id. Select and SelectList return objects built from stored rows,
 * including their Id and timestamps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;


namespace VelvoVex.Core.DAO.Objects;

[SqlName("fl_tl_agent_dashboard")]
public class FlTlAgentDashboard: IDbCrud
{
    /// <summary>
    /// The setter is private, so Id stays 0 on an object from the public constructor until Insert
    /// assigns it. SelectList fills it from the id column.
    /// </summary>
    [SqlName("id", true, true, false, false, true)]
    public int Id { get; private set; }

    [SqlName("server_name")]
    public string? ServerName { get; set; }

    /// <summary>
    /// DbmsRead and Dbms04 are fixed once the object is constructed, and together they are the
    /// lookup pair used by the second Select overload.
    /// </summary>
    [SqlName("dbms_read")]
    public string? DbmsRead { get; private set; }

    [SqlName("dbms_04")]
    public string? Dbms04 { get; private set; }

    [SqlName("uptime_secs")]
    public int UptimeSecs { get; set; }

    [SqlName("build_time")]
    public DateTime? BuildTime { get; set; }

    [SqlName("pid")]
    public int Pid { get; set; }

    [SqlName("bytes_memory_vir")]
    public long BytesMemoryVir { get; set; }

    [SqlName("bytes_memory_rss")]
    public long BytesMemoryRss { get; set; }

    [SqlName("single_comp_code")]
    public string? SingleCompCode { get; set; }

    [SqlName("percent_running")]
    public decimal PercentRunning { get; set; }

    [SqlName("time_secs_last_run")]
    public decimal TimeSecsLastRun { get; set; }

    [SqlName("time_secs_mean")]
    public decimal TimeSecsMean { get; set; }

    [SqlName("time_secs_gross")]
    public decimal TimeSecsGross { get; set; }

    [SqlName("positions_last_run")]
    public int PositionsLastRun { get; set; }

    [SqlName("positions_mean")]
    public int PositionsMean { get; set; }

    [SqlName("positions_gross")]
    public long PositionsGross { get; set; }

    [SqlName("dds_last_run")]
    public int DdsLastRun { get; set; }

    [SqlName("dds_mean")]
    public int DdsMean { get; set; }

    [SqlName("dds_gross")]
    public long DdsGross { get; set; }

    [SqlName("modes_last_run")]
    public int ModesLastRun { get; set; }

    [SqlName("modes_mean")]
    public int ModesMean { get; set; }

    [SqlName("modes_gross")]
    public long ModesGross { get; set; }

    [SqlName("trips_last_run")]
    public int TripsLastRun { get; set; }

    [SqlName("trips_mean")]
    public int TripsMean { get; set; }

    [SqlName("trips_gross")]
    public long TripsGross { get; set; }

    [SqlName("exceptions_error")]
    public int ExceptionsError { get; set; }

    [SqlName("exceptions_warn")]
    public int ExceptionsWarn { get; set; }

    [SqlName("exceptions_info")]
    public int ExceptionsInfo { get; set; }

    [SqlName("rtcf_port")]
    public int? RtcfPort { get; set; }

    /// <summary>
    /// Created and Updated are set only by the private constructor from rows read in SelectList. An
    /// object made with the public constructor keeps default(DateTime) here until it is re-read.
    /// </summary>
    [SqlName("created", false, true, false, true)]
    public DateTime Created { get; private set; }	

    [SqlName("updated", false, true, false, true)]
    public DateTime Updated { get; private set; }	


    /// <summary>
    /// Lists every mapped column except Created and Updated. BuildTime goes through MyDt and the
    /// other values use default formatting.
    /// </summary>
    public override string ToString()
    {
        return $@"[FlTlAgentDashboard " +
            $@"Id='{this.Id}' " +
            $@"ServerName='{this.ServerName}' " +
            $@"DbmsRead='{this.DbmsRead}' " +
            $@"Dbms04='{this.Dbms04}' " +
            $@"UptimeSecs='{this.UptimeSecs}' " +
            $@"BuildTime='{this.BuildTime.MyDt()}' " +
            $@"Pid='{this.Pid}' " +
            $@"BytesMemoryVir='{this.BytesMemoryVir}' " +
            $@"BytesMemoryRss='{this.BytesMemoryRss}' " +
            $@"SingleCompCode='{this.SingleCompCode}' " +
            $@"PercentRunning='{this.PercentRunning}' " +
            $@"TimeSecsLastRun='{this.TimeSecsLastRun}' " +
            $@"TimeSecsMean='{this.TimeSecsMean}' " +
            $@"TimeSecsGross='{this.TimeSecsGross}' " +
            $@"PositionsLastRun='{this.PositionsLastRun}' " +
            $@"PositionsMean='{this.PositionsMean}' " +
            $@"PositionsGross='{this.PositionsGross}' " +
            $@"DdsLastRun='{this.DdsLastRun}' " +
            $@"DdsMean='{this.DdsMean}' " +
            $@"DdsGross='{this.DdsGross}' " +
            $@"ModesLastRun='{this.ModesLastRun}' " +
            $@"ModesMean='{this.ModesMean}' " +
            $@"ModesGross='{this.ModesGross}' " +
            $@"TripsLastRun='{this.TripsLastRun}' " +
            $@"TripsMean='{this.TripsMean}' " +
            $@"TripsGross='{this.TripsGross}' " +
            $@"ExceptionsError='{this.ExceptionsError}' " +
            $@"ExceptionsWarn='{this.ExceptionsWarn}' " +
            $@"ExceptionsInfo='{this.ExceptionsInfo}' " +
            $@"RtcfPort='{this.RtcfPort}' " +
            $@"]";
    }

    /// <summary>
    /// Prints only the key column, for identifying a row without dumping every metric.
    /// </summary>
    public string ToString_PrimaryKey()
    {
        return $@"[PK " + 
            $@"Id='{this.Id}' " +
            $@"]";
    }

	// base constructor
	public FlTlAgentDashboard(
            string? serverName,
            string? dbmsRead,
            string? dbms04,
            int uptimeSecs,
            DateTime? buildTime,
            int pid,
            long bytesMemoryVir,
            long bytesMemoryRss,
            string? singleCompCode,
            decimal percentRunning,
            decimal timeSecsLastRun,
            decimal timeSecsMean,
            decimal timeSecsGross,
            int positionsLastRun,
            int positionsMean,
            long positionsGross,
            int ddsLastRun,
            int ddsMean,
            long ddsGross,
            int modesLastRun,
            int modesMean,
            long modesGross,
            int tripsLastRun,
            int tripsMean,
            long tripsGross,
            int exceptionsError,
            int exceptionsWarn,
            int exceptionsInfo,
            int? rtcfPort)
    {
        // The public constructor takes every column except id, created and updated, which are left
        // for Insert or a later Select to supply.
        this.ServerName = serverName;
        this.DbmsRead = dbmsRead;
        this.Dbms04 = dbms04;
        this.UptimeSecs = uptimeSecs;
        this.BuildTime = buildTime;
        this.Pid = pid;
        this.BytesMemoryVir = bytesMemoryVir;
        this.BytesMemoryRss = bytesMemoryRss;
        this.SingleCompCode = singleCompCode;
        this.PercentRunning = percentRunning;
        this.TimeSecsLastRun = timeSecsLastRun;
        this.TimeSecsMean = timeSecsMean;
        this.TimeSecsGross = timeSecsGross;
        this.PositionsLastRun = positionsLastRun;
        this.PositionsMean = positionsMean;
        this.PositionsGross = positionsGross;
        this.DdsLastRun = ddsLastRun;
        this.DdsMean = ddsMean;
        this.DdsGross = ddsGross;
        this.ModesLastRun = modesLastRun;
        this.ModesMean = modesMean;
        this.ModesGross = modesGross;
        this.TripsLastRun = tripsLastRun;
        this.TripsMean = tripsMean;
        this.TripsGross = tripsGross;
        this.ExceptionsError = exceptionsError;
        this.ExceptionsWarn = exceptionsWarn;
        this.ExceptionsInfo = exceptionsInfo;
        this.RtcfPort = rtcfPort;
	}

	// full constructor
	private FlTlAgentDashboard(
            int id,
            string? serverName,
            string? dbmsRead,
            string? dbms04,
            int uptimeSecs,
            DateTime? buildTime,
            int pid,
            long bytesMemoryVir,
            long bytesMemoryRss,
            string? singleCompCode,
            decimal percentRunning,
            decimal timeSecsLastRun,
            decimal timeSecsMean,
            decimal timeSecsGross,
            int positionsLastRun,
            int positionsMean,
            long positionsGross,
            int ddsLastRun,
            int ddsMean,
            long ddsGross,
            int modesLastRun,
            int modesMean,
            long modesGross,
            int tripsLastRun,
            int tripsMean,
            long tripsGross,
            int exceptionsError,
            int exceptionsWarn,
            int exceptionsInfo,
            int? rtcfPort,
            DateTime created,
            DateTime updated)
    {
		// Called only from SelectList; the parameter order follows the SELECT column list position
		// by position.
		this.Id = id;
        this.ServerName = serverName;
        this.DbmsRead = dbmsRead;
        this.Dbms04 = dbms04;
        this.UptimeSecs = uptimeSecs;
        this.BuildTime = buildTime;
        this.Pid = pid;
        this.BytesMemoryVir = bytesMemoryVir;
        this.BytesMemoryRss = bytesMemoryRss;
        this.SingleCompCode = singleCompCode;
        this.PercentRunning = percentRunning;
        this.TimeSecsLastRun = timeSecsLastRun;
        this.TimeSecsMean = timeSecsMean;
        this.TimeSecsGross = timeSecsGross;
        this.PositionsLastRun = positionsLastRun;
        this.PositionsMean = positionsMean;
        this.PositionsGross = positionsGross;
        this.DdsLastRun = ddsLastRun;
        this.DdsMean = ddsMean;
        this.DdsGross = ddsGross;
        this.ModesLastRun = modesLastRun;
        this.ModesMean = modesMean;
        this.ModesGross = modesGross;
        this.TripsLastRun = tripsLastRun;
        this.TripsMean = tripsMean;
        this.TripsGross = tripsGross;
        this.ExceptionsError = exceptionsError;
        this.ExceptionsWarn = exceptionsWarn;
        this.ExceptionsInfo = exceptionsInfo;
        this.RtcfPort = rtcfPort;
        this.Created = created;
        this.Updated = updated;
	}


    /// <summary>
    /// Builds the statement from the current property values, executes it and returns the query
    /// text to the caller.
    /// </summary>
    public string Update(ISql sql)
    {
        var q = SqlAtt.GetUpdateQuery(this);
        sql.ExecNon(q);
        return q;
    }

    public string Insert(ISql sql)
    {
        // Shorthand for an insert with EInsertOption.Normal.
        return this.Insert(sql,SqlAtt.EInsertOption.Normal);
    }

    public string Insert(ISql sql, VelvoVex.Data.DataClients.MySqlConnector.SqlAtt.EInsertOption insertOption)
    {
        // The statement must run before LastInsertID is read so that the id belongs to this row;
        // the value is then cast to int for Id.
        var q = SqlAtt.GetInsertQuery(this, false, insertOption);
        sql.ExecNon(q);
        this.Id = (int)sql.LastInsertID;
        return q;
    }

	public static FlTlAgentDashboard? Select(ISql sql, int id)
    {
        // Returns the first matching row or null when none match, by way of SelectList.
        string? where = $"id = {sql.Esc(id)}";
        List<FlTlAgentDashboard> objs = SelectList(sql, where);
        if (objs.Count == 0) return null; 
        return objs[0];
    }

	public static FlTlAgentDashboard? Select(ISql sql, string? dbmsRead, string? dbms04)
    {
        // Both values go through Esc before being placed in the clause. With no ORDER BY, if
        // several rows match, the one returned is whichever the database yields first.
        string? where = $"dbms_read = {sql.Esc(dbmsRead)} AND dbms_04 = {sql.Esc(dbms04)}";
        List<FlTlAgentDashboard> objs = SelectList(sql, where);
        if (objs.Count == 0) return null; 
        return objs[0];
    }

	public static List<FlTlAgentDashboard> SelectList(ISql sql, string? where = null)
    {
        List<FlTlAgentDashboard> objs = new List<FlTlAgentDashboard>();
        // There are 32 columns here, and their order must match the private constructor and the
        // getter chain below, so any column change has to touch all three together.
        string q = "" +
            "SELECT id, server_name, dbms_read, dbms_04, uptime_secs, build_time, pid, bytes_memory_vir, bytes_memory_rss, single_comp_code, percent_running, time_secs_last_run, time_secs_mean, time_secs_gross, positions_last_run, positions_mean, positions_gross, dds_last_run, dds_mean, dds_gross, modes_last_run, modes_mean, modes_gross, trips_last_run, trips_mean, trips_gross, exceptions_error, exceptions_warn, exceptions_info, rtcf_port, created, updated " +
            "FROM fl_tl_agent_dashboard";
        // The where text is appended verbatim after WHERE, so callers must escape values
        // themselves, as both Select overloads do with sql.Esc. A null or empty value selects
        // every row.
        if (!string.IsNullOrEmpty(where)) q += $" WHERE {where}";
        int o = 0;
        using (var dr = sql.Exec(q))
        {
            while (dr.Read())
            {
                // o is reset for each row and advanced by each getter, so indices 0 to 31 line up
                // with the 32 selected columns.
                o = 0;
                // The N-suffixed getters are used for build_time, single_comp_code and rtcf_port.
                // server_name, dbms_read and dbms_04 are read with GetString even though their
                // properties are nullable.
                var obj = new FlTlAgentDashboard(dr.GetInt32(o++), dr.GetString(o++), dr.GetString(o++), dr.GetString(o++), dr.GetInt32(o++), dr.GetDateTimeN(o++), dr.GetInt32(o++), dr.GetInt64(o++), dr.GetInt64(o++), dr.GetStringN(o++), dr.GetDecimal(o++), dr.GetDecimal(o++), dr.GetDecimal(o++), dr.GetDecimal(o++), dr.GetInt32(o++), dr.GetInt32(o++), dr.GetInt64(o++), dr.GetInt32(o++), dr.GetInt32(o++), dr.GetInt64(o++), dr.GetInt32(o++), dr.GetInt32(o++), dr.GetInt64(o++), dr.GetInt32(o++), dr.GetInt32(o++), dr.GetInt64(o++), dr.GetInt32(o++), dr.GetInt32(o++), dr.GetInt32(o++), dr.GetInt32N(o++), dr.GetDateTime(o++), dr.GetDateTime(o++));
                objs.Add(obj);
            }
        }
        return objs;
    }

	public static void BulkInsert(ISql sql, IEnumerable<FlTlAgentDashboard> items, bool includePrimaryKey = false, VelvoVex.Data.DataClients.MySqlConnector.SqlAtt.EInsertOption insertOption = VelvoVex.Data.DataClients.MySqlConnector.SqlAtt.EInsertOption.Normal)
    {
        // Returns at once for null or empty input. Count() enumerates the sequence and the foreach
        // enumerates it again, so a lazily produced sequence runs twice.
        if (items == null || items.Count() == 0) return;
        StringBuilder str = new StringBuilder();
        foreach (var item in items)
        {
            // Each batch begins with a header built from its first item, using includePrimaryKey
            // and insertOption. Later rows are joined with commas into one multi-row INSERT.
            if (str.Length == 0) str.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
            else str.Append(", ");
            str.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

            // send it immediately, before we OOM - max_allowed_packet=1MB seems to be the default need a bit of room
            if (str.Length > 1047552) 
            {
                // The limit 1047552 is 1048576 minus 1024 characters. It is checked after a row is
                // appended, so a batch can exceed it by up to one row, and it counts characters
                // rather than encoded bytes. Resetting Length to 0 makes the next item write a
                // fresh header.
                sql.ExecNon(str);
                str.Length = 0;
            }
        }
        // Sends the rows left over after the last flush. Nothing is sent if the final row
        // triggered a flush.
        if (str.Length > 0) sql.ExecNon(str);
    }
}
