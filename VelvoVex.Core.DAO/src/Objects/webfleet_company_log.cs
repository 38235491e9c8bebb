/*
 * Maps rows of the webfleet_company_log table, each tied to a company by WebfleetCompId and
 * CompCode, and reads or writes them through an ISql connection. SelectList builds a SELECT with
 * an optional raw WHERE clause and fills instances through the private constructor. Select returns
 * one row by id, Insert stores a row and keeps its generated key, Update writes it back, and
 * BulkInsert packs many rows into multi-row INSERT statements. A static extension adds a greeting
 * built from the primary-key text.
 */
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;

namespace VelvoVex.Core.DAO.Objects
{
	//##custom_code_start: class

    public static class WebfleetCompanyLog_Extensions
	{
		/// <summary>
		/// Returns "Hello from " followed by ToString_PrimaryKey, e.g. "Hello from [PK Id='5' ]"
		/// for Id 5.
		/// </summary>
		public static string TestHello(this WebfleetCompanyLog obj)
		{
			return "Hello from " + obj.ToString_PrimaryKey();
		}
	}
	//##custom_code_end: class

	[SqlName("webfleet_company_log", false, true, false, false, false)]
    public class WebfleetCompanyLog : IDbCrud
    {
        #region Data Members
        /// <summary>
        /// Filled by Insert from LastInsertID or by SelectList, and 0 until then.
        /// </summary>
        [SqlName("id", true, true, false, false, true)]
        public int Id
        {
            get;
            private set;
        }

        [SqlName("webfleet_comp_id", false, true, false, false, false)]
        public int WebfleetCompId { get; set; }

        /// <summary>
        /// Only the constructors assign CompCode, so it cannot change after creation, unlike
        /// WebfleetCompId.
        /// </summary>
        [SqlName("comp_code", false, true, false, false, false)]
        public string CompCode
        {
            get;
            private set;
        }

        /// <summary>
        /// No public-constructor parameter feeds T, so a new instance keeps default(DateTime)
        /// unless the caller sets it.
        /// </summary>
        [SqlName("t", false, true, false, true, false)]
        public DateTime T { get; set; }

        [SqlName("in_error", false, true, false, false, false)]
        public bool InError { get; set; }

        [SqlName("last_error", false, true, false, false, false)]
        public string LastError { get; set; }

        /// <summary>
        /// This column name is written the same way in the SELECT in SelectList, so both must
        /// change together.
        /// </summary>
        [SqlName("last_drvier_download_count", false, true, false, false, false)]
        public int LastDrvierDownloadCount { get; set; }

        [SqlName("last_vu_download_count", false, true, false, false, false)]
        public int LastVuDownloadCount { get; set; }

        #endregion
        #region Generated Methods

		public override string ToString()
		{
			// T is not included in the text.
			return String.Format("[WebfleetCompanyLog Id='{0}' WebfleetCompId='{1}' CompCode='{2}' InError='{3}' LastError='{4}' LastDrvierDownloadCount='{5}' LastVuDownloadCount='{6}' ]", Id, WebfleetCompId, CompCode, InError, LastError, LastDrvierDownloadCount, LastVuDownloadCount);
		}

		public string ToString_PrimaryKey()
		{
			return String.Format("[PK Id='{0}' ]", Id);
		}

        /// <summary>
        /// Creates an unsaved entry. Id and T keep their defaults until an insert or an assignment.
        /// </summary>
        public WebfleetCompanyLog(int webfleetCompId, string compCode, bool inError, string lastError, int lastDrvierDownloadCount, int lastVuDownloadCount)
		{
			WebfleetCompId = webfleetCompId;
			CompCode = compCode;
			InError = inError;
			LastError = lastError;
			LastDrvierDownloadCount = lastDrvierDownloadCount;
			LastVuDownloadCount = lastVuDownloadCount;
		}

        /// <summary>
        /// Used by SelectList. Its parameter order follows the SELECT column list.
        /// </summary>
        private WebfleetCompanyLog(int id, int webfleetCompId, string compCode, DateTime t, bool inError, string lastError, int lastDrvierDownloadCount, int lastVuDownloadCount)
		{
			Id = id;
			WebfleetCompId = webfleetCompId;
			CompCode = compCode;
			T = t;
			InError = inError;
			LastError = lastError;
			LastDrvierDownloadCount = lastDrvierDownloadCount;
			LastVuDownloadCount = lastVuDownloadCount;
		}

        public string Update(ISql sql)
		{
			string q = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(q);
			return q;
		}

        public string Insert(ISql sql)
		{
            // Defaults to EInsertOption.Ignore.
            return Insert(sql, SqlAtt.EInsertOption.Ignore);
        }
        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
			string q = SqlAtt.GetInsertQuery(this, false, insertOption);
			sql.ExecNon(q);
			// Id comes from sql.LastInsertID right after this statement, so both calls must use
			// the same ISql.
			Id = (int)sql.LastInsertID;

			return q;
		}

        public static WebfleetCompanyLog Select(ISql sql, int id)
		{
			// Returns the first row with that id, or null when there is none.
			string q = "id = " + sql.Esc(id);
			List<WebfleetCompanyLog> l = SelectList(sql, q);
			if (l.Count == 0)
			{
				return null;
			}
			return l[0];
		}

        public static List<WebfleetCompanyLog> SelectList(ISql sql, string where = null)
        {
			List<WebfleetCompanyLog> l = new List<WebfleetCompanyLog>();

			string q = "SELECT id, webfleet_comp_id, comp_code, t, in_error, last_error, last_drvier_download_count, last_vu_download_count FROM webfleet_company_log";
			if (String.IsNullOrEmpty(where) == false )
			{
				q += " WHERE " + where;
			}
			int c = 0;
			using (IRtMySqlDataReader reader = sql.Exec(q))
			{
				while(reader.Read())
				{
					// c restarts at 0 for each row, and the c++ arguments run left to right, so
					// SELECT column k feeds constructor parameter k.
					c = 0;
					WebfleetCompanyLog t = new WebfleetCompanyLog(reader.GetInt32(c++), reader.GetInt32(c++), reader.GetString(c++), reader.GetDateTime(c++), reader.GetBoolean(c++), reader.GetString(c++), reader.GetInt32(c++), reader.GetInt32(c++));
					l.Add(t);
				}
			}
			return l;
		}

        public static void BulkInsert(ISql sql, IEnumerable<WebfleetCompanyLog> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Ignore)
		{
			// A null or empty sequence sends nothing. Count() and the foreach each enumerate
			// items.
			if(items == null || items.Count() == 0)
			{
				return;
			}

			StringBuilder q = new StringBuilder();

			foreach(WebfleetCompanyLog item in items)
			{
				// A new statement takes its header from the first item of the batch. Later items
				// are appended after a comma.
				if (q.Length == 0)
				{
					q.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
				}
				else
				{
					q.Append(", ");
				}
				q.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

				// Once the text passes 1047552 characters, the batch runs and the buffer clears.
				// Earlier batches stay executed if a later ExecNon fails.
				if (q.Length > 1047552)
				{
					sql.ExecNon(q);
					q.Length = 0;
				}
			}
			// Flushes the final partial batch.
			if (q.Length > 0)
			{
				sql.ExecNon(q);
			}
		}

        #endregion
    }
}
