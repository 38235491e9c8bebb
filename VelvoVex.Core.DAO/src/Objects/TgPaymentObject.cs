using System.ComponentModel;
using System.Diagnostics;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects;

/// <summary>
/// payment objects
/// </summary>
[SqlName(@"tg_payment_object")]
public class TgPaymentObject
{
    /// <summary>
    /// Payment object ID.
    /// </summary>
    [SqlName("o_id", PrimaryKey: true, AutoIncrement: true)]
    public long OId { get; private set; }

    /// <summary>
    /// Payment object type.
    /// </summary>
    [SqlName("o_type")]
    public string _oType
    {
        // The o_type column is written and read as this string, not as the enum number. The getter
        // turns OType into its Description text.
        get => OType.GetEnumDescription();
        // The setter parses column text back into OType, so a row loaded through _oType also sets
        // OType.
        set => OType = (EOType)EnumExtension.Parse(typeof(EOType), value);
    }

    /// <summary>
    /// OType has no SqlName of its own, so o_type reaches SQL only through _oType above.
    /// </summary>
    public EOType OType {get; private set; }

    /// <summary>
    /// Member code - when o_type is member.
    /// </summary>
    [SqlName("mem_code")]
    public int? MemCode { get; private set; }

    /// <summary>
    /// Vehicle code - when o_type is vehicle.
    /// </summary>
    [SqlName("veh_code")]
    public string VehCode { get; private set; }

    /// <summary>
    /// Company code - when o_type is vehicle.
    /// </summary>
    [SqlName("comp_code")]
    public string CompCode { get; private set; }

    /// <summary>
    /// Time of last update.
    /// </summary>
    [SqlName("last_update", false, true, false, true, false)]
    public DateTime LastUpdate { get; private set; }

    [DebuggerStepThrough]
    public override string ToString() => $"[{nameof(TgPaymentObject)} {nameof(OId)}='{OId}' {nameof(OType)}='{OType}' {nameof(MemCode)}='{MemCode}' {nameof(VehCode)}='{VehCode}' {nameof(CompCode)}='{CompCode}' ]";

    /// <summary>
    /// The Description texts, not the numeric values, are what _oType exchanges with the o_type
    /// column. Changing a Description changes what is written and what is expected back.
    /// </summary>
    public enum EOType
    {
        [Description(@"member")]
        member = 0,
        [Description(@"vehicle")]
        vehicle = 1,
    }

    /// <summary>
    /// OId stays 0 and LastUpdate stays default until Insert or a Select fills them.
    /// </summary>
    public TgPaymentObject(EOType oType, int? memCode, string vehCode, string compCode)
    {
        OType = oType;
        MemCode = memCode;
        VehCode = vehCode;
        CompCode = compCode;
    }

    #region SQL

    private TgPaymentObject(long oId, string oType, int? memCode, string vehCode, string compCode, DateTime lastUpdate)
    {
        OId = oId;
        _oType = oType;
        MemCode = memCode;
        VehCode = vehCode;
        CompCode = compCode;
        LastUpdate = lastUpdate;
    }

    /// <summary>
    /// Executes UPDATE SQL query with current data.
    /// Contains all columns defined in class.
    /// Where contains all columns defined as primary keys.
    /// </summary>
    /// <param name="sql">Open SQL connection.</param>
    /// <returns>Executed SQL query.</returns>
    public string Update(ISql sql)
    {
        string query = SqlAtt.GetUpdateQuery(this);
        sql.ExecNon(query);
        return query;
    }

    /// <summary>
    /// Executes INSERT SQL query with current data.
    /// Contains all columns defined in class.
    /// If has auto increment column, OId property will be filled with this value.
    /// </summary>
    /// <param name="sql">Open SQL connection.</param>
    /// <returns>Executed SQL query.</returns>
    public string Insert(ISql sql)
    {
        string query = SqlAtt.GetInsertQuery(this);
        sql.ExecNon(query);
        // This must run right after the insert and on the same ISql. The MySQL last insert id
        // follows the newest insert on that connection.
        OId = sql.LastInsertID;
        return query;
    }

    /// <summary>
    /// Select instance of TgPaymentObject by key.
    /// </summary>
    /// <param name="sql">Open SQL connection.</param>
    /// <param name="oId">Payment object ID.</param>
    /// <returns>Instance of selected object. Null, when not found.</returns>
    public static TgPaymentObject? Select(ISql sql, int oId)
    {
        // oId is an integer and is concatenated without quoting.
        string where = @"o_id = " + oId;
        List<TgPaymentObject> list = SelectList(sql, where);
        // An empty result gives null. With several matches only the first row is kept, and without
        // ORDER BY the server decides which row comes first.
        if (list.Count == 0) return null;
        return list[0];
    }

    /// <summary>
    /// Select instance of TgPaymentObject by index.
    /// </summary>
    /// <param name="sql">Open SQL connection.</param>
    /// <param name="memCode">Member code - when o_type is member.</param>
    /// <returns>Instance of selected object. Null, when not found.</returns>
    public static TgPaymentObject? SelectMem(ISql sql, int memCode)
    {
        string where = @"mem_code = " + memCode;
        List<TgPaymentObject> list = SelectList(sql, where);
        if (list.Count == 0) return null;
        return list[0];
    }

    /// <summary>
    /// Select instance of TgPaymentObject by index.
    /// </summary>
    /// <param name="sql">Open SQL connection.</param>
    /// <param name="compCode">Company code - when o_type is vehicle.</param>
    /// <param name="vehCode">Vehicle code - when o_type is vehicle.</param>
    /// <returns>Instance of selected object. Null, when not found.</returns>
    public static TgPaymentObject? SelectVeh(ISql sql, string compCode, string vehCode)
    {
        // Both codes are spliced into the query as literals, so each goes through sql.Esc first.
        string where = @"comp_code = " + sql.Esc(compCode) + " AND veh_code = " + sql.Esc(vehCode);
        List<TgPaymentObject> list = SelectList(sql, where);
        if (list.Count == 0) return null;
        return list[0];
    }

    /// <summary>
    /// Select list of TgPaymentObject by filter.
    /// </summary>
    /// <param name="sql">Open SQL connection.</param>
    /// <param name="where">WHERE condition. SQL query without word "WHERE".</param>
    /// <returns>List of selected objects.</returns>
    public static List<TgPaymentObject> SelectList(ISql sql, string? where = null)
    {
        List<TgPaymentObject> list = new();

        #region query

        // The column order here must match the positional reads below and the private
        // constructor's parameter order. For example, o_id is column 0 and is read with GetInt64.
        string query = @"SELECT o_id, o_type, mem_code, veh_code, comp_code, last_update FROM tg_payment_object";
        if (!string.IsNullOrEmpty(where))
        {
            // where is appended as given, so any values in it must already be escaped by the
            // caller.
            query += " WHERE " + where;
        }

        #endregion query

        int i = 0;
        using (IRtMySqlDataReader dr = sql.Exec(query))
        {
            while (dr.Read())
            {
                // The counter restarts for every row so each row is read from column 0.
                i = 0;
                // ReSharper disable once RedundantExplicitArrayCreation
                TgPaymentObject o = new(
                    dr.GetInt64(i++),
                    dr.GetString(i++),
                    dr.GetInt32N(i++),
                    dr.GetStringN(i++),
                    dr.GetStringN(i++),
                    dr.GetDateTime(i++));
                list.Add(o);
            }
        }
        return list;
    }

    #endregion SQL
}
