#nullable disable warnings

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Lib;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;
using SqlAtt = VelvoVex.Data.DataClients.MySqlConnector.SqlAtt;


namespace VelvoVex.Core.DAO.Objects {
/// <summary>
/// source tables:
/// `optifleet_company_log`
/// </summary>
[SqlName( "optifleet_company_log", false, true, false, false, false)]
public class OptifleetCompanyLog: IDbCrud {
  /// <summary>
  /// Id has a private setter, so it is set only from a database row or from LastInsertID after
  /// Insert. A new object holds 0.
  /// </summary>
  [SqlName( "id", true, true, false, false, true)]
  public int Id { get; private set; }

  [SqlName( "optifleet_comp_id", false, true, false, false, false)]
  public int OptifleetCompId { get; set; }

  [SqlName( "comp_code", false, true, false, false, false)]
  public string CompCode { get; set; }

  /// <summary>
  /// T has a private setter and no constructor argument. On a new log it stays at the DateTime
  /// default until the row is selected again.
  /// </summary>
  [SqlName( "t", false, true, false, true, false)]
  public DateTime T { get; private set; }

  [SqlName( "in_error", false, true, false, false, false)]
  public bool InError { get; set; }

  [SqlName( "last_error", false, true, false, false, false)]
  public string? LastError { get; set; }

  [SqlName( "last_driver_download_count", false, true, false, false, false)]
  public int LastDriverDownloadCount { get; set; }

  [SqlName( "last_vu_download_count", false, true, false, false, false)]
  public int LastVuDownloadCount { get; set; }

  /*************** STANDARD FUNCTIONS ****************/
  
  public override string ToString() { 
    // T is left out of this text.
    return $"[OptifleetCompanyLog Id='{Id}' OptifleetCompId='{OptifleetCompId}' CompCode='{CompCode}' InError='{InError}' LastError='{LastError}' LastDriverDownloadCount='{LastDriverDownloadCount}' LastVuDownloadCount='{LastVuDownloadCount}' ]"; 
  }
  
  public string ToString_PrimaryKey() {
    return $"[PK Id='{Id}' ]";
  }
  
  /// Constructor for creating a new object and inserting it into the database on Insert()
  public OptifleetCompanyLog(int optifleetCompId, string compCode, bool inError, string? lastError, int lastDriverDownloadCount, int lastVuDownloadCount) {
    OptifleetCompId = optifleetCompId;
    CompCode = compCode;
    InError = inError;
    LastError = lastError;
    LastDriverDownloadCount = lastDriverDownloadCount;
    LastVuDownloadCount = lastVuDownloadCount;
  }

  /// Constructor for creating an Object and populating it from the database
  private OptifleetCompanyLog(int id, int optifleetCompId, string compCode, DateTime t, bool inError, string? lastError, int lastDriverDownloadCount, int lastVuDownloadCount) {
    Id = id;
    OptifleetCompId = optifleetCompId;
    CompCode = compCode;
    T = t;
    InError = inError;
    LastError = lastError;
    LastDriverDownloadCount = lastDriverDownloadCount;
    LastVuDownloadCount = lastVuDownloadCount;
  }


  /* IDbCrud Standard Functions
   * 
   * These functions 
   * - Enable objects to be inserted, updated, selected and deleted
   * - Enable collections of objects to be selected
   */
  
  /// <summary>
  /// Updates the current object in the db using the give sql connection
  /// </summary>
  /// <returns>
  /// Returns the MySql query string used to update the object
  /// </returns>
  public string Update(ISql sql) {
    string query = SqlAtt.GetUpdateQuery(this);
    
    sql.ExecNon(query);
    return query;
  }

  /// <summary>
  /// Inserts the current object into the database using the given sql connection
  /// </summary>
  /// <param name="sql">Sql connection object</param>
  /// <returns>
  /// Returns the MySql query string used to insert the object
  /// </returns>
  public string Insert(ISql sql) {
    return Insert(sql, SqlAtt.EInsertOption.kNone);
  }

