/*
 * Maps rows of wtd_new_times to objects. The act and work_type columns hold text that is converted
 * to and from enums by Description. SelectList builds one query and reads each row by column
 * position into the private constructor. The paged overload reads forward from a starting rec_id
 * in order and reports the highest id returned. Unlike WtdLeaveTimes, this class has no cache.
 */
using MySqlConnector;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;


namespace VelvoVex.Core.DAO.Objects;
using EWtdAct = VelvoVex.Core.DAO.Objects.WtdNewTimesAudit.EAct;

[SqlName("wtd_new_times")]
public class WtdNewTimes
{
    /// <summary>
    /// RecId is set only from a database row or after an Insert that affected a row.
    /// </summary>
    [SqlName("rec_id", PrimaryKey: true)]
    public int RecId { get; private set; }
    [SqlName("mem_code")]
    public uint MemCode { get; set; }
    [SqlName("t")]
    public DateTime T { get; set; }
    [SqlName("act")]
    public String _act { get => Act.GetEnumDescription(); set => Act = (EWtdAct)EnumExtension.Parse(typeof(EWtdAct), value); }
    public EWtdAct Act { get; private set; } 
    [SqlName("method")]
    public String Method { get; private set; }
    [SqlName("place_name")]
    public string PlaceName { get; private set; }
    [SqlName("last_update", ReadOnly: true)]
    public DateTime LastUpdate { get; private set; }
    [SqlName("added_by_external")]
    public bool AddedByExternal { get; private set; }
    public enum EWorkType {
        [Description("work")]
            work,
        [Description("drive")]
            drive
    }
    /// <summary>
    /// A null column gives a null WorkType and a null WorkType writes null; otherwise the text is
    /// parsed by Description, for example "drive" becomes EWorkType.drive.
    /// </summary>
    [SqlName("work_type")]
    public string? _workType { get {
            if (WorkType == null)
                return null;
            return WorkType.GetEnumDescription();
        }
        set {
            if (value == null) {
                WorkType = null;
                return;
            }
            WorkType = (EWorkType)EnumExtension.Parse(typeof(EWorkType), value);
        }
    }
    public EWorkType? WorkType { get; private set; }
    [SqlName("odo")]
    public int? Odo { get; private set; }
    [SqlName("comp_code")]
    public string? CompCode { get; set; }
    [SqlName("veh_code")]
    public string? VehCode { get; private set; }
    [SqlName("veh_rtid")]
    public int? VehRtid { get; private set; }
    [SqlName("out_of_office")]
    public bool? OutOfOffice { get; private set; }
    [SqlName("in_office_site")]
    public int? InOfficeSite { get; private set; }
    [SqlName("user_mem_code")]
    public int? UserMemCode { get; private set; }
    [SqlName("client_id")]
    public int? ClientId { get; private set; }
    [SqlName("slot")]
    public byte Slot { get; private set; }
    [SqlName("place")]
    public string? Place { get; private set; }

    public override string ToString() => $"[WtdNewTimes RecId='{RecId}' MemCode='{MemCode}' T='{T.MyDt()}' Act='{Act}' Method='{Method}' PlaceName='{PlaceName}' AddedByExternal='{AddedByExternal}' WorkType='{WorkType}' Odo='{Odo}' CompCode='{CompCode}' VehCode='{VehCode}' VehRtid='{VehRtid}' OutOfOffice='{OutOfOffice}' InOfficeSite='{InOfficeSite}' UserMemCode='{UserMemCode}' ClientId='{ClientId}' Slot='{Slot}' Place='{Place}' ]";

