// Code generated #CODE GENERATE DATE#c
#nullable enable

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using static VelvoVex.Data.DataClients.MySqlConnector.SqlAtt;

namespace VelvoVex.Core.DAO.Objects;

/// <summary>
///     Data about the rk_profile_reparse_history database table. Populated via primary key 'id'.
/// </summary>
[SqlName("rk_profile_reparse_history", false, true, false, false, false)]
public class RkProfileReparseHistory
{
    #region Properties

    /// <summary>
    ///     Field: Id
    ///     Type: int (int(11))
    ///     Primary: True; Auto-Inc: True; Identity True;
    ///     Properties: Ro
    ///     Sql:
    ///     CREATE TABLE `rk_profile_reparse_history` (
    ///     `id` int(11) NOT NULL AUTO_INCREMENT,
    ///     `profile_id` int(11) NOT NULL,
    ///     `t_run` datetime DEFAULT NULL,
    ///     `t_complete` datetime DEFAULT NULL,
    ///     `t_start_parse` datetime DEFAULT NULL,
    ///     `user_name` varchar(100) DEFAULT NULL,
    ///     `reason` text,
    ///     `stage` enum(&#39;running&#39;,&#39;success&#39;,&#39;fail&#39;) DEFAULT NULL,
    ///     `complete_percent` float DEFAULT NULL,
    ///     `error_string` varchar(500) DEFAULT NULL,
    ///     PRIMARY KEY (`id`)
    ///     )
    /// </summary>
    [SqlName("id", true, true, false, false, false)]
    public int Id { get; private set; }

    /// <summary>
    ///     Field: ProfileId
    ///     Type: int (int(11))
    ///     Properties:
    ///     Sql:
    ///     CREATE TABLE `rk_profile_reparse_history` (
    ///     `id` int(11) NOT NULL AUTO_INCREMENT,
    ///     `profile_id` int(11) NOT NULL,
    ///     `t_run` datetime DEFAULT NULL,
    ///     `t_complete` datetime DEFAULT NULL,
    ///     `t_start_parse` datetime DEFAULT NULL,
    ///     `user_name` varchar(100) DEFAULT NULL,
    ///     `reason` text,
    ///     `stage` enum(&#39;running&#39;,&#39;success&#39;,&#39;fail&#39;) DEFAULT NULL,
    ///     `complete_percent` float DEFAULT NULL,
    ///     `error_string` varchar(500) DEFAULT NULL,
    ///     PRIMARY KEY (`id`)
    ///     )
    /// </summary>
    [SqlName("profile_id", false, true, false, false, false)]
    public int ProfileId { get; set; }

    /// <summary>
    ///     Field: TRun
    ///     Type: DateTime? (datetime)
    ///     Properties:
    ///     Sql:
    ///     CREATE TABLE `rk_profile_reparse_history` (
    ///     `id` int(11) NOT NULL AUTO_INCREMENT,
    ///     `profile_id` int(11) NOT NULL,
    ///     `t_run` datetime DEFAULT NULL,
    ///     `t_complete` datetime DEFAULT NULL,
    ///     `t_start_parse` datetime DEFAULT NULL,
    ///     `user_name` varchar(100) DEFAULT NULL,
    ///     `reason` text,
    ///     `stage` enum(&#39;running&#39;,&#39;success&#39;,&#39;fail&#39;) DEFAULT NULL,
    ///     `complete_percent` float DEFAULT NULL,
    ///     `error_string` varchar(500) DEFAULT NULL,
    ///     PRIMARY KEY (`id`)
    ///     )
    /// </summary>
    [SqlName("t_run", false, true, false, false, false)]
    public DateTime? TRun { get; set; }

    /// <summary>
    ///     Field: TComplete
    ///     Type: DateTime? (datetime)
    ///     Properties:
    ///     Sql:
    ///     CREATE TABLE `rk_profile_reparse_history` (
    ///     `id` int(11) NOT NULL AUTO_INCREMENT,
    ///     `profile_id` int(11) NOT NULL,
    ///     `t_run` datetime DEFAULT NULL,
    ///     `t_complete` datetime DEFAULT NULL,
    ///     `t_start_parse` datetime DEFAULT NULL,
    ///     `user_name` varchar(100) DEFAULT NULL,
    ///     `reason` text,
    ///     `stage` enum(&#39;running&#39;,&#39;success&#39;,&#39;fail&#39;) DEFAULT NULL,
    ///     `complete_percent` float DEFAULT NULL,
    ///     `error_string` varchar(500) DEFAULT NULL,
    ///     PRIMARY KEY (`id`)
    ///     )
    /// </summary>
    [SqlName("t_complete", false, true, false, false, false)]
    public DateTime? TComplete { get; set; }

