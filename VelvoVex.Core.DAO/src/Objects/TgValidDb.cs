/*
 * Record class for tg_valid_db, keyed by db_host plus db_name. Reads use a fixed column list that
 * PopRec maps by position, and writes use the queries SqlAtt generates from the SqlName
 * attributes. Select by key can use the shared cache from the partial class, and list selects can
 * fill it under the same key format. BulkInsert packs many rows into multi-row INSERT statements
 * split into batches of about a megabyte.
 */
using MySqlConnector;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("tg_valid_db")]
    public partial class TgValidDb : IDbCrud
    {
        /// <summary>
        /// The column order must match the PopRec indexes 0 to 9; the join overload repeats this
        /// list and must change with it.
        /// </summary>
        private const string SelectFieldList = "SELECT `tg_valid_db`.`db_host`, `tg_valid_db`.`db_name`, `tg_valid_db`.`server`, `tg_valid_db`.`server_sec`, `tg_valid_db`.`weight`, `tg_valid_db`.`public_server`, `tg_valid_db`.`is_live`, `tg_valid_db`.`show_in_stats`, `tg_valid_db`.`db_group`, `tg_valid_db`.`single_comp_code` FROM `tg_valid_db`";

        #region Properties

        /// <summary>
        /// The two key columns have private setters, so the key is fixed once the object is built.
        /// </summary>
        [SqlName("db_host", true)]
        public string DbHost { get; private set; }

        [SqlName("db_name", true)]
        public string DbName { get; private set; }

        [SqlName("server")]
        public string Server { get; set; }

        [SqlName("server_sec")]
        public string ServerSec { get; set; }

        [SqlName("weight")]
        public decimal Weight { get; set; }

        [SqlName("public_server")]
        public bool? PublicServer { get; set; }

        [SqlName("is_live")]
        public bool IsLive { get; set; }

        [SqlName("show_in_stats")]
        public bool? ShowInStats { get; set; }

        [SqlName("db_group")]
        public int DbGroup { get; set; }

        [SqlName("single_comp_code")]
        public string SingleCompCode { get; set; }

        #endregion

        #region ToString (Object) / ToString_PrimaryKey

        [DebuggerStepThrough]
        public string ToString_PrimaryKey() =>
            $"[PK DbHost='{DbHost}' DbName='{DbName}' ]";

        [DebuggerStepThrough]
        public override string ToString() =>
            $"[TgValidDb DbHost='{DbHost}' DbName='{DbName}' Server='{Server}' ServerSec='{ServerSec}' Weight='{Weight}' PublicServer='{PublicServer}' IsLive='{IsLive}' ShowInStats='{ShowInStats}' DbGroup='{DbGroup}' SingleCompCode='{SingleCompCode}' ]";

        #endregion

        #region Constructor

        [DebuggerStepThrough]
        public TgValidDb (string dbHost, string dbName, string server, string serverSec, decimal weight, bool? publicServer, bool isLive, bool? showInStats, int dbGroup, string singleCompCode)
        {
            DbHost = dbHost;
            DbName = dbName;
            Server = server;
            ServerSec = serverSec;
            Weight = weight;
            PublicServer = publicServer;
            IsLive = isLive;
            ShowInStats = showInStats;
            DbGroup = dbGroup;
            SingleCompCode = singleCompCode;
		}

		#endregion

		#region CRUD

		/// <summary>
		/// Returns the executed query text, for example for logging by the caller.
		/// </summary>
		[DebuggerStepThrough]
		public string Update(ISql sql)
		{
            var query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return (query);
        }

		/// <summary>
		/// The default is the enum's zero value.
		/// </summary>
		[DebuggerStepThrough]
		public string Insert(ISql sql) => Insert(sql, default(SqlAtt.EInsertOption));

		[DebuggerStepThrough]
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
		{
            // The true sits in the same position as BulkInsert's includePrimaryKey, so the key
            // columns are written.
            var query = SqlAtt.GetInsertQuery(this, true, insertOption);
            sql.ExecNon(query);
            return (query);
        }
		
		[DebuggerStepThrough]
		public static TgValidDb Select (ISql sql, string dbHost, string dbName, bool useCache = false)
        {
            // For example, dbHost "h1" and dbName "d1" give "PK_h1_d1", the same key
            // SelectList_Int builds, so both paths share entries. On a miss it calls itself with
            // useCache false to read the database and caches the result even when that result is
            // null.
            if (useCache)
            {
                var cacheKey = $"PK_{dbHost}_{dbName}";
                var recCache = _cache.Get(cacheKey);
                if (recCache != null)
                    return recCache;
                var rec = Select(sql, dbHost, dbName, false);
                _cache.Set(cacheKey, rec);
                return rec;
            }

            // Both key values go through Esc before being placed in the text.
            var query = SelectFieldList + $" WHERE `tg_valid_db`.`db_host` = {sql.Esc(dbHost)} AND `tg_valid_db`.`db_name` = {sql.Esc(dbName)}";

            using (var reader = sql.Exec(query))
            {
                // Only the first row is read; no row gives null.
                if (reader.Read())
                    return PopRec(reader);
            }
            return null;
		}

        #endregion

        #region Select-List

        /// <summary>
        /// The where text is appended verbatim after WHERE; a null or empty where selects the whole
        /// table.
        /// </summary>
        [DebuggerStepThrough]
        public static List<TgValidDb> SelectList (ISql sql, string where = null, bool addResultToCache = false)
        {
            string query = SelectFieldList;
			if (!string.IsNullOrEmpty(where))
				query += $" WHERE {where}";
			return SelectList_Int (sql, query, addResultToCache);
		}

		/// <summary>
		/// The join text follows JOIN verbatim; the selected columns still come only from
		/// tg_valid_db, so PopRec's positions stay valid.
		/// </summary>
		[DebuggerStepThrough]
		public static List<TgValidDb> SelectList (ISql sql, string join, string where = null, bool addResultToCache = false) 
		{
            string query = "SELECT `tg_valid_db`.`db_host`, `tg_valid_db`.`db_name`, `tg_valid_db`.`server`, `tg_valid_db`.`server_sec`, `tg_valid_db`.`weight`, `tg_valid_db`.`public_server`, `tg_valid_db`.`is_live`, `tg_valid_db`.`show_in_stats`, `tg_valid_db`.`db_group`, `tg_valid_db`.`single_comp_code` FROM `tg_valid_db` JOIN " + join;
			if (!string.IsNullOrEmpty (where))
				query += $" WHERE {where}";
			return SelectList_Int (sql, query, addResultToCache);
		}

		private static List<TgValidDb> SelectList_Int (ISql sql, string query, bool addResultToCache)
        {
            var list = new List<TgValidDb>();

            using (var reader = sql.Exec(query))
            {
                while (reader.Read())
                {
                    list.Add(PopRec(reader));
                }
            }

            // Each row overwrites any cached entry with the same key and restarts its age.
            if (addResultToCache)
            {
                foreach (var rec in list)
                {
                    string cacheKey = $"PK_{rec.DbHost}_{rec.DbName}";
                    _cache.Set (cacheKey, rec);
                }
            }

            return (list);
        }

        public static string SqlTableName => $"`tg_valid_db`";

		#endregion

		#region Record Mapper

		/// <summary>
		/// The nullable columns server_sec, public_server, show_in_stats and single_comp_code use
		/// the N reader variants; the rest are read as non-null.
		/// </summary>
		private static TgValidDb PopRec (IRtMySqlDataReader r) =>
			new TgValidDb (

                dbHost: r.GetString (0),
                dbName: r.GetString (1),
                server: r.GetString (2),
                serverSec: r.GetStringN (3),
                weight: r.GetDecimal (4),
                publicServer: r.GetBooleanN (5),
                isLive: r.GetBoolean (6),
                showInStats: r.GetBooleanN (7),
                dbGroup: r.GetInt32 (8),
                singleCompCode: r.GetStringN (9)

			);

		#endregion

        #region Bulk-Insert

        [DebuggerStepThrough]
        public static void BulkInsert (ISql sql, IEnumerable<TgValidDb> items, bool includePrimaryKey = true, SqlAtt.EInsertOption insertOption = default)
		{
            // Null or empty input returns without running any query.
            if (items == null || items.Count() == 0)
                return;

            var query = new StringBuilder();

            foreach (var rec in items)
            {
                // The first row of each batch gets the INSERT header, and later rows are joined
                // with commas into one multi-row statement.
                if (query.Length == 0)
                    query.Append(SqlAtt.GetInsertHeader(rec, includePrimaryKey, insertOption));
                else
                    query.Append(", ");

                query.Append(SqlAtt.GetInsertRow(rec, includePrimaryKey));

                // The limit is 1023 × 1024 = 1,047,552 characters, not bytes, and is checked after
                // a row is appended, so a batch can run slightly over. Clearing the builder makes
                // the next row start a new header.
                if (query.Length > 1023 * 1024) // 1MB
                {
                    sql.ExecNon(query);
                    query.Length = 0;
                }
            }

            // Sends the last partial batch, which was never large enough to trigger the flush
            // inside the loop.
            if (query.Length > 0)
                sql.ExecNon(query);
        }

		#endregion
	}
}
