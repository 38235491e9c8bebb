/*
 * Runs MySQL helper statements through the Sql and ISql wrappers: picking an unused temporary
 * table name, taking and releasing MySQL named locks, and running a caller's statement against
 * only the rows inside a time range. Values are quoted with esc from SqlBase before they are
 * placed into SQL text. The time-ranged path first selects either the matching IDs or the minimum
 * and maximum time, then builds and runs the final statement from that result, so the affected
 * rows are fixed when the first select runs.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.Lib;
using static VelvoVex.Data.DataClients.Lib.SqlBase;

namespace VelvoVex.Data.DataClients.MySqlConnector
{
    public static class SqlHelper
    {
        /// <summary>
        /// Default wait for GET_LOCK in milliseconds; it is converted to seconds when sent, so 10
        /// becomes 0.01.
        /// </summary>
        static int _defaultNamedLockRequestTimeoutMs = 10;

        /// <summary>
        /// Generates names of the form rt_tmp_ followed by a dashless UUID, and retries until no
        /// table of that name exists in the connection's current database.
        /// </summary>
        public static string GetUniqueTableName(Sql sql)
        {
            string tableName = null;
            do
            {
                tableName = sql.ExecScString("SELECT CONCAT('rt_tmp_', REPLACE(UUID(), '-', ''))");
            } while (sql.ExecScBool("SELECT EXISTS(SELECT * FROM information_schema.tables WHERE table_schema = " + esc(sql.Database) + " AND table_name = " + esc(tableName) + ")"));
            return tableName;
        }

        public static bool NamedLockIsFree(Sql sql, string lockKey)
        {
            // IS_FREE_LOCK returns 1 when the lock is free, 0 when it is held and NULL on error;
            // NULL is reported as not free.
            var res = sql.ExecScBoolN("SELECT IS_FREE_LOCK(" + esc(lockKey) + ")");
            return res.HasValue && res.Value;
        }

        public static bool GetNamedLock(Sql sql, string lockKey)
        {
            return GetNamedLock(sql, lockKey, _defaultNamedLockRequestTimeoutMs);
        }

        /// <summary>
        /// Returns true only when GET_LOCK returns 1; a timeout gives 0 and an error gives NULL,
        /// and both are reported as false. MySQL ties named locks to the session, so release them
        /// through the same connection.
        /// </summary>
        public static bool GetNamedLock(Sql sql, string lockKey, int requestTimeoutMs)
        {
            // InvariantCulture keeps the decimal point a dot whatever the current culture, so 2500
            // ms is sent as 2.5.
            var res = sql.ExecScBoolN("SELECT GET_LOCK(" + esc(lockKey) + ", " + (requestTimeoutMs / 1000m).ToString(CultureInfo.InvariantCulture) + ")");
            return res.HasValue && res.Value;
        }

        public static void ReleaseNamedLock(Sql sql, string lockKey)
        {
            // DO runs RELEASE_LOCK and discards its result, so releasing a lock that is not held
            // is not reported.
            sql.ExecNon("DO RELEASE_LOCK(" + esc(lockKey) + ")");
        }

        /// <summary>
        /// queryHead is a statement up to, but not including, its WHERE, such as a DELETE or
        /// UPDATE; the table name taken from it is used for the preliminary select. Passing
        /// idColumn selects the ID-based path, otherwise the MIN/MAX path is used. Both time bounds
        /// are inclusive, and either may be null.
        /// </summary>
        public static void ExecuteTimeRangedQuery(ISql sql, string queryHead, string whereClauseStub, string timeColumn, DateTime? startTime, DateTime? endTime = null, string idColumn = null)
        {
            string tableName = SqlBase.GetTableNameFromExecNonQuery(queryHead);
            if (tableName == null) throw new Exception("ExecuteTimeRangedQuery() could not identify the table name from query: " + queryHead + ((whereClauseStub != null) ? " WHERE " + whereClauseStub : ""));
            if (idColumn != null)
            {
                ExecuteTimeRangedQueryWithId(sql, queryHead, whereClauseStub, tableName, timeColumn, startTime, endTime, idColumn);
            }
            else
            {
                ExecuteTimeRangedQueryWithoutId(sql, queryHead, whereClauseStub, tableName, timeColumn, startTime, endTime);
            }
        }

        private static void ExecuteTimeRangedQueryWithId(ISql sql, string queryHead, string whereClauseStub, string tableName, string timeColumn, DateTime? startTime, DateTime? endTime, string idColumn)
        {
            bool hasWhereStuff = false;
            // Generate a query which identifies the target IDs
            StringBuilder selectIdQuery = new StringBuilder("SELECT " + idColumn + " FROM " + tableName, 1024);
            // Null and empty stubs are treated the same and add no condition.
            if ((whereClauseStub ?? String.Empty) != String.Empty)
            {
                selectIdQuery.Append(" WHERE (" + whereClauseStub + ")");
                hasWhereStuff = true;
            }
            if (startTime.HasValue)
            {
                // hasWhereStuff decides whether the next condition starts with WHERE or with AND.
                selectIdQuery.Append(((hasWhereStuff == false) ? " WHERE " : " AND ") + timeColumn + " >= " + esc(startTime));
                hasWhereStuff = true;
            }
            if (endTime.HasValue)
            {
                selectIdQuery.Append(((hasWhereStuff == false) ? " WHERE " : " AND ") + timeColumn + " <= " + esc(endTime));
            }
            // Generate the final query, based on the query head and the IDs specified by the select query above
            StringBuilder finalQuery = new StringBuilder(queryHead, 1024);
            // Example: the stub 'user_id = 5' and the IDs 3, 7 and 9 give 'queryHead WHERE
            // (user_id = 5) AND id IN (3,7,9)'. The time bounds are not repeated, because the IDs
            // already satisfy them.
            finalQuery.Append(" WHERE " + (((whereClauseStub ?? String.Empty) != String.Empty) ? ("(" + whereClauseStub + ") AND ") : "") + idColumn + " IN (");
            bool appendOccurred = false;
            using (var reader = sql.Exec(selectIdQuery.ToString()))
            {
                while (reader.Read())
                {
                    if (appendOccurred == false)
                    {
                        appendOccurred = true;
                    }
                    else
                    {
                        finalQuery.Append(",");
                    }
                    // IDs are read as 64-bit integers, so the ID column must hold integer values.
                    finalQuery.Append(reader.GetInt64(0));
                }
            }
            // With no matching rows the IN list would be empty, so nothing is executed.
            if (appendOccurred)
            {
                finalQuery.Append(")");
                sql.ExecNon(finalQuery.ToString());
            }
        }

        /// <summary>
        /// Instead of collecting IDs, this narrows the statement to the span between the earliest
        /// and latest matching time values.
        /// </summary>
        private static void ExecuteTimeRangedQueryWithoutId(ISql sql, string queryHead, string whereClauseStub, string tableName, string timeColumn, DateTime? startTime, DateTime? endTime)
        {
            DateTime? minTime = null;
            DateTime? maxTime = null;
            bool hasWhereStuff = false;
            // Generate a query which identifies the minimum and maximum of the time column
            StringBuilder selectMinMaxQuery = new StringBuilder("SELECT MIN(" + timeColumn + "), MAX(" + timeColumn + ") FROM " + tableName, 1024);
            if ((whereClauseStub ?? String.Empty) != String.Empty)
            {
                selectMinMaxQuery.Append(" WHERE (" + whereClauseStub + ")");
                hasWhereStuff = true;
            }
            if (startTime.HasValue)
            {
                selectMinMaxQuery.Append(((hasWhereStuff == false) ? " WHERE " : " AND ") + timeColumn + " >= " + esc(startTime));
                hasWhereStuff = true;
            }
            if (endTime.HasValue)
            {
                selectMinMaxQuery.Append(((hasWhereStuff == false) ? " WHERE " : " AND ") + timeColumn + " <= " + esc(endTime));
            }
            using (var reader = sql.Exec(selectMinMaxQuery.ToString()))
            {
                if (reader.Read())
                {
                    // MIN is NULL when no row matches, which leaves minTime null, so no statement
                    // runs.
                    if (!(reader.IsDBNull(0)))
                    {
                        minTime = reader.GetDateTime(0);
                        maxTime = reader.GetDateTime(1);
                    }
                }
            }
            // Generate the final query, based on the query head and the times specified by the select query above
            StringBuilder finalQuery = null;
            if (minTime.HasValue)
            {
                hasWhereStuff = false;
                finalQuery = new StringBuilder(queryHead, 1024);
                if ((whereClauseStub ?? String.Empty) != String.Empty)
                {
                    finalQuery.Append(" WHERE (" + whereClauseStub + ")");
                    hasWhereStuff = true;
                }
                // Example: matching rows at 10:00 and 10:05 give 'WHERE (stub) AND time BETWEEN
                // 10:00 AND 10:05', with both ends inclusive.
                finalQuery.Append(((hasWhereStuff == false) ? " WHERE " : " AND ") + timeColumn + " BETWEEN " + esc(minTime) + " AND " + esc(maxTime));
                sql.ExecNon(finalQuery.ToString());
            }
        }
    }
}
