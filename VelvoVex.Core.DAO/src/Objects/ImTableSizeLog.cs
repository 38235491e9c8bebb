using System;
using System.Collections.Generic;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// Size snapshots of database tables.
    /// </summary>
    [SqlName("im_table_size_log")]
    public class ImTableSizeLog
    {
        /// <summary>
        /// This field is mandatory part of table Primary Key
        /// </summary>
        [SqlName("id", true)]
        public int Id { get; set; }

        /// <summary>
        /// This field is mandatory part of table Primary Key
        /// </summary>
        [SqlName("t", true)]
        public DateTime T { get; set; }

        /// <summary>
        /// Normal bindable column
        /// </summary>
        [SqlName("table_rows")]
        public long? TableRows { get; set; }

        /// <summary>
        /// Normal bindable column
        /// </summary>
        [SqlName("avg_row_length")]
        public long? AvgRowLength { get; set; }

        /// <summary>
        /// Normal bindable column
        /// </summary>
        [SqlName("data_length")]
        public long? DataLength { get; set; }

        /// <summary>
        /// Normal bindable column
        /// </summary>
        [SqlName("index_length")]
        public long? IndexLength { get; set; }

        /// <summary>
        /// Normal bindable column
        /// </summary>
        [SqlName("created", false, true, false, true)]
        public DateTime Created { get; set; }

        /// <summary>
        /// Returns full object description on one line
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return
                $"[ImTableSizeLog Id='{Id}' T='{T.MyDt()}' TableRows='{TableRows}' AvgRowLength='{AvgRowLength}' DataLength='{DataLength}' IndexLength='{IndexLength}' ]";
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public ImTableSizeLog()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        private ImTableSizeLog(int id, DateTime t, long? tableRows, long? avgRowLength, long? dataLength,
            long? indexLength, DateTime created)
        {
            Id = id;
            T = t;
            TableRows = tableRows;
            AvgRowLength = avgRowLength;
            DataLength = dataLength;
            IndexLength = indexLength;
            Created = created;
        }

        /// <summary>
        /// New record constructor
        /// </summary>
        public ImTableSizeLog(int id, DateTime t, long? tableRows, long? avgRowLength, long? dataLength,
            long? indexLength)
        {
            Id = id;
            T = t;
            TableRows = tableRows;
            AvgRowLength = avgRowLength;
            DataLength = dataLength;
            IndexLength = indexLength;
        }

        /// <summary>
        /// Updates current instance record in the table
        /// </summary>
        public string Update(ISql sql)
        {
            var query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }

        /// <summary>
        /// Inserts current instance to the database
        /// </summary>
        public string Insert(ISql sql)
        {
            // Id and T are supplied by the caller and form the key, so nothing is read back after
            // the insert.
            var query = SqlAtt.GetInsertQuery(this, true);
            sql.ExecNon(query);
            return query;
        }

        /// <summary>
        /// Selects Db record and transforms it to an instance of ImTableSizeLog
        /// </summary>
        public static ImTableSizeLog Select(ISql sql, int id, DateTime t)
        {
            // Both key columns must match. The first row is returned, or null when there is none.
            var where = "id = " + id + " AND t = " + sql.EscDate(t);
            var list = SelectList(sql, where);
            return list.Count == 0 ? null : list[0];
        }

        /// <summary>
        /// Builds list of ImTableSizeLog by a custom WHERE
        /// </summary>
        public static List<ImTableSizeLog> SelectList(ISql sql, string where = null)
        {
            var ret = new List<ImTableSizeLog>();
            // The column order here must match the argument order of the private constructor in
            // the read loop below.
            var query = "SELECT id, t, table_rows, avg_row_length, data_length, index_length, created FROM im_table_size_log";
            if (!string.IsNullOrEmpty(where))
                query += " WHERE " + where;

            var n = 0;
            using (var r = sql.Exec(query))
            {
                while (r.Read())
                {
                    // Reset for every row, so each row reads ordinals 0 to 6.
                    n = 0;
                    // Only this path sets Created. The new-record constructor leaves it at the
                    // DateTime default.
                    var item = new ImTableSizeLog(r.GetInt32(n++), r.GetDateTime(n++), r.GetInt64N(n++),
                        r.GetInt64N(n++), r.GetInt64N(n++), r.GetInt64N(n++), r.GetDateTime(n++));
                    ret.Add(item);
                }
            }

            return ret;
        }
    }
}
