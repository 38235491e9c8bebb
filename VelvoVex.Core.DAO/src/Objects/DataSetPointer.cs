/*
 * Maps the data_set_pointer table, whose key is an enum that the database stores as the
 * Description text of each member. The string-typed _dataSet property is the mapped column and
 * converts between that text and the DataSet enum in both directions. DataSet is therefore the
 * typed view that callers use. Insert, Update, Select, SelectList and BulkInsert all build their
 * SQL through SqlAtt or a fixed SELECT. Because the caller supplies the key, Insert does not read
 * any generated id back from the server.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.Lib;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// Mapping class for `data_set_pointer` SQL table
    /// </summary>
    [SqlName("data_set_pointer")]
    public class DataSetPointer :
        IDbCrud
    {
        #region Renamed SQL columns

        /// <summary>
        /// SQL column (renamed): data_set
        /// </summary>
        [SqlName("data_set", true)]
        public string _dataSet
        {
            // Reads the enum's Description text, so dbms04Replicated becomes "dbms-04_replicated";
            // this text is what SqlAtt writes to the data_set column.
            get { return this.DataSet.GetEnumDescription(); }
            // Turns the stored text back into the enum through EnumExtension.Parse; the result is
            // cast to EDataSet, so the text must match one of the members' descriptions.
            set { this.DataSet = (EDataSet)EnumExtension.Parse(typeof(EDataSet), value); }
        }
        #endregion Renamed SQL columns

        #region Table columns properties
        /// <summary>
        /// Manual enum type: data_set
        /// </summary>
        public enum EDataSet
        {
            /// <summary>
            /// dbms-04_all - dbms-04 all database
            /// </summary>
            [Description("dbms-04_all")]
            dbms04All,
            /// <summary>
            /// dbms-04_replicated - dbms-04 replicated (subset of dbms-04_all) database
            /// </summary>
            [Description("dbms-04_replicated")]
            dbms04Replicated,
        }

        /// <summary>
        /// SQL column name: `data_set`
        /// </summary>
        public EDataSet DataSet { get; set; }

        /// <summary>
        /// SQL column name: `db_host`
        /// </summary>
        [SqlName("db_host")]
        public string DbHost { get; set; }

        /// <summary>
        /// SQL column name: `created`
        /// </summary>
        [SqlName("created", false, true, false, true)]
        public DateTime Created { get; private set; }

        /// <summary>
        /// SQL column name: `updated`
        /// </summary>
        [SqlName("updated", false, true, false, true)]
        public DateTime Updated { get; private set; }
        #endregion TABLE COLUMNS PROPERTIES

        #region Mapping Class methods
        /// <summary>
        /// Shows column values
        /// </summary>
        [DebuggerStepThrough]
        public override string ToString()
        {
            // Prints the enum member name, not the stored column text, and leaves out Created and
            // Updated.
            return
              $"[{nameof(DataSetPointer)} " +
                  $"{nameof(this.DataSet)}='{this.DataSet}' " +
                  $"{nameof(this.DbHost)}='{this.DbHost}' " +
              $"]";
        }

        /// <summary>
        /// Shows primary key
        /// </summary>
        [DebuggerStepThrough]
        public string ToString_PrimaryKey()
        {
            return
                $"[PK {nameof(this.DataSet)}='{this.DataSet}' ]";
        }

        /// <summary>
        /// Mapping Class Constructor (insert constructor)
        /// </summary>
        [DebuggerStepThrough]
        public DataSetPointer(
            EDataSet dataSet,
            string dbHost)
        {
            // Created and Updated are not set here; they keep default(DateTime) on this object
            // even after Insert, because Insert does not read anything back.
            this.DataSet = dataSet;
            this.DbHost = dbHost;
        }

        /// <summary>
        /// Mapping Class Constructor (server private use)
        /// </summary>
        [DebuggerStepThrough]
        private DataSetPointer(
            string dataSet,
            string dbHost,
            DateTime created,
            DateTime updated)
        {
            // The column text is assigned through _dataSet so that it is parsed into DataSet;
            // assigning DataSet directly would need the text converted first.
            this._dataSet = dataSet;
            this.DbHost = dbHost;
            this.Created = created;
            this.Updated = updated;
        }
        #endregion Mapping Class methods

        #region Database methods
        /// <summary>
        /// Update (client can update primary key rows only)
        /// </summary>
        [DebuggerStepThrough]
        public string Update(ISql sql)
        {
            var query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);

            return query;
        }

        /// <summary>
        /// Insert into table
        /// </summary>
        [DebuggerStepThrough]
        public string Insert(ISql sql)
        {
            return this.Insert(sql, SqlAtt.EInsertOption.None);
        }

        [DebuggerStepThrough]
        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            // Unlike the daemons log class, this passes true as the second argument and reads no
            // LastInsertID, because data_set is a value the caller chooses.
            var query = SqlAtt.GetInsertQuery(this, true, insertOption);

            sql.ExecNon(query);

            return query;
        }

        /// <summary>
        /// Select a single row from table
        /// </summary>
        [DebuggerStepThrough]
        public static DataSetPointer Select(
            ISql sql,
            EDataSet dataSet)
        {
            // The filter compares against the Description text, because that text, and not the
            // enum name, is what the column holds.
            var where =
                $"data_set = {sql.Esc(dataSet.GetEnumDescription())}";

            var rows = SelectList(sql, where);

            if (rows.Count == 0)
                return null;

            return rows[0];
        }

        /// <summary>
        /// Select rows from server
        /// </summary>
        [DebuggerStepThrough]
        public static List<DataSetPointer> SelectList(
            ISql sql,
            string where = null)
        {
            List<DataSetPointer> ret = new List<DataSetPointer>();

            // The read order below must follow data_set, db_host, created, updated.
            string query =
                $"SELECT data_set, db_host, created, updated FROM data_set_pointer";

            if (!string.IsNullOrEmpty(where))
                query += $" WHERE {where}";

            int iCol = 0;

            using (var rdr = sql.Exec(query))
            {
                while (rdr.Read())
                {
                    iCol = 0;

                    // data_set is read as a plain string and parsed by the private constructor;
                    // db_host uses the N-suffixed read.
                    var row = new DataSetPointer(
                        dataSet: rdr.GetString(iCol++),
                        dbHost: rdr.GetStringN(iCol++),
                        created: rdr.GetDateTime(iCol++),
                        updated: rdr.GetDateTime(iCol++));

                    ret.Add(row);
                }
            }

            return ret;
        }

        /// <summary>
        /// Bulk insert of items.
        /// Includes all or none of the primary keys.
        /// </summary>
        [DebuggerStepThrough]
        public static void BulkInsert(
            ISql sql,
            IEnumerable<DataSetPointer> items,
            bool includePrimaryKey = true,
            SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.None)
        {
            // Null or empty input sends nothing. Unlike the daemons log class, includePrimaryKey
            // defaults to true here.
            if (items == null || items.Count() == 0)
                return;

            var builder = new StringBuilder();

            foreach (var item in items)
            {
                // A header starts each new statement, both at the start and after a flush; every
                // other row is joined with ", ".
                if (builder.Length == 0)
                    builder.Append(
                        SqlAtt.GetInsertHeader(
                            o: item,
                            includePrimaryKey: includePrimaryKey,
                            insertOption: insertOption));
                else
                    builder.Append(", ");

                builder.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

                // When the text goes over 1047552 characters, the current statement is sent and
                // the builder is cleared, so the next item opens a new statement.
                if (builder.Length > 1047552)
                {
                    sql.ExecNon(builder);
                    builder.Length = 0;
                }
            }

            // Sends the rows that remain after the last flush.
            if (builder.Length > 0)
                sql.ExecNon(builder);
        }
        #endregion Database methods
    }
}
