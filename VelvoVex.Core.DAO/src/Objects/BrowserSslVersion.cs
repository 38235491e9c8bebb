//------ This file was machine generated. Don't manually amend it! ------
#pragma warning disable 1591    // Missing XML Comment warning

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;


namespace VelvoVex.Core.DAO.Objects {
	/// <summary>
	/// Sql Data Mapper for Table <c>browser_ssl_version</c>
	/// </summary>
	[ SqlName("browser_ssl_version") ]
	public class BrowserSslVersion : IDbCrud {

		// No item cache

		/// <summary>
		/// ID
		/// Primary Key
		/// </summary>
		[ SqlName("id", true, true, false, false, true) ]
		public int Id { get; private set; }

		/// <summary>
		/// T
		/// </summary>
		[ SqlName("t", false, true, false, true, false) ]
		public DateTime T { get; private set; }
		/// <summary>
		/// Service Code
		/// </summary>
		[ SqlName("service_code") ]
		public string ServiceCode { get; private set; }

		/// <summary>
		/// Login Code
		/// </summary>
		[ SqlName("login_code") ]
		public string LoginCode { get; private set; }

		/// <summary>
		/// Comp Code
		/// </summary>
		[ SqlName("comp_code") ]
		public string CompCode { get; private set; }

		/// <summary>
		/// Mem Code
		/// </summary>
		[ SqlName("mem_code") ]
		public int MemCode { get; private set; }

		/// <summary>
		/// Browser Name
		/// </summary>
		[ SqlName("browser_name") ]
		public string BrowserName { get; private set; }

		/// <summary>
		/// Browser Version
		/// </summary>
		[ SqlName("browser_version") ]
		public string BrowserVersion { get; private set; }

		/// <summary>
		/// Ssl Version
		/// </summary>
		[ SqlName("ssl_version") ]
		public string SslVersion { get; private set; }

		/// <summary>
		/// Ssl Cipher
		/// </summary>
		[ SqlName("ssl_cipher") ]
		public string SslCipher { get; private set; }

		/// <summary>
		/// Server Name
		/// </summary>
		[ SqlName("server_name") ]
		public string ServerName { get; private set; }

		//----------- Standard overides ------------//

		[System.Diagnostics.DebuggerStepThrough]
		public override string ToString() {
			// T is not included in this text.
			return string.Format("[BrowserSslVersion Id='{0}' ServiceCode='{1}' LoginCode='{2}' CompCode='{3}' MemCode='{4}' BrowserName='{5}' BrowserVersion='{6}' SslVersion='{7}' SslCipher='{8}' ServerName='{9}' ]", Id, ServiceCode, LoginCode, CompCode, MemCode, BrowserName, BrowserVersion, SslVersion, SslCipher, ServerName);
		}

		[System.Diagnostics.DebuggerStepThrough]
		public string ToString_PrimaryKey() {
			return string.Format("[PK Id='{0}' ]", Id);
		}

		//----------- Constructors ------------//

		/// <summary>
		/// Standard constructor
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		public BrowserSslVersion(string serviceCode, string loginCode, string compCode, int memCode, string browserName, string browserVersion, string sslVersion, string sslCipher, string serverName) {
			// Id stays 0 and T stays default(DateTime) until Insert or a select sets them.
			ServiceCode = serviceCode;
			LoginCode = loginCode;
			CompCode = compCode;
			MemCode = memCode;
			BrowserName = browserName;
			BrowserVersion = browserVersion;
			SslVersion = sslVersion;
			SslCipher = sslCipher;
			ServerName = serverName;
		}

		/// <summary>
		/// Base constructor
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		private BrowserSslVersion(int id, DateTime t, string serviceCode, string loginCode, string compCode, int memCode, string browserName, string browserVersion, string sslVersion, string sslCipher, string serverName) {
			Id = id;
			T = t;
			ServiceCode = serviceCode;
			LoginCode = loginCode;
			CompCode = compCode;
			MemCode = memCode;
			BrowserName = browserName;
			BrowserVersion = browserVersion;
			SslVersion = sslVersion;
			SslCipher = sslCipher;
			ServerName = serverName;
		}

		//----------- Instance Methods ------------//

		/// <summary>
		/// Update Table <c>browser_ssl_version</c>
		/// </summary>
		/// <param name="sql">SQL connection</param>
		/// <returns>The SQL executed</returns>
		[System.Diagnostics.DebuggerStepThrough]
		public string Update(ISql sql) {
			var q = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(q);
			return q;
		}

