/*
 * Maps one row of er_i_tmp_count_mem_sum_parser_call to an object with a property per column.
 * SqlName attributes on the class and properties feed SqlAtt, which generates the insert and
 * update statements. Reads start from a fixed SELECT column list. PopRec turns each row into an
 * object by ordinal, so the list order and the ordinals must agree. Select by id can go through
 * the shared cache declared in the other partial, and list selects can fill that cache. Insert
 * writes back the generated Id. BulkInsert groups many rows into multi-row INSERT statements,
 * executing each one once it grows past a size limit.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("er_i_tmp_count_mem_sum_parser_call", false, true, false, false, false)]
    public partial class ErITmpCountMemSumParserCall : IDbCrud
    {
        ///<summary>
        ///Value for members:
        ///Id
        ///T
        ///MemCode
        ///CompCode
        ///OpIdList
        ///StartPassed
        ///StartUsed
        ///RecordsRead
        ///RecordsTDayStart
        ///RecordsTDayEnd
        ///CountWeekDeleted
        ///CountPeriodDeleted
        ///CountWeekAdded
        ///CountPeriodAdded
        ///DataWeeksCharged
        ///ParseTSeconds
        ///ErrorMessage
        ///</summary>        
        private const string SelectFieldList = "SELECT `er_i_tmp_count_mem_sum_parser_call`.`id`, `er_i_tmp_count_mem_sum_parser_call`.`t`, `er_i_tmp_count_mem_sum_parser_call`.`mem_code`, `er_i_tmp_count_mem_sum_parser_call`.`comp_code`, `er_i_tmp_count_mem_sum_parser_call`.`op_id_list`, `er_i_tmp_count_mem_sum_parser_call`.`start_passed`, `er_i_tmp_count_mem_sum_parser_call`.`start_used`, `er_i_tmp_count_mem_sum_parser_call`.`records_read`, `er_i_tmp_count_mem_sum_parser_call`.`records_t_day_start`, `er_i_tmp_count_mem_sum_parser_call`.`records_t_day_end`, `er_i_tmp_count_mem_sum_parser_call`.`count_week_deleted`, `er_i_tmp_count_mem_sum_parser_call`.`count_period_deleted`, `er_i_tmp_count_mem_sum_parser_call`.`count_week_added`, `er_i_tmp_count_mem_sum_parser_call`.`count_period_added`, `er_i_tmp_count_mem_sum_parser_call`.`data_weeks_charged`, `er_i_tmp_count_mem_sum_parser_call`.`parse_t_seconds`, `er_i_tmp_count_mem_sum_parser_call`.`error_message` FROM `er_i_tmp_count_mem_sum_parser_call`";
        /// <summary>
        /// Only the private constructor and Insert assign this, the latter from the connection's
        /// last insert id.
        /// </summary>
        [SqlName("id", true, true, false, false, true)]
        public int Id { get; private set; }

        /// <summary>
        /// Not a parameter of the public constructor, so a new object keeps default(DateTime) here
        /// until it is read back from the database.
        /// </summary>
        [SqlName("t", false, true, false, true, false)]
        public DateTime T { get; set; }

        [SqlName("mem_code", false, true, false, false, false)]
        public int MemCode { get; set; }

        [SqlName("comp_code", false, true, false, false, false)]
        public string CompCode { get; set; }

        [SqlName("op_id_list", false, true, false, false, false)]
        public string OpIdList { get; set; }

        [SqlName("start_passed", false, true, false, false, false)]
        public DateTime StartPassed { get; set; }

        [SqlName("start_used", false, true, false, false, false)]
        public DateTime StartUsed { get; set; }

        [SqlName("records_read", false, true, false, false, false)]
        public int RecordsRead { get; set; }

        /// <summary>
        /// Nullable because PopRec reads it with GetDateTimeN. A NULL column arrives as null, and
        /// the same holds for RecordsTDayEnd.
        /// </summary>
        [SqlName("records_t_day_start", false, true, false, false, false)]
        public DateTime? RecordsTDayStart { get; set; }

        [SqlName("records_t_day_end", false, true, false, false, false)]
        public DateTime? RecordsTDayEnd { get; set; }

        [SqlName("count_week_deleted", false, true, false, false, false)]
        public int CountWeekDeleted { get; set; }

        [SqlName("count_period_deleted", false, true, false, false, false)]
        public int CountPeriodDeleted { get; set; }

        [SqlName("count_week_added", false, true, false, false, false)]
        public int CountWeekAdded { get; set; }

        [SqlName("count_period_added", false, true, false, false, false)]
        public int CountPeriodAdded { get; set; }

        [SqlName("data_weeks_charged", false, true, false, false, false)]
        public int DataWeeksCharged { get; set; }

        [SqlName("parse_t_seconds", false, true, false, false, false)]
        public decimal ParseTSeconds { get; set; }

        [SqlName("error_message", false, true, false, false, false)]
        public string ErrorMessage { get; set; }

        [DebuggerStepThrough()]
        public string ToString_PrimaryKey()
        {
            // Prints only the primary key, which is 0 for an object not yet inserted.
            return string.Format("[PK Id='{0}' ]", Id);
        }

        [DebuggerStepThrough()]
        public override string ToString()
        {
            // T is not part of this text. Timestamps are formatted with MyDt and the two nullable
            // day columns with MyDate.
            return string.Format("[ErITmpCountMemSumParserCall Id='{0}' MemCode='{1}' CompCode='{2}' OpIdList='{3}' StartPassed='{4}' StartUsed='{5}' RecordsRead='{6}' RecordsTDayStart='{7}' RecordsTDayEnd='{8}' CountWeekDeleted='{9}' CountPeriodDeleted='{10}' CountWeekAdded='{11}' CountPeriodAdded='{12}' DataWeeksCharged='{13}' ParseTSeconds='{14}' ErrorMessage='{15}' ]", Id, MemCode, CompCode, OpIdList, StartPassed.MyDt(), StartUsed.MyDt(), RecordsRead, RecordsTDayStart.MyDate(), RecordsTDayEnd.MyDate(), CountWeekDeleted, CountPeriodDeleted, CountWeekAdded, CountPeriodAdded, DataWeeksCharged, ParseTSeconds, ErrorMessage);
        }

        ///<summary>
        ///Constructur for a new record.
        ///This updates the protected members.
        ///</summary>
        [DebuggerStepThrough()]
        public ErITmpCountMemSumParserCall(int memCode, string compCode, string opIdList, DateTime startPassed, DateTime startUsed, int recordsRead, DateTime? recordsTDayStart, DateTime? recordsTDayEnd, int countWeekDeleted, int countPeriodDeleted, int countWeekAdded, int countPeriodAdded, int dataWeeksCharged, decimal parseTSeconds, string errorMessage)
        {
            // Builds a record for inserting. Id stays 0 and T stays default until Insert or a read
            // supplies them.
            this.MemCode = memCode;
            this.CompCode = compCode;
            this.OpIdList = opIdList;
            this.StartPassed = startPassed;
            this.StartUsed = startUsed;
            this.RecordsRead = recordsRead;
            this.RecordsTDayStart = recordsTDayStart;
            this.RecordsTDayEnd = recordsTDayEnd;
            this.CountWeekDeleted = countWeekDeleted;
            this.CountPeriodDeleted = countPeriodDeleted;
            this.CountWeekAdded = countWeekAdded;
            this.CountPeriodAdded = countPeriodAdded;
            this.DataWeeksCharged = dataWeeksCharged;
            this.ParseTSeconds = parseTSeconds;
            this.ErrorMessage = errorMessage;
        }

        ///<summary>
        ///Constructur for a full existing record.
        ///This updates the protected members.
        ///</summary>
        [DebuggerStepThrough()]
        private ErITmpCountMemSumParserCall(int id, DateTime t, int memCode, string compCode, string opIdList, DateTime startPassed, DateTime startUsed, int recordsRead, DateTime? recordsTDayStart, DateTime? recordsTDayEnd, int countWeekDeleted, int countPeriodDeleted, int countWeekAdded, int countPeriodAdded, int dataWeeksCharged, decimal parseTSeconds, string errorMessage)
        {
            // Used only by PopRec. The parameter order follows the SELECT column order, id first.
            this.Id = id;
            this.T = t;
            this.MemCode = memCode;
            this.CompCode = compCode;
            this.OpIdList = opIdList;
            this.StartPassed = startPassed;
            this.StartUsed = startUsed;
            this.RecordsRead = recordsRead;
            this.RecordsTDayStart = recordsTDayStart;
            this.RecordsTDayEnd = recordsTDayEnd;
            this.CountWeekDeleted = countWeekDeleted;
            this.CountPeriodDeleted = countPeriodDeleted;
            this.CountWeekAdded = countWeekAdded;
            this.CountPeriodAdded = countPeriodAdded;
            this.DataWeeksCharged = dataWeeksCharged;
            this.ParseTSeconds = parseTSeconds;
            this.ErrorMessage = errorMessage;
        }

        ///<summary>
        ///Updates the database with any changes made
        ///</summary>
        [DebuggerStepThrough()]
        public string Update(ISql sql)
        {
            //No 'created' value defined for this type.
            string query = SqlAtt.GetUpdateQuery(this);
            // Runs the generated UPDATE and returns its text so callers can log what was executed.
            sql.ExecNon(query);
            return query;
        }

        ///<summary>
        ///Inserts a new record into the database
        ///</summary>
        [DebuggerStepThrough()]
        public string Insert(ISql sql)
        {
            // Delegates with the default insert option.
            return Insert(sql, SqlAtt.EInsertOption.Default);
        }

        [DebuggerStepThrough()]
        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            //No 'created' value defined for this type.
            string sqlQuery = SqlAtt.GetInsertQuery(this, false, insertOption);

            // Executes the insert before reading LastInsertID on the same ISql, so the id read
            // back belongs to this statement.
            sql.ExecNon(sqlQuery);
            // The last insert id is cast to int before it is stored in Id.
            Id = (int)sql.LastInsertID;
            return sqlQuery;
        }

        ///<summary>
        ///Gets a record from the database given it's primary key.
        ///Returns null if not found
        ///</summary>
        [DebuggerStepThrough()]
        public static ErITmpCountMemSumParserCall Select(ISql sql, int id, bool useCache = false)
        {
            string cacheKey;
            ErITmpCountMemSumParserCall cacheRec;
            // Cache path. On a miss, a recursive call with useCache false reads the database. Its
            // result is stored even when null, but Get returns a null Item as a miss, so a missing
            // id still queries the database on every call.
            if (useCache)
            {
                cacheKey = $"PK_{id}";
                cacheRec = _cache.Get(cacheKey);
                if (cacheRec != null)
                {
                    //return from cache...
                    return cacheRec;
                }
                //not in cache

                //read from database...
                cacheRec = Select(sql, id, false);

                //store to cache...
                _cache.Set(cacheKey, cacheRec);

                //done...
                return cacheRec;
            }

            //----------------------

            string query = SelectFieldList;
            // The id goes through sql.Esc before being appended to the query text.
            query += " WHERE `er_i_tmp_count_mem_sum_parser_call`.`id` = " + sql.Esc(id);
            using (IRtMySqlDataReader dr = sql.Exec(query))
            {
                // Only the first row is used. No row gives null.
                if (dr.Read())
                {
                    return PopRec(dr);
                }
                return null;
            }
        }

        ///<summary>
        ///Selects all records from the database (if any)
        ///</summary>
        [DebuggerStepThrough()]
        public static List<ErITmpCountMemSumParserCall> SelectList(ISql sql, string where = null, bool addResultToCache = false)
        {
            string query = SelectFieldList;
            // The where text is appended verbatim after " WHERE ". Null or empty selects every
            // row.
            if (!string.IsNullOrEmpty(where))
            {
                query += " WHERE " + where;
            }

            return SelectList_Int(sql, query, addResultToCache);
        }

        ///<summary>
        ///Selects all records from the database (if any)
        ///</summary>
        [DebuggerStepThrough()]
        public static List<ErITmpCountMemSumParserCall> SelectList_WithJoin(ISql sql, string join, string where = null, bool addResultToCache = false)
        {
            // The same columns as SelectFieldList with join text appended verbatim after " JOIN ",
            // so the caller supplies the joined table and its ON clause. Only this table's columns
            // are selected, which keeps PopRec's ordinals valid.
            string query = "SELECT `er_i_tmp_count_mem_sum_parser_call`.`id`, `er_i_tmp_count_mem_sum_parser_call`.`t`, `er_i_tmp_count_mem_sum_parser_call`.`mem_code`, `er_i_tmp_count_mem_sum_parser_call`.`comp_code`, `er_i_tmp_count_mem_sum_parser_call`.`op_id_list`, `er_i_tmp_count_mem_sum_parser_call`.`start_passed`, `er_i_tmp_count_mem_sum_parser_call`.`start_used`, `er_i_tmp_count_mem_sum_parser_call`.`records_read`, `er_i_tmp_count_mem_sum_parser_call`.`records_t_day_start`, `er_i_tmp_count_mem_sum_parser_call`.`records_t_day_end`, `er_i_tmp_count_mem_sum_parser_call`.`count_week_deleted`, `er_i_tmp_count_mem_sum_parser_call`.`count_period_deleted`, `er_i_tmp_count_mem_sum_parser_call`.`count_week_added`, `er_i_tmp_count_mem_sum_parser_call`.`count_period_added`, `er_i_tmp_count_mem_sum_parser_call`.`data_weeks_charged`, `er_i_tmp_count_mem_sum_parser_call`.`parse_t_seconds`, `er_i_tmp_count_mem_sum_parser_call`.`error_message` FROM `er_i_tmp_count_mem_sum_parser_call` JOIN " + join;
            if (!string.IsNullOrEmpty(where))
            {
                query += " WHERE " + where;
            }

            return SelectList_Int(sql, query, addResultToCache);
        }

        private static List<ErITmpCountMemSumParserCall> SelectList_Int(ISql sql, string query, bool addResultToCache)
        {
            var list = new List<ErITmpCountMemSumParserCall>();
            // Every row is materialised and the reader disposed before any cache writes happen.
            using (IRtMySqlDataReader  dr = sql.Exec(query))
            {
                while (dr.Read())
                {
                    list.Add(PopRec(dr));
                }
            }

            //Should the results of this query be added to the cache?
            if (addResultToCache)
            {
                // Each row is stored under the same "PK_{Id}" key that Select uses, so a later
                // Select with caching enabled finds it. Duplicate ids overwrite one another, and
                // the last one wins.
                foreach (ErITmpCountMemSumParserCall cur in list)
                {
                    string cacheKey = $"PK_{cur.Id}";
                    _cache.Set(cacheKey, cur);
                }
            }

            //done...
            return list;
        }

        private static ErITmpCountMemSumParserCall PopRec(IRtMySqlDataReader r)
        {
            // Ordinals 0 to 16 follow the SELECT column order. Reordering the columns requires
            // changing these reads to match.
            return new ErITmpCountMemSumParserCall(r.GetInt32(0), r.GetDateTime(1), r.GetInt32(2), r.GetString(3), r.GetString(4), r.GetDateTime(5), r.GetDateTime(6), r.GetInt32(7), r.GetDateTimeN(8), r.GetDateTimeN(9), r.GetInt32(10), r.GetInt32(11), r.GetInt32(12), r.GetInt32(13), r.GetInt32(14), r.GetDecimal(15), r.GetString(16));
        }

        ///<summary>
        ///Bulk inserts
        ///</summary>        
        [DebuggerStepThrough()]
        public static void BulkInsert(ISql sql, IEnumerable<ErITmpCountMemSumParserCall> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Default)
        {
            // Null or empty input returns without touching the database.
            if (items == null || items.Count() == 0)
            {
                return;
            }
            var sb = new StringBuilder();
            foreach (ErITmpCountMemSumParserCall cur in items)
            {
                if (sb.Length == 0)
                {
                    // An empty builder means the start of a statement: the first item, or the
                    // first one after a flush. The INSERT header is therefore built from that item
                    // with the same key and option settings as the rows.
                    sb.Append(SqlAtt.GetInsertHeader(cur, includePrimaryKey, insertOption));
                }
                else
                {
                    sb.Append(", ");
                }
                // Rows after the first are separated by ", ", producing one multi-row VALUES list
                // per statement.
                sb.Append(SqlAtt.GetInsertRow(cur, includePrimaryKey));
                
                //fire once the query gets too large
                if (sb.Length > 1047552)
                {
                    // The check runs after a row is appended, so a statement can pass the limit by
                    // that one row. Clearing the builder makes the next item start a new header.
                    sql.ExecNon(sb);
                    sb.Length = 0;
                }
            }

            //Any records queued?...
            if (sb.Length > 0)
            {
                // Executes the rows still queued after the last size-triggered flush.
                sql.ExecNon(sb);
            }
        }

        public static string SqlTableName
        {
            get
            {
                // Backtick-quoted so it can be placed directly into SQL text.
                return "`er_i_tmp_count_mem_sum_parser_call`";
            }
        }

        
    }

}
