/*
 * Maps rows of tg_check_vu_match_pos to objects, keyed by the pair of db_host and db_name, with a
 * nullable tg_vu_iw_id value. Update and Insert hand the instance to SqlAtt for the statement text
 * and run it. SelectList reads columns by fixed index into the five-argument constructor, and
 * Select fetches one key pair. Created and Updated are ReadOnly columns that only the SELECT path
 * fills.
 */
namespace VelvoVex.Core.DAO.Objects
{
  using System;
  using System.Collections.Generic;
  using VelvoVex.Data.DataClients.Interface;
  using VelvoVex.Data.DataClients.MySqlConnector;

  /// <summary>
  /// DAO class for <code>tg_check_vu_match_pos</code>.
  /// </summary>
  [SqlName("tg_check_vu_match_pos")]
  public class TgCheckVuMatchPos
  {
    #region Members

    [SqlName("db_host", PrimaryKey: true)]
    public string DbHost { get; private set; }

    /// <summary>
    /// Second half of the composite key; Select needs both parts.
    /// </summary>
    [SqlName("db_name", PrimaryKey: true)]
    public string DbName { get; private set; }

    [SqlName("tg_vu_iw_id")]
    public int? TgVuIwId { get; set; }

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
      return String.Format("[TgCheckVuMatchPos DbHost='{0}' DbName='{1}' TgVuIwId='{2}' ]",
        DbHost, DbName, TgVuIwId);
    }

    #endregion Members

    #region CTor

    //=====================================================================================
    /// <summary>
    /// CTor from user unput; only writeable data fields
    /// </summary>
    public TgCheckVuMatchPos(string dbHost, string dbName)
    {
      DbHost = dbHost;
      DbName = dbName;
    }

    //=====================================================================================
    /// <summary>
    /// CTor from SELECT; all fields are readable, even user input
    /// </summary>
    public TgCheckVuMatchPos(string dbHost, string dbName, int? tgVuIwId, DateTime created, DateTime updated)
    {
      DbHost = dbHost;
      DbName = dbName;
      TgVuIwId = tgVuIwId;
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
      // Uses GetInsertQuery with no insert option, unlike TgCheckVuMatch.Insert, which passes one.
      string query = SqlAtt.GetInsertQuery(this, includePrimaryKey: true);
      sql.ExecNon(query);
      return query;
    }

    //=====================================================================================
    /// <summary>
    /// SELECT and instantiate, by whole PK
    /// </summary>
    public static TgCheckVuMatchPos Select(ISql sql, string dbHost, string dbName)
    {
      // Both key values are escaped with sql.Esc; returns null when no row matches, and otherwise
      // the first row.
      string where = "db_host = " + sql.Esc(dbHost) + " AND db_name = " + sql.Esc(dbName);
      var objectList = SelectList(sql, where);
      if (objectList.Count == 0) return null;
      return objectList[0];
    }

    //=====================================================================================
    /// <summary>
    /// SELECT and instantiate
    /// </summary>
    public static List<TgCheckVuMatchPos> SelectList(ISql sql, string where = null)
    {
      var objectList = new List<TgCheckVuMatchPos>();
      // The indices 0 to 4 used below follow this column list, so a change to the list must keep
      // them in step.
      string query = "SELECT db_host, db_name, tg_vu_iw_id, created, updated FROM tg_check_vu_match_pos";
      if (!String.IsNullOrEmpty(where)) query += " WHERE " + where;

      using (var r = sql.Exec(query))
      while (r.Read())
      {
        var item = new TgCheckVuMatchPos(
          r.GetString(0),
          r.GetString(1),
          r.GetInt32N(2),
          r.GetDateTime(3),
          r.GetDateTime(4));
        objectList.Add(item);
      }
      return objectList;
    }

    #endregion CRUD
  }
}