		/// <summary>
		/// Insert into Table <c>browser_ssl_version</c>
		/// </summary>
		/// <param name="sql">SQL connection</param>
		/// <returns>The SQL executed</returns>
		[System.Diagnostics.DebuggerStepThrough]
		public string Insert(ISql sql) {
			return Insert(sql, SqlAtt.EInsertOption.Insert);
		}

		/// <summary>
		/// Insert into Table <c>browser_ssl_version</c>
		/// </summary>
		/// <param name="sql">SQL connection</param>
		/// <param name="insertOption">Insert option, Insert or Replace</param>
		/// <returns>The SQL executed</returns>
		[System.Diagnostics.DebuggerStepThrough]
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption) {
			// The id column is left out so the database assigns it. The generated value is then
			// read back below.
			var q = SqlAtt.GetInsertQuery(this, false, insertOption);
			sql.ExecNon(q);
			// LastInsertID must be read right after the insert on this same connection; another
			// insert in between would return that row's id. The value is narrowed to int to fit
			// Id.
			Id = (int)sql.LastInsertID;
			return q;
		}

		//----------- Static Methods ------------//

		/// <summary>
		/// Single select on Table <c>browser_ssl_version</c>
		/// </summary>
		/// <param name="sql">SQL connection</param>
		/// <param name="id">Primary Key item</param>
		/// <returns>Found object</returns>
		[System.Diagnostics.DebuggerStepThrough]
		public static BrowserSslVersion Select(ISql sql, int id) {
			// Delegates to SelectList, so the same column order and reader rules apply.
			var where = "id = " + sql.Esc(id);
			var arr = SelectList(sql, where);
			if ( arr.Count == 0 ) {
				return null;
			}
			return arr[0];
		}

		/// <summary>
		/// Multi row select on Table <c>browser_ssl_version</c>
		/// </summary>
		/// <param name="sql">SQL connection</param>
		/// <param name="where">SQL where clause</param>
		/// <returns>List of found objects</returns>
		[System.Diagnostics.DebuggerStepThrough]
		public static List<BrowserSslVersion> SelectList(ISql sql, String where = null) {
			var arr = new List<BrowserSslVersion>();
			// Columns are unqualified, and their order must match the constructor arguments read
			// below.
			var q = "SELECT id, t, service_code, login_code, comp_code, mem_code, browser_name, browser_version, ssl_version, ssl_cipher, server_name FROM browser_ssl_version";
			if ( !string.IsNullOrEmpty(@where) ) {
                q = q + " WHERE " + @where;
			}
			var i = 0;
			using ( var dr = sql.Exec(q) ) {
				while ( dr.Read() ) {
					// The ordinal counter restarts for each row, giving 0 to 10 in column order.
					i = 0;
					// Only ssl_version and ssl_cipher are read as nullable; a NULL in any other
					// string column is not expected here.
					var rec = new BrowserSslVersion(dr.GetInt32(i++), dr.GetDateTime(i++), dr.GetString(i++), dr.GetString(i++), dr.GetString(i++), dr.GetInt32(i++), dr.GetString(i++), dr.GetString(i++), dr.GetStringN(i++), dr.GetStringN(i++), dr.GetString(i++));
					arr.Add(rec);
				}
			}
			return arr;
		}

		//----------- Bulk Methods ------------//

		/// <summary>
		/// Bulk insert
		/// </summary>
		/// <param name="sql">SQL connection</param>
		/// <param name="items">Items to insert</param>
		/// <param name="includePrimaryKey">Is primary key inserted?</param>
		/// <param name="insertOption">Insert option, Insert or Replace</param>
		[System.Diagnostics.DebuggerStepThrough]
		public static void BulkInsert(ISql sql, IEnumerable<BrowserSslVersion> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Insert) {
			// By default ids are left to the database. Unlike Insert, the generated ids are not
			// read back, so bulk-inserted objects keep Id 0.
			if ( items == null || items.Count() == 0 ) {
				return;
			}

			var sb = new StringBuilder();
			foreach ( var item in items ) {
				if ( sb.Length == 0 ) {
					sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
				} else {
					sb.Append(", ");
				}
				sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
				// Same batching as AuditIdByCompany: flush after the row that passes 1047552
				// characters, then restart with a fresh header.
				if ( sb.Length > 1047552 ) {
					sql.ExecNon(sb);
					sb.Length = 0;
				}
			}
			if ( sb.Length > 0 ) {
				sql.ExecNon(sb);
			}
		}
	}
}
#pragma warning restore 1591
