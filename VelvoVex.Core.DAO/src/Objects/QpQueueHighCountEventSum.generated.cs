using MySqlConnector;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace VelvoVex.Core.DAO.Objects
{

    /// <summary>
    /// <para>CREATE TABLE &apos;qp_queue_high_count_event_sum&apos;</para>
    /// <para>(</para>
    /// <para>  &apos;period&apos; enum(&apos;day&apos;,&apos;week&apos;,&apos;month&apos;,&apos;year&apos;) NOT NULL,</para>
    /// <para>  &apos;db_host&apos; varchar(64) NOT NULL,</para>
    /// <para>  &apos;t&apos; datetime NOT NULL,</para>
    /// <para>  &apos;event_count&apos; int DEFAULT &apos;0&apos;,</para>
    /// <para>  &apos;time_mins_sum&apos; int DEFAULT &apos;0&apos;,</para>
    /// <para>  PRIMARY KEY (&apos;period&apos;,&apos;db_host&apos;,&apos;t&apos;)</para>
    /// <para>)</para>
    /// </summary>
    [SqlName("qp_queue_high_count_event_sum", false, true, false, false, false)]
    public class QpQueueHighCountEventSum : IDbCrud
    {
        #region columns

        /// <summary>
        /// <para>column `period`; MySQL data type: `enum(&apos;day&apos;,&apos;week&apos;,&apos;month&apos;,&apos;year&apos;)`</para>
        /// <para>Use accessor Period to interact with underlying enum type:</para>
        /// <para>System.Enum =&gt; EPeriod</para>
        /// </summary>
        [SqlName("period", true, true, false, false, false)]
        public string _period
        {
            // The `period` key column is mapped through this text property, so the Description is
            // what is written.
            get => Period.GetEnumDescription();
            set => Period = (EPeriod)EnumExtension.Parse(typeof(EPeriod), value);
        }
        
        /// <summary>
        /// <para>Underlying property for the `period` column which uses MySQL enum type `enum(&apos;day&apos;,&apos;week&apos;,&apos;month&apos;,&apos;year&apos;)`</para>
        /// </summary>
        public EPeriod Period { get; private set; }
        
        /// <summary>
        /// column `db_host`; MySQL data type: `varchar(64)`
        /// </summary>
        [SqlName("db_host", true, true, false, false, false)]
        public string DbHost { get; private set; }
        
        /// <summary>
        /// column `t`; MySQL data type: `datetime`
        /// </summary>
        [SqlName("t", true, true, false, false, false)]
        public DateTime T { get; private set; }
        
        /// <summary>
        /// column `event_count`; MySQL data type: `int`
        /// </summary>
        [SqlName("event_count", false, true, false, false, false)]
        public int EventCount { get; set; }
        
        /// <summary>
        /// column `time_mins_sum`; MySQL data type: `int`
        /// </summary>
        [SqlName("time_mins_sum", false, true, false, false, false)]
        public int TimeMinsSum { get; set; }

        #endregion

        #region MySql Data Type Enumerations

        /// <summary>
        /// Descriptions must match the MySQL enum literals day, week, month and year. Adding a
        /// member means adding the literal to the table too.
        /// </summary>
        public enum EPeriod
        {
            [Description("day")]
            day,
            [Description("week")]
            week,
            [Description("month")]
            month,
            [Description("year")]
            year
        }

        #endregion

        /// <summary>
        /// Overrides the default ToString.
        /// <para>Helpful for debugging/logging type real quick.</para>
        /// </summary>
        [DebuggerStepThrough]
        public override string ToString()
        {
            return string.Format("[QpQueueHighCountEventSum Period='{0}' DbHost='{1}' T='{2}' EventCount='{3}' TimeMinsSum='{4}' ]", Period, DbHost, T.MyDt(), EventCount, TimeMinsSum);
        }

        /// <summary>
        /// Returns a string with only the primary key columns.
        /// <para>Helpful for debugging/logging type real quick.</para>
        /// </summary>
        [DebuggerStepThrough]
        public string ToString_PrimaryKey()
        {
            return string.Format("[PK Period='{0}' DbHost='{1}' T='{2}' ]", Period, DbHost, T.MyDt());
        }

        #region constructors

        /// <summary>
        /// Constructor initializes all columns with the values provided.
        /// </summary>
        [DebuggerStepThrough]
        public QpQueueHighCountEventSum(EPeriod period, string dbHost, DateTime t, int eventCount, int timeMinsSum)
        {
            // All three key parts are set only at construction, so a loaded object always points
            // Update at the row it came from.
            Period = period;
            DbHost = dbHost;
            T = t;
            EventCount = eventCount;
            TimeMinsSum = timeMinsSum;
        }
        
        /// <summary>
        /// Constructor initializes all columns with the values provided.
        /// </summary>
        [DebuggerStepThrough]
        private QpQueueHighCountEventSum(string period, string dbHost, DateTime t, int eventCount, int timeMinsSum)
        {
            // Used by SelectList. The period text goes through the _period setter to become the
            // enum.
            _period = period;
            DbHost = dbHost;
            T = t;
            EventCount = eventCount;
            TimeMinsSum = timeMinsSum;
        }

        #endregion

        #region database crud methods

        /// <summary>
        /// Updates an existing record into MySQL database using an UPDATE command.
        /// <para>The auto-generated update query method uses the primary key to update a single record. </para>
        /// </summary>
        [DebuggerStepThrough]
        public string Update(ISql sql)
        {
            // The row is matched on period, db_host and t together. Those have private setters, so
            // only EventCount and TimeMinsSum can change between load and Update.
            var query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }

        /// <summary>
        /// Inserts new record into MySQL database using an INSERT command.
        /// </summary>
        [DebuggerStepThrough]
        public string Insert(ISql sql)
        {
            return Insert(sql, SqlAtt.EInsertOption.Default);
        }
        
        /// <summary>
        /// Inserts new record into MySQL database using an INSERT command.
        /// </summary>
        [DebuggerStepThrough]
        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            // Passes true because the key is composite and supplied by the caller. Inserting the
            // same period, db_host and t twice collides on the primary key.
            var query = SqlAtt.GetInsertQuery(this, true, insertOption);
            sql.ExecNon(query);
            return query;
        }

        /// <summary>
        /// <para>Selects a single record into an object and returns it.</para>
        /// <para>Returns null if no record found.</para>
        /// <para>Query includes all columns.</para>
        /// </summary>
        [DebuggerStepThrough]
        public static QpQueueHighCountEventSum Select(ISql sql, EPeriod period, string dbHost, DateTime t)
        {
            // The cast picks the object overload of Esc for the enum. Each member name equals its
            // Description, so the name and the column text are the same word.
            var where = "period = " + sql.Esc((object)period) + " AND db_host = " + sql.Esc(dbHost) + " AND t = " + sql.Esc(t);
            var list = SelectList(sql, where);
            // The full primary key is given, so at most one row matches.
            if (list.Count == 0) return null;
            return list[0];
        }

        /// <summary>
        /// <para>Selects a list of objects.</para>
        /// <para>Returns an empty list if no record.</para>
        /// <para>Query includes all columns.</para>
        /// </summary>
        [DebuggerStepThrough]
        public static List<QpQueueHighCountEventSum> SelectList(ISql sql, string where = null)
        {
            var list = new List<QpQueueHighCountEventSum>();
            var query = "SELECT period, db_host, t, event_count, time_mins_sum FROM qp_queue_high_count_event_sum";
            // The where text is appended verbatim. Values inside it are the caller's to escape
            // with sql.Esc.
            if (!string.IsNullOrEmpty(where)) { query += " WHERE " + where; }
            int ic = 0;
            using (var dr = sql.Exec(query))
            {
                while (dr.Read())
                {
                    // The column index restarts per row and must follow the SELECT column order.
                    ic = 0;
                    // Period comes back as text and is parsed by the private constructor.
                    var qp_queue_high_count_event_sum = new QpQueueHighCountEventSum(dr.GetString(ic++), dr.GetString(ic++), dr.GetDateTime(ic++), dr.GetInt32(ic++), dr.GetInt32(ic++));
                    list.Add(qp_queue_high_count_event_sum);
                }
            }
            return list;
        }

        /// <summary>
        /// Bulk inserts many QpQueueHighCountEventSum items with an optimized technique to minimize number of INSERT queries.
        /// <para>Optimized for the fastest way to move lots of data with fewest request/response between client/database.</para>
        /// </summary>
        [DebuggerStepThrough]
        public static void BulkInsert(ISql sql, IEnumerable<QpQueueHighCountEventSum> items, bool includePrimaryKey = true, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Default)
        {
            // A null or empty sequence sends nothing.
            if (items == null || items.Count() == 0) return;           
            var sb = new StringBuilder();
            foreach (var item in items)
            {
                if (sb.Length == 0)
                {
                    // includePrimaryKey defaults to true for this table, since MySQL never
                    // generates its key.
                    sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
                }
                else
                {
                    sb.Append(", ");
                }
                sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

                // if ~1MB query size, exec the query and continue (nothing can exceed ~4M max_allowed_packet)
                if (sb.Length > (1023*1024))
                {
                    // The size check runs after a row is added, so a batch can exceed 1,047,552
                    // characters (1023*1024) by one row. Batches already sent stay executed if a
                    // later one fails.
                    sql.ExecNon(sb);
                    // Clearing the builder makes the next row open a new statement with its own
                    // header.
                    sb.Length = 0;
                }
            }
            // exec outstanding records not yet exec'd
            if (sb.Length > 0) { sql.ExecNon(sb); }
        }

        #endregion
    }
}
