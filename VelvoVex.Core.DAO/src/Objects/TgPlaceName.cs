using System.ComponentModel;
using System.Diagnostics;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects;

/// <summary>
/// Prirazene misto pro podepsani na board computer pro dany den a zmenu.
/// </summary>
[SqlName(@"tg_place_name")]
public class TgPlaceName
{
    /// <summary>
    /// Cislo male_prace
    /// </summary>
    [SqlName("mem_code", PrimaryKey: true)]
    public int MemCode { get; private set; }

    /// <summary>
    /// Datum ke kteremu se udalost vaze
    /// </summary>
    [SqlName("t", PrimaryKey: true)]
    public DateTime T { get; private set; }

    /// <summary>
    /// Oznaceni zda se jedna o start nebo konec presunu
    /// </summary>
    [SqlName("act", PrimaryKey: true)]
    public string _act
    {
        // The act column holds the Description text of Act, and act is part of the primary key.
        get => Act.GetEnumDescription();
        // Parsing the stored text sets Act, so rows loaded through _act also carry the enum.
        set => Act = (EDuty)EnumExtension.Parse(typeof(EDuty), value);
    }

    public EDuty Act {get; private set; }

    /// <summary>
    /// Misto pro tisk
    /// </summary>
    [SqlName("place")]
    public string Place { get; private set; }

    [DebuggerStepThrough]
    public override string ToString() => $"[{nameof(TgPlaceName)} {nameof(MemCode)}='{MemCode}' {nameof(T)}='{T.MyDt()}' {nameof(Act)}='{Act}' {nameof(Place)}='{Place}' ]";

    /// <summary>
    /// The Description values duty_start and duty_end are the texts exchanged with the act column.
    /// </summary>
    public enum EDuty
    {
        [Description(@"duty_start")]
        dutyStart = 0,
        [Description(@"duty_end")]
        dutyEnd = 1,
    }

    /// <summary>
    /// All key parts are set here. No auto-increment column exists, so Insert reads no generated
    /// id.
    /// </summary>
    [DebuggerStepThrough]
    public TgPlaceName(int memCode, DateTime t, EDuty act, string place)
    {
        MemCode = memCode;
        T = t;
        Act = act;
        Place = place;
    }

    #region SQL

    [DebuggerStepThrough]
    private TgPlaceName(int memCode, DateTime t, string act, string place)
    {
        MemCode = memCode;
        T = t;
        _act = act;
        Place = place;
    }

    /// <summary>
    /// Executes UPDATE SQL query with current data.
    /// Contains all columns defined in class.
    /// Where contains all columns defined as primary keys.
    /// </summary>
    /// <param name="sql">Open SQL connection.</param>
    /// <returns>Executed SQL query.</returns>
    [DebuggerStepThrough]
    public string Update(ISql sql)
    {
        string query = SqlAtt.GetUpdateQuery(this);
        sql.ExecNon(query);
        return query;
    }

    /// <summary>
    /// Executes INSERT SQL query with current data.
    /// Contains all columns defined in class.
    /// </summary>
    /// <param name="sql">Open SQL connection.</param>
    /// <param name="insertOption">Type of insert statement, whether to update on duplicate primary value or to ignore.</param>
    /// <returns>Executed SQL query.</returns>
    [DebuggerStepThrough]
    public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
    {
        // mem_code, t and act form the key, so inserting the same triple twice collides.
        // insertOption decides what happens then.
        string query = SqlAtt.GetInsertQuery(this, true, insertOption);
        sql.ExecNon(query);
        return query;
    }

    /// <summary>
    /// Select instance of TgPlaceName by index.
    /// </summary>
    /// <param name="sql">Open SQL connection.</param>
    /// <param name="memCode">Cislo male_prace</param>
    /// <param name="t">Datum ke kteremu se udalost vaze</param>
    /// <param name="act">Oznaceni zda se jedna o start nebo konec presunu</param>
    /// <returns>Instance of selected object. Null, when not found.</returns>
    [DebuggerStepThrough]
    public static TgPlaceName? Select(ISql sql, int memCode, DateTime t, EDuty act)
    {
        // The cast to object selects Esc's object overload for the enum. A row matches only if its
        // output equals the stored act text, and t must match the stored value exactly, including
        // the time part.
        string where = @"mem_code = " + sql.Esc(memCode) + " AND t = " + sql.Esc(t) + " AND act = " + sql.Esc((object)act);
        List<TgPlaceName> list = SelectList(sql, where);
        if (list.Count == 0) return null;
        return list[0];
    }

    /// <summary>
    /// Select list of TgPlaceName by filter.
    /// </summary>
    /// <param name="sql">Open SQL connection.</param>
    /// <param name="where">WHERE condition. SQL query without word "WHERE".</param>
    /// <returns>List of selected objects.</returns>
    [DebuggerStepThrough]
    public static List<TgPlaceName> SelectList(ISql sql, string? where = null)
    {
        List<TgPlaceName> list = new ();

        #region query

        // The four columns are read by position and must stay in the private constructor's order.
        string query = @"SELECT mem_code, t, act, place FROM tg_place_name";
        if (!string.IsNullOrEmpty(where))
        {
            query += " WHERE " + where;
        }

        #endregion query

        int i = 0;
        using (IRtMySqlDataReader dr = sql.Exec(query))
        {
            while (dr.Read())
            {
                // The counter restarts at column 0 for every row.
                i = 0;
                // ReSharper disable once RedundantExplicitArrayCreation
                TgPlaceName o = new(
                    dr.GetInt32(i++),
                    dr.GetDateTime(i++),
                    dr.GetString(i++),
                    dr.GetString(i++));
                list.Add(o);
            }
        }
        return list;
    }

    #endregion SQL
}
