/*
 * Maps rows of fleetboard_company_log, each holding a company id and code, an error flag with its
 * text, and two download counts. New entries are built with the public constructor and written
 * with Insert or BulkInsert. T has no public setter and is absent from the public constructor, so
 * its value is known only on rows read back through SelectList. SelectList reads columns by
 * position into the private constructor, while Update and Insert take their SQL from SqlAtt, run
 * it on the given ISql and return it.
 */
using MySqlConnector;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("fleetboard_company_log")]
    public class FleetboardCompanyLog : IDbCrud
    {
        /// <summary>
        /// Id is set only by Insert, from LastInsertID, or by the private constructor.
        /// </summary>
        [SqlName("id", true, true, false, false, true)]
        public Int32 Id { get; private set; }

        [SqlName("fleetboard_comp_id", false, true, false, false, false)]
        public int FleetboardCompId { get; set; }

        [SqlName("comp_code", false, true, false, false, false)]
        public string CompCode { get; set; }

        /// <summary>
        /// T shares the attribute flags of Created and Updated in FleetboardCompany; a new entry
        /// holds DateTime.MinValue here until the row is read back.
        /// </summary>
        [SqlName("t", false, true, false, true, false)]
        public DateTime T { get; private set; }

        [SqlName("in_error", false, true, false, false, false)]
        public bool InError { get; set; }

        [SqlName("last_error", false, true, false, false, false)]
        public string LastError { get; set; }

        /// <summary>
        /// The spelling last_drvier matches the column name used in SelectList.
        /// </summary>
        [SqlName("last_drvier_download_count", false, true, false, false, false)]
        public int LastDrvierDownloadCount { get; set; }

        [SqlName("last_vu_download_count", false, true, false, false, false)]
        public int LastVuDownloadCount { get; set; }





        #region Constructors

        /// <summary>
        /// Considered to be the default constructor
        /// </summary>
        public FleetboardCompanyLog
        (
                int fleetboardCompId
                , string compCode
                , bool inError
                , string lastError
                , int lastDrvierDownloadCount
                , int lastVuDownloadCount)
        {
            // Id and T stay at their defaults; Insert later sets Id.
            FleetboardCompId = fleetboardCompId;
            CompCode = compCode;
            InError = inError;
            LastError = lastError;
            LastDrvierDownloadCount = lastDrvierDownloadCount;
            LastVuDownloadCount = lastVuDownloadCount;
        }

        /// <summary>
        /// Considered to be the default private constructor
        /// </summary>
        private FleetboardCompanyLog
        (
                Int32 id
                , int fleetboardCompId
                , string compCode
                , DateTime t
                , bool inError
                , string lastError
                , int lastDrvierDownloadCount
                , int lastVuDownloadCount)
        {
            // Only SelectList calls this, with arguments in the order of its SELECT columns.
            Id = id;
            FleetboardCompId = fleetboardCompId;
            CompCode = compCode;
            T = t;
            InError = inError;
            LastError = lastError;
            LastDrvierDownloadCount = lastDrvierDownloadCount;
            LastVuDownloadCount = lastVuDownloadCount;
        }

        #endregion


        public override string ToString()
        {
            // T is left out of this text.
            return $"[FleetboardCompanyLog Id='{Id}' FleetboardCompId='{FleetboardCompId}' CompCode='{CompCode}' InError='{InError}' LastError='{LastError}' LastDrvierDownloadCount='{LastDrvierDownloadCount}' LastVuDownloadCount='{LastVuDownloadCount}' ]";
        }

        public string ToString_PrimaryKey()
        {
            return $"[PK Id='{Id}' ]";
        }

        #region IDBCRUD Methods

        public string Update(ISql sql)
        {
            // Runs the statement SqlAtt builds from this object and returns its text.
            String query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }

        public string Insert(ISql sql)
        {
            return Insert(sql, SqlAtt.EInsertOption.byInsert);
        }

        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            // As in FleetboardCompany, false is passed for the key, and Id is then copied from
            // LastInsertID on the same ISql.
            String query = SqlAtt.GetInsertQuery(this, false, insertOption);
            sql.ExecNon(query);
            Id = (int)sql.LastInsertID;
            return query;
        }

        public static FleetboardCompanyLog Select(ISql sql, int id)
        {
            // The id is escaped with sql.Esc; the result is the first matching row, or null when
            // no row matches.
            var where = $"id = {sql.Esc(id)}";
            var recs = SelectList(sql, where);
            if (recs.Count == 0)
                return null;
            return recs[0];
        }

        public static List<FleetboardCompanyLog> SelectList(ISql sql, String where = null)
        {
            var recs = new List<FleetboardCompanyLog>();
            // Eight columns, in the order the private constructor takes them; t, at position 3, is
            // the one field a new entry cannot set.
            var query = $"SELECT id, fleetboard_comp_id, comp_code, t, in_error, last_error, last_drvier_download_count, last_vu_download_count FROM fleetboard_company_log";
            // Null or empty returns the whole table; any other text is appended after WHERE
            // unchanged, so it must be a full, escaped condition.
            if (!String.IsNullOrEmpty(where))
                query += $" WHERE {where}";
            Int32 c = 0;
            using (IRtMySqlDataReader dr = sql.Exec(query))
            {
                while (dr.Read())
                {
                    // c restarts at 0 for each row, so the positions 0 to 7 line up with the
                    // SELECT list.
                    c = 0;
                    var rec = new FleetboardCompanyLog(
                        dr.GetInt32(c++),
                        dr.GetInt32(c++),
                        dr.GetString(c++),
                        dr.GetDateTime(c++),
                        dr.GetBoolean(c++),
                        dr.GetString(c++),
                        dr.GetInt32(c++),
                        dr.GetInt32(c++)
                        );
                    recs.Add(rec);
                }
            }
            return recs;
        }

        public static void BulkInsert(ISql sql, IEnumerable<FleetboardCompanyLog> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.byInsert)
        {
            // Null or empty input runs no query.
            if (items == null || items.Count() == 0)
                return;

            const uint maxSqlSize = 1047552;
            var sb = new System.Text.StringBuilder();
            foreach (var item in items)
            {
                if (sb.Length == 0)
                    sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
                else
                    sb.Append(", ");
                sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
                // The limit is checked after each row is added, so one statement can exceed it by
                // a single row; the builder is then cleared and the next row starts a new header.
                if (sb.Length > maxSqlSize)
                {
                    sql.ExecNon(sb);
                    sb.Length = 0;
                }
            }
            // Flushes any rows left after the last full batch.
            if (sb.Length > 0)
            {
                sql.ExecNon(sb);
            }
        }

        #endregion
    }
}
