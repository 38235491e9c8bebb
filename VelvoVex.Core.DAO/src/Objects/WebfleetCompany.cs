/*
 * Maps one row of the webfleet_company table to an object and runs its SQL through an ISql
 * connection. Reads go through SelectList, which builds a SELECT, appends an optional raw WHERE
 * clause and fills each instance through the private full constructor; Select narrows this to one
 * id. Writes are built by SqlAtt from the instance. Insert runs an insert and then stores the
 * generated key in Id, Update issues an update, and BulkInsert packs many instances into multi-row
 * INSERT statements. Id, Created and Updated have private setters, so they are filled only from
 * the database.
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
	[SqlName("webfleet_company", false, true, false, false, false)]
    public class WebfleetCompany : IDbCrud
    {
        #region Data Members
        /// <summary>
        /// Key column. It is set only by SelectList through the private constructor or by Insert
        /// from LastInsertID, so an instance built with the public constructor holds 0 until it is
        /// inserted.
        /// </summary>
        [SqlName("id", true, true, false, false, true)]
        public int Id
        {
            get;
            private set;
        }

        [SqlName("comp_code", false, true, false, false, false)]
        public string CompCode { get; set; }

        [SqlName("is_live", false, true, false, false, false)]
        public bool IsLive { get; set; }

        [SqlName("username", false, true, false, false, false)]
        public string Username { get; set; }

        [SqlName("pass", false, true, false, false, false)]
        public string Pass { get; set; }

        [SqlName("account_name", false, true, false, false, false)]
        public string AccountName { get; set; }

        [SqlName("refresh_token", false, true, false, false, false)]
        public string RefreshToken { get; set; }

        [SqlName("refresh_token_expiry", false, true, false, false, false)]
        public DateTime? RefreshTokenExpiry { get; set; }

        [SqlName("last_run", false, true, false, false, false)]
        public DateTime? LastRun { get; set; }

        [SqlName("total_runs", false, true, false, false, false)]
        public int TotalRuns { get; set; }

        [SqlName("in_error", false, true, false, false, false)]
        public bool InError { get; set; }

        [SqlName("last_error", false, true, false, false, false)]
        public string LastError { get; set; }

        [SqlName("last_driver_download_count", false, true, false, false, false)]
        public int LastDrvierDownloadCount { get; set; }

        [SqlName("last_vu_download_count", false, true, false, false, false)]
        public int LastVuDownloadCount { get; set; }

        /// <summary>
        /// Created and Updated are assigned only by the private constructor. On an instance built
        /// with the public constructor they stay at default(DateTime) even after Insert; reload it
        /// with Select to see the stored values.
        /// </summary>
        [SqlName("created", false, true, false, true, false)]
        public DateTime Created
        {
            get;
            private set;
        }

        [SqlName("updated", false, true, false, true, false)]
        public DateTime Updated
        {
            get;
            private set;
        }

        #endregion
        #region Generated Methods

		public override string ToString()
		{
			// The nullable timestamps are formatted through MyDt. Created and Updated are not
			// included in the text.
			return String.Format("[WebfleetCompany Id='{0}' CompCode='{1}' IsLive='{2}' Username='{3}' Pass='{4}' AccountName='{5}' RefreshToken='{6}' RefreshTokenExpiry='{7}' LastRun='{8}' TotalRuns='{9}' InError='{10}' LastError='{11}' LastDrvierDownloadCount='{12}' LastVuDownloadCount='{13}' ]", Id, CompCode, IsLive, Username, Pass, AccountName, RefreshToken, RefreshTokenExpiry.MyDt(), LastRun.MyDt(), TotalRuns, InError, LastError, LastDrvierDownloadCount, LastVuDownloadCount);
		}

		public string ToString_PrimaryKey()
		{
			return String.Format("[PK Id='{0}' ]", Id);
		}

        /// <summary>
        /// Builds a row that is not yet stored. It sets every writable column and leaves Id,
        /// Created and Updated at their defaults.
        /// </summary>
        public WebfleetCompany(string compCode, bool isLive, string username, string pass, string accountName, string refreshToken, DateTime? refreshTokenExpiry, DateTime? lastRun, int totalRuns, bool inError, string lastError, int lastDrvierDownloadCount, int lastVuDownloadCount)
		{
			CompCode = compCode;
			IsLive = isLive;
			Username = username;
			Pass = pass;
			AccountName = accountName;
			RefreshToken = refreshToken;
			RefreshTokenExpiry = refreshTokenExpiry;
			LastRun = lastRun;
			TotalRuns = totalRuns;
			InError = inError;
			LastError = lastError;
			LastDrvierDownloadCount = lastDrvierDownloadCount;
			LastVuDownloadCount = lastVuDownloadCount;
		}

        /// <summary>
        /// Used by SelectList. Its parameter order matches the column order of the SELECT there, so
        /// adding a column means changing both together.
        /// </summary>
        private WebfleetCompany(int id, string compCode, bool isLive, string username, string pass, string accountName, string refreshToken, DateTime? refreshTokenExpiry, DateTime? lastRun, int totalRuns, bool inError, string lastError, int lastDrvierDownloadCount, int lastVuDownloadCount, DateTime created, DateTime updated)
		{
			Id = id;
			CompCode = compCode;
			IsLive = isLive;
			Username = username;
			Pass = pass;
			AccountName = accountName;
			RefreshToken = refreshToken;
			RefreshTokenExpiry = refreshTokenExpiry;
			LastRun = lastRun;
			TotalRuns = totalRuns;
			InError = inError;
			LastError = lastError;
			LastDrvierDownloadCount = lastDrvierDownloadCount;
			LastVuDownloadCount = lastVuDownloadCount;
			Created = created;
			Updated = updated;
		}

        public string Update(ISql sql)
		{
			// The UPDATE text is built by SqlAtt from this instance and returned after it runs, so
			// callers get exactly the statement that was sent.
			string q = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(q);
			return q;
		}

        public string Insert(ISql sql)
		{
            // Without an explicit option, the insert uses EInsertOption.Ignore.
            return Insert(sql, SqlAtt.EInsertOption.Ignore);
        }
        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
			string q = SqlAtt.GetInsertQuery(this, false, insertOption);
			sql.ExecNon(q);
			// Id is taken from sql.LastInsertID right after the statement runs, so the two calls
			// must stay together on the same ISql instance.
			Id = (int)sql.LastInsertID;

			return q;
		}

        public static WebfleetCompany Select(ISql sql, int id)
		{
			// The id passes through sql.Esc before it goes into the WHERE text. The method returns
			// the first matching row, or null when no row has that id.
			string q = "id = " + sql.Esc(id);
			List<WebfleetCompany> l = SelectList(sql, q);
			if (l.Count == 0)
			{
				return null;
			}
			return l[0];
		}

        public static List<WebfleetCompany> SelectList(ISql sql, string where = null)
        {
			List<WebfleetCompany> l = new List<WebfleetCompany>();

			string q = "SELECT id, comp_code, is_live, username, pass, account_name, refresh_token, refresh_token_expiry, last_run, total_runs, in_error, last_error, last_driver_download_count, last_vu_download_count, created, updated FROM webfleet_company";
			// The where text is appended verbatim after WHERE, and null or empty selects the whole
			// table. For example, where = "is_live = 1" gives "... FROM webfleet_company WHERE
			// is_live = 1".
			if (String.IsNullOrEmpty(where) == false )
			{
				q += " WHERE " + where;
			}
			int c = 0;
			using (IRtMySqlDataReader reader = sql.Exec(q))
			{
				while(reader.Read())
				{
					// c restarts at 0 for each row, and C# evaluates the c++ arguments left to
					// right, so column k of the SELECT feeds constructor parameter k.
					c = 0;
					WebfleetCompany t = new WebfleetCompany(reader.GetInt32(c++), reader.GetString(c++), reader.GetBoolean(c++), reader.GetString(c++), reader.GetString(c++), reader.GetString(c++), reader.GetString(c++), reader.GetDateTimeN(c++), reader.GetDateTimeN(c++), reader.GetInt32(c++), reader.GetBoolean(c++), reader.GetString(c++), reader.GetInt32(c++), reader.GetInt32(c++), reader.GetDateTime(c++), reader.GetDateTime(c++));
					l.Add(t);
				}
			}
			return l;
		}

        public static void BulkInsert(ISql sql, IEnumerable<WebfleetCompany> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Ignore)
		{
			// Null or empty input sends no statement. Count() enumerates the sequence once, and
			// the loop then enumerates it again.
			if(items == null || items.Count() == 0)
			{
				return;
			}

			StringBuilder q = new StringBuilder();

			foreach(WebfleetCompany item in items)
			{
				// An empty buffer means a new statement starts, so the header is taken from the
				// current item. Later items are joined with a comma.
				if (q.Length == 0)
				{
					q.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
				}
				else
				{
					q.Append(", ");
				}
				q.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

				// When a row pushes the buffer past 1047552 characters, the statement is executed
				// and the buffer cleared, so the next item opens a fresh header. Three small items
				// give one statement: the header, then row1, row2 and row3. Each flush is a
				// separate ExecNon, so if a later one fails, the earlier batches have already been
				// executed.
				if (q.Length > 1047552)
				{
					sql.ExecNon(q);
					q.Length = 0;
				}
			}
			// Sends whatever remains from the last partial batch.
			if (q.Length > 0)
			{
				sql.ExecNon(q);
			}
		}

        #endregion
    }
}
