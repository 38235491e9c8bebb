/*
 * Maps the er_i_submission_error and er_i_sum_mem MySQL tables onto classes that build their own
 * SQL. Each class has a public constructor for new rows and a private one that SelectList fills
 * from a data reader. Its Insert and Update methods pass the object to SqlAtt for the query text,
 * run it through ISql and return that text. Select builds a WHERE condition and hands it to
 * SelectList, which appends it to a fixed column list and reads each row by position. Only
 * ErISubmissionError reads a generated key back after inserting.
 */
using System;
using System.Collections.Generic;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("er_i_submission_error", false, true, false, false, false)]
    public class ErISubmissionError
    {
        /// <summary>
        /// PRIMARY
        /// </summary>

        #region PRIMARY_KEY
        [SqlName("id", true, true, false, false, false)]
        public int Id { get; private set; }
        #endregion
        #region NOT_NULL_FIELD
        [SqlName("op_id", false, true, false, false, false)]
        public int OpId { get; private set; }
        #endregion PRIMARY_KEY
        #region NOT_NULL_FIELD
        [SqlName("p_start", false, true, false, false, false)]
        public DateTime PStart { get; private set; }
        #endregion
        #region NOT_NULL_FIELD
        [SqlName("message", false, true, false, false, false)]
        public string Message { get; private set; }
        #endregion
        #region NOT_NULL_DEFAULT_TIMESTAMP_COLUMN
        /// <summary>
        /// Only the database-reading constructor sets Created, so an object made with the public
        /// constructor keeps default(DateTime) here unless it is loaded again through Select.
        /// </summary>
        [SqlName("created", false, true, false, true, false)]
        public DateTime Created { get; private set; }
        #endregion

        #region TOSTRING
        [System.Diagnostics.DebuggerStepThrough()]
        public override string ToString()
        {
            // Created is left out of the text, and PStart is formatted through the MyDt extension
            // rather than the default DateTime format.
            return String.Format("[ErISubmissionError Id='{0}' OpId='{1}' PStart='{2}' Message='{3}' ]", Id, OpId, PStart.MyDt(), Message);
        }
        #endregion

        #region CONSTRUCTOR_NEW
        /// <summary>
        /// Describes a row not yet stored: Id stays 0 until Insert assigns it from LastInsertID,
        /// and Created is never set on this instance.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        public ErISubmissionError(int opId, DateTime pStart, string message)
        {
            OpId = opId;
            PStart = pStart;
            Message = message;
        }
        #endregion
        #region CONSTRUCTOR_FROM_DB
        /// <summary>
        /// Called only by SelectList, whose SELECT column order must match this parameter order.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        private ErISubmissionError(int id, int opId, DateTime pStart, string message, DateTime created)
        {
            Id = id;
            OpId = opId;
            PStart = pStart;
            Message = message;
            Created = created;
        }
        #endregion

        #region UPDATE
        /// <summary>
        /// SqlAtt builds the UPDATE text from this object's SqlName attributes; the query runs and
        /// is then returned so the caller can see what was executed.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        public string Update(ISql sql)
        {
            string query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }
        #endregion
        #region INSERT
        [System.Diagnostics.DebuggerStepThrough()]
        public string Insert(ISql sql)
        {
            // Passes false where ErISumMem.Insert passes true; this class takes its Id from
            // LastInsertID once the statement has run.
            string query = SqlAtt.GetInsertQuery(this, false, SqlAtt.EInsertOption.Normal);
            sql.ExecNon(query);
            // LastInsertID is read straight after ExecNon on the same ISql, so another insert on
            // that connection in between would give a different value; the value is cast to int.
            Id = (int)sql.LastInsertID;
            return query;
        }
        #endregion

        #region SELECT
        [System.Diagnostics.DebuggerStepThrough()]
        public static ErISubmissionError Select(ISql sql, int id)
        {
            // The id is passed through sql.Esc before it is joined into the condition text.
            string where = "id = " + sql.Esc(id);
            List<ErISubmissionError> results = SelectList(sql, where);
            // No match returns null; if several rows matched, only the first one the reader
            // returned is used.
            if (results.Count == 0)
                return null;
            return results[0];
        }

        /// <summary>
        /// The where text is appended unchanged after WHERE, so it must be a complete SQL condition
        /// with its values already escaped, as Select does; null or empty returns every row.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        public static List<ErISubmissionError> SelectList(ISql sql, string where = null)
        {
            List<ErISubmissionError> results = new List<ErISubmissionError>();
            string query = "SELECT id, op_id, p_start, message, created FROM er_i_submission_error";

            if (!string.IsNullOrEmpty(where))
            {
                query += " WHERE " + where;
            }

            int i = 0;
            // The using block disposes the reader even if a getter throws partway through a row.
            using (IRtMySqlDataReader reader = sql.Exec(query))
            {
                while (reader.Read())
                {
                    // i is reset for each row, so positions 0 to 4 map to id, op_id, p_start,
                    // message and created in the SELECT list; reordering either side breaks the
                    // mapping.
                    i = 0;
                    ErISubmissionError retVal = new ErISubmissionError(
                    reader.GetInt32(i++),
                    reader.GetInt32(i++),
                    reader.GetDateTime(i++),
                    reader.GetString(i++),
                    reader.GetDateTime(i++)
                    );
                    results.Add(retVal);
                }
            }
            return results;
        }
        #endregion

    }

    /// <summary>
    /// Five properties here, op_id, comp_code_site_no, mem_code, site_no and p_start, pass true as
    /// the first SqlName argument, the same value Id passes in ErISubmissionError.
    /// </summary>
    [SqlName("er_i_sum_mem", false, true, false, false, false)]
    public class ErISumMem
    {

        /// <summary>
        /// PRIMARY
        /// </summary>
        [SqlName("op_id", true, true, false, false, false)]
        public int OpId { get; set; }
        #region NOT_NULL_FIELD
        [SqlName("comp_code_op_id", false, true, false, false, false)]
        public string CompCodeOpId { get; private set; }
        #endregion
        #region NOT_NULL_FIELD
        [SqlName("comp_code_site_no", true, true, false, false, false)]
        public string CompCodeSiteNo { get; private set; }
        #endregion

        [SqlName("mem_code", true, true, false, false, false)]
        public int MemCode { get; private set; }
        /// <summary>
        /// OpId and SiteNo have public setters, while every other column is fixed once the object
        /// is constructed.
        /// </summary>
        [SqlName("site_no", true, true, false, false, false)]
        public int SiteNo { get; set; }
        [SqlName("p_start", true, true, false, false, false)]
        public DateTime PStart { get; private set; }
        #region NOT_NULL_FIELD
        [SqlName("sum_inf", false, true, false, false, false)]
        public int SumInf { get; private set; }
        #endregion
        #region NOT_NULL_FIELD
        [SqlName("consec_inf", false, true, false, false, false)]
        public int ConsecInf { get; private set; }
        #endregion
        #region NOT_NULL_DEFAULT_TIMESTAMP_COLUMN
        [SqlName("created", false, true, false, true, false)]
        public DateTime Created { get; private set; }
        #endregion

        #region TOSTRING
        [System.Diagnostics.DebuggerStepThrough()]
        public override string ToString()
        {
            // Format index 5 refers to CompCodeSiteNo, the sixth argument, so the placeholders are
            // out of order; OpId, SiteNo and Created are not shown.
            return String.Format("[ErISumMem CompCodeOP='{0}' CompCodeSite={5} MemCode='{1}' PStart='{2}' SumInf='{3}' ConsecInf='{4}' ]"
            , CompCodeOpId
            , MemCode
            , PStart.MyDt()
            , SumInf
            , ConsecInf
            , CompCodeSiteNo
            );
        }
        #endregion
        #region CONSTRUCTOR_NEW
        /// <summary>
        /// The caller supplies every key value, OpId included; Created stays default(DateTime) on
        /// this instance.
        /// </summary>
        public ErISumMem(int opID, int memCode, int siteNo, DateTime pStart, int sumInf, 
            int consecInf, string compOpID, string compSite)
        {
            MemCode = memCode;
            PStart = pStart;
            SumInf = sumInf;
            ConsecInf = consecInf;
            OpId = opID;
            SiteNo = siteNo;
            CompCodeOpId = compOpID;
            CompCodeSiteNo = compSite;
        }
        #endregion CONSTRUCTOR_NEW
        #region CONSTRUCTOR_FROM_DB
        /// <summary>
        /// The parameter order follows the SELECT list in SelectList, not the order in which the
        /// properties are declared.
        /// </summary>
        private ErISumMem(int opID, int memCode, int siteNo, DateTime pStart, int sumInf, int consecInf, string compOpID, string compSite, DateTime created)
        {
            MemCode = memCode;
            PStart = pStart;
            SumInf = sumInf;
            ConsecInf = consecInf;
            Created = created;

            OpId = opID;
            CompCodeOpId = compOpID;
            CompCodeSiteNo = compSite;
            SiteNo = siteNo;
        }
        #endregion

        #region UPDATE
        public string Update(ISql sql)
        {
            string query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }
        #endregion
        #region INSERT
        public string Insert(ISql sql)
        {
            // Passes true as the second argument and reads no LastInsertID back, because the key
            // values are already set on the object.
            string query = SqlAtt.GetInsertQuery(this, true, SqlAtt.EInsertOption.Normal);
            sql.ExecNon(query);
            return query;
        }
        #endregion

        #region SELECT
        public static ErISumMem Select(ISql sql, int memCode, DateTime pStart)
        {
            // memCode is joined as plain integer text, while pStart goes through EscDate. op_id
            // and site_no are not in the condition, so if several rows share mem_code and p_start,
            // the first one the reader returns wins.
            string where = "mem_code = " + memCode.ToString() + " AND p_start = " + sql.EscDate(pStart);
            List<ErISumMem> results = SelectList(sql, where);
            if (results.Count == 0)
                return null;
            return results[0];
        }

        public static List<ErISumMem> SelectList(ISql sql, string where = null)
        {
            List<ErISumMem> results = new List<ErISumMem>();
            // This column order fixes the reader positions below: 0 op_id, 1 mem_code, 2 site_no,
            // 3 p_start, 4 sum_inf, 5 consec_inf, 6 comp_code_op_id, 7 comp_code_site_no, 8
            // created.
            string query = "SELECT op_id, mem_code, site_no, p_start, sum_inf, consec_inf, comp_code_op_id, comp_code_site_no, created FROM er_i_sum_mem";

            if (!string.IsNullOrEmpty(where))
            {
                query += " WHERE " + where;
            }

            int i = 0;
            using (IRtMySqlDataReader reader = sql.Exec(query))
            {
                while (reader.Read())
                {
                    // Reset for each row so that every row reads positions 0 to 8 in SELECT-list
                    // order.
                    i = 0;
                    ErISumMem retVal = new ErISumMem(
                    reader.GetInt32(i++),
                    reader.GetInt32(i++),
                    reader.GetInt32(i++),
                    reader.GetDateTime(i++),
                    reader.GetInt32(i++),
                    reader.GetInt32(i++),
                    reader.GetString(i++),
                    reader.GetString(i++),
                    reader.GetDateTime(i++)
                    );
                    results.Add(retVal);
                }
            }
            return results;
        }
        #endregion



    }

}