  /// <summary>
  /// Inserts the current object into the database using the given sql connection
  /// </summary>
  /// <param name="sql">Sql connection object</param>
  /// <param name="insertOption">SQL insert option to use</param>
  /// <returns>
  /// Returns the MySql query string used to insert the object
  /// </returns>
  public string Insert(ISql sql, SqlAtt.EInsertOption insertOption) {
    string query = SqlAtt.GetInsertQuery(this, false, insertOption);
    
    sql.ExecNon(query);
    // The id is read straight after the insert on the same sql object and narrowed to int. T is
    // not refreshed here.
    Id = (int) sql.LastInsertID;
    return query;
  }

  /// <summary>
  /// Selects an object from the database
  /// </summary>
  /// <param name="sql">Sql connection object</param>
  /// <param name="id">Unique identifier</param>
  /// <returns>
  /// Object populated from the database
  /// </returns>
  public static OptifleetCompanyLog Select(ISql sql, int id) {
    // The column name is unqualified to match the unqualified FROM in SelectList.
    string where = "id = " + sql.Esc(id);
    
    List<OptifleetCompanyLog> l = SelectList(sql, where);
    // Returns null when no row matches. Otherwise only the first row is used.
    return l.Count == 0 ? null : l[0];
  }

  /// <summary>
  /// Selects a list of OptifleetCompanyLog objects from the database
  /// </summary>
  /// <param name="sql">Sql connection object</param>
  /// <param name="where">SQL where condition to filter by, e.g. "column = 1"</param>
  /// <returns>
  /// List of Object populated from the database
  /// </returns>
  public static List<OptifleetCompanyLog> SelectList(ISql sql, string where = null) {
    List<OptifleetCompanyLog> l = new List<OptifleetCompanyLog>();
    // The column order here fixes the reader order below. Add or move a column in both places
    // together.
    string query = @"SELECT id, optifleet_comp_id, comp_code, t, in_error, last_error, last_driver_download_count, last_vu_download_count FROM optifleet_company_log";
		
    if (!string.IsNullOrEmpty(where))
      query += " WHERE " + where;

    int idx = 0;
    
    using(IRtMySqlDataReader r = sql.Exec(query)) {
      while(r.Read()) {
        // idx restarts at 0 for each row, so every row is read from its first column.
        idx = 0; 
        
        // Arguments are evaluated left to right, so each idx++ reads the next column in query
        // order. t is read as a non-null DateTime.
        OptifleetCompanyLog t = new OptifleetCompanyLog(r.GetInt32(idx++), r.GetInt32(idx++), r.GetString(idx++), r.GetDateTime(idx++), r.GetBoolean(idx++), r.GetString(idx++), r.GetInt32(idx++), r.GetInt32(idx++));
        
        l.Add(t);
      }
    }

    return l;
  }


  /// <summary>
  /// Bulk [high performance] inserts a list of OptifleetCompanyLog objects into the database
  /// </summary>
  /// <param name="sql">Sql connection object</param>
  /// <param name="items">List of objects to bulk insert</param>
  /// <param name="includePrimaryKey">Include the primary key in the insert statement</param>
  /// <param name="insertOption">SQL insert option to use</param>
  /// <returns>
  /// Void
  /// </returns>
  public static void BulkInsert(
    ISql sql, 
    IEnumerable<OptifleetCompanyLog> items,
    bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.kNone) {
    
    // Nothing to do?
    if (items == null || items.Count() == 0) 
      return;

    StringBuilder sb = new StringBuilder();

    foreach(OptifleetCompanyLog item in items) {
      // Start a new query
      if (sb.Length == 0) {
        // The header is built from the first item of each batch, so every statement sent starts
        // with its own INSERT header.
        sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
      } else {
        sb.Append(", ");
      }

      // The size check comes after this append, so a statement can pass 1047552 characters by up
      // to one row.
      sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
      
      // Once the query passes 1047552 bytes - execute it and build another
      if (sb.Length > 1047552) {
        sql.ExecNon(sb);
        // Clearing the builder makes the next item start a new statement with a fresh header.
        sb.Length = 0;
      }
    }
		
    if (sb.Length > 0) {
      sql.ExecNon(sb);
    }
  }
}
}
