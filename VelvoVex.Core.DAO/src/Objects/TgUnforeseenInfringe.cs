/*
 * Maps rows of tg_unforeseen_infringe onto objects, storing the two enum columns as their member
 * names and parsing them back on read. GetList builds a filtered SELECT, reads the rows in time
 * order and creates each record through the private constructor, then sets the nullable link id on
 * it. Update writes the current property values back through the attribute-driven query that
 * SqlAtt generates.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using MySqlConnector;
using VelvoVex.Core.DAO.Objects;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Core.DAO.Objects;

[SqlName("tg_unforeseen_infringe")]
public class TgUnforeseenInfringe
{
    /// <summary>
    /// The true flag marks the key column, as in TgValidDb, where the same flag sits on the two
    /// columns that ToString_PrimaryKey reports.
    /// </summary>
    [SqlName("id", true)] public int Id { get; private set; }

    [SqlName("t")] public DateTime T { get; private set; }

    /// <summary>
    /// This private string property carries the enum to and from the column as its member name;
    /// Enum.Parse throws an ArgumentException when the stored text names no member.
    /// </summary>
    [SqlName("inf_type")]
    private string _InfType { get => InfType.ToString(); set => InfType = (EUnforeseenInfType)Enum.Parse(typeof(EUnforeseenInfType), value); }
    public EUnforeseenInfType InfType { get; private set; }

    [SqlName("code")] public string Code { get; private set; }

    [SqlName("unforeseen_state")]
    private string _UnforeseenState { get => UnforeseenState.ToString(); set => UnforeseenState = (EUnforeseenState)Enum.Parse(typeof(EUnforeseenState), value); }
    public EUnforeseenState UnforeseenState { get; private set; }
    /// <summary>
    /// Unlike the fields above, these two have public setters, so callers can change them before
    /// calling Update.
    /// </summary>
    [SqlName("no_matching_inf_found")]
    public bool NoMatchingInfFound { get; set; }

    [SqlName("tg_infringe_id")]
    public int? TgInfringeId { get; set; }

    public override string ToString() =>
        $"<TgUnforeseen id='{Id}' t='{T.MyDt()}' type='{InfType}' code='{Code}' state='{UnforeseenState}' />";

    /// <summary>
    /// Only GetList creates instances; TgInfringeId is not a parameter and is assigned after
    /// construction.
    /// </summary>
    private TgUnforeseenInfringe(int id, DateTime t, EUnforeseenInfType infType, string code, EUnforeseenState state, bool noMatchingInfFound)
    {
        Id = id;
        T = t;
        InfType = infType;
        Code = code;
        UnforeseenState = state;
        NoMatchingInfFound = noMatchingInfFound;
    }

    public void Update(ISql sqlPar)
    {
        var q = VelvoVex.Data.DataClients.MySqlConnector.SqlAtt.GetUpdateQuery(this);
        sqlPar.ExecNon(q);
    }

    /// <summary>
    /// dtStart is inclusive, for example rows at exactly that time are returned; with the default
    /// any, every type is returned.
    /// </summary>
    public static List<TgUnforeseenInfringe> GetList(ISql sqlPar, int memCode, DateTime dtStart, EUnforeseenInfType infType = EUnforeseenInfType.any)
    {
        var queryRet = new List<TgUnforeseenInfringe>();

        // mem_code is only used as a filter and is never mapped onto the object. TgInfringeId is
        // selected so that a later Update keeps the stored link.
        var query = $"SELECT id, t, inf_type, code, unforeseen_state, no_matching_inf_found, tg_infringe_id FROM tg_unforeseen_infringe WHERE mem_code = {memCode} AND t >= {sqlPar.Esc(dtStart)}";
        // any is a sentinel meaning no type filter; other values are compared by name, the same
        // text _InfType stores.
        if (infType != EUnforeseenInfType.any)
        {
            query += $" AND inf_type = '{infType}'";
        }
        query += " ORDER BY t";

        using (var rdr = sqlPar.Exec(query))
            while (rdr.Read())
            {
                // Reader indexes follow the SELECT column order, so adding or moving a column
                // there means shifting these positions.
                var rec = new TgUnforeseenInfringe(rdr.GetInt32(0), rdr.GetDateTime(1).ZeroSeconds(),
                    (EUnforeseenInfType)Enum.Parse(typeof(EUnforeseenInfType), rdr.GetString(2)), rdr.GetString(3),
                    (EUnforeseenState)Enum.Parse(typeof(EUnforeseenState), rdr.GetString(4)), rdr.GetBoolean(5));

                // A NULL link column becomes null here instead of reaching GetInt32, which would
                // throw on it.
                rec.TgInfringeId = rdr.IsDBNull(6) ? (int?)null : rdr.GetInt32(6);
                queryRet.Add(rec);
            }

        return queryRet;
    }
}
