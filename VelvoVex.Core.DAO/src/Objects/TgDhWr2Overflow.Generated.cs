/*
 * Maps tg_dh_wr2_overflow rows, each keyed by an integer id, to TgDhWr2Overflow objects. The
 * public constructor leaves Id and Created at their defaults. Insert runs the generated INSERT and
 * then copies the connection's LastInsertID into Id. Rows read by SelectList come through the
 * private constructor with id and created filled in. Select filters SelectList on id, and
 * BulkInsert batches many objects into multi-row INSERT statements, leaving the key out by
 * default.
 */
namespace VelvoVex.Core.DAO.Objects {
    using System.Linq;
    using System.Text;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using VelvoVex.Data.DataClients.Interface;
    using VelvoVex.Data.DataClients.MySqlConnector;

    [SqlName("tg_dh_wr2_overflow", false, true, false, false, false)]
    public class TgDhWr2Overflow : IDbCrud {

        [SqlName("id", true, true, false, false, false)]
        public int Id { get; private set; }

        [SqlName("comp_code", false, true, false, false, false)]
        public string CompCode { get; private set; }

        [SqlName("mem_code", false, true, false, false, false)]
        public int MemCode { get; private set; }

        [SqlName("dt_reparse", false, true, false, false, false)]
        public DateTime DtReparse { get; private set; }

        [SqlName("dt_week", false, true, false, false, false)]
        public DateTime DtWeek { get; private set; }

        [SqlName("week_count", false, true, false, false, false)]
        public int WeekCount { get; private set; }

        /// <summary>
        /// The property follows the column spelling max_soluton_count; the SELECT text and SqlName
        /// must keep that exact spelling.
        /// </summary>
        [SqlName("max_soluton_count", false, true, false, false, false)]
        public int MaxSolutonCount { get; private set; }

        [SqlName("memory_use_mb", false, true, false, false, false)]
        public int MemoryUseMb { get; private set; }

        /// <summary>
        /// Created has true as its fifth SqlName argument and no public constructor parameter, so
        /// an object gets a value only when it is read back through SelectList.
        /// </summary>
        [SqlName("created", false, true, false, true, false)]
        public DateTime Created { get; private set; }

        [DebuggerStepThrough]
        public override string ToString() {
            return $"[TgDhWr2Overflow Id='{Id}' CompCode='{CompCode}' MemCode='{MemCode}' DtReparse='{DtReparse.MyDt()}' DtWeek='{DtWeek.MyDt()}' WeekCount='{WeekCount}' MaxSolutonCount='{MaxSolutonCount}' MemoryUseMb='{MemoryUseMb}' ]";
        }

        [DebuggerStepThrough]
        public string ToString_PrimaryKey() {
            return $"[PK Id='{Id}' ]";
        }

        /// <summary>
        /// Used for new rows. Id stays 0 and Created stays default(DateTime) on the object. Insert
        /// fills Id but never fills Created.
        /// </summary>
        [DebuggerStepThrough]
        public TgDhWr2Overflow(string compCode, int memCode, DateTime dtReparse, DateTime dtWeek, int weekCount, int maxSolutonCount, int memoryUseMb) {
            CompCode = compCode;
            MemCode = memCode;
            DtReparse = dtReparse;
            DtWeek = dtWeek;
            WeekCount = weekCount;
            MaxSolutonCount = maxSolutonCount;
            MemoryUseMb = memoryUseMb;
        }

        /// <summary>
        /// Only SelectList calls this; its parameter order mirrors the SELECT column list.
        /// </summary>
        [DebuggerStepThrough]
        private TgDhWr2Overflow(int id, string compCode, int memCode, DateTime dtReparse, DateTime dtWeek, int weekCount, int maxSolutonCount, int memoryUseMb, DateTime created) {
            Id = id;
            CompCode = compCode;
            MemCode = memCode;
            DtReparse = dtReparse;
            DtWeek = dtWeek;
            WeekCount = weekCount;
            MaxSolutonCount = maxSolutonCount;
            MemoryUseMb = memoryUseMb;
            Created = created;
        }

        [DebuggerStepThrough]
        public string Update(ISql sql) {
            string uSql = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(uSql);
            return uSql;
        }

        [DebuggerStepThrough]
        public string Insert(ISql sql) {
            // Passes false as the second argument, unlike the composite-key classes, which fits an
            // id that the database assigns.
            string iSql = SqlAtt.GetInsertQuery(this, false, default(SqlAtt.EInsertOption));
            sql.ExecNon(iSql);
                        // Reads LastInsertID immediately after ExecNon on the same ISql so that it
                        // belongs to this insert. The value is cast to int.
                        this.Id = (int)sql.LastInsertID;
            return iSql;
        }

        [DebuggerStepThrough]
        public static TgDhWr2Overflow Select(ISql sql, int id) {
            // Unlike TgDhWeekRestLog.Select, the integer key here also goes through sql.Esc.
            string where = $"id = {sql.Esc(id)}";
            var list = SelectList(sql, where);
            if (list.Count == 0)
                return null;
            return list[0];
        }

        [DebuggerStepThrough]
        public static List<TgDhWr2Overflow> SelectList(ISql sql, string where = null) {
            var list = new List<TgDhWr2Overflow>();
            string cmd = "SELECT id, comp_code, mem_code, dt_reparse, dt_week, week_count, max_soluton_count, memory_use_mb, created FROM tg_dh_wr2_overflow";
            if (!string.IsNullOrEmpty(where))
                cmd += $" WHERE {where}";

            int i = 0;
            using (var rdr = sql.Exec(cmd)) {
                while (rdr.Read()) {
                    // Each row resets i to 0, so its nine reads use indices 0 to 8 in SELECT
                    // order.
                    i = 0;
                    var item = new TgDhWr2Overflow(
                        rdr.GetInt32(i++)
,
                        rdr.GetString(i++)
,
                        rdr.GetInt32(i++)
,
                        rdr.GetDateTime(i++)
,
                        rdr.GetDateTime(i++)
,
                        rdr.GetInt32(i++)
,
                        rdr.GetInt32(i++)
,
                        rdr.GetInt32(i++)
,
                        rdr.GetDateTime(i++)

                    );
                    list.Add(item);
                }
            }
            return list;
        }

        [DebuggerStepThrough]
        public static void BulkInsert(ISql sqlPar, IEnumerable<TgDhWr2Overflow> items, bool includePrimaryKey = false) {
            // Count() walks items once before the loop walks it again, so a lazily produced
            // sequence runs twice. An empty sequence returns without touching sqlPar.
            if (items.Count() == 0)
                return;
            var cmd = new StringBuilder();
            foreach (var item in items) {
                // The header is written whenever the buffer is empty, which happens for the first
                // item and again after each flush. As a result, every flushed chunk is a complete
                // INSERT statement, and later items add ", " followed by their row.
                if (cmd.Length == 0)
                    cmd.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, default(SqlAtt.EInsertOption)));
                else
                    cmd.Append(", ");
                cmd.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
                // The size check runs after a row is appended, so a chunk can pass 1047552
                // characters by one row. Example: if rows 1 and 2 stay under the limit and row 3
                // pushes past it, rows 1 to 3 are sent, and row 4 starts a new header.
                if (cmd.Length > 1047552) {
                    sqlPar.ExecNon(cmd);
                    cmd.Length = 0;
                }
            }
            // Sends the leftover rows. This is skipped when the final append had just triggered a
            // flush and cleared the buffer.
            if (cmd.Length > 0)
                sqlPar.ExecNon(cmd);
        }
    }
}