    /// <summary>
    /// Used only by SelectList; act and workType arrive as column text and pass through the _act
    /// and _workType setters.
    /// </summary>
    private WtdNewTimes(int recId, uint memCode, DateTime t, string act, string method, string placeName, DateTime lastUpdate, bool addedByExternal, string? workType, int? odo, string? compCode, string? vehCode, int? vehRtid, bool? outOfOffice, int? inOfficeSite, int? userMemCode, int? clientId, byte slot, string? place)
    {
        RecId = recId;
        MemCode = memCode;
        T = t;
        _act = act;
        Method = method;
        PlaceName = placeName;
        LastUpdate = lastUpdate;
        AddedByExternal = addedByExternal;
        _workType = workType;
        Odo = odo;
        CompCode = compCode;
        VehCode = vehCode;
        VehRtid = vehRtid;
        OutOfOffice = outOfOffice;
        InOfficeSite = inOfficeSite;
        UserMemCode = userMemCode;
        ClientId = clientId;
        Slot = slot;
        Place = place;
    }
    /// <summary>
    /// Builds a record for insertion; RecId is not supplied and stays 0 until Insert succeeds.
    /// </summary>
    public WtdNewTimes(uint memCode, DateTime t, EWtdAct act, string method, string placeName, DateTime lastUpdate, bool addedByExternal, EWorkType? workType, int? odo, string? compCode, string? vehCode, int? vehRtid, bool? outOfOffice, int? inOfficeSite, int? userMemCode, int? clientId, byte slot, string? place)
    {
        MemCode = memCode;
        T = t;
        Act = act;
        Method = method;
        PlaceName = placeName;
        LastUpdate = lastUpdate;
        AddedByExternal = addedByExternal;
        WorkType = workType;
        Odo = odo;
        CompCode = compCode;
        VehCode = vehCode;
        VehRtid = vehRtid;
        OutOfOffice = outOfOffice;
        InOfficeSite = inOfficeSite;
        UserMemCode = userMemCode;
        ClientId = clientId;
        Slot = slot;
        Place = place;
    }

    public string Update(ISql sql)
    {
        var updateQuery = SqlAtt.GetUpdateQuery(this);
        sql.ExecNon(updateQuery);
        return updateQuery;
    }

    public string Insert(ISql sql)
    {
        // With insertOrIgnore, a row the database skips reports zero affected rows.
        var insertQuery = SqlAtt.GetInsertQuery(this, false, SqlAtt.EInsertOption.insertOrIgnore);
        // RecId is set from LastInsertID, cast to int, only when a new row was inserted.
        if (sql.ExecNon(insertQuery) > 0)
            RecId = (int)sql.LastInsertID;
        return insertQuery;
    }

    /// <summary>
    /// Builds its where text from the integer, reuses SelectList, and returns the first match, or
    /// null if there is none.
    /// </summary>
    public static WtdNewTimes? Select(ISql sql, int recId )
    {
        var where = "rec_id = " + recId;
        var res = SelectList(sql, where);
        return res.Count == 0 ?
            (WtdNewTimes?) null 
            : res[0];
    }

    /// <summary>
    /// The where text carries ORDER BY and LIMIT after the condition. For example, startPos 100 and
    /// limit 50 give "rec_id &gt;= 100 ORDER BY rec_id LIMIT 50". Because startPos is inclusive, a
    /// caller continuing from maxId would pass maxId + 1.
    /// </summary>
    public static List<WtdNewTimes> SelectList(ISql sqlPar, long startPos, out long? maxId, out int recordsRead, int? limit = null)
    {
        var where = "rec_id >= " + startPos + " ORDER BY rec_id";
        if (limit != null)
        {
            where += " LIMIT " + limit;
        }
        var res = SelectList(sqlPar, where);
        recordsRead = res.Count;
        // maxId is null when no rows were read.
        maxId = (recordsRead == 0) ? null : res.Max(x => x.RecId);
        return res;
    }

    public static List<WtdNewTimes> SelectList(ISql sql, string? where = null)
    {
        var res = new List<WtdNewTimes>();

        // The column order here matches the private constructor's parameter order.
        var query = "SELECT rec_id, mem_code, t, act, method, place_name, last_update, added_by_external, work_type, odo, comp_code, veh_code, veh_rtid, out_of_office, in_office_site, user_mem_code, client_id, slot, place FROM wtd_new_times";
        if (!string.IsNullOrEmpty(where)) query += $" WHERE {where}";

        int i = 0;
        using (var r = sql.Exec(query))
        {
            while (r.Read())
            {
                // The index is reset for each row and advanced once per argument, so any column
                // added to the query needs a getter at the same position.
                i = 0;
                var rec = new WtdNewTimes(
                    r.GetInt32(i++)
                    , r.GetUInt32(i++)
                    , r.GetDateTime(i++)
                    , r.GetString(i++)
                    , r.GetString(i++)
                    , r.GetString(i++)
                    , r.GetDateTime(i++)
                    , r.GetBoolean(i++)
                    , r.GetStringN(i++)
                    , r.GetInt32N(i++)
                    , r.GetStringN(i++)
                    , r.GetStringN(i++)
                    , r.GetInt32N(i++)
                    , r.GetBooleanN(i++)
                    , r.GetInt32N(i++)
                    , r.GetInt32N(i++)
                    , r.GetInt32N(i++)
                    , r.GetByte(i++)
                    , r.GetStringN(i++)
                );
                res.Add(rec);
            }
        }
        return res;
    }
}
