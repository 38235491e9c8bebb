/*
 * Holds ws_ssl_version records: an SSL version and cipher string together with the login code,
 * client id, service name and method, sid, company code and server name. New records come from the
 * public constructor, which leaves Id and T unset. Insert copies LastInsertID into Id, and an
 * overload passes an EInsertOption through to query building. BulkInsert packs many records into
 * large multi-row statements using the same option, and SelectList rebuilds rows through the
 * private constructor.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System.Collections.Generic;
using System;
using System.Text;
using System.Linq;

namespace VelvoVex.Core.DAO.Objects
{
	[SqlName("ws_ssl_version")]
	public class WsSslVersion : IDbCrud
	{
		#region Properties
		[SqlName("id", true, true, false, false, true)]
		public int Id { get; private set; }

		/// <summary>
		/// Marked ReadOnly and absent from the public constructor, so it is default(DateTime) until
		/// the row is read back.
		/// </summary>
		[SqlName("t", ReadOnly: true)]
		public DateTime T { get; private set; }

		[SqlName("login_code")]
		public string LoginCode { get; private set; }

		[SqlName("client_id")]
		public int? ClientId { get; private set; }

		[SqlName("ssl_version")]
		public string SslVersion { get; private set; }

		[SqlName("ssl_cipher")]
		public string SslCipher { get; private set; }

		[SqlName("ws_name")]
		public string WsName { get; private set; }

		[SqlName("ws_method")]
		public string WsMethod { get; private set; }

		[SqlName("sid")]
		public long? Sid { get; private set; }

		[SqlName("comp_code")]
		public string CompCode { get; private set; }

		[SqlName("server_name")]
		public string ServerName { get; private set; }

		#endregion

		#region ToString
		/// <summary>
		/// Leaves out T.
		/// </summary>
		public override string ToString()
			=> $"[WsSslVersion Id='{Id}' LoginCode='{LoginCode}' ClientId='{ClientId}' SslVersion='{SslVersion}' SslCipher='{SslCipher}' WsName='{WsName}' WsMethod='{WsMethod}' Sid='{Sid}' CompCode='{CompCode}' ServerName='{ServerName}' ]";

		public string ToString_PrimaryKey()
			=> $"[PK Id='{Id}' ]";

		#endregion


		#region Constructors

		public WsSslVersion(string loginCode, int? clientId, string sslVersion, string sslCipher, string wsName, string wsMethod, long? sid, string compCode, string serverName)
		{
			this.LoginCode = loginCode;
			this.ClientId = clientId;
			this.SslVersion = sslVersion;
			this.SslCipher = sslCipher;
			this.WsName = wsName;
			this.WsMethod = wsMethod;
			this.Sid = sid;
			this.CompCode = compCode;
			this.ServerName = serverName;
		}

		private WsSslVersion(int id, DateTime t, string loginCode, int? clientId, string sslVersion, string sslCipher, string wsName, string wsMethod, long? sid, string compCode, string serverName)
		{
			this.Id = id;
			this.T = t;
			this.LoginCode = loginCode;
			this.ClientId = clientId;
			this.SslVersion = sslVersion;
			this.SslCipher = sslCipher;
			this.WsName = wsName;
			this.WsMethod = wsMethod;
			this.Sid = sid;
			this.CompCode = compCode;
			this.ServerName = serverName;
		}

		#endregion

		#region Methods and Functions

		#region Update and Insert
		public string Update(ISql sql)
		{
			string qry = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(qry);

			return qry;
		}

		/// <summary>
		/// Same as calling the overload with EInsertOption.Normal.
		/// </summary>
		public string Insert(ISql sql)
		{
			return Insert(sql, SqlAtt.EInsertOption.Normal);
		}

		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
		{
			string qry = SqlAtt.GetInsertQuery(this, insertOption: insertOption);
			sql.ExecNon(qry);

			// LastInsertID is cast to int to fit Id.
			this.Id = (int)sql.LastInsertID;

			return qry;
		}

		#endregion

		#region Select
		public static WsSslVersion? Select(ISql sql, int id)
		{
			string where = $"id = " + sql.Esc(id);

			List<WsSslVersion> items = SelectList(sql, where);
			if (items.Count == 0)
			{
				return null;
			}

			return items[0];
		}

		public static List<WsSslVersion> SelectList(ISql sql, string? @where = null)
		{
			List<WsSslVersion> items = new List<WsSslVersion>();

			string qry = @"SELECT id, t, login_code, client_id, ssl_version, ssl_cipher, ws_name, ws_method, sid, comp_code, server_name FROM ws_ssl_version";

			if (!string.IsNullOrEmpty(@where))
			{
				qry += " WHERE " + @where;
			}

			int column = 0;

			using (IRtMySqlDataReader rdr = sql.Exec(qry))
			{
				while (rdr.Read())
				{
					column = 0;

					// Eleven columns, 0 to 10, in SELECT order. id, t and login_code use the plain
					// getters, and every other column goes through an N-suffixed getter, such as
					// GetInt64N for the long? sid.
					WsSslVersion item = new WsSslVersion(/*id*/ rdr.GetInt32(column++), /*t*/ rdr.GetDateTime(column++), /*login_code*/ rdr.GetString(column++), /*client_id*/ rdr.GetInt32N(column++), /*ssl_version*/ rdr.GetStringN(column++), /*ssl_cipher*/ rdr.GetStringN(column++), /*ws_name*/ rdr.GetStringN(column++), /*ws_method*/ rdr.GetStringN(column++), /*sid*/ rdr.GetInt64N(column++), /*comp_code*/ rdr.GetStringN(column++), /*server_name*/ rdr.GetStringN(column++));

					items.Add(item);
				}
			}

			return items;
		}

		#endregion

		#region BulkInsert

		/// <summary>
		/// THIS METHOD WILL INSERT IN THE DATABASE !!
		/// </summary>
		public static void BulkInsert(ISql sql, IEnumerable<WsSslVersion> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Normal)
		{
			// Null or empty input returns without running any query.
			if (items == null || items.Count() == 0)
			{
				return;
			}

			StringBuilder sb = new StringBuilder();
			foreach (var item in items)
			{
				if (sb.Length == 0)
				{
					// The insert option reaches only the header; GetInsertRow gets
					// includePrimaryKey alone.
					sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
				}
				else
				{
					sb.Append(", ");
				}

				sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

				// The check follows each appended row, so a statement is sent once it passes
				// 1047552 characters, and the reset makes the next item open a fresh header.
				if (sb.Length > 1047552)
				{
					sql.ExecNon(sb);
					sb.Length = 0;
				}
			}

			// Sends whatever rows remain after the last threshold send.
			if (sb.Length > 0)
			{
				sql.ExecNon(sb);
			}
		}

		#endregion

		#endregion
	}

}
