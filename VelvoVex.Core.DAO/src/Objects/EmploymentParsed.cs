/*
 * Maps rows of the employment_parsed table to objects and back. Reads go through SelectList, which
 * builds a SELECT with an optional caller-supplied WHERE clause and hands it to
 * RepoSingleton.Instance; that calls SelectListInjected back to run the query and build one object
 * per row. The single-row Select overloads likewise pass SelectInjected through InjectSelect and
 * keep only the first row. Writes take UPDATE or INSERT text that SqlAtt builds from this object,
 * and Insert then copies the connection's last insert id into EmpId. BulkInsert batches many
 * objects into multi-row INSERT statements.
 */
using VelvoVex.Core.DAO.Helpers;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace VelvoVex.Core.DAO.Objects {
    [SqlName("employment_parsed")]
    public class EmploymentParsed : IDbCrud {
        /// <summary>
        /// Leaves every property at its default value; being protected, it is reachable only from
        /// this class and derived types.
        /// </summary>
        protected EmploymentParsed() { }

        [SqlName("emp_id", true, true, false, false, true)]
        public int EmpId { get; private set; }
        [SqlName("mem_code")]
        public int MemCode { get; private set; }
        [SqlName("site_no")]
        public int SiteNo { get; private set; }
        [SqlName("comp_code")]
        public string CompCode { get; private set; }
        [SqlName("start_date")]
        public DateTime StartDate { get; set; }
        [SqlName("start_date_presentation")]
        public DateTime? StartDatePresentation { get; set; }
        [SqlName("finish_date")]
        public DateTime? FinishDate { get; set; }
        [SqlName("created", ReadOnly: true)]
        public DateTime Created { get; private set; }
        [SqlName("furloughed")]
        public bool Furloughed { get; set; }
        [SqlName("flags")]
        public uint Flags { get; set; }

        public override string ToString() {
            return string.Format("[EmploymentParsed EmpId='{0}' MemCode='{1}' SiteNo='{2}' CompCode='{3}' StartDate='{4}' StartDatePresentation='{5}' FinishDate='{6}' Furloughed='{7}' Flags='{8}' ]", EmpId, MemCode, SiteNo, CompCode, StartDate.MyDate(), StartDatePresentation.MyDate(), FinishDate.MyDate(), Furloughed, Flags);
        }
        public string ToString_PrimaryKey() {
            return string.Format("[PK EmpId='{0}' ]", EmpId);
        }
        /// <summary>
        /// Constructor for new rows: EmpId stays 0 until Insert sets it, and Created is not set on
        /// this path at all.
        /// </summary>
        public EmploymentParsed(int memCode, int siteNo, string compCode, DateTime startDate, DateTime? startDatePresentation, DateTime? finishDate, bool furloughed, uint flags) {
            MemCode = memCode;
            SiteNo = siteNo;
            CompCode = compCode;
            StartDate = startDate;
            StartDatePresentation = startDatePresentation;
            FinishDate = finishDate;
            Furloughed = furloughed;
            Flags = flags;
        }
        /// <summary>
        /// Used by SelectListInjected; its parameter order matches the column order of the SELECT
        /// in SelectList, with created placed between finish_date and furloughed.
        /// </summary>
        private EmploymentParsed(int empId, int memCode, int siteNo, string compCode, DateTime startDate, DateTime? startDatePresentation, DateTime? finishDate, DateTime created, bool furloughed, uint flags) {
            EmpId = empId;
            MemCode = memCode;
            SiteNo = siteNo;
            CompCode = compCode;
            StartDate = startDate;
            StartDatePresentation = startDatePresentation;
            FinishDate = finishDate;
            Created = created;
            Furloughed = furloughed;
            Flags = flags;
        }
        /// <summary>
        /// Runs the UPDATE text that SqlAtt builds from this object and returns that same text to
        /// the caller.
        /// </summary>
        public string Update(ISql sql) {
            string updateQuery = SqlAtt.GetUpdateQuery(this);

            sql.ExecNon(updateQuery);
            return updateQuery;
        }
        public string Insert(ISql sql) {
            // Passes 0, the default value of the EInsertOption enum, as the insert option.
            return Insert(sql, 0);
        }
        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption) {
            string insertQuery = SqlAtt.GetInsertQuery(this, false, insertOption);
            sql.ExecNon(insertQuery);

            // Read straight after the insert on the same ISql so the id belongs to this row; it is
            // narrowed to int to match EmpId.
            EmpId = (int)sql.LastInsertID;

            return insertQuery;
        }
        public static EmploymentParsed Select(ISql sql, int empId) {
            // Esc formats the id for SQL text, and the resulting condition becomes the WHERE
            // clause built in SelectList.
            string where = "emp_id = " + sql.Esc(empId);

            return RepoSingleton.Instance.InjectSelect(SelectInjected, sql, where);
        }
        public static EmploymentParsed Select(ISql sql, int memCode, DateTime startDate) {
            // If more than one row shares this member code and start date, SelectInjected keeps
            // only the first row the database returns.
            string where = "mem_code = " + sql.Esc(memCode) + " AND start_date = " + sql.Esc(startDate);

            return RepoSingleton.Instance.InjectSelect(SelectInjected, sql, where);
        }

        /// <summary>
        /// Callback for InjectSelect: query carries the WHERE text, which is passed on to
        /// SelectList; useCache is not read here.
        /// </summary>
        private static EmploymentParsed SelectInjected(ISql sql, object query, bool useCache) {
            List<EmploymentParsed> objList = SelectList(sql, query.ToString());
            if (objList.Count == 0) { return null; }

            return objList[0];
        }
        public static List<EmploymentParsed> SelectList(ISql sql, string where = null) {
            List<EmploymentParsed> items = new List<EmploymentParsed>();

            string query = "SELECT emp_id, mem_code, site_no, comp_code, start_date, start_date_presentation, finish_date, created, furloughed, flags FROM employment_parsed";

            // A null or empty where returns every row of the table.
            if (!string.IsNullOrEmpty(where)) { query += " WHERE " + where; }

            return RepoSingleton.Instance.InjectSelectList(SelectListInjected, sql, query).ToList();
        }
        /// <summary>
        /// Callback for InjectSelectList: query is the full SELECT text; addToCache is not read
        /// here.
        /// </summary>
        private static List<EmploymentParsed> SelectListInjected(ISql sql, object query, bool addToCache) {
            List<EmploymentParsed> items = new List<EmploymentParsed>();
            int col = 0;
            using (IRtMySqlDataReader reader = sql.Exec(query.ToString())) {
                while (reader.Read()) {
                    // col restarts for each row so that reader calls follow SELECT order, 0 for
                    // emp_id through 9 for flags.
                    col = 0;
                    EmploymentParsed item = new EmploymentParsed(
                          reader.GetInt32(col++)
                        , reader.GetInt32(col++)
                        , reader.GetInt32(col++)
                        , reader.GetString(col++)
                        , reader.GetDateTime(col++)
                        , reader.GetDateTimeN(col++)
                        , reader.GetDateTimeN(col++)
                        , reader.GetDateTime(col++)
                        , reader.GetBoolean(col++)
                        , reader.GetUInt32(col++)
                    );

                    items.Add(item);
                }
            }
            return items;
        }
        public static void BulkInsert(ISql sql, IEnumerable<EmploymentParsed> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = 0) {
            // Null or empty input sends no SQL.
            if (items == null || items.Count() == 0) { return; }

            // Keeps 1024 below SqlAtt.maxPacketSize as headroom; because the size check runs after
            // a row is appended, a batch can pass MaxBulkSize by up to one row.
            const int MaxBulkSize = SqlAtt.maxPacketSize - 1024;

            StringBuilder insertQuery = new StringBuilder();

            foreach (EmploymentParsed i in items) {
                // An empty builder means a new statement begins, so it gets the header from the
                // first row of that batch; for rows A, B, C with no flush in between the text is
                // header, A, ", " B, ", " C.
                if (insertQuery.Length == 0) {
                    insertQuery.Append(SqlAtt.GetInsertHeader(i, includePrimaryKey, insertOption));
                } else {
                    insertQuery.Append(", ");
                }
                insertQuery.Append(SqlAtt.GetInsertRow(i, includePrimaryKey));

                if (insertQuery.Length > MaxBulkSize) {
                    sql.ExecNon(insertQuery);
                    // Clearing the builder makes the next row open a fresh statement with its own
                    // header.
                    insertQuery.Length = 0;
                }
            }

            // Sends the rows left over after the last flush.
            if (insertQuery.Length > 0) {
                sql.ExecNon(insertQuery);
            }
        }
    }
}
