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
    /// <para>CREATE TABLE &apos;qp_queue_high_count_event&apos;</para>
    /// <para>(</para>
    /// <para>  &apos;id&apos; int NOT NULL AUTO_INCREMENT,</para>
    /// <para>  &apos;db_host&apos; varchar(64) NOT NULL,</para>
    /// <para>  &apos;t_onset&apos; datetime NOT NULL,</para>
    /// <para>  &apos;t_offset&apos; datetime DEFAULT NULL,</para>
    /// <para>  &apos;count_trigger&apos; int NOT NULL,</para>
    /// <para>  &apos;count_max&apos; int DEFAULT NULL,</para>
    /// <para>  &apos;event_open&apos; enum(&apos;open&apos;,&apos;close&apos;) NOT NULL,</para>
    /// <para>  &apos;time_mins&apos; int DEFAULT NULL,</para>
    /// <para>  PRIMARY KEY (&apos;id&apos;)</para>
    /// <para>)</para>
    /// </summary>
    [SqlName("qp_queue_high_count_event", false, true, false, false, false)]
    public class QpQueueHighCountEvent : IDbCrud
    {
        #region columns

        /// <summary>
        /// column `id`; MySQL data type: `int`
        /// </summary>
        [SqlName("id", true, true, false, false, true)]
        public int Id { get; private set; }
        
        /// <summary>
        /// column `db_host`; MySQL data type: `varchar(64)`
        /// </summary>
        [SqlName("db_host", false, true, false, false, false)]
        public string DbHost { get; private set; }
        
        /// <summary>
        /// column `t_onset`; MySQL data type: `datetime`
        /// </summary>
        [SqlName("t_onset", false, true, false, false, false)]
        public DateTime TOnset { get; private set; }
        
        /// <summary>
        /// column `t_offset`; MySQL data type: `datetime`
        /// </summary>
        [SqlName("t_offset", false, true, false, false, false)]
        public DateTime? TOffset { get; set; }
        
        /// <summary>
        /// column `count_trigger`; MySQL data type: `int`
        /// </summary>
        [SqlName("count_trigger", false, true, false, false, false)]
        public int CountTrigger { get; private set; }
        
        /// <summary>
        /// column `count_max`; MySQL data type: `int`
        /// </summary>
        [SqlName("count_max", false, true, false, false, false)]
        public int? CountMax { get; set; }
        
        /// <summary>
        /// <para>column `event_open`; MySQL data type: `enum(&apos;open&apos;,&apos;close&apos;)`</para>
        /// <para>Use accessor EventOpen to interact with underlying enum type:</para>
        /// <para>System.Enum =&gt; EEventOpen</para>
        /// </summary>
        [SqlName("event_open", false, true, false, false, false)]
        public string _eventOpen
        {
            // The `event_open` column is mapped through this string property, not through
            // EventOpen, so the text written is the member's Description.
            get => EventOpen.GetEnumDescription();
            // SelectList passes the raw column text here through the private constructor, and it
            // is turned back into the enum.
            set => EventOpen = (EEventOpen)EnumExtension.Parse(typeof(EEventOpen), value);
        }
        
        /// <summary>
        /// <para>Underlying property for the `event_open` column which uses MySQL enum type `enum(&apos;open&apos;,&apos;close&apos;)`</para>
        /// </summary>
        public EEventOpen EventOpen { get; set; }
        
        /// <summary>
        /// column `time_mins`; MySQL data type: `int`
        /// </summary>
        [SqlName("time_mins", false, true, false, false, false)]
        public int? TimeMins { get; set; }

        #endregion

        #region MySql Data Type Enumerations

        /// <summary>
        /// Each Description must equal a literal of the MySQL `event_open` enum. Adding a member
        /// means adding the literal to the table too.
        /// </summary>
        public enum EEventOpen
        {
            [Description("open")]
            open,
            [Description("close")]
            close
        }

        #endregion

        /// <summary>
        /// Overrides the default ToString.
        /// <para>Helpful for debugging/logging type real quick.</para>
        /// </summary>
        [DebuggerStepThrough]
        public override string ToString()
        {
            return string.Format("[QpQueueHighCountEvent Id='{0}' DbHost='{1}' TOnset='{2}' TOffset='{3}' CountTrigger='{4}' CountMax='{5}' EventOpen='{6}' TimeMins='{7}' ]", Id, DbHost, TOnset.MyDt(), TOffset.MyDt(), CountTrigger, CountMax, EventOpen, TimeMins);
        }

        /// <summary>
        /// Returns a string with only the primary key columns.
        /// <para>Helpful for debugging/logging type real quick.</para>
        /// </summary>
        [DebuggerStepThrough]
        public string ToString_PrimaryKey()
        {
            return string.Format("[PK Id='{0}' ]", Id);
        }

        #region constructors

        /// <summary>
        /// Constructor initializes all not primary-key columns with the values provided.
        /// </summary>
        [DebuggerStepThrough]
        public QpQueueHighCountEvent(string dbHost, DateTime tOnset, DateTime? tOffset, int countTrigger, int? countMax, EEventOpen eventOpen, int? timeMins)
        {
            // Id is not set here and stays 0 until Insert reads back the generated key.
            DbHost = dbHost;
            TOnset = tOnset;
            TOffset = tOffset;
            CountTrigger = countTrigger;
            CountMax = countMax;
            EventOpen = eventOpen;
            TimeMins = timeMins;
        }
        
        /// <summary>
        /// Constructor initializes all columns with the values provided.
        /// </summary>
        [DebuggerStepThrough]
        private QpQueueHighCountEvent(int id, string dbHost, DateTime tOnset, DateTime? tOffset, int countTrigger, int? countMax, string eventOpen, int? timeMins)
        {
            // Used only by SelectList. The enum arrives as column text.
            Id = id;
            DbHost = dbHost;
            TOnset = tOnset;
            TOffset = tOffset;
            CountTrigger = countTrigger;
            CountMax = countMax;
            // Assigning through _eventOpen rather than EventOpen parses the stored text into the
            // enum.
            _eventOpen = eventOpen;
            TimeMins = timeMins;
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
            // The row is matched on Id, so the object must come from Select or SelectList, or
            // Insert must have run first. An object from the public constructor still has Id 0.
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
            // Passes false so the auto-increment `id` is left out and MySQL assigns it.
            var query = SqlAtt.GetInsertQuery(this, false, insertOption);
            sql.ExecNon(query);
            // Takes the key MySQL generated for the INSERT just run and stores it on this object.
            // The cast assumes the value fits the int `id` column.
            Id = (int)sql.LastInsertID;
            return query;
        }

        /// <summary>
        /// <para>Selects a single record into an object and returns it.</para>
        /// <para>Returns null if no record found.</para>
        /// <para>Query includes all columns.</para>
        /// </summary>
        [DebuggerStepThrough]
        public static QpQueueHighCountEvent Select(ISql sql, int id)
        {
            var where = "id = " + sql.Esc(id);
            var list = SelectList(sql, where);
            // Id is the primary key, so at most one row matches.
            if (list.Count == 0) return null;
            return list[0];
        }

        /// <summary>
        /// <para>Selects a list of objects.</para>
        /// <para>Returns an empty list if no record.</para>
        /// <para>Query includes all columns.</para>
        /// </summary>
        [DebuggerStepThrough]
        public static List<QpQueueHighCountEvent> SelectList(ISql sql, string where = null)
        {
            var list = new List<QpQueueHighCountEvent>();
            var query = "SELECT id, db_host, t_onset, t_offset, count_trigger, count_max, event_open, time_mins FROM qp_queue_high_count_event";
            // The where text is appended verbatim after WHERE. Values inside it are the caller's
            // to pass through sql.Esc.
            if (!string.IsNullOrEmpty(where)) { query += " WHERE " + where; }
            int ic = 0;
            using (var dr = sql.Exec(query))
            {
                while (dr.Read())
                {
                    // The column index restarts for every row. The getters below must stay in the
                    // same order as the SELECT list.
                    ic = 0;
                    // t_offset, count_max and time_mins use the nullable getters because those
                    // columns allow NULL.
                    var qp_queue_high_count_event = new QpQueueHighCountEvent(dr.GetInt32(ic++), dr.GetString(ic++), dr.GetDateTime(ic++), dr.GetDateTimeN(ic++), dr.GetInt32(ic++), dr.GetInt32N(ic++), dr.GetString(ic++), dr.GetInt32N(ic++));
                    list.Add(qp_queue_high_count_event);
                }
            }
            return list;
        }

        /// <summary>
        /// Bulk inserts many QpQueueHighCountEvent items with an optimized technique to minimize number of INSERT queries.
        /// <para>Optimized for the fastest way to move lots of data with fewest request/response between client/database.</para>
        /// </summary>
        [DebuggerStepThrough]
        public static void BulkInsert(ISql sql, IEnumerable<QpQueueHighCountEvent> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Default)
        {
            // A null or empty sequence sends no query at all.
            if (items == null || items.Count() == 0) return;           
            var sb = new StringBuilder();
            foreach (var item in items)
            {
                // An empty builder means a new statement, which gets the INSERT header. Later rows
                // are joined with commas into one multi-row VALUES list.
                if (sb.Length == 0)
                {
                    // includePrimaryKey defaults to false here, so MySQL numbers the rows. Nothing
                    // reads the keys back, so each item's Id stays 0.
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
                    // The size check runs after a row is added, so a batch can pass 1023*1024 =
                    // 1,047,552 characters by one row's length before it is sent. Batches already
                    // sent stay executed if a later one fails.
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
