/*
 * Maps a row of tg_fix_card_log to an object with the same select, insert, update and bulk-insert
 * pattern, keyed by the auto-increment rec_id. The fix_source and parse_state columns hold text in
 * the database but are exposed as the nested enums EFixSource and EParseState. The mapped string
 * properties _fixSource and _parseState convert between the two forms, and SelectList's private
 * constructor assigns through them. Insert stores LastInsertID into RecId, and Select looks rows
 * up by that key only.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System.Linq;
using System.Text;
using System.ComponentModel;
#nullable enable

namespace VelvoVex.Core.DAO.Objects;

[SqlName("tg_fix_card_log")]
public class TgFixCardLog: IDbCrud
{
    /// <summary>
    /// RecId has a private setter and is 0 on a new object until Insert assigns the generated key.
    /// </summary>
    [SqlName("rec_id", PrimaryKey: true, AutoIncrement: true)]
    public int RecId { get; private set; }

    [SqlName("mem_code")]
    public int MemCode {get; private set; }

    [SqlName("rrid")]
    public int Rrid {get; private set; }

    [SqlName("comp_code")]
    public string CompCode {get; private set; }

    [SqlName("veh_code")]
    public string VehCode {get; private set; }

    [SqlName("t_start")]
    public DateTime TStart {get; private set; }

    [SqlName("t_end")]
    public DateTime TEnd {get; private set; }

    /// <summary>
    /// The column is mapped on this string property rather than on FixSource. Reading returns the
    /// enum's text via GetEnumDescription, and writing passes the text to EnumExtension.Parse and
    /// casts the result to EFixSource; null passes through unchanged both ways.
    /// </summary>
    [SqlName("fix_source")]
    public string? _fixSource {get {return FixSource == null ? null : FixSource.GetEnumDescription();} 
                               set { FixSource = value == null ? null : (EFixSource) VelvoVex.Data.DataClients.MySqlConnector.EnumExtension.Parse(typeof(EFixSource), value);}}

    /// <summary>
    /// Has no SqlName, so it is not a column itself; it is the stored value behind _fixSource.
    /// </summary>
    public EFixSource? FixSource { get; private set; }

    [SqlName("fixed_by")]
    public string? FixedBy {get; private set; }

    [SqlName("sql_user")]
    public string? SqlUser {get; private set; }

    /// <summary>
    /// Works the same way as _fixSource, for parse_state and EParseState.
    /// </summary>
    [SqlName("parse_state")]
    public string? _parseState {get {return ParseState == null ? null : ParseState.GetEnumDescription();} 
                               set { ParseState = value == null ? null : (EParseState) VelvoVex.Data.DataClients.MySqlConnector.EnumExtension.Parse(typeof(EParseState), value);}}

    public EParseState? ParseState { get; private set; }

    [SqlName("notes")]
    public string? Notes {get; private set; }

    /// <summary>
    /// created is supplied by the caller through the public constructor; only updated is ReadOnly
    /// and stays at default(DateTime) until the row is loaded.
    /// </summary>
    [SqlName("created")]
    public DateTime Created {get; private set; }

    [SqlName("updated", ReadOnly: true)]
    public DateTime Updated {get; private set; }


    /// <summary>
    /// Each member's Description text is identical to its name.
    /// </summary>
    public enum EFixSource
    {
        [Description("vu")]vu,
        [Description("manual")]manual,
    }
    public enum EParseState
    {
        [Description("pending")]pending,
        [Description("success")]success,
        [Description("error")]error,
    }
    
    /// <summary>
    /// The enums print by member name, and Updated is left out.
    /// </summary>
    [DebuggerStepThrough]
    public override string ToString() => $"[TgFixCardLog RecId='{RecId}' MemCode='{MemCode}' Rrid='{Rrid}' CompCode='{CompCode}' VehCode='{VehCode}' TStart='{TStart.MyDt()}' TEnd='{TEnd.MyDt()}' FixSource='{FixSource}' FixedBy='{FixedBy}' SqlUser='{SqlUser}' ParseState='{ParseState}' Notes='{Notes}' Created='{Created.MyDt()}' ]";
    [DebuggerStepThrough]
    public string ToString_PrimaryKey() => $"[PK RecId='{RecId}' ]";

    /// <summary>
    /// Takes the enums directly; RecId and updated are left for Insert and SelectList to fill.
    /// </summary>
    [DebuggerStepThrough]
    public TgFixCardLog(int memCode, int rrid, string compCode, string vehCode, DateTime tStart, DateTime tEnd, EFixSource? fixSource, string? fixedBy, string? sqlUser, EParseState? parseState, string? notes, DateTime created)
    {
        MemCode = memCode;
        Rrid = rrid;
        CompCode = compCode;
        VehCode = vehCode;
        TStart = tStart;
        TEnd = tEnd;
        FixSource = fixSource;
        FixedBy = fixedBy;
        SqlUser = sqlUser;
        ParseState = parseState;
        Notes = notes;
        Created = created;
    }

    /// <summary>
    /// fix_source and parse_state arrive as raw strings and are routed through _fixSource and
    /// _parseState, so EnumExtension.Parse produces the enum values while the row is being read.
    /// </summary>
    [DebuggerStepThrough]
    private TgFixCardLog(int recId, int memCode, int rrid, string compCode, string vehCode, DateTime tStart, DateTime tEnd, string? fixSource, string? fixedBy, string? sqlUser, string? parseState, string? notes, DateTime created, DateTime updated)

    {
        RecId = recId;
        MemCode = memCode;
        Rrid = rrid;
        CompCode = compCode;
        VehCode = vehCode;
        TStart = tStart;
        TEnd = tEnd;
       _fixSource = fixSource;
        FixedBy = fixedBy;
        SqlUser = sqlUser;
       _parseState = parseState;
        Notes = notes;
        Created = created;
        Updated = updated;
    }

    [DebuggerStepThrough]
    public string Update(ISql sql)                       
    {
        string query = (this).GetUpdateQuery();
        sql.ExecNon(query);
        return query;
    }

    [DebuggerStepThrough]
    public string Insert(ISql sql) => Insert(sql, SqlAtt.EInsertOption.Normal);

    /// <summary>
    /// Sets RecId from sql.LastInsertID, cast to int, after ExecNon has run the insert.
    /// </summary>
    [DebuggerStepThrough]
    public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
    {
        string query = (this).GetInsertQuery(false, insertOption);
        sql.ExecNon(query);
        RecId = (int) sql.LastInsertID;
        return query;
    }

    [DebuggerStepThrough]
    public static TgFixCardLog? Select(ISql sql, int recId)
    {
        // Returns null when no row has this rec_id, otherwise the first row.
        string where = "rec_id = " + sql.Esc(recId);
        List<TgFixCardLog> list = SelectList(sql, where);
        if (list.Count == 0) { return null; }
        return list[0];
    }

    [DebuggerStepThrough]
    public static List<TgFixCardLog> SelectList(ISql sql, string? where = null)
    {
        List<TgFixCardLog> ret = new();

        // The 14 columns are in the private constructor's parameter order; fix_source and
        // parse_state are read as nullable strings with GetStringN.
        string query = @"SELECT rec_id, mem_code, rrid, comp_code, veh_code, t_start, t_end, fix_source, fixed_by, sql_user, parse_state, notes, created, updated FROM tg_fix_card_log";
        // Null or empty where selects all rows; otherwise it is appended as raw SQL after WHERE.
        if (!String.IsNullOrEmpty(where)) { query += " WHERE " + where; }

        int i = 0;
        using (IRtMySqlDataReader reader = sql.Exec(query))
        {
            while (reader.Read())
            {
                i = 0;
                TgFixCardLog tg_fix_card_log = new(
                          reader.GetInt32(i++) // rec_id
                        , reader.GetInt32(i++) // mem_code
                        , reader.GetInt32(i++) // rrid
                        , reader.GetString(i++) // comp_code
                        , reader.GetString(i++) // veh_code
                        , reader.GetDateTime(i++) // t_start
                        , reader.GetDateTime(i++) // t_end
                        , reader.GetStringN(i++) // fix_source
                        , reader.GetStringN(i++) // fixed_by
                        , reader.GetStringN(i++) // sql_user
                        , reader.GetStringN(i++) // parse_state
                        , reader.GetStringN(i++) // notes
                        , reader.GetDateTime(i++) // created
                        , reader.GetDateTime(i++) // updated
                );
                ret.Add(tg_fix_card_log);
            }
        }
        return ret;
    }

    [DebuggerStepThrough]
    public static void BulkInsert(ISql sql, IEnumerable<TgFixCardLog> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Normal)
    {
        // Nothing runs for null or empty input.
        if (items == null || items.Count() == 0) { return; }
        const int MAX_SIZE = 1047552;

        StringBuilder sb = new();
        foreach (TgFixCardLog x in items)
        {
            if (sb.Length == 0) {sb.Append(x.GetInsertHeader(includePrimaryKey, insertOption)); }
            else { sb.Append(", "); }
            sb.Append(x.GetInsertRow(includePrimaryKey));
            // The check comes after the row is added, so a batch can run one row past MAX_SIZE
            // before it is sent; the next item then starts a new header.
            if (sb.Length > MAX_SIZE) 
            {
                sql.ExecNon(sb);
                sb.Length = 0;
            }
        }
        // Sends whatever rows remain after the last flush.
        if (sb.Length > 0) { sql.ExecNon(sb); }
    }
}
