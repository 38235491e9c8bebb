/*
 * Maps rows of im_auto_purge_table_shard_template, keyed by table name, to objects holding a time
 * field, a maximum age in days and a three-year lock flag. New templates come from the public
 * constructor and are written with Insert. Stored rows are read by SelectList, which Select
 * narrows to one table name, and can be changed through Update after setting DaysMax or
 * ThreeYearLock.
 */
using System;
using System.Collections.Generic;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("im_auto_purge_table_shard_template")]
    public class ImAutoPurgeTableShardTemplate
    {
       [SqlName("table_name", PrimaryKey: true)] public string TableName { get; private set; }
       [SqlName("time_field")] public string TimeField { get; private set; }
       [SqlName("days_max")] public decimal DaysMax { get; set; }
       [SqlName("three_year_lock")] public bool ThreeYearLock { get; set; }
       [SqlName("created", ReadOnly: true, CreatedTimeStamp: true)] public DateTime Created { get; private set; }
       [SqlName("updated", ReadOnly: true)] public DateTime Updated { get; private set; }
       
       public override string ToString() { return $"[ImAutoPurgeTableShardTemplate TableName='{TableName}' TimeField='{TimeField}' DaysMax='{DaysMax}' ThreeYearLock='{ThreeYearLock}' ]"; }

       /// <summary>
       /// Used by SelectList, which supplies every selected column, including the stored
       /// timestamps.
       /// </summary>
       private ImAutoPurgeTableShardTemplate(string tableName, string timeField,decimal daysMax,bool threeYearLock,DateTime created,DateTime updated)
       {
           TableName = tableName;
           TimeField = timeField;
           DaysMax = daysMax;
           ThreeYearLock = threeYearLock;
           Created = created;
           Updated = updated;
       }

       /// <summary>
       /// Builds a template for insertion; Created and Updated keep the DateTime default until the
       /// row is read back.
       /// </summary>
       public ImAutoPurgeTableShardTemplate(string tableName, string timeField, decimal daysMax, bool threeYearLock)
       {
           TableName = tableName;
           TimeField = timeField;
           DaysMax = daysMax;
           ThreeYearLock = threeYearLock;
       }
       
       public string Update(ISql sql)
       {
           string query = SqlAtt.GetUpdateQuery(this);
           sql.ExecNon(query);
           return query;
       }

       public string Insert(ISql sql, SqlAtt.EInsertOption insertOptions)
       {
           // No key is read back after executing, because the primary key is the table name the
           // caller supplied.
           string query = SqlAtt.GetInsertQuery(this, true, insertOptions);
           sql.ExecNon(query);
           return query;
       }

       public static ImAutoPurgeTableShardTemplate? Select(ISql sql, string tableName)
       {
           // The name is escaped; the first matching row is returned, or null when none matches.
           string where = $"table_name = {sql.Esc(tableName)}";
           var items = SelectList(sql, where);
           if (items.Count == 0) { return null; }
           return items[0];

       }
       public static List<ImAutoPurgeTableShardTemplate> SelectList(ISql sql, string? @where = null)
       {
           var retList = new List<ImAutoPurgeTableShardTemplate>();
           // Values are read by position, so this column order must match the private
           // constructor's parameter order.
           string query = "SELECT table_name, time_field, days_max, three_year_lock, created, updated FROM im_auto_purge_table_shard_template";
           // The where text is appended verbatim, so any values in it must already be escaped, as
           // Select does with Esc.
           if (!string.IsNullOrEmpty(@where)) { query = query + $" WHERE {@where}"; }

           int colNum = 0;
           using (var rd = sql.Exec(query))
           {
               while (rd.Read())
               {
                   // Reset for each row so that every row is read from column 0.
                   colNum = 0;
                   var newObj = new ImAutoPurgeTableShardTemplate(rd.GetString(colNum++), rd.GetString(colNum++), rd.GetDecimal(colNum++), rd.GetBoolean(colNum++), rd.GetDateTime(colNum++), rd.GetDateTime(colNum++));
                   retList.Add(newObj);
               }
           }

           return retList;
       }

    }
}