    /// <summary>
    ///     Field: TStartParse
    ///     Type: DateTime? (datetime)
    ///     Properties:
    ///     Sql:
    ///     CREATE TABLE `rk_profile_reparse_history` (
    ///     `id` int(11) NOT NULL AUTO_INCREMENT,
    ///     `profile_id` int(11) NOT NULL,
    ///     `t_run` datetime DEFAULT NULL,
    ///     `t_complete` datetime DEFAULT NULL,
    ///     `t_start_parse` datetime DEFAULT NULL,
    ///     `user_name` varchar(100) DEFAULT NULL,
    ///     `reason` text,
    ///     `stage` enum(&#39;running&#39;,&#39;success&#39;,&#39;fail&#39;) DEFAULT NULL,
    ///     `complete_percent` float DEFAULT NULL,
    ///     `error_string` varchar(500) DEFAULT NULL,
    ///     PRIMARY KEY (`id`)
    ///     )
    /// </summary>
    [SqlName("t_start_parse", false, true, false, false, false)]
    public DateTime? TStartParse { get; set; }

    /// <summary>
    ///     Field: UserName
    ///     Type: string (varchar(100))
    ///     Properties:
    ///     Sql:
    ///     CREATE TABLE `rk_profile_reparse_history` (
    ///     `id` int(11) NOT NULL AUTO_INCREMENT,
    ///     `profile_id` int(11) NOT NULL,
    ///     `t_run` datetime DEFAULT NULL,
    ///     `t_complete` datetime DEFAULT NULL,
    ///     `t_start_parse` datetime DEFAULT NULL,
    ///     `user_name` varchar(100) DEFAULT NULL,
    ///     `reason` text,
    ///     `stage` enum(&#39;running&#39;,&#39;success&#39;,&#39;fail&#39;) DEFAULT NULL,
    ///     `complete_percent` float DEFAULT NULL,
    ///     `error_string` varchar(500) DEFAULT NULL,
    ///     PRIMARY KEY (`id`)
    ///     )
    /// </summary>
    [SqlName("user_name", false, true, false, false, false)]
    public string? UserName { get; set; }

    /// <summary>
    ///     Field: Reason
    ///     Type: string (text)
    ///     Properties:
    ///     Sql:
    ///     CREATE TABLE `rk_profile_reparse_history` (
    ///     `id` int(11) NOT NULL AUTO_INCREMENT,
    ///     `profile_id` int(11) NOT NULL,
    ///     `t_run` datetime DEFAULT NULL,
    ///     `t_complete` datetime DEFAULT NULL,
    ///     `t_start_parse` datetime DEFAULT NULL,
    ///     `user_name` varchar(100) DEFAULT NULL,
    ///     `reason` text,
    ///     `stage` enum(&#39;running&#39;,&#39;success&#39;,&#39;fail&#39;) DEFAULT NULL,
    ///     `complete_percent` float DEFAULT NULL,
    ///     `error_string` varchar(500) DEFAULT NULL,
    ///     PRIMARY KEY (`id`)
    ///     )
    /// </summary>
    [SqlName("reason", false, true, false, false, false)]
    public string? Reason { get; set; }

    /// <summary>
    ///     Field: Stage
    ///     Type: string (enum)
    ///     Properties: _
    ///     Sql:
    ///     CREATE TABLE `rk_profile_reparse_history` (
    ///     `id` int(11) NOT NULL AUTO_INCREMENT,
    ///     `profile_id` int(11) NOT NULL,
    ///     `t_run` datetime DEFAULT NULL,
    ///     `t_complete` datetime DEFAULT NULL,
    ///     `t_start_parse` datetime DEFAULT NULL,
    ///     `user_name` varchar(100) DEFAULT NULL,
    ///     `reason` text,
    ///     `stage` enum(&#39;running&#39;,&#39;success&#39;,&#39;fail&#39;) DEFAULT NULL,
    ///     `complete_percent` float DEFAULT NULL,
    ///     `error_string` varchar(500) DEFAULT NULL,
    ///     PRIMARY KEY (`id`)
    ///     )
    /// </summary>
    [SqlName("stage", false, true, false, false, false)]
    public string? _stage
    {
        // This writes the member name and never yields null. A new object whose stage was never
        // set therefore reports "running", the first member.
        get => Stage.ToString();
        // Enum.Parse matches member names case-sensitively, so the stored text must be exactly
        // "running", "success" or "fail". A null value (the column allows NULL) gives running.
        set => Stage = value == null ? EStage.running : (EStage) Enum.Parse(typeof(EStage), value);
    }

    /// <summary>
    /// Until it is set, the value is EStage.running, which is value 0.
    /// </summary>
    public EStage Stage { get; set; }

    /// <summary>
    ///     Field: CompletePercent
    ///     Type: double? (float)
    ///     Properties:
    ///     Sql:
    ///     CREATE TABLE `rk_profile_reparse_history` (
    ///     `id` int(11) NOT NULL AUTO_INCREMENT,
    ///     `profile_id` int(11) NOT NULL,
    ///     `t_run` datetime DEFAULT NULL,
    ///     `t_complete` datetime DEFAULT NULL,
    ///     `t_start_parse` datetime DEFAULT NULL,
    ///     `user_name` varchar(100) DEFAULT NULL,
    ///     `reason` text,
    ///     `stage` enum(&#39;running&#39;,&#39;success&#39;,&#39;fail&#39;) DEFAULT NULL,
    ///     `complete_percent` float DEFAULT NULL,
    ///     `error_string` varchar(500) DEFAULT NULL,
    ///     PRIMARY KEY (`id`)
    ///     )
    /// </summary>
    [SqlName("complete_percent", false, true, false, false, false)]
    public double? CompletePercent { get; set; }

