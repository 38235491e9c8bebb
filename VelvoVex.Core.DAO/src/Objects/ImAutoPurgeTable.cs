using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// One row per table that the housekeeping service purges, keyed by the auto-increment rec_id.
    /// Rows are read back with the SELECT in SelectList.
    /// </summary>
    [SqlName("im_auto_purge_table")]
    public class ImAutoPurgeTable : IDbCrud
    {
        /// <summary>
        /// Stays 0 on objects built with the public constructor until Insert fills it from
        /// LastInsertID.
        /// </summary>
        [SqlName("rec_id", true, true, false, false, true)] public int RecId { get; private set; }
        [SqlName("db_host")] public string DbHost { get; private set; }
        [SqlName("db_name")] public string DbName { get; private set; }
        [SqlName("table_name")] public string TableName { get; private set; }
        [SqlName("time_field")] public string TimeField { get; private set; }
        [SqlName("days_max")] public decimal DaysMax { get; private set; }
        [SqlName("days_actual")] public decimal? DaysActual { get; private set; }
        [SqlName("is_live")] public bool? IsLive { get; private set; }
        [SqlName("three_year_lock")] public bool ThreeYearLock { get; private set; }
        [SqlName("created")] public DateTime Created { get; private set; }
        /// <summary>
        /// Left out of inserts, so the public constructor leaves Updated at default(DateTime) until
        /// the row is read back.
        /// </summary>
        [SqlName("updated", ReadOnly: true)] public DateTime Updated { get; private set; }

        public override string ToString() { return $"[ImAutoPurgeTable RecId='{RecId}' DbHost='{DbHost}' DbName='{DbName}' TableName='{TableName}' TimeField='{TimeField}' DaysMax='{DaysMax}' DaysActual='{DaysActual}' IsLive='{IsLive}' ThreeYearLock='{ThreeYearLock}' Created='{Created.MyDt()}' ]"; }
        public string ToString_PrimaryKey() { return $"[PK RecId='{RecId}' ]"; }

        /// <summary>New object.</summary>
        /// <param name="dbHost">At table creation time this is set to @@hostname</param>
        /// <param name="dbName">At table creation time this is set to database()</param>
        /// <param name="tableName">At table creation time this is set to the database table name</param>
        /// <param name="timeField">This is the field used to determine which record is the oldest record to be deleted. It must not be a nullable.</param>
        /// <param name="daysMax">When the system purges this table, it will delete records older than the number of days specified in this 'max' field.</param>
        /// <param name="daysActual">Very important the this field only be either NULL or a number greater than 1. The system will calculate this field every several hours so it won't be NULL forever, but in some cases it must be NULL. For example when a shard template is created and applied before any shards have been created. Or if there is duplicate name issue</param>
        /// <param name="isLive">True=auto purge enabled</param>
        /// <param name="threeYearLock">True= Never purge, Think carefully before setting this</param>
        /// <param name="created">At table creation time this is set to current_timestamp</param>
        public ImAutoPurgeTable(string dbHost,string dbName,string tableName,string timeField,decimal daysMax,decimal? daysActual,bool? isLive,bool threeYearLock,DateTime created)
        {
            DbHost = dbHost;
            DbName = dbName;
            TableName = tableName;
            TimeField = timeField;
            DaysMax = daysMax;
            DaysActual = daysActual;
            IsLive = isLive;
            ThreeYearLock = threeYearLock;
            Created = created;
        }

        /// <summary>
        /// Used only by SelectList to rebuild a stored row, including the RecId and Updated values
        /// that the public constructor cannot set.
        /// </summary>
        private ImAutoPurgeTable(int recId,string dbHost,string dbName,string tableName,string timeField,decimal daysMax,decimal? daysActual,bool? isLive,bool threeYearLock,DateTime created,DateTime updated)
        {
            RecId = recId;
            DbHost = dbHost;
            DbName = dbName;
            TableName = tableName;
            TimeField = timeField;
            DaysMax = daysMax;
            DaysActual = daysActual;
            IsLive = isLive;
            ThreeYearLock = threeYearLock;
            Created = created;
            Updated = updated;
        }

        public string Update(ISql sql)
        {
            string query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }

        public string Insert(ISql sql) { return Insert(sql, SqlAtt.EInsertOption.None); }
        public string Insert(ISql sql,SqlAtt.EInsertOption insertOption)
        {
            string query = SqlAtt.GetInsertQuery(this, false,insertOption);
            sql.ExecNon(query);
            // Must follow ExecNon on the same ISql so the id read back belongs to this insert.
            RecId = (int)sql.LastInsertID;
            return query;
        }

        public static ImAutoPurgeTable? Select(ISql sql,int recId)
        {
            string where = $"rec_id = {sql.Esc( recId)}";
            List<ImAutoPurgeTable> items = SelectList(sql, where);
            if (items.Count == 0) { return null; }
            return items[0];
            
        }
        public static List<ImAutoPurgeTable> SelectList(ISql sql, string? where=null)
        {
            var retList = new List<ImAutoPurgeTable>();
            string query= "SELECT rec_id, db_host, db_name, table_name, time_field, days_max, days_actual, is_live, three_year_lock, created, updated FROM im_auto_purge_table";
            // The where text is appended verbatim, so any values in it must already be escaped, as
            // Select does with sql.Esc.
            if (!string.IsNullOrEmpty(where)) { query = query + $" WHERE {where}"; }

            using var rd = sql.Exec(query);
            while (rd.Read())
            {
                int colNum = 0;
                // Reader calls follow the SELECT column order exactly, so reordering either side
                // shifts every value. Only days_actual and is_live are read with nullable getters.
                var newObj = new ImAutoPurgeTable(rd.GetInt32(colNum++),rd.GetString(colNum++),rd.GetString(colNum++),rd.GetString(colNum++),rd.GetString(colNum++),rd.GetDecimal(colNum++),rd.GetDecimalN(colNum++),rd.GetBooleanN(colNum++),rd.GetBoolean(colNum++),rd.GetDateTime(colNum++),rd.GetDateTime(colNum++));
                retList.Add(newObj);
            }
            return retList;
        }
        public static void BulkInsert(ISql sql, IEnumerable<ImAutoPurgeTable> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.None)
        {
            // Null or empty input sends nothing. Count() enumerates items once before the loop
            // enumerates them again.
            if (items == null || items.Count() == 0) { return; }
            var sb = new StringBuilder();
            foreach (var rec in items)
            {
                // Only the first row of each batch gets the insert header. Later rows are joined
                // with a comma.
                if (sb.Length == 0) { sb.Append(SqlAtt.GetInsertHeader(rec, includePrimaryKey,insertOption: insertOption)); } else { sb.Append(", "); }
                sb.Append(SqlAtt.GetInsertRow(rec, includePrimaryKey));
                // The check runs after a row is appended, so one statement can pass 1047552
                // characters by up to a row and its separator.
                if (sb.Length > 1047552)
                {
                    sql.ExecNon(sb);
                    // Resetting the length makes the next row start a new statement with a fresh
                    // header.
                    sb.Length = 0;
                }
            }
            // Sends the last partial batch. It is skipped when the final row already triggered a
            // flush.
            if (sb.Length > 0) { sql.ExecNon(sb); }
        }

    }
}
