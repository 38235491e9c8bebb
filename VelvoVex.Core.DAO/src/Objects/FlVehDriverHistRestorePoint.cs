/*
 * Maps one row of fl_veh_driver_hist_restore_point, keyed by vehicle id plus restore-point time,
 * to an object that the caller fills and stores through SqlAtt-generated UPDATE and INSERT
 * statements. The two tacho columns hold text. Each column has a string wrapper property that
 * converts between that text and the typed enum. When SelectList builds an object, the
 * constructor's assignment through the wrappers parses the stored text. When SQL is generated, the
 * getters turn the enum back into its description.
 */
using System;
using System.Collections.Generic;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;


namespace VelvoVex.Core.DAO.Objects;
using ETachoDrvNull = VelvoVex.Core.DAO.Objects.FlStory.ETachoDrv1Null;

[SqlName("fl_veh_driver_hist_restore_point")]
public class FlVehDriverHistRestorePoint
{
    /// <summary>
    /// VehRtid and RestorePointTime are supplied by the caller and are used together as the lookup
    /// pair in Select.
    /// </summary>
    [SqlName("veh_rtid", true)]
    public int VehRtid { get; set; }

    [SqlName("restore_point_time", true)]
    public DateTime RestorePointTime { get; set; }

    [SqlName("last_point_processed")]
    public DateTime LastPointProcessed { get; set; }

    [SqlName("mem_code_1")]
    public int? MemCode1 { get; set; }

    /// <summary>
    /// This column-mapped wrapper returns the enum's description text and parses assigned text back
    /// into the enum. Null passes through unchanged in both directions.
    /// </summary>
    [SqlName("tacho_drv_1_null")]
    public string? _tachoDrv1Null
    {
        get => TachoDrv1Null == null ? null : 
            ((Enum)TachoDrv1Null).GetEnumDescription();
        set =>
            TachoDrv1Null = value == null ? null :
            (ETachoDrvNull)VelvoVex.Data.DataClients.MySqlConnector.EnumExtension.Parse(typeof(ETachoDrvNull), value);
    }
    /// <summary>
    /// This is the typed value for code to use. It has no column attribute of its own and reaches
    /// the database only through _tachoDrv1Null.
    /// </summary>
    public ETachoDrvNull? TachoDrv1Null { get; set; }
    

    [SqlName("mem_code_2")]
    public int? MemCode2 { get; set; }

    /// <summary>
    /// Works the same way as the first tacho wrapper, for the second column.
    /// </summary>
    [SqlName("tacho_drv_2_null")]
    public string? _tachoDrv2Null
    {
        get => TachoDrv2Null == null ? null : 
            ((Enum)TachoDrv2Null).GetEnumDescription();
        set =>
            TachoDrv2Null = value == null ? null :
            (ETachoDrvNull)VelvoVex.Data.DataClients.MySqlConnector.EnumExtension.Parse(typeof(ETachoDrvNull), value);
    }
    public ETachoDrvNull? TachoDrv2Null { get; set; }
    

    [SqlName("in_site_geofence")]
    public bool InSiteGeofence { get; set; }

    [SqlName("no_driver_reported")]
    public bool NoDriverReported { get; set; }


    /// <summary>
    /// The tacho values are printed with default enum formatting, not the description text that is
    /// stored in the column.
    /// </summary>
    public override string ToString()
    {
        return $@"[FlVehDriverHistRestorePoint " +
            $@"VehRtid='{this.VehRtid}' " +
            $@"RestorePointTime='{this.RestorePointTime.MyDt()}' " +
            $@"LastPointProcessed='{this.LastPointProcessed.MyDt()}' " +
            $@"MemCode1='{this.MemCode1}' " +
            $@"TachoDrv1Null='{this.TachoDrv1Null}' " +
            $@"MemCode2='{this.MemCode2}' " +
            $@"TachoDrv2Null='{this.TachoDrv2Null}' " +
            $@"InSiteGeofence='{this.InSiteGeofence}' " +
            $@"NoDriverReported='{this.NoDriverReported}' " +
            $@"]";
    }

    // core constructor
    public FlVehDriverHistRestorePoint()
    {}

    // full constructor
	public FlVehDriverHistRestorePoint(
            int vehRtid,
            DateTime restorePointTime,
            DateTime lastPointProcessed,
            int? memCode1,
            string? tachoDrv1Null,
            int? memCode2,
            string? tachoDrv2Null,
            bool inSiteGeofence,
            bool noDriverReported)
    {
		// Assigning through the wrappers rather than the enum properties is what parses the text
		// read by SelectList into enum values.
		this.VehRtid = vehRtid;
		this.RestorePointTime = restorePointTime;
		this.LastPointProcessed = lastPointProcessed;
		this.MemCode1 = memCode1;
		this._tachoDrv1Null = tachoDrv1Null;
		this.MemCode2 = memCode2;
		this._tachoDrv2Null = tachoDrv2Null;
		this.InSiteGeofence = inSiteGeofence;
		this.NoDriverReported = noDriverReported;
	}

    /// <summary>
    /// Builds the statement from the current values, executes it and returns the query text.
    /// </summary>
    public string Update(ISql sql)
    {
        var q = SqlAtt.GetUpdateQuery(this);
        sql.ExecNon(q);
        return q;
    }

    public string Insert(ISql sql)
    {
        // Passes true to GetInsertQuery, unlike the dashboard's false, and reads no LastInsertID,
        // because the caller supplies the key values.
        var q = SqlAtt.GetInsertQuery(this, true);
        sql.ExecNon(q);
        return q;
    }

	public static FlVehDriverHistRestorePoint? Select(ISql sql, int vehRtid, DateTime restorePointTime)
    {
        // vehRtid is an int and is interpolated directly, while the timestamp goes through Esc.
        // The first match is returned, or null if there is none.
        string? where = $"veh_rtid = {vehRtid} AND restore_point_time = {sql.Esc(restorePointTime)}";
        List<FlVehDriverHistRestorePoint> objs = SelectList(sql, where);
        if (objs.Count == 0) return null; 
        return objs[0];
    }

	public static List<FlVehDriverHistRestorePoint> SelectList(ISql sql, string? where = null)
    {
        List<FlVehDriverHistRestorePoint> objs = new List<FlVehDriverHistRestorePoint>();
        string q = "" +
            "SELECT veh_rtid, restore_point_time, last_point_processed, mem_code_1, tacho_drv_1_null, mem_code_2, tacho_drv_2_null, in_site_geofence, no_driver_reported " +
            "FROM fl_veh_driver_hist_restore_point";
        // The where text is appended verbatim, so callers escape their own values. Null or empty
        // returns every row.
        if (!string.IsNullOrEmpty(where)) q += $" WHERE {where}";
        int o = 0;
        using (var dr = sql.Exec(q))
        {
            while (dr.Read())
            {
                o = 0;
                // The getter order follows the SELECT list and the constructor parameters. The
                // tacho columns are read as nullable strings and parsed by the wrappers.
                var obj = new FlVehDriverHistRestorePoint(dr.GetInt32(o++), dr.GetDateTime(o++), dr.GetDateTime(o++), dr.GetInt32N(o++), dr.GetStringN(o++), dr.GetInt32N(o++), dr.GetStringN(o++), dr.GetBoolean(o++), dr.GetBoolean(o++));
                objs.Add(obj);
            }
        }
        return objs;
    }
}
