/*
 * Maps rows of tg_check_vu_match_veh_sum, one per company and vehicle pair, holding the latest
 * insertion time and counts over 30 days for hits, misses and each match result. Update and Insert
 * hand the instance to SqlAtt for the statement text and run it. SelectList reads by fixed column
 * index into the eleven-argument constructor, and Select fetches one key pair. Created and Updated
 * are ReadOnly columns set only from a SELECT.
 */
namespace VelvoVex.Core.DAO.Objects
{
  using System;
  using System.Collections.Generic;
  using VelvoVex.Data.DataClients.Interface;
  using VelvoVex.Data.DataClients.MySqlConnector;

  /// <summary>
  /// DAO class for <code>tg_check_vu_match_veh_sum</code>.
  /// </summary>
  [SqlName("tg_check_vu_match_veh_sum")]
  public class TgCheckVuMatchVehSum
  {
    #region Members

    [SqlName("comp_code", PrimaryKey: true)]
    public string CompCode { get; private set; }

    /// <summary>
    /// Together with CompCode forms the primary key; Select filters on both.
    /// </summary>
    [SqlName("veh_code", PrimaryKey: true)]
    public string VehCode { get; private set; }

    /// <summary>
    /// Not nullable here, and it is read with GetDateTime, so a NULL in this column is not mapped
    /// to a null value.
    /// </summary>
    [SqlName("max_insertion_t")]
    public DateTime MaxInsertionT { get; set; }

    [SqlName("count_30_days")]
    public int Count30Days { get; set; }

    [SqlName("tally_hit_30_days")]
    public int TallyHit30Days { get; set; }

    [SqlName("tally_miss_30_days")]
    public int TallyMiss30Days { get; set; }

    /// <summary>
    /// Match30Days, Partial30Days and NoMatch30Days line up with the match, partial and noMatch
    /// values of TgCheckVuMatch.EMatchCard.
    /// </summary>
    [SqlName("match_30_days")]
    public int Match30Days { get; set; }

    [SqlName("partial_30_days")]
    public int Partial30Days { get; set; }

    [SqlName("no_match_30_days")]
    public int NoMatch30Days { get; set; }

    [SqlName("created", ReadOnly: true)]
    public DateTime Created { get; private set; }

    [SqlName("updated", ReadOnly: true)]
    public DateTime Updated { get; private set;  }

    /// <summary>
    /// String builder
    /// </summary>
    /// <returns></returns>
    public override String ToString()
    {
      // Leaves out Created and Updated; MaxInsertionT is formatted through MyDt.
      return String.Format("[TgCheckVuMatchVehSum CompCode='{0}' VehCode='{1}' MaxInsertionT='{2}' Count30Days='{3}' TallyHit30Days='{4}' TallyMiss30Days='{5}' Match30Days='{6}' Partial30Days='{7}' NoMatch30Days='{8}' ]",
        CompCode, VehCode, MaxInsertionT.MyDt(), Count30Days, TallyHit30Days, TallyMiss30Days, Match30Days, Partial30Days, NoMatch30Days);
    }

    #endregion Members

    #region CTor

    //=====================================================================================
    /// <summary>
    /// CTor from user unput; only writeable data fields
    /// </summary>
    public TgCheckVuMatchVehSum(string compCode, string vehCode)
    {
      CompCode = compCode;
      VehCode = vehCode;
    }

    //=====================================================================================
    /// <summary>
    /// CTor from SELECT; all fields are readable, even user input
    /// </summary>
    public TgCheckVuMatchVehSum(string compCode, string vehCode, DateTime maxInsertionT, int count30Days, int tallyHit30Days, int tallyMiss30Days, int match30Days, int partial30Days, int noMatch30Days, DateTime created, DateTime updated)
    {
      CompCode = compCode;
      VehCode = vehCode;
      MaxInsertionT = maxInsertionT;
      Count30Days = count30Days;
      TallyHit30Days = tallyHit30Days;
      TallyMiss30Days = tallyMiss30Days;
      Match30Days = match30Days;
      Partial30Days = partial30Days;
      NoMatch30Days = noMatch30Days;
      Created = created;
      Updated = updated;
    }

    #endregion CTor

    #region CRUD

    //=====================================================================================
    /// <summary>
    /// UPDATE this instance in database
    /// </summary>
    public string Update(ISql sql)
    {
      string query = SqlAtt.GetUpdateQuery(this);
      sql.ExecNon(query);
      return query;
    }

    //=====================================================================================
    /// <summary>
    /// INSERT this instance
    /// </summary>
    public string Insert(ISql sql)
    {
      // Includes the key columns in the INSERT and passes no insert option to GetInsertQuery.
      string query = SqlAtt.GetInsertQuery(this, includePrimaryKey: true);
      sql.ExecNon(query);
      return query;
    }

    //=====================================================================================
    /// <summary>
    /// SELECT and instantiate, by whole PK
    /// </summary>
    public static TgCheckVuMatchVehSum Select(ISql sql, string compCode, string vehCode)
    {
      // Both parts of the key are escaped with sql.Esc before being put into the WHERE text;
      // returns null when no row matches, and otherwise the first row.
      string where = "comp_code = " + sql.Esc(compCode) + " AND veh_code = " + sql.Esc(vehCode);
      var objectList = SelectList(sql, where);
      if (objectList.Count == 0) return null;
      return objectList[0];
    }

    //=====================================================================================
    /// <summary>
    /// SELECT and instantiate
    /// </summary>
    public static List<TgCheckVuMatchVehSum> SelectList(ISql sql, string where = null)
    {
      var objectList = new List<TgCheckVuMatchVehSum>();
      // Column order here fixes the indices 0 to 10 read below and must follow the constructor's
      // parameter order.
      string query = "SELECT comp_code, veh_code, max_insertion_t, count_30_days, tally_hit_30_days, tally_miss_30_days, match_30_days, partial_30_days, no_match_30_days, created, updated FROM tg_check_vu_match_veh_sum";
      if (!String.IsNullOrEmpty(where)) query += " WHERE " + where;

      // The while loop is the body of the using, so the reader is disposed only after every row
      // has been read.
      using (var r = sql.Exec(query))
      while (r.Read())
      {
        var item = new TgCheckVuMatchVehSum(
          r.GetString(0),
          r.GetString(1),
          r.GetDateTime(2),
          r.GetInt32(3),
          r.GetInt32(4),
          r.GetInt32(5),
          r.GetInt32(6),
          r.GetInt32(7),
          r.GetInt32(8),
          r.GetDateTime(9),
          r.GetDateTime(10));
        objectList.Add(item);
      }
      return objectList;
    }

    #endregion CRUD
  }
}
