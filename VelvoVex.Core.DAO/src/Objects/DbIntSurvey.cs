/*
 * Read-side mapping of the db_int_survey table. Its only constructor is private and is called by
 * SelectList, so every instance comes from a database read. All its properties have private
 * setters. Rows are found by the four-column key of db_host, table_schema, table_name and
 * column_name through Select, which filters SelectList. Insert and Update are only reachable on
 * rows already read, and they send their values back through the SqlAtt query builders. The class
 * does not declare IDbCrud and has no bulk insert.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.Lib;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// Mapping class for `db_int_survey` SQL table
    /// </summary>
    [SqlName("db_int_survey")]
    public class DbIntSurvey
    {
        #region Table columns properties
        /// <summary>
        /// SQL column name: `db_host`
        /// </summary>
        [SqlName("db_host")]
        public string DbHost { get; private set; }

        /// <summary>
        /// SQL column name: `table_schema`
        /// </summary>
        [SqlName("table_schema")]
        public string TableSchema { get; private set; }

        /// <summary>
        /// SQL column name: `table_name`
        /// </summary>
        [SqlName("table_name")]
        public string TableName { get; private set; }

        /// <summary>
        /// SQL column name: `column_name`
        /// </summary>
        [SqlName("column_name")]
        public string ColumnName { get; private set; }

        /// <summary>
        /// SQL column name: `current_max_value`
        /// </summary>
        [SqlName("current_max_value")]
        public long? CurrentMaxValue { get; private set; }

        /// <summary>
        /// SQL column name: `type_max_value`
        /// </summary>
        [SqlName("type_max_value")]
        public long? TypeMaxValue { get; private set; }

        /// <summary>
        /// SQL column name: `table_rows`
        /// </summary>
        [SqlName("table_rows")]
        public long? TableRows { get; private set; }

        /// <summary>
        /// SQL column name: `query_time_seconds`
        /// </summary>
        [SqlName("query_time_seconds")]
        public decimal? QueryTimeSeconds { get; private set; }

        /// <summary>
        /// SQL column name: `created`
        /// </summary>
        [SqlName("created", false, true, false, true)]
        public DateTime Created { get; private set; }
        #endregion TABLE COLUMNS PROPERTIES

        #region Mapping Class methods
        /// <summary>
        /// Shows column values
        /// </summary>
        [DebuggerStepThrough]
        public override string ToString()
        {
            // Prints every column except Created.
            return
              $"[{nameof(DbIntSurvey)} " +
                  $"{nameof(this.DbHost)}='{this.DbHost}' " +
                  $"{nameof(this.TableSchema)}='{this.TableSchema}' " +
                  $"{nameof(this.TableName)}='{this.TableName}' " +
                  $"{nameof(this.ColumnName)}='{this.ColumnName}' " +
                  $"{nameof(this.CurrentMaxValue)}='{this.CurrentMaxValue}' " +
                  $"{nameof(this.TypeMaxValue)}='{this.TypeMaxValue}' " +
                  $"{nameof(this.TableRows)}='{this.TableRows}' " +
                  $"{nameof(this.QueryTimeSeconds)}='{this.QueryTimeSeconds}' " +
              $"]";
        }

        /// <summary>
        /// Mapping Class Constructor (server private use)
        /// </summary>
        private DbIntSurvey(
            string dbHost,
            string tableSchema,
            string tableName,
            string columnName,
            long? currentMaxValue,
            long? typeMaxValue,
            long? tableRows,
            decimal? queryTimeSeconds,
            DateTime created)
        {
            // Called only from SelectList, so the values always come straight from the reader in
            // SELECT order.
            this.DbHost = dbHost;
            this.TableSchema = tableSchema;
            this.TableName = tableName;
            this.ColumnName = columnName;
            this.CurrentMaxValue = currentMaxValue;
            this.TypeMaxValue = typeMaxValue;
            this.TableRows = tableRows;
            this.QueryTimeSeconds = queryTimeSeconds;
            this.Created = created;
        }
        #endregion Mapping Class methods

        #region Database methods
        /// <summary>
        /// Update (client can update primary key rows only)
        /// </summary>
        public string Update(ISql sql)
        {
            // The statement is built from the current values of a row that was read and executed
            // immediately; its text is returned to the caller.
            var query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);

            return query;
        }

        /// <summary>
        /// Insert into table
        /// </summary>
        public string Insert(ISql sql)
        {
            // Builds the insert with false and the None option and reads no generated id back,
            // since the key is the four text columns.
            var query = SqlAtt.GetInsertQuery(this, false, SqlAtt.EInsertOption.None);

            sql.ExecNon(query);

            return query;
        }

        /// <summary>
        /// Select a single row from table
        /// </summary>
        public static DbIntSurvey Select(
            ISql sql,
            string dbHost,
            string tableSchema,
            string tableName,
            string columnName)
        {
            // Each part of the four-column key is escaped separately before the parts are joined
            // with AND, because SelectList appends the filter text unchanged.
            var where =
                $"db_host = {sql.Esc(dbHost)}" +
                $" AND table_schema = {sql.Esc(tableSchema)}" +
                $" AND table_name = {sql.Esc(tableName)}" +
                $" AND column_name = {sql.Esc(columnName)}";

            var rows = SelectList(sql, where);

            // Returns null when nothing matches, otherwise the first row.
            if (rows.Count == 0)
                return null;

            return rows[0];
        }

        /// <summary>
        /// Select rows from server
        /// </summary>
        public static List<DbIntSurvey> SelectList(
            ISql sql,
            string where = null)
        {
            List<DbIntSurvey> ret = new List<DbIntSurvey>();

            // A null or empty filter returns the whole table. The column list fixes the order that
            // the positional reads below depend on.
            string query =
                $"SELECT db_host, table_schema, table_name, column_name, current_max_value, type_max_value, table_rows, query_time_seconds, created FROM db_int_survey";

            if (!string.IsNullOrEmpty(where))
                query += $" WHERE {where}";

            int iCol = 0;

            using (var rdr = sql.Exec(query))
            {
                while (rdr.Read())
                {
                    iCol = 0;

                    // The numeric columns use the N-suffixed reads to match the nullable long and
                    // decimal arguments, while the four key columns and created use the plain
                    // reads.
                    var row = new DbIntSurvey(
                        dbHost: rdr.GetString(iCol++),
                        tableSchema: rdr.GetString(iCol++),
                        tableName: rdr.GetString(iCol++),
                        columnName: rdr.GetString(iCol++),
                        currentMaxValue: rdr.GetInt64N(iCol++),
                        typeMaxValue: rdr.GetInt64N(iCol++),
                        tableRows: rdr.GetInt64N(iCol++),
                        queryTimeSeconds: rdr.GetDecimalN(iCol++),
                        created: rdr.GetDateTime(iCol++)
                        );

                    ret.Add(row);
                }
            }

            // Returns an empty list, not null, when no row matches.
            return ret;
        }

        #endregion Database methods
    }
}
