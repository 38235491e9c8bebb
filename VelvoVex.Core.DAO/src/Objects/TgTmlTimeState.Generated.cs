using System;
using System.Collections.Generic;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;


namespace VelvoVex.Core.DAO.Objects {

  /// <summary>
  /// Instances of the class <c>TgTmlTimeState</c> represent rows
  /// of records from 'TgTmlTimeState'.
  /// </summary>
  [SqlName("tg_tml_time_state", false, true, false, false, false)]
  public class TgTmlTimeState {
    /// <summary>Gets the Id.</summary>
    [SqlName("id", true, true, false, false, false)]
    public int Id {
      get;
      private set;
    }

    /// <summary>Gets the MemCode.</summary>
    [SqlName("mem_code", true, true, false, false, false)]
    public int MemCode {
      get;
      private set;
    }

    /// <summary>Gets the T.</summary>
    [SqlName("t", true, true, false, false, false)]
    public DateTime T {
      get;
      private set;
    }

    /// <summary>Gets the TimeRelatedState.</summary>
    [SqlName("time_related_state", false, true, false, false, false)]
    public int TimeRelatedState {
      get;
      private set;
    }

    /// <summary>Gets the Descript.</summary>
    [SqlName("descript", false, true, false, false, false)]
    public string Descript {
      get;
      private set;
    }

    /// <summary>Gets the Created.</summary>
    [SqlName("created", false, true, false, true, false)]
    public DateTime Created {
      get;
      private set;
    }

    /// <summary>Gets the Lat.</summary>
    [SqlName("lat", false, true, false, false, false)]
    public decimal? Lat {
      get;
      private set;
    }

    /// <summary>Gets the Lon.</summary>
    [SqlName("lon", false, true, false, false, false)]
    public decimal? Lon {
      get;
      private set;
    }



  /// <summary>
  /// Create an instance by specifying all writable properties.
  /// </summary>
  /// <remarks>
  /// <p>Use this constructor typically when you create an instances which you
  ///   might insert into the database, e.g. <c>new TgTmlTimeState(...).Insert(sql)</c>.
  /// </remarks>
  /// <param name="memCode">Initial value of the corresponding property.</param>
  /// <param name="t">Initial value of the corresponding property.</param>
  /// <param name="timeRelatedState">Initial value of the corresponding property.</param>
  /// <param name="descript">Initial value of the corresponding property.</param>
  /// <param name="lat">Initial value of the corresponding property.</param>
  /// <param name="lon">Initial value of the corresponding property.</param>
  public TgTmlTimeState(int memCode, DateTime t, int timeRelatedState, string descript, decimal? lat, decimal? lon) {
    // Id stays 0 until Insert sets it, and Created keeps default(DateTime). Only SelectList fills
    // both from the table.
    this.MemCode = memCode;
    this.T = t;
    this.TimeRelatedState = timeRelatedState;
    this.Descript = descript;
    this.Lat = lat;
    this.Lon = lon;
  }

  /// <summary>
  /// Create a fully specified instance.
  /// </summary>
  /// <param name="id">Initial value of the corresponding property.</param>
  /// <param name="memCode">Initial value of the corresponding property.</param>
  /// <param name="t">Initial value of the corresponding property.</param>
  /// <param name="timeRelatedState">Initial value of the corresponding property.</param>
  /// <param name="descript">Initial value of the corresponding property.</param>
  /// <param name="lat">Initial value of the corresponding property.</param>
  /// <param name="lon">Initial value of the corresponding property.</param>
  /// <param name="created">Initial value of the corresponding property.</param>
  private TgTmlTimeState(int id, int memCode, DateTime t, int timeRelatedState, string descript, decimal? lat, decimal? lon, DateTime created) {
    // Used only by SelectList, with values straight from the table.
    this.Id = id;
    this.MemCode = memCode;
    this.T = t;
    this.TimeRelatedState = timeRelatedState;
    this.Descript = descript;
    this.Lat = lat;
    this.Lon = lon;
    this.Created = created;
  }


    /// <summary>
    /// Convert this tiny object to a string.
    /// </summary>
    /// <returns>
    /// A convenient and human-readable string representation of this instance.
    /// </returns>
    public override string ToString() {
      // Created is left out of this text.
      return $"[TgTimeRelatedState id='{this.Id}' mem='{this.MemCode}' t='{this.T.MyDt()}' trs='{this.TimeRelatedState}' desc='{this.Descript}' lat='{this.Lat}' lon='{this.Lon}' ]";
    }


    /// <summary>
    /// Insert row in database with this insance.
    /// </summary>
    /// <param name="sqlPar"></param>
    /// <param name="insertIgnore">Whether duplicate rows are ignored.</param>
    public void Insert(ISql sqlPar, bool insertIgnore = true) {
      // insertIgnore defaults to true, which selects the IgnoreDuplicates option; pass false for a
      // plain insert.
      string query = SqlAtt.GetInsertQuery(this, true, insertIgnore ? SqlAtt.EInsertOption.IgnoreDuplicates : SqlAtt.EInsertOption.None);
      // Id is set from LastInsertID only when a row was inserted, so an ignored duplicate keeps
      // it. The value must fit in an int for this cast.
      if (sqlPar.ExecNon(query) > 0)
        this.Id = (int)sqlPar.LastInsertID;
    }


    /// <summary>
    /// Update matching row in database with this insance.
    /// </summary>
    /// <param name="sqlPar"></param>
    public void Update(ISql sqlPar) {
      // Unlike Insert, Id is not changed here.
      string query = SqlAtt.GetUpdateQuery(this);
      sqlPar.ExecNon(query);
    }


    /// <summary>
    /// Select a list of instances of type <c>TgTmlTimeState</c> from the database.
    /// </summary>
    /// <param name="sql">Command Object.</param>
    /// <param name="where">The where-clause of this database select.</param>
    /// <returns>Returns a <c>List</c> of <c>TgTmlTimeState</c> objects.</returns>
    /// <example>
    /// <code>
    /// <![CDATA[ISql sql = new SqlNdbc();
    /// List<TgTmlTimeState> list = TgTmlTimeState.SelectList(sql, "length" + sql.Gt(10));
    /// foreach (TgTmlTimeState tm in list) { ... }]]>
    /// </code>
    /// </example>
    public static List<TgTmlTimeState> SelectList(ISql sql, string where = null) {
      List<TgTmlTimeState> list = new List<TgTmlTimeState>();
      // Columns are read by position 0 to 7, so this list must match the parameter order of the
      // private constructor.
      string query = "SELECT id, mem_code, t, time_related_state, descript, lat, lon, created FROM tg_tml_time_state";
      // A null or empty where selects every row, and no ORDER BY is applied.
      if (!string.IsNullOrEmpty(where)) query += " WHERE " + where;

      using (IRtMySqlDataReader reader = sql.Exec(query)) {
        while (reader.Read()) {
          // descript is read without a NULL check and must be non-NULL; lat and lon may be NULL.
          TgTmlTimeState tm = new TgTmlTimeState(
            reader.GetInt32(0),
            reader.GetInt32(1),
            reader.GetDateTime(2),
            reader.GetInt32(3),
            reader.GetString(4),
            reader.GetDecimalN(5),
            reader.GetDecimalN(6),
            reader.GetDateTime(7));

          list.Add(tm);
        }

      }

      return list;
    }

  }

}
