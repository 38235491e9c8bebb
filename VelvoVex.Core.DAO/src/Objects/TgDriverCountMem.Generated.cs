/*
 * Maps tg_driver_count_mem rows, keyed by member code, period and time t, to TgDriverCountMem
 * objects. Callers build objects with the public constructor, which takes EPeriod directly.
 * SelectList reads period as text and uses the private constructor, which routes it through the
 * _period setter to parse it. Select filters on the three key columns. Insert can take an insert
 * option, which it forwards to SqlAtt. BulkInsert batches objects into multi-row INSERT statements
 * that include the key columns by default.
 */
namespace VelvoVex.Core.DAO.Objects {
    using System.Linq;
    using System.Text;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.ComponentModel;
    using VelvoVex.Data.DataClients.Interface;
    using VelvoVex.Data.DataClients.MySqlConnector;

    [SqlName("tg_driver_count_mem", false, true, false, false, false)]
    public class TgDriverCountMem : IDbCrud {

        public enum EPeriod {
            [Description("day")]
            day,
            [Description("week")]
            week,
            [Description("month")]
            month,
            [Description("year")]
            year,
        }
        [SqlName("mem_code", true, true, false, false, false)]
        public int MemCode { get; private set; }

        /// <summary>
        /// _period carries the key-marked SqlName while Period has none. The getter renders Period
        /// with GetEnumDescription, and the setter parses text with EnumExtension.Parse.
        /// </summary>
        [SqlName("period", true, true, false, false, false)]
        public string _period { get { return Period.GetEnumDescription(); } set { Period = (EPeriod)EnumExtension.Parse(typeof(EPeriod), value); } }
        public EPeriod Period { get; private set; }

        [SqlName("t", true, true, false, false, false)]
        public DateTime T { get; private set; }

        [SqlName("comp_code", false, true, false, false, false)]
        public string CompCode { get; private set; }

        /// <summary>
        /// SiteNo and Contract are nullable and read with GetInt32N. CompCode is also read with
        /// GetStringN.
        /// </summary>
        [SqlName("site_no", false, true, false, false, false)]
        public int? SiteNo { get; private set; }

        [SqlName("contract", false, true, false, false, false)]
        public int? Contract { get; private set; }

        [SqlName("tally", false, true, false, false, false)]
        public int Tally { get; private set; }

        [SqlName("dirty", false, true, false, false, false)]
        public bool Dirty { get; private set; }

        [DebuggerStepThrough]
        public override string ToString() {
            return $"[TgDriverCountMem MemCode='{MemCode}' Period='{Period}' T='{T.MyDt()}' CompCode='{CompCode}' SiteNo='{SiteNo}' Contract='{Contract}' Tally='{Tally}' Dirty='{Dirty}' ]";
        }

        [DebuggerStepThrough]
        public string ToString_PrimaryKey() {
            return $"[PK MemCode='{MemCode}' Period='{Period}' T='{T.MyDt()}' ]";
        }

        /// <summary>
        /// The two constructors differ only in the type of period. An EPeriod argument selects this
        /// public one, which assigns Period without any parsing.
        /// </summary>
        [DebuggerStepThrough]
        public TgDriverCountMem(int memCode, EPeriod period, DateTime t, string compCode, int? siteNo, int? contract, int tally, bool dirty) {
            MemCode = memCode;
            Period = period;
            T = t;
            CompCode = compCode;
            SiteNo = siteNo;
            Contract = contract;
            Tally = tally;
            Dirty = dirty;
        }

        /// <summary>
        /// Reachable only inside the class. SelectList supplies the column text, and the _period
        /// setter turns it into an EPeriod.
        /// </summary>
        [DebuggerStepThrough]
        private TgDriverCountMem(int memCode, string period, DateTime t, string compCode, int? siteNo, int? contract, int tally, bool dirty) {
            MemCode = memCode;
            _period = period;
            T = t;
            CompCode = compCode;
            SiteNo = siteNo;
            Contract = contract;
            Tally = tally;
            Dirty = dirty;
        }

        [DebuggerStepThrough]
        public string Update(ISql sql) {
            string uSql = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(uSql);
            return uSql;
        }

        /// <summary>
        /// Forwards default(SqlAtt.EInsertOption), so this behaves the same as calling the overload
        /// with the default option.
        /// </summary>
        [DebuggerStepThrough]
        public string Insert(ISql sql) {
            return Insert(sql, default(SqlAtt.EInsertOption));
        }

        [DebuggerStepThrough]
        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption) {
            // Passes true as the second argument, so the generated INSERT uses the caller's key
            // values rather than a database-assigned one.
            string iSql = SqlAtt.GetInsertQuery(this, true, insertOption);
            sql.ExecNon(iSql);
            return iSql;
        }

        [DebuggerStepThrough]
        public static TgDriverCountMem Select(ISql sql, int memCode, EPeriod period, DateTime t) {
            // period is cast to object, which makes the Esc overload that takes object the one
            // chosen. memCode and t use their own overloads.
            string where = $"mem_code = {sql.Esc(memCode)} AND period = {sql.Esc((object)period)} AND t = {sql.Esc(t)}";
            var list = SelectList(sql, where);
            if (list.Count == 0)
                return null;
            return list[0];
        }

        [DebuggerStepThrough]
        public static List<TgDriverCountMem> SelectList(ISql sql, string where = null) {
            var list = new List<TgDriverCountMem>();
            string cmd = "SELECT mem_code, period, t, comp_code, site_no, contract, tally, dirty FROM tg_driver_count_mem";
            if (!string.IsNullOrEmpty(where))
                cmd += $" WHERE {where}";

            int i = 0;
            using (var rdr = sql.Exec(cmd)) {
                while (rdr.Read()) {
                    // i restarts at 0 for each row, and the eight reads follow the SELECT column
                    // order.
                    i = 0;
                    var item = new TgDriverCountMem(
                        rdr.GetInt32(i++)
,
                        rdr.GetString(i++)
,
                        rdr.GetDateTime(i++)
,
                        rdr.GetStringN(i++)
,
                        rdr.GetInt32N(i++)
,
                        rdr.GetInt32N(i++)
,
                        rdr.GetInt32(i++)
,
                        rdr.GetBoolean(i++)

                    );
                    list.Add(item);
                }
            }
            return list;
        }

        [DebuggerStepThrough]
        public static void BulkInsert(ISql sql, IEnumerable<TgDriverCountMem> items, bool includePrimaryKey = true, SqlAtt.EInsertOption insertOption = default(SqlAtt.EInsertOption)) {
            // A null or empty sequence returns without executing anything. Otherwise Count() walks
            // items once before the loop walks it again.
            if (items == null || items.Count() == 0)
                return;
            var cmd = new StringBuilder();
            foreach (var item in items) {
                // A header begins each chunk, both for the first item and after every flush. Other
                // items are joined with ", ".
                if (cmd.Length == 0)
                    cmd.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
                else
                    cmd.Append(", ");
                cmd.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
                // Checked after each append, so a chunk sent here can pass 1047552 characters by
                // the size of its last row. The buffer is cleared afterwards so that the next item
                // writes a fresh header.
                if (cmd.Length > 1047552) {
                    sql.ExecNon(cmd);
                    cmd.Length = 0;
                }
            }
            // Sends whatever rows remain after the last flush, if any.
            if (cmd.Length > 0)
                sql.ExecNon(cmd);
        }
    }
}