    /// <summary>
    ///     Field: ErrorString
    ///     Type: string (varchar(500))
    ///     Properties:
    ///     Sql:
    ///     CREATE TABLE `rk_profile_reparse_history` (
    ///     `id` int(11) NOT NULL AUTO_INCREMENT,
    ///     `profile_id` int(11) NOT NULL,
    ///     `t_run` datetime DEFAULT NULL,
    ///     `t_complete` datetime DEFAULT NULL,
    ///     `t_start_parse` datetime DEFAULT NULL,
    ///     `user_name` varchar(100) DEFAULT NULL,
    ///     `reason` text,
    ///     `stage` enum(&#39;running&#39;,&#39;success&#39;,&#39;fail&#39;) DEFAULT NULL,
    ///     `complete_percent` float DEFAULT NULL,
    ///     `error_string` varchar(500) DEFAULT NULL,
    ///     PRIMARY KEY (`id`)
    ///     )
    /// </summary>
    [SqlName("error_string", false, true, false, false, false)]
    public string? ErrorString { get; set; }

    #endregion

    #region Methods

    [System.Diagnostics.DebuggerStepThrough]
    public override string ToString()
    {
        // CompletePercent uses the format "0.000" followed by a literal %. So 42.5 prints
        // "42.500%", and null prints just "%".
        return
            $"[RkProfileReparseHistory Id='{Id}' ProfileId='{ProfileId}' TRun='{TRun.MyDt()}' TComplete='{TComplete.MyDt()}' TStartParse='{TStartParse.MyDt()}' UserName='{UserName}' Reason='{Reason}' Stage='{Stage}' CompletePercent='{CompletePercent:0.000}%' ErrorString='{ErrorString}' ]";
    }

    /// <summary>
    /// This constructor is for a new row. Id stays 0 until Insert assigns it from LastInsertID.
    /// </summary>
    public RkProfileReparseHistory()
    {
    }

    /// <summary>
    /// Select uses this constructor to carry only the key into GetSelectQuery.
    /// </summary>
    public RkProfileReparseHistory(int id)
    {
        Id = id;
    }

    public RkProfileReparseHistory(int id, int profileId, DateTime? tRun, DateTime? tComplete, DateTime? tStartParse, string? userName, string? reason, string? stage, double? completePercent, string? errorString)
    {
        Id = id;
        ProfileId = profileId;
        TRun = tRun;
        TComplete = tComplete;
        TStartParse = tStartParse;
        UserName = userName;
        Reason = reason;
        // The value goes through the string wrapper, so a null stage gives running.
        _stage = stage;
        CompletePercent = completePercent;
        ErrorString = errorString;
    }

    public string Update(ISql sql)
    {
        var query = GetUpdateQuery(this);
        sql.ExecNon(query);
        return query;
    }

    public string Insert(ISql sql)
    {
        var query = GetInsertQuery(this);
        sql.ExecNon(query);
        // LastInsertID is read straight after the insert on the same ISql, before any other
        // statement, so the id belongs to this row. The int cast matches the int(11) id column.
        Id = (int) sql.LastInsertID;
        return query;
    }

    public static RkProfileReparseHistory? Select(ISql sql, int id)
    {
        var output = new RkProfileReparseHistory(id);
        var query = GetSelectQuery(output);

        using var r = sql.Exec(query);
        // When PopulateSingle returns false, for example for an id with no row, the result is
        // null.
        if (PopulateSingle(output, r)) return output;
        return null;
    }

    public static List<RkProfileReparseHistory> SelectList(ISql sql, string? where = null)
    {
        var rtn = new List<RkProfileReparseHistory>();
        // The column order matches the ordinals read in the loop below. Names here are not
        // table-qualified. The where text is appended verbatim after " WHERE ", and null or empty
        // returns every row.
        var query = "SELECT id, profile_id, t_run, t_complete, t_start_parse, user_name, reason, stage, complete_percent, error_string FROM rk_profile_reparse_history";
        if (!string.IsNullOrEmpty(where)) query += " WHERE " + where;

        using var r = sql.Exec(query);
        while (r.Read())
        {
            // All columns but id and profile_id are read with the N readers, which accept NULL.
            var rec = new RkProfileReparseHistory(r.GetInt32(0), r.GetInt32(1), r.GetDateTimeN(2), r.GetDateTimeN(3), r.GetDateTimeN(4), r.GetStringN(5), r.GetStringN(6), r.GetStringN(7), r.GetDoubleN(8), r.GetStringN(9));

            rtn.Add(rec);
        }

        return rtn;
    }

    #endregion

    #region Enums

    /// <summary>
    /// ToString and Enum.Parse use these member names as the stored text. Renaming or re-casing a
    /// member changes what is written and what can be read back.
    /// </summary>
    public enum EStage
    {
        running,
        success,
        fail
    }

    #endregion
}
