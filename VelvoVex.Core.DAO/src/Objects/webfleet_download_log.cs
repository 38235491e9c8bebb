/*
 * Maps rows of the webfleet_download_log table, one per download record with its id, time and
 * type, and reads or writes them through an ISql connection. The download type is held as the
 * EDownloadType enum and mapped to the download_type column through the string property
 * _downloadType, which converts in both directions. SelectList loads rows with an optional raw
 * WHERE clause, and Select picks one by id. Insert stores a row and records its key, Update writes
 * it back, and BulkInsert batches many rows into multi-row INSERT statements.
 */
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.ComponentModel;

namespace VelvoVex.Core.DAO.Objects
{
	//##custom_code_start: class

    public static class WebfleetDownloadLog_Extensions
	{
		/// <summary>
		/// Returns "Hello from " plus the primary-key text, e.g. "Hello from [PK Id='12' ]" for Id
		/// 12.
		/// </summary>
		public static string TestHello(this WebfleetDownloadLog obj)
		{
			return "Hello from " + obj.ToString_PrimaryKey();
		}
	}
	//##custom_code_end: class

	[SqlName("webfleet_download_log", false, true, false, false, false)]
    public class WebfleetDownloadLog : IDbCrud
    {
		/// <summary>
		/// Each member's Description text equals its name. _downloadType relies on these texts for
		/// the column value.
		/// </summary>
		public enum EDownloadType {
			[Description("driver")] driver,
			[Description("vu")] vu,
		}

        #region Data Members
        [SqlName("id", true, true, false, false, true)]
        public int Id
        {
            get;
            private set;
        }

        [SqlName("webfleet_comp_id", false, true, false, false, false)]
        public int WebfleetCompId { get; set; }

        [SqlName("comp_code", false, true, false, false, false)]
        public string CompCode { get; set; }

        [SqlName("t", false, true, false, true, false)]
        public DateTime T { get; set; }

        [SqlName("download_id", false, true, false, false, false)]
        public string DownloadId { get; set; }

        [SqlName("download_t", false, true, false, false, false)]
        public DateTime DownloadT { get; set; }

        /// <summary>
        /// String form of DownloadType for the download_type column. The getter returns the enum's
        /// description through GetEnumDescription, and the setter parses the text back with
        /// EnumExtension.Parse.
        /// </summary>
        [SqlName("download_type", false, true, false, false, false)]
        public string _downloadType {
			get {
				return DownloadType.GetEnumDescription();
			}
			set {
				// The parsed object is unboxed to EDownloadType, so Parse must return a boxed
				// member; a null result makes this cast throw.
				DownloadType = (EDownloadType)VelvoVex.Data.DataClients.MySqlConnector.EnumExtension.Parse(typeof(EDownloadType), value)!;
			}
		}

		/// <summary>
		/// The typed value that the rest of the code uses. It is both the source and the target of
		/// _downloadType.
		/// </summary>
		public EDownloadType DownloadType { get; set; }

        #endregion
        #region Generated Methods

		public override string ToString()
		{
			// Shows DownloadType by its enum name. T is omitted.
			return String.Format("[WebfleetDownloadLog Id='{0}' WebfleetCompId='{1}' CompCode='{2}' DownloadId='{3}' DownloadT='{4}' DownloadType='{5}' ]", Id, WebfleetCompId, CompCode, DownloadId, DownloadT.MyDt(), DownloadType);
		}

		public string ToString_PrimaryKey()
		{
			return String.Format("[PK Id='{0}' ]", Id);
		}

        /// <summary>
        /// Creates an unsaved entry. Id and T keep their defaults.
        /// </summary>
        public WebfleetDownloadLog(int webfleetCompId, string compCode, string downloadId, DateTime downloadT, EDownloadType downloadType)
		{
			WebfleetCompId = webfleetCompId;
			CompCode = compCode;
			DownloadId = downloadId;
			DownloadT = downloadT;
			DownloadType = downloadType;
		}

        private WebfleetDownloadLog(int id, int webfleetCompId, string compCode, DateTime t, string downloadId, DateTime downloadT, string downloadType)
		{
			Id = id;
			WebfleetCompId = webfleetCompId;
			CompCode = compCode;
			T = t;
			DownloadId = downloadId;
			DownloadT = downloadT;
			// Assigning through _downloadType converts the stored text into DownloadType, so that
			// text must parse back into an EDownloadType while SelectList reads the row.
			_downloadType = downloadType;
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
			// The key is taken from sql.LastInsertID directly after the statement, on the same
			// ISql.
			Id = (int)sql.LastInsertID;

			return q;
		}

        public static WebfleetDownloadLog Select(ISql sql, int id)
		{
			// Returns the first row with that id, or null.
			string q = "id = " + sql.Esc(id);
			List<WebfleetDownloadLog> l = SelectList(sql, q);
			if (l.Count == 0)
			{
				return null;
			}
			return l[0];
		}

        public static List<WebfleetDownloadLog> SelectList(ISql sql, string where = null)
        {
			List<WebfleetDownloadLog> l = new List<WebfleetDownloadLog>();

			string q = "SELECT id, webfleet_comp_id, comp_code, t, download_id, download_t, download_type FROM webfleet_download_log";
			if (String.IsNullOrEmpty(where) == false )
			{
				q += " WHERE " + where;
			}
			int c = 0;
			using (IRtMySqlDataReader reader = sql.Exec(q))
			{
				while(reader.Read())
				{
					// download_type is read as a string and handed to the private constructor,
					// which converts it. The column order must match the parameter order.
					c = 0;
					WebfleetDownloadLog t = new WebfleetDownloadLog(reader.GetInt32(c++), reader.GetInt32(c++), reader.GetString(c++), reader.GetDateTime(c++), reader.GetString(c++), reader.GetDateTime(c++), reader.GetString(c++));
					l.Add(t);
				}
			}
			return l;
		}

        public static void BulkInsert(ISql sql, IEnumerable<WebfleetDownloadLog> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Ignore)
		{
			// Nothing is sent for null or empty input. items is enumerated by Count() and again by
			// the loop.
			if(items == null || items.Count() == 0)
			{
				return;
			}

			StringBuilder q = new StringBuilder();

			foreach(WebfleetDownloadLog item in items)
			{
				if (q.Length == 0)
				{
					q.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
				}
				else
				{
					q.Append(", ");
				}
				q.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

				// Once the text exceeds 1047552 characters, it is executed and cleared, so the
				// next item starts a new header. With small rows, for example, four items form one
				// statement.
				if (q.Length > 1047552)
				{
					sql.ExecNon(q);
					q.Length = 0;
				}
			}
			// Sends the last partial batch.
			if (q.Length > 0)
			{
				sql.ExecNon(q);
			}
		}

        #endregion
    }
}
