/*
 * Maps rows of the fleetboard_pa_mem_sum table, keyed by period, mem_code and t, to objects and
 * back through an ISql connection. The period column holds text and is bridged to the EPeriod enum
 * by the _period property, which the private constructor assigns so each string read from the
 * table is parsed into Period. The key values come from the object itself, so Insert reads nothing
 * back and BulkInsert includes the key columns unless told otherwise. Select narrows SelectList to
 * one key, and the insert and update SQL is built by SqlAtt.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.ComponentModel;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
 
namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("fleetboard_pa_mem_sum", false, true, false, false, false)]
    public class FleetboardPaMemSum : IDbCrud
    {
      
        /// <summary>
        /// _period has no storage of its own: reading converts Period with GetEnumDescription and
        /// writing parses the text with EnumExtension.Parse into Period. Each EPeriod description
        /// equals its member name, so month and "month" name the same value either way.
        /// </summary>
        [SqlName("period", true, true, false, false, false)]
        public string _period
        {
            get { return Period.GetEnumDescription(); }
            set { Period = (EPeriod)EnumExtension.Parse(typeof(EPeriod), value); }
        }

        /// <summary>
        /// Period carries no SqlName attribute; the period column is bound through _period above,
        /// which always reflects this value.
        /// </summary>
        public EPeriod Period  { get; set; }
        [SqlName("mem_code", true, true, false, false, false)]
        public int MemCode { get; set; }
        [SqlName("t", true, true, false, false, false)]
        public DateTime T { get; set; } 
        [SqlName("comp_code", false, true, false, false, false)]
        public string CompCode { get; set; } 
        [SqlName("site_no", false, true, false, false, false)]
        public int SiteNo { get; set; } 
        [SqlName("grades_driving_style", false, true, false, false, false)]
        public double? GradesDrivingStyle { get; set; } 
        [SqlName("summary_processed", false, true, false, false, false)]
        public bool SummaryProcessed { get; set; } 
        [SqlName("created", false, true, false, true, false)]
        public DateTime Created { get; private set; }
 
        [DebuggerStepThrough]
        public override string ToString()
        {
            return string.Format("[FleetboardPaMemSum Period='{0}' MemCode='{1}' T='{2}' CompCode='{3}' SiteNo='{4}' GradesDrivingStyle='{5}' SummaryProcessed='{6}' ]"
                , Period
                , MemCode
                , T.MyDt()
                , CompCode
                , SiteNo
                , GradesDrivingStyle
                , SummaryProcessed);
        }

        [DebuggerStepThrough]
        public string ToString_PrimaryKey()
        {
            return string.Format("[PK Period='{0}' MemCode='{1}' T='{2}' ]"
                , Period
                , MemCode
                , T.MyDt());
        }
 
        [DebuggerStepThrough]
        public FleetboardPaMemSum(EPeriod period, int memCode, DateTime t, string compCode
            , int siteNo, double? gradesDrivingStyle, bool summaryProcessed)
        {
            Period = period;
            MemCode = memCode;
            T = t;
            CompCode = compCode;
            SiteNo = siteNo;
            GradesDrivingStyle = gradesDrivingStyle;
            SummaryProcessed = summaryProcessed;
        }
 
        [DebuggerStepThrough]
        private FleetboardPaMemSum(string period, int memCode, DateTime t
            , string compCode, int siteNo, double? gradesDrivingStyle, bool summaryProcessed
            , DateTime created)
        {
            _period = period;
            MemCode = memCode;
            T = t;
            CompCode = compCode;
            SiteNo = siteNo;
            GradesDrivingStyle = gradesDrivingStyle;
            SummaryProcessed = summaryProcessed;
            Created = created;
        }
 
        [DebuggerStepThrough]
        public string Update(ISql sql)
        {
            string query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }
 
        [DebuggerStepThrough]
        public string Insert(ISql sql)
        {
            return Insert(sql, SqlAtt.EInsertOption.Default);
        }
 
        /// <summary>
        /// Inserts the row including the primary key.
        /// </summary>
        [DebuggerStepThrough]
        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            // The key fields are written with the row and nothing is read back afterwards, so
            // Period, MemCode and T must already hold the intended values.
            string query = SqlAtt.GetInsertQuery(this, true, insertOption);
            sql.ExecNon(query);
            return query;
        }
 
        /// <returns>Null if not found</returns>
        [DebuggerStepThrough]
        public static FleetboardPaMemSum Select(ISql sql, EPeriod period, int memCode, DateTime t)
        {
            // Each key value is escaped because SelectList appends the text as is; the cast to
            // object picks the object overload of Esc for the enum.
            string query =
            "period = " + sql.Esc((object)period) + " AND " +
            "mem_code = " + sql.Esc(memCode) + " AND " +
            "t = " + sql.Esc(t);
            var list = SelectList(sql, query);
            // No matching row gives null; otherwise the first row returned is used.
            if (list.Count == 0)
                return null;
            return list[0];
        }
 
        [DebuggerStepThrough]
        public static List<FleetboardPaMemSum> SelectList(
            ISql sql,
            string where = null)
        {
            var retVal = new List<FleetboardPaMemSum>();
 
            // The reader indexes below and the private constructor follow this column order, so
            // they must change together.
            string query = "SELECT period, mem_code, t, comp_code, site_no, grades_driving_style, summary_processed, created FROM fleetboard_pa_mem_sum";
 
            // The where text is added verbatim after WHERE; callers must escape values, and null
            // or empty reads the whole table.
            if (!string.IsNullOrEmpty(where))
                query += " WHERE " + where;
 
      int ndx = 0;
      using (IRtMySqlDataReader rdr = sql.Exec(query))
      {
        while (rdr.Read())
        {
          ndx = 0;

          // ndx walks columns 0 to 7 in SELECT order; period arrives as a string for the
          // constructor to parse, and only grades_driving_style uses a nullable reader.
          FleetboardPaMemSum item = new FleetboardPaMemSum(
              rdr.GetString(ndx++)
            , rdr.GetInt32(ndx++)
            , rdr.GetDateTime(ndx++)
            , rdr.GetString(ndx++)
            , rdr.GetInt32(ndx++)
            , rdr.GetDoubleN(ndx++)
            , rdr.GetBoolean(ndx++)
            , rdr.GetDateTime(ndx++) );
            
          retVal.Add(item);
        }
      }
 
            return retVal;
        }
 
        /// <summary>The InnoDB max row size is 8k. The max statement query size is about 1MB.<br />
        /// This function will repeatedly insert in groups of about 1MB.<br />
        /// If you wish to omit the primary key in the insert, explicitly pass a value to that parameter.
        /// </summary>
        [DebuggerStepThrough]
        public static void BulkInsert(ISql sql, IEnumerable<FleetboardPaMemSum> items
            , bool includePrimaryKey = true
            , SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Default)
        {
            // includePrimaryKey defaults to true here, so the key columns are written; a null or
            // empty sequence returns before any statement is built.
            if (items == null || items.Count() == 0)
                return;

            StringBuilder sb = new StringBuilder();
            foreach (FleetboardPaMemSum item in items)
            {
                // An empty builder starts a new statement with the insert header; later rows are
                // joined with a comma.
                if (sb.Length == 0)
                    sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
                else
                    sb.Append(", ");
                sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
                // 1047552 is 1023 × 1024 characters, checked after each row is appended, so a
                // statement may exceed it by one row before it runs and the builder is cleared for
                // a fresh header.
                if (sb.Length > 1047552)
                {
                    sql.ExecNon(sb);
                    sb.Length = 0;
                }
            }
            // Sends the rows left after the last flush, if any.
            if (sb.Length > 0)
                sql.ExecNon(sb);
        }
        /// <summary>
        /// _period reads these Description texts through GetEnumDescription; the explicit numbers
        /// fix week, month and year at 0, 1 and 2.
        /// </summary>
        public enum EPeriod
        {
            [Description("week")]
            week = 0,
            [Description("month")]
            month = 1,
            [Description("year")]
            year = 2
        }
    }
}
