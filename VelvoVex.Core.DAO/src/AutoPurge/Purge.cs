using VelvoVex.Core.DAO.Objects;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.Lib;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace VelvoVex.Core.DAO.AutoPurge
{
    /// <summary>
    /// Deletes rows older than each table's retention in im_auto_purge_table, either with one
    /// DELETE or in weekly windows. Per-table lookups are cached for the life of the process behind
    /// locks.
    /// </summary>
    public static class Purge
    {
        /// <summary>
        /// When false, purges still run, but no ImAutoPurgeEntityPurgeLog row is inserted and the
        /// deletion methods return null.
        /// </summary>
        public static bool WriteLogTable = true;

		/// <summary>
		/// Resolves the enum through RTTable to a host and database, then caches the row. A missing
		/// row throws rather than returning null, so callers of this overload never get null.
		/// </summary>
		public static ImAutoPurgeTable GetAutoPurgeTable(ISql sqlMain, ETableName tableName)
		{
			// The whole lookup runs under the lock, so two threads asking for the same table
			// cannot both query and both Add, which would throw on the duplicate key.
			lock (_htTable2DbTable)
			{
				if (_htTable2DbTable.ContainsKey(tableName))
					return _htTable2DbTable[tableName];

				RTTable rtt = RTTable.Get(tableName);
				ImAutoPurgeTable aptTable = GetAutoPurgeTable(sqlMain, rtt.DbSystem, tableName.ToString());
				if (aptTable == null)
					throw new AutoPurgeException("Table {0}.{1} does not exists in im_auto_purge_table", rtt, tableName);
				_htTable2DbTable.Add(tableName, aptTable);
				return aptTable;
			}
		}

		/// <summary>
		/// For dbms07 the host and database come from the shard cached by GetRandomCustomerShard,
		/// so every call uses that same shard.
		/// </summary>
		public static ImAutoPurgeTable GetAutoPurgeTable(ISql sqlMain, EDbSystem dbSystem, string tableName)
        {
            string[] dbHostDbName = Db_To_Db(sqlMain, dbSystem);
            return GetAutoPurgeTable(sqlMain, dbHostDbName[0], dbHostDbName[1], tableName);
        }

        public static ImAutoPurgeTable GetAutoPurgeTable(ISql sqlMain, string dbHost, string dbName, string tableName)
        {
            // Matches host, database and table together; the same table name under another host or
            // database is a different row.
            string wh = "db_host = " + SqlBase.esc(dbHost) + " AND db_name = " + SqlBase.esc(dbName) + " AND table_name = " + SqlBase.esc(tableName);
			// Returns null when no row matches; if several match, the first one returned is used.
			return ImAutoPurgeTable.SelectList(sqlMain, wh).FirstOrDefault();
        }

        static readonly Dictionary<ETableName, ImAutoPurgeTable> _htTable2DbTable = new Dictionary<ETableName, ImAutoPurgeTable>();

        /* return TimeSpan as max age for `dbSystem`.`tableName`, or null if not found */

        public static TimeSpan? GetMaxAge(ISql sqlMain, EDbSystem dbSystem, string tableName)
        {
            string[] dbHostDbName = Db_To_Db(sqlMain, dbSystem);
            return GetMaxAge(sqlMain, dbHostDbName[0], dbHostDbName[1], tableName);
        }

        /* return TimeSpan as max age for `dbHost`.`dbName`.`tableName`, or null if not found */

		public static TimeSpan? GetMaxAge(ISql sqlMain, string dbHost, string dbName, string tableName)
		{
			var table = GetAutoPurgeTable(sqlMain, dbHost, dbName, tableName);
            return GetMaxAge(table);
        }

        /// <summary>
        /// ThreeYearLock overrides DaysMax. For example, DaysMax 30 gives 30 days unless the lock
        /// is set, in which case the result is 1100 days.
        /// </summary>
        public static TimeSpan? GetMaxAge(ImAutoPurgeTable table)
        {
			if (table == null)
				return null;
			if (table.ThreeYearLock)
				return TimeSpan.FromDays(ThreeYearsAsDays);
			else
				return TimeSpan.FromDays((double)table.DaysMax);
        }

        /// <summary>
        /// Cached per table for the process lifetime; a missing row throws instead of returning
        /// null.
        /// </summary>
        public static TimeSpan GetMaxAge(Sql sqlMain, ETableName tableName)
        {
            lock (_htMaxAge)
            {
                if (_htMaxAge.ContainsKey(tableName))
                    return _htMaxAge[tableName];
                TimeSpan? ts = GetMaxAge(Purge.GetAutoPurgeTable(sqlMain, tableName));
				if (ts == null)
					throw new AutoPurgeException("Can't find the max age for table '{0}'", tableName);
				_htMaxAge.Add(tableName, ts.Value);
                return ts.Value;
            }
        }

        /** return a DateTime as the OLDEST acceptable age for `tableName` or null if not found. **/

        public static DateTime? GetOldestRecAge(ISql sqlMain, EDbSystem dbSystem, string tableName)
        {
            string[] dbHostDbName = Db_To_Db(sqlMain, dbSystem);
            return GetOldestRecAge(sqlMain, dbHostDbName[0], dbHostDbName[1], tableName);
        }

		/** return a DateTime as the OLDEST acceptable age for `tableName` or null if not found. **/

		public static DateTime? GetOldestRecAge(ISql sqlMain, string dbHost, string dbName, string tableName)
		{
			TimeSpan? maxAge = GetMaxAge(sqlMain, dbHost, dbName, tableName);
            if (maxAge == null)
                return null;
            // Rows with a time at or before this value are purge candidates; for a 30 day
            // retention that is now (UTC) minus 30 days.
            return DateTime.UtcNow - maxAge;
		}

        /** return a DateTime as the OLDEST acceptable age for `tableName` or null if not found. **/

		public static DateTime? GetOldestRecAge(ImAutoPurgeTable table)
		{
			TimeSpan? maxAge = GetMaxAge(table);
            if (maxAge == null)
                return null;
            return DateTime.UtcNow - maxAge;
		}

		/// <summary>
		/// The cutoff is computed from DateTime.UtcNow on the first call for a table and then
		/// cached, so later calls return that same instant.
		/// </summary>
		public static DateTime GetOldestRecAge(ISql sqlMain, ETableName tableName)
        {
            lock (_htOldestRecAge)
            {
                if (_htOldestRecAge.ContainsKey(tableName))
                    return _htOldestRecAge[tableName];
                DateTime? dt = GetOldestRecAge(Purge.GetAutoPurgeTable(sqlMain, tableName));
				if (dt == null)
					throw new AutoPurgeException("Can't find the oldest age for table '{0}'", tableName);
				_htOldestRecAge.Add(tableName, dt.Value);
                return dt.Value;
            }
        }

		/// <summary>
		/// Remove all rows from`tableName` that aren't younger than the max age in `im_auto_purge_tables` based on `tableName`
		/// </summary>
		/// <param name="sqlTable">[IN] Sql authorized to `dbHost`.`dbName`.  NOTE: calling method must Close() connection when finished with call.</param>
		/// <param name="tableName">[IN]</param>
		/// <param name="entityWhere">[IN] additional WHERE constraints for delete</param>
		public static ImAutoPurgeEntityPurgeLog CompleteDeletion(ISql sqlMain, ISql sqlTable, ETableName tableName, string entityWhere)
        {
            RTTable rtt = RTTable.Get(tableName);
            string[] dbHostDbName = Db_To_Db(sqlMain, rtt.DbSystem);
            return CompleteDeletion(sqlMain, sqlTable, dbHostDbName[0], dbHostDbName[1], tableName.ToString(), entityWhere);
        }

		/// <summary>
		/// Remove all rows from`tableName` that aren't younger than the max age in `im_auto_purge_tables` based on `tableName`
		/// </summary>
		/// <param name="sqlTable">[IN] Sql authorized to `dbHost`.`dbName`.  NOTE: calling method must Close() connection when finished with call.</param>
		/// <param name="tableName">[IN]</param>
		/// <param name="entityWhere">[IN] additional WHERE constraints for delete</param>
		public static ImAutoPurgeEntityPurgeLog CompleteDeletion(ISql sqlMain, ISql sqlTable, EDbSystem dbSystem, string tableName, string entityWhere)
        {
            string[] dbHostDbName = Db_To_Db(sqlMain, dbSystem);
            return CompleteDeletion(sqlMain, sqlTable, dbHostDbName[0], dbHostDbName[1], tableName, entityWhere);
        }

        /// <summary>
        /// Remove all rows from`dbHost`.`dbName`.`tableName` that aren't younger than the max age in `im_auto_purge_tables` for `dbHost`.`dbName`.`tableName`.
        /// </summary>
        /// <param name="sqlMain">[IN]</param>
        /// <param name="sqlTable">[IN] Sql authorized to `dbHost`.`dbName`.  NOTE: calling method must Close() connection when finished with call.</param>
        /// <param name="dbHost">[IN]</param>
        /// <param name="dbName">[IN]</param>
        /// <param name="tableName">[IN]</param>
        /// <param name="entityWhere">[IN] additional WHERE constraints for delete</param>
        public static ImAutoPurgeEntityPurgeLog CompleteDeletion(ISql sqlMain, ISql sqlTable, string dbHost, string dbName, string tableName, string entityWhere)
        {
            // Unlike the ImAutoPurgeTable overload, an unknown table here throws instead of
            // returning null.
            ImAutoPurgeTable table = Purge.GetAutoPurgeTable(sqlMain, dbHost, dbName, tableName);
            if (table == null)
                throw new AutoPurgeException("Unknown table. dbHost='{0}' dbName='{1}' tableName='{2}'", dbHost, dbName, tableName);
            return Purge.CompleteDeletion(sqlMain, sqlTable, table, entityWhere);
        }

        /// <summary>
        /// Remove all rows from`dbHost`.`dbName`.`tableName` that aren't younger than the max age in `im_auto_purge_tables` for `dbHost`.`dbName`.`tableName`.
        /// </summary>
        /// <param name="sqlMain">[IN]</param>
        /// <param name="sqlTable">[IN] Sql authorized to `dbHost`.`dbName`.  NOTE: calling method must Close() connection when finished with call.</param>
        /// <param name="entityWhere">[IN] additional WHERE constraints for delete</param>
        public static ImAutoPurgeEntityPurgeLog CompleteDeletion(ISql sqlMain, ISql sqlTable, ImAutoPurgeTable table, string entityWhere)
		{
            // The user check comes before the null-table check, so a wrong user throws even when
            // there is nothing to purge.
            if (!sqlTable.User.StartsWith(ArchiveMySqlUser))
                throw new AutoPurgeException("Error, the mysql user must be '{0}'.  The user passed is '{1}'", ArchiveMySqlUser, sqlTable.User);
            if (table == null)
                return null;
            DateTime? maxAgeDate = GetOldestRecAge(table);
            // entityWhere follows AND directly, so it must be a non-empty condition; pass
            // something like 1=1 for no extra constraint. The <= means rows exactly at the cutoff
            // are deleted.
            string where = string.Format("{0} <= {1} AND {2}", table.TimeField, SqlBase.esc(maxAgeDate), entityWhere);
            int GetCount()
            {
                string sc = "SELECT COUNT(*) FROM " + table.TableName + " WHERE " + where;
                return sqlTable.ExecScInt(sc);
            }
			void DoDelete()
			{
                string del = "DELETE FROM " + table.TableName + " WHERE " + where;
                sqlTable.ExecNon(del);
            }
			try
			{
                // Counting first lets an empty match return null without running DELETE or writing
                // a log row; this count is also the number logged as deleted.
                int count = GetCount();
                if (count == 0)
                {
                    return null;
                }
				// Only the DELETE is timed; the count query is not included in the logged seconds.
				Stopwatch s = new Stopwatch();
				s.Start();
				DoDelete();
				s.Stop();
                ImAutoPurgeEntityPurgeLog log = null;
                if (WriteLogTable)
                {
                    log = new ImAutoPurgeEntityPurgeLog(table.RecId, SafeServer(sqlTable.Server), sqlTable.Database, table.TableName, entityWhere, $"{table.TimeField} <= {SqlBase.esc(maxAgeDate)}", count, (decimal)s.Elapsed.TotalSeconds, false, null, null);
                    // The log row goes to sqlMain, not to the database being purged.
                    log.Insert(sqlMain);
                }
                return log;
            }
            catch (Exception ex)
			{
				// Only the message of the original exception is carried into the
				// AutoPurgeException.
				throw new AutoPurgeException(ex.Message);
            }
		}

        /// <summary>
        /// Uses RTTable's RecIdField as idField; that field is null for several tables, and those
        /// fall back to a plain DELETE per window.
        /// </summary>
        public static ImAutoPurgeEntityPurgeLog CompleteDeletion_Chunked(ISql sqlMain, ISql sqlTable, ETableName tableName, string entityWhere)
        {
            RTTable rtt = RTTable.Get(tableName);
            string[] dbHostDbName = Db_To_Db(sqlMain, rtt.DbSystem);
            return CompleteDeletion_Chunked(sqlMain, sqlTable, dbHostDbName[0], dbHostDbName[1], tableName.ToString(), entityWhere, rtt.RecIdField);
        }

		/// <summary>
		/// Remove all rows from`tableName` that aren't younger than the max age in `im_auto_purge_tables` based on `tableName`
		/// </summary>
		/// <param name="sqlTable">[IN] Sql authorized to `dbHost`.`dbName`.  NOTE: calling method must Close() connection when finished with call.</param>
		/// <param name="tableName">[IN]</param>
		/// <param name="entityWhere">[IN] additional WHERE constraints for delete</param>
		/// <param name="idField">[IN] OPTIONAL.  If passed, will delete by max/min rows, not by limiting ranges of TimeField.</param>
		public static ImAutoPurgeEntityPurgeLog CompleteDeletion_Chunked(ISql sqlMain, ISql sqlTable, EDbSystem dbSystem, string tableName, string entityWhere, string idField)
        {
            string[] dbHostDbName = Db_To_Db(sqlMain, dbSystem);
            return CompleteDeletion_Chunked(sqlMain, sqlTable, dbHostDbName[0], dbHostDbName[1], tableName, entityWhere, idField);
        }

        /// <summary>
        /// Remove all rows from`dbHost`.`dbName`.`tableName` that aren't younger than the max age in `im_auto_purge_tables` for `dbHost`.`dbName`.`tableName`.
        /// </summary>
        /// <param name="sqlMain">[IN]</param>
        /// <param name="sqlTable">[IN] Sql authorized to `dbHost`.`dbName`.  NOTE: calling method must Close() connection when finished with call.</param>
        /// <param name="dbHost">[IN]</param>
        /// <param name="dbName">[IN]</param>
        /// <param name="tableName">[IN]</param>
        /// <param name="entityWhere">[IN] additional WHERE constraints for delete</param>
        /// <param name="idField">[IN] OPTIONAL.  Set if some of the deletions are in the past.  The delete is done in chunks.  When deleting in the future, with idField set, the chunk is defined by the buffer of ids to delete.  When deleting in the past, the chunking is a WHERE range query (since there is no upper bound to the future).</param>
        public static ImAutoPurgeEntityPurgeLog CompleteDeletion_Chunked(ISql sqlMain, ISql sqlTable, string dbHost, string dbName, string tableName, string entityWhere, string idField)
        {
            ImAutoPurgeTable table = Purge.GetAutoPurgeTable(sqlMain, dbHost, dbName, tableName);
            if (table == null)
                throw new AutoPurgeException("Unknown table. dbHost='{0}' dbName='{1}' tableName='{2}'", dbHost, dbName, tableName);
            return Purge.CompleteDeletion_Chunked(sqlMain, sqlTable, table, entityWhere, idField);
        }

        /// <summary>
        /// Remove all rows from`dbHost`.`dbName`.`tableName` that aren't younger than the max age in `im_auto_purge_tables` for `dbHost`.`dbName`.`tableName`.
        /// </summary>
        /// <param name="sqlMain">[IN]</param>
        /// <param name="sqlTable">[IN] Sql authorized to `dbHost`.`dbName`.  NOTE: calling method must Close() connection when finished with call.</param>
        /// <param name="entityWhere">[IN] additional WHERE constraints for delete</param>
        /// <param name="idField">[IN] OPTIONAL.  Set if some of the deletions are in the past.  The delete is done in chunks.  When deleting in the future, with idField set, the chunk is defined by the buffer of ids to delete.  When deleting in the past, the chunking is a WHERE range query (since there is no upper bound to the future).</param>
        public static ImAutoPurgeEntityPurgeLog CompleteDeletion_Chunked(ISql sqlMain, ISql sqlTable, ImAutoPurgeTable table, string entityWhere, string idField)
		{
            // Here a null table returns before the archive user check, the reverse order of
            // CompleteDeletion.
            if (table == null)
                return null;
            if (!sqlTable.User.StartsWith(ArchiveMySqlUser))
                throw new AutoPurgeException("Error, the mysql user must be '{0}'.  The user passed is '{1}'", ArchiveMySqlUser, sqlTable.User);

            // Finds the oldest time value matching entityWhere, which becomes the start of the
            // first window.
            DateTime? MinTOnTable(bool recursive)
            {
                try
                {
                    string min = $"SELECT MIN({table.TimeField}) FROM {table.TableName} WHERE {entityWhere}";
                    return sqlTable.ExecScDateTimeN(min);
                }
                catch (Exception ex)
                {
                    // On a date conversion error the statement below runs and the query is
                    // retried; the recursive flag limits this to one retry, and any other error is
                    // rethrown.
                    if (!recursive && (ex.Message.Contains("Unable to convert MySQL date")))
                    {
                        string fix = $"DELETE FROM {table.TableName} WHERE {table.TimeField} < '2000-01-01'";
                        sqlTable.ExecNon(fix);
                        return MinTOnTable(true);
                    }
                    throw;
                }
            }

            int GetCount(string where)
            {
                string sc = "SELECT COUNT(*) FROM " + table.TableName + " WHERE " + where;
                return sqlTable.ExecScInt(sc);
            }
			try
			{
                DateTime? maxAgeDate = GetOldestRecAge(table);
                DateTime? min = MinTOnTable(false);
                // Either a missing retention or no matching rows ends with null and nothing
                // deleted.
                if ((maxAgeDate == null) || (min == null))
                    return null;
                // Nothing is older than the cutoff, so no window is needed.
                if (min >= maxAgeDate)
                    return null;
                int totalRowsDeleted = 0;
                int iterations = 0;
                Stopwatch s = new Stopwatch();
                // Windows start at the oldest row and step by ChunkSize until they pass the
                // cutoff. With the oldest row 20 days before the cutoff, the windows are days 0–7,
                // 7–14 and 14–20, so there are three iterations.
                for (DateTime d = min.Value; d <= maxAgeDate; d += ChunkSize)
                {
                    DateTime d2 = d + ChunkSize;
                    // The last window is clipped to the cutoff, so nothing inside the retention
                    // period is touched.
                    if (d2 > maxAgeDate) d2 = maxAgeDate.Value;
                    string where = string.Format("{0} BETWEEN {1} AND {2} AND {3}", table.TimeField, SqlBase.esc(d), SqlBase.esc(d2), entityWhere);
                    // totalRowsDeleted sums the counts taken before each delete, not the rows each
                    // DELETE reports.
                    totalRowsDeleted += GetCount(where);
                    iterations++;
					// The stopwatch resumes every iteration and stops after the delete, so it
					// accumulates delete time only, across all windows.
					s.Start();
					// Without an id field each window is one DELETE; with one, the window bounds
					// and idField are handed to SqlHelper.ExecuteTimeRangedQuery.
					if (string.IsNullOrEmpty(idField))
					{
                        string del = string.Format("DELETE FROM {0} WHERE {1}", table.TableName, where);
                        sqlTable.ExecNon(del);
                    }
					else
					{
                        SqlHelper.ExecuteTimeRangedQuery(sqlTable, "DELETE FROM " + table.TableName, where, table.TimeField, d, d2, idField);
                    }
					s.Stop();
                }
                ImAutoPurgeEntityPurgeLog log = null;
                if (WriteLogTable)
                {
                    // Logs the whole span from the oldest row to the cutoff, flagged as chunked
                    // with the chunk length in days and the iteration count. The cast truncates,
                    // so a 7.5 day ChunkSize logs as 7.
                    log = new ImAutoPurgeEntityPurgeLog(table.RecId, SafeServer(sqlTable.Server), sqlTable.Database, table.TableName, entityWhere, $"{table.TimeField} BETWEEN {SqlBase.esc(min.Value)} AND {SqlBase.esc(maxAgeDate.Value)}", totalRowsDeleted, (decimal)s.Elapsed.TotalSeconds, true, (int)ChunkSize.TotalDays, iterations);
                    log.Insert(sqlMain);
                }
                return log;
            }
            catch (Exception ex)
			{
				throw new AutoPurgeException(ex.Message);
            }
		}

        /********** private methods **********/

        static string[] Db_To_Db(ISql sqlMain, EDbSystem dbSystem)
        {
            // Returns {host, database}; every caller reads [0] and [1]. Systems not listed here
            // throw.
            switch (dbSystem)
            {
                case EDbSystem.dbms04:
                    return new string[] { "dbms-04", "Web_Members" };
                case EDbSystem.dbms05:
                    return new string[] { "analogue_tacho", "Web_Members" };
                case EDbSystem.dbms06:
                    return new string[] { "dbms-06", "Web_Members" };
                case EDbSystem.dbms07:
					// dbms07 has no fixed host and resolves to the cached customer shard instead.
					DbShard dbShard = GetRandomCustomerShard(sqlMain);
					return new string[] { dbShard.DbHost, dbShard.DbName };
                case EDbSystem.dbmsNdb:
                    return new string[] { "dbms-80", "ndb" };
                default:
                    throw new Exception($"Unhandled db: '{dbSystem}'");
            }
        }

		private static readonly object _shardLock = new();
		private static DbShard? _randomShard = null;

		/// <summary>
		/// Picks the first shard with use_cust_shard set and caches it for the process lifetime;
		/// throws when there is none.
		/// </summary>
		private static DbShard GetRandomCustomerShard(ISql sqlMain)
		{
            lock (_shardLock)
            {
				if (_randomShard != null)
					return _randomShard;
				// LIMIT is passed inside the where text, so it has to stay at the end of the
				// clause.
				string where = "use_cust_shard = TRUE LIMIT 1";
				DbShard shard = DbShard.SelectList(sqlMain, where, false).FirstOrDefault();
				if (shard == null)
					throw new Exception("Cannot find a shard in db_shard ?");
				_randomShard = shard;
				return shard;
			}

        }

        /// <summary>
        /// 1100 days is a little over three 365-day years (1095 days).
        /// </summary>
        const int ThreeYearsAsDays = 1100;

        /// <summary>
        /// Strip the domain part from the server name.
        /// </summary>
        /// <param name="server"></param>
        /// <returns></returns>
        static string SafeServer(string server)
        {
            // Keeps the part before the first dot, e.g. "db7.internal" becomes "db7"; a name
            // without a dot is returned whole.
            string[] serverAndDomain = server.Split('.');
            return serverAndDomain[0];
        }

		private const string ArchiveMySqlUser = "archive";
		private const string ArchiveMySqlPassword = "<archive_password>";

		/// <summary>
		/// Step between window starts in CompleteDeletion_Chunked, and the chunk length in days
		/// written to the log.
		/// </summary>
		public static TimeSpan ChunkSize = TimeSpan.FromDays(7);

		#region accessors

        /// <summary>
        /// Open the sql connection used for read-write database access, the archive user.
        /// </summary>
        /// <returns></returns>
        public static ISql OpenArchiveSql(ISql sqlToClone)
        {
            // Opens a new connection to the same server and database as sqlToClone, but as the
            // archive user that the deletion methods require. The caller closes it.
            return new Sql(sqlToClone.Server, sqlToClone.Database, ArchiveMySqlUser, ArchiveMySqlPassword);
        }

        public static ISql OpenArchiveSql_Par(ISql sqlMain, string compCode)
        {
            // Host and database come from ServerParams for compCode rather than from sqlMain's own
            // connection.
            ServerParams ServerParams = new ServerParams(sqlMain, compCode);
            return new Sql(ServerParams.DBHost, ServerParams.DBName, ArchiveMySqlUser, ArchiveMySqlPassword);
        }

        #endregion

        static readonly Dictionary<ETableName, TimeSpan> _htMaxAge = new Dictionary<ETableName, TimeSpan>();
        static readonly Dictionary<ETableName, DateTime> _htOldestRecAge = new Dictionary<ETableName, DateTime>();

    }

    /// <summary>
    /// Static registry mapping each ETableName to its database system and optional record-id field;
    /// Get throws for any table not registered.
    /// </summary>
    class RTTable
    {
		RTTable(ETableName name, EDbSystem dbSystem, string recIdField)
        {
            Name = name;
            DbSystem = dbSystem;
            RecIdField = recIdField;
        }

        public static RTTable Get(ETableName tableName)
        {
            if (!_htName2Table.ContainsKey(tableName))
                throw new AutoPurgeException("Table '{0}' has not been defined.", tableName);
            return _htName2Table[tableName];
        }

        public ETableName Name { get; private set; }
        public EDbSystem DbSystem { get; private set; }
        public string RecIdField { get; private set; }

        public override string ToString()
        {
            return $"[Table name='{Name}' dbSystem='{DbSystem}' recId='{RecIdField}']";
        }

        static readonly Dictionary<ETableName, RTTable> _htName2Table = new Dictionary<ETableName, RTTable>();

		/// <summary>
		/// Each table can be registered only once. A duplicate would make Add throw inside the
		/// static constructor, and the type could then not be used.
		/// </summary>
		static RTTable()
		{
			gi(ETableName.member_day_site, EDbSystem.dbms07, null);
			gi(ETableName.tg_data_map, EDbSystem.dbms04, null);
            gi(ETableName.tg_employ_map_p, EDbSystem.dbms07, null);
			gi(ETableName.tg_employ_map_audit, EDbSystem.dbms07, "id");
			gi(ETableName.tg_employ_map_force, EDbSystem.dbms07, null);
			gi(ETableName.tg_infringe, EDbSystem.dbms07, "rec_id");
			gi(ETableName.tg_not_employ_map, EDbSystem.dbms07, null);
			gi(ETableName.tg_not_employ_map_audit, EDbSystem.dbms07, "audit_id");
			gi(ETableName.tg_story_p, EDbSystem.dbms07, "rec_id");
			gi(ETableName.tg_tml_story, EDbSystem.dbms07, "id");
		}

		internal static void gi(ETableName tableName, EDbSystem dbSystem, string id)
        {
            _htName2Table.Add(tableName, new RTTable(tableName, dbSystem, id));
        }
    }
}
