using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// Rows are keyed by code and comp_code together. Both have private setters, so Update can only
    /// change Pts for an existing key.
    /// </summary>
    [SqlName("tg_infg_pts", false, true)]
    public class TgInfgPts : IDbCrud
    {
        /// <summary>Database field: code<summary>
        [SqlName("code", true, true)]
        public ulong Code { get; private set; }
        /// <summary>Database field: comp_code<summary>
        [SqlName("comp_code", true, true)]
        public string CompCode { get; private set; }
        /// <summary>Database field: pts<summary>
        [SqlName("pts", false, true)]
        public decimal Pts { get; set; }

        public override string ToString()
        {
            return string.Format("[TgInfgPts Code='{0}' CompCode='{1}' Pts='{2}' ]", Code, CompCode, Pts);
        }
        public string ToString_PrimaryKey()
        {
            return string.Format("[PK Code='{0}' CompCode='{1}' ]", Code, CompCode);
        }

        /// <summary>
        /// Constructor for TgInfgPts for when all fields are known
        /// </summary>
        public TgInfgPts(ulong code, string compCode, decimal pts)
        {
            this.Code = code;
            this.CompCode = compCode;
            this.Pts = pts;
        }

        /// <summary>
        /// Update the database with the contents of this class. The database ID must match one in the database
        /// Returns the generated query
        /// </summary>
        public string Update(ISql sql)
        {
            string query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }
        /// <summary>
        /// Insert this class into the database
        /// Returns the generated query
        /// </summary>
        public string Insert(ISql sql)
        {
            return Insert(sql, SqlAtt.EInsertOption.Insert);
        }
        /// <summary>
        /// Insert this class into the database
        /// Returns the generated query
        /// </summary>
        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            // true matches BulkInsert's default includePrimaryKey, so the key values set by the
            // constructor go into the insert.
            string query = SqlAtt.GetInsertQuery(this, true, insertOption);
            sql.ExecNon(query);
            return query;
        }

        /// <summary>Returns a TgInfgPts populated with data from the database. Null if not found</summary>
        public static TgInfgPts Select(ISql sql, ulong code, string compCode)
        {
            string where = string.Format("code = {0} AND comp_code = {1}", sql.Esc(code), sql.Esc(compCode));
            List<TgInfgPts> results = SelectList(sql, where);
            if (results.Count == 0)
                return null;
            return results[0];
        }
        /// <summary>Returns a List of TgInfgPts populated with data from the database</summary>
        public static List<TgInfgPts> SelectList(ISql sql, string where = null)
        {
            List<TgInfgPts> list = new List<TgInfgPts>();
            string query = "SELECT code, comp_code, pts FROM tg_infg_pts";
            if (!string.IsNullOrEmpty(where)) query += " WHERE " + where;
            int colNo = 0;
            using (var rdr = sql.Exec(query))
            {
                while (rdr.Read())
                {
                    // Columns are read by position, so these reads must keep the same order as the
                    // SELECT column list above.
                    colNo = 0;
                    TgInfgPts tgInfgPts = new TgInfgPts(
                        /*Code*/ rdr.GetUInt64(colNo++),
                        /*CompCode*/ rdr.GetString(colNo++),
                        /*Pts*/ rdr.GetDecimal(colNo++));
                    list.Add(tgInfgPts);
                }
            }
            return list;
        }

        /// <summary>
        /// Insert the details of the items in the IEnumerable with slightly better efficiency than inserting them one at a time
        /// For MySQL: Inserts do not use IGNORE so that errors will be thrown in the case of a duplicate key
        /// </summary>
        public static void BulkInsert(ISql sql, IEnumerable<TgInfgPts> items, bool includePrimaryKey = true, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Insert)
        {
            // Count() and the foreach each enumerate items, so a lazily built sequence runs twice.
            // Null or empty input sends no query.
            if (items == null || items.Count() == 0)
                return;

            StringBuilder queryBuilder = new StringBuilder();
            foreach (var item in items)
            {
                if (queryBuilder.Length == 0)
                    queryBuilder.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
                else
                    queryBuilder.Append(", ");
                queryBuilder.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

                // Insert about 1MB at a time to avoid exceeding max_packet_size
                if (queryBuilder.Length > 4092 * 256)
                {
                    sql.ExecNon(queryBuilder);
                    // Clearing the builder makes the next item write a fresh INSERT header, so
                    // each flush sends a complete statement.
                    queryBuilder.Length = 0;
                }
            }

            if (queryBuilder.Length > 0)
                sql.ExecNon(queryBuilder);
        }
    }
}
