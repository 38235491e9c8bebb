/*
 * Maps rows of the dynafleet_company_log table to objects and writes them back, one at a time or
 * in batches. SqlAtt reads the SqlName attributes to build the UPDATE and INSERT text. Insert
 * copies the generated key into Id, and Select(id) looks a row up by that key. SelectList runs its
 * own SELECT and builds each object through the private constructor by column position. BulkInsert
 * joins many rows into multi-row INSERT statements and splits them once they pass a length limit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("dynafleet_company_log", false, true, false, false, false)]
    public class DynafleetCompanyLog : IDbCrud
    {


        /// <summary>
        /// Id is the only property with the last SqlName flag true; on an object from the public
        /// constructor it stays 0 until Insert fills it.
        /// </summary>
        [SqlName("id", true, true, false, false, true)]
        public int Id { get; private set; }
        [SqlName("dynafleet_comp_id", false, true, false, false, false)]
        public int DynafleetCompId { get; set; }
        [SqlName("comp_code", false, true, false, false, false)]
        public string CompCode { get; set; }
        /// <summary>
        /// Like LastUpdate on Driver, T has the fourth flag set and no public constructor
        /// parameter, so it is default(DateTime) until read back by SelectList.
        /// </summary>
        [SqlName("t", false, true, false, true, false)]
        public DateTime T { get; private set; }
        [SqlName("in_error", false, true, false, false, false)]
        public bool InError { get; set; }
        [SqlName("last_error", false, true, false, false, false)]
        public string LastError { get; set; }
        [SqlName("last_drvier_download_count", false, true, false, false, false)]
        public int LastDrvierDownloadCount { get; set; }
        [SqlName("last_vu_download_count", false, true, false, false, false)]
        public int LastVuDownloadCount { get; set; }


        public override string ToString()
        {
            return string.Format("[DynafleetCompanyLog Id='{0}' DynafleetCompId='{1}' CompCode='{2}' InError='{3}' LastError='{4}' LastDrvierDownloadCount='{5}' LastVuDownloadCount='{6}' ]",
                Id,
                DynafleetCompId,
                CompCode,
                InError,
                LastError,
                LastDrvierDownloadCount,
                LastVuDownloadCount);
        }
        /// <summary>
        /// Prints only Id, the key Select(id) searches on.
        /// </summary>
        public string ToString_PrimaryKey()
        {
            return string.Format("[PK Id='{0}' ]", Id);
        }
        /// <summary>
        /// Leaves Id at 0 and T at default(DateTime).
        /// </summary>
        public DynafleetCompanyLog(
int dynafleetCompId,
string compCode,
bool inError,
string lastError,
int lastDrvierDownloadCount,
int lastVuDownloadCount
)
        {
            DynafleetCompId = dynafleetCompId;
            CompCode = compCode;
            InError = inError;
            LastError = lastError;
            LastDrvierDownloadCount = lastDrvierDownloadCount;
            LastVuDownloadCount = lastVuDownloadCount;
        }
        /// <summary>
        /// Used by SelectList; parameters follow the SELECT column order.
        /// </summary>
        private DynafleetCompanyLog(
int id,
int dynafleetCompId,
string compCode,
DateTime t,
bool inError,
string lastError,
int lastDrvierDownloadCount,
int lastVuDownloadCount
)
        {
            Id = id;
            DynafleetCompId = dynafleetCompId;
            CompCode = compCode;
            T = t;
            InError = inError;
            LastError = lastError;
            LastDrvierDownloadCount = lastDrvierDownloadCount;
            LastVuDownloadCount = lastVuDownloadCount;
        }

        /// <summary>
        /// Table: dynafleet_company_log
        /// </summary>
        public string Update(ISql sql)
        {
            string sqlStr = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(sqlStr);
            return sqlStr;
        }

        /// <summary>
        /// Table: dynafleet_company_log
        /// </summary>
        public string Insert(ISql sql)
        {
            // Same as calling the two-argument overload with EInsertOption.None.
            return Insert(sql, SqlAtt.EInsertOption.None);
        }
        /// <summary>
        /// Table: dynafleet_company_log
        /// </summary>
        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            string sqlStr = SqlAtt.GetInsertQuery(this, false, insertOption);
            sql.ExecNon(sqlStr);
            // LastInsertID is read right after the statement runs and cast to int, so the key must
            // fit in an int.
            this.Id = (int)sql.LastInsertID;
            return sqlStr;
        }

        /// <summary>
        /// Table: dynafleet_company_log
        /// </summary>
        public static DynafleetCompanyLog Select(ISql sql, int id)
        {
            // The int id still goes through sql.Esc before it is concatenated.
            string where =
    "id = " + sql.Esc(id);
            List<DynafleetCompanyLog> list = SelectList(sql, where);
            if (list.Count == 0)
                return null;

            return list[0];
        }

        /// <summary>
        /// Table: dynafleet_company_log
        /// </summary>
        public static List<DynafleetCompanyLog> SelectList(ISql sql, string where = null)
        {
            List<DynafleetCompanyLog> list = new List<DynafleetCompanyLog>();
            // Column order here must match the private constructor and the ordinal reads below.
            string query = 
"SELECT " +
"id, " +
"dynafleet_comp_id, " +
"comp_code, " +
"t, " +
"in_error, " +
"last_error, " +
"last_drvier_download_count, " +
"last_vu_download_count" +
 " FROM dynafleet_company_log";
            if (!string.IsNullOrEmpty(where))
            {
                query += " WHERE " + where;
            }

            int i = 0;
            using (IRtMySqlDataReader reader = sql.Exec(query))
            {
                while (reader.Read())
                {
                    // Resetting the ordinal each row makes Id column 0 and T column 3 for every
                    // record.
                    i = 0;
                    DynafleetCompanyLog obj = new DynafleetCompanyLog(
        reader.GetInt32(i++), //Id
        reader.GetInt32(i++), //DynafleetCompId
        reader.GetString(i++), //CompCode
        reader.GetDateTime(i++), //T
        reader.GetBoolean(i++), //InError
        reader.GetString(i++), //LastError
        reader.GetInt32(i++), //LastDrvierDownloadCount
        reader.GetInt32(i++) //LastVuDownloadCount
        );
                    list.Add(obj);
                }
            }
            return list;
        }
        public static void BulkInsert(ISql sql, IEnumerable<DynafleetCompanyLog> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.None)
        {
            // Returns with nothing run for null or empty input; Count() walks the sequence once
            // before the loop walks it again.
            if (items == null || items.Count() == 0)
                return;
            StringBuilder str = new StringBuilder();
            foreach (DynafleetCompanyLog item in items)
            {
                // An empty builder marks the start of a statement, so the header is written before
                // the first row and again after each flush.
                if (str.Length == 0)
                {
                    str.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
                }
                else
                {
                    str.Append(", ");
                }

                str.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
                // The length is checked after the row is appended, so a statement can pass the
                // limit by one row; once it does, it is executed and cleared, and the next item
                // starts a new INSERT.
                if (str.Length > 1047552)
                {
                    sql.ExecNon(str);
                    str.Length = 0;
                }
            }
            // Sends the rows left after the last flush; rows inserted this way do not get their Id
            // set.
            if (str.Length > 0)
            {
                sql.ExecNon(str);
            }
        }
    }
}
