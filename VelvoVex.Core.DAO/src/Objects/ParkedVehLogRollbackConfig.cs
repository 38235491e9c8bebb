/*
 * Maps one row of parked_veh_log_rollback_config, identified by the parked id, table name and
 * table primary key together, and reads and writes it through an ISql connection. Insert and
 * Update build their SQL from the SqlName attributes via SqlAtt, run it with ExecNon and return
 * the query text. Reads go through SelectList, which fills records column by column in the order
 * of its SELECT. Select narrows that list to one composite key. BulkInsert packs many records into
 * multi-row INSERT statements.
 */
namespace VelvoVex.Core.DAO.Objects;

using System;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

[SqlName("parked_veh_log_rollback_config", false, true, false, false, false)]
public class ParkedVehLogRollbackConfig : IDbCrud {


   #region public properties
   
   [SqlName("parked_id", true, true, false, false, false)]
   public int ParkedId { get; private set; }

   [SqlName("table_name", true, true, false, false, false)]
   public string TableName { get; private set; }

   [SqlName("table_primary_key", true, true, false, false, false)]
   public string TablePrimaryKey { get; private set; }

   [SqlName("config_at_parked", false, true, false, false, false)]
   public string ConfigAtParked { get; private set; }

   [SqlName("created", false, true, false, true, false)]
   public DateTime Created { get; private set; }

   #endregion public properties

   public override string ToString() {
      return $"[ParkedVehLogRollbackConfig ParkedId='{ParkedId}'"
         + $" TableName='{TableName}' TablePrimaryKey='{TablePrimaryKey}'"
         + $" ConfigAtParked='{ConfigAtParked}' ]";
   }

   public string ToString_PrimaryKey() {
      return $"[PK ParkedId='{ParkedId}' TableName='{TableName}' TablePrimaryKey='{TablePrimaryKey}' ]";
   }

   /// <summary>
   /// Public constructor for new records. Created is left at default(DateTime) here and is only
   /// filled when a row is read back through SelectList.
   /// </summary>
   public ParkedVehLogRollbackConfig(
            int parkedId,
            string tableName,
            string tablePrimaryKey,
            string configAtParked) {
      ParkedId = parkedId;
      TableName = tableName;
      TablePrimaryKey = tablePrimaryKey;
      ConfigAtParked = configAtParked;
   }

   /// <summary>
   /// Used by SelectList to rebuild a record, including the stored created timestamp.
   /// </summary>
   private ParkedVehLogRollbackConfig(
            int parkedId,
            string tableName,
            string tablePrimaryKey,
            string configAtParked,
            DateTime created) {
      ParkedId = parkedId;
      TableName = tableName;
      TablePrimaryKey = tablePrimaryKey;
      ConfigAtParked = configAtParked;
      Created = created;
   }

   #region CRUD operations
   
   #region database operations
   
   /// <summary>To Execute in Database - Update query\r\n</summary>
   public string Update(ISql sql) {
      string query = SqlAtt.GetUpdateQuery(this);
      sql.ExecNon(query);
      return query;
   }

   /// <summary>To Execute in Database - Insert query.\r\n  Default insert option is INSERT.\r\n </summary>
   public string Insert(ISql sql) {
      return Insert(sql, SqlAtt.EInsertOption.insert);
   }

   /// <summary>To Execute in Database - Insert query.</summary>
   public string Insert(ISql sql, SqlAtt.EInsertOption insertOption) {
      // Passes true as the second argument, which matches this type's BulkInsert default of
      // includePrimaryKey, since all three key columns hold values given by the caller.
      string query = SqlAtt.GetInsertQuery(this, true, insertOption);
      sql.ExecNon(query);
      return query;
   }

   /// <summary>Select Query.</summary>
   public static ParkedVehLogRollbackConfig? Select(ISql sql, int parkedId, string tableName, string tablePrimaryKey) {
      // Each key part goes through sql.Esc before it is joined into the where text. If several
      // rows match, only the first one read is returned; no match gives null.
      string where = "parked_id = " + sql.Esc(parkedId)
                   + " AND table_name = " + sql.Esc(tableName)
                   + " AND table_primary_key = " + sql.Esc(tablePrimaryKey);
      var list = SelectList(sql, where);
      if (list.Count == 0) return null;
      return list[0];
   }

   /// <summary>Select List.</summary>
   public static List<ParkedVehLogRollbackConfig> SelectList(ISql sql, string? where = null) {
      var list = new List<ParkedVehLogRollbackConfig>();
      string query = "SELECT parked_id, table_name, table_primary_key, config_at_parked, created FROM parked_veh_log_rollback_config";
      // The where text is appended verbatim, so any values in it must already be escaped, as
      // Select does.
      if (!string.IsNullOrEmpty(where)) query += $" WHERE {where}";
      int n=0;
      using (IRtMySqlDataReader r = sql.Exec(query)) {
         while (r.Read()) {
            // n is reset for every row, so the getters read columns 0 to 4 in the exact order of
            // the SELECT list above; reordering either side misaligns the fields.
            n=0;

            ParkedVehLogRollbackConfig  rec = new ParkedVehLogRollbackConfig(
                  r.GetInt32(n++),
                  r.GetString(n++),
                  r.GetString(n++),
                  r.GetString(n++),
                  r.GetDateTime(n++));
            list.Add(rec);
         }
      }
      return list;
   }

   public static void BulkInsert(ISql sql,
                                 IEnumerable<ParkedVehLogRollbackConfig> items,
                                 bool includePrimaryKey = true,
                                 SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.insert) {
      // Null or empty input returns before any statement is built, so no empty INSERT is sent.
      if (items == null || items.Count() == 0) return;

      StringBuilder? sb = new StringBuilder();
      foreach (var rec in items) {
         // A header is written whenever the buffer is empty, which is at the start and again right
         // after each flush, so every batch is a complete statement of comma-separated rows.
         if (sb.Length == 0) sb.Append(SqlAtt.GetInsertHeader(rec, includePrimaryKey, insertOption));
         else sb.Append(", ");
         sb.Append(SqlAtt.GetInsertRow(rec, includePrimaryKey));

         // Flushes once the text passes 1023 * 1024 = 1,047,552 characters. The check runs after
         // appending, so a batch can end slightly over that size.
         if (sb.Length > (1023 * 1024)) {
            sql.ExecNon(sb);
            sb.Length = 0;
         }
      }

      // Sends the last partial batch, if rows remain after the final flush.
      if (sb.Length > 0) {
         sql.ExecNon(sb);
      }
   }

   #endregion database operations


   #endregion CRUD operations
}
