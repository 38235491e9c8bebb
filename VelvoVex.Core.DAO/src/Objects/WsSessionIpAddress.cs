/*
 * Stores ws_session_ip_address records that pair a sid, a time, a server and a page with three
 * address strings taken from the sid, from TCP and from a header. Single records go through
 * Insert, which copies the generated id into Id, and through Update. Many records at once go
 * through BulkInsert, which packs rows into multi-row statements. SelectList and Select load rows
 * positionally through the private constructor.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System.Collections.Generic;
using System;
using System.Text;
using System.Linq;

namespace VelvoVex.Core.DAO.Objects
{
	[SqlName("ws_session_ip_address")]
	public class WsSessionIpAddress : IDbCrud
	{
		#region Properties
		[SqlName("id", PrimaryKey: true)]
		public long Id { get; private set; }

		[SqlName("t")]
		public DateTime T { get; private set; }

		[SqlName("sid")]
		public long Sid { get; private set; }

		[SqlName("server")]
		public string Server { get; private set; }

		[SqlName("as_page")]
		public string AsPage { get; private set; }

		[SqlName("ip_from_sid")]
		public string IpFromSid { get; private set; }

		[SqlName("ip_from_tcp")]
		public string IpFromTcp { get; private set; }

		[SqlName("ip_from_header")]
		public string IpFromHeader { get; private set; }

		#endregion

		#region ToString
		public override string ToString()
			=> $"[WsSessionIpAddress Id='{Id}' T='{T.MyDt()}' Sid='{Sid}' Server='{Server}' AsPage='{AsPage}' IpFromSid='{IpFromSid}' IpFromTcp='{IpFromTcp}' IpFromHeader='{IpFromHeader}' ]";

		public string ToString_PrimaryKey()
			=> $"[PK Id='{Id}' ]";

		#endregion


		#region Constructors

		/// <summary>
		/// Takes sid before t, while the private constructor takes id, t, sid; Id stays 0 until
		/// Insert assigns it.
		/// </summary>
		public WsSessionIpAddress(long sid, DateTime t, string server, string asPage, string ipFromSid, string ipFromTcp, string ipFromHeader)
		{
			this.Sid = sid;
			this.T = t;
			this.Server = server;
			this.AsPage = asPage;
			this.IpFromSid = ipFromSid;
			this.IpFromTcp = ipFromTcp;
			this.IpFromHeader = ipFromHeader;
		}

		private WsSessionIpAddress(long id, DateTime t, long sid, string server, string asPage, string ipFromSid, string ipFromTcp, string ipFromHeader)
		{
			this.Id = id;
			this.T = t;
			this.Sid = sid;
			this.Server = server;
			this.AsPage = asPage;
			this.IpFromSid = ipFromSid;
			this.IpFromTcp = ipFromTcp;
			this.IpFromHeader = ipFromHeader;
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

		public string Insert(ISql sql)
		{
			// Insert.
			string qry = SqlAtt.GetInsertQuery(this);
			sql.ExecNon(qry);

			this.Id = sql.LastInsertID;

			return qry;
		}

		#endregion

		#region Select
		public static WsSessionIpAddress? Select(ISql sql, long id)
		{
			// The id is passed through sql.Esc before it joins the where text; the first match is
			// returned, or null.
			string where = $"id = " + sql.Esc(id);

			List<WsSessionIpAddress> items = SelectList(sql, where);
			if (items.Count == 0)
			{
				return null;
			}

			return items[0];
		}

		public static List<WsSessionIpAddress> SelectList(ISql sql, string? @where = null)
		{
			List<WsSessionIpAddress> items = new List<WsSessionIpAddress>();

			string qry = @"SELECT id, t, sid, server, as_page, ip_from_sid, ip_from_tcp, ip_from_header FROM ws_session_ip_address";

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

					// Indexes 0 to 7 follow the SELECT list, and only ip_from_header is read with
					// GetStringN.
					WsSessionIpAddress item = new WsSessionIpAddress(/*id*/ rdr.GetInt64(column++), /*t*/ rdr.GetDateTime(column++), /*sid*/ rdr.GetInt64(column++), /*server*/ rdr.GetString(column++), /*as_page*/ rdr.GetString(column++), /*ip_from_sid*/ rdr.GetString(column++), /*ip_from_tcp*/ rdr.GetString(column++), /*ip_from_header*/ rdr.GetStringN(column++));

					items.Add(item);
				}
			}

			return items;
		}

		#endregion

		#region BulkInsert

		/// <summary>
		/// Sends every item as part of multi-row INSERT statements. Each batch starts with the
		/// header from GetInsertHeader, then joins rows with ', '.
		/// </summary>
		public static void BulkInsert(ISql sqlPar, IEnumerable<WsSessionIpAddress> items, bool includePrimaryKey = false)
		{
			// Empty input returns without touching the database.
			if (items.Count() == 0)
			{
				return;
			}

			StringBuilder sb = new StringBuilder();
			foreach (var item in items)
			{
				if (sb.Length == 0)
				{
					sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey));
				}
				else
				{
					sb.Append(", ");
				}

				sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

				// The check runs after a row is appended, so a batch is sent once it passes
				// 1047552 characters and can overshoot by one row; setting Length to 0 makes the
				// next item open a new header.
				if (sb.Length > 1047552)
				{
					sqlPar.ExecNon(sb);
					sb.Length = 0;
				}
			}

			// Sends the remainder; skipped when the last item itself triggered a send.
			if (sb.Length > 0)
			{
				sqlPar.ExecNon(sb);
			}
		}

		#endregion

		#endregion
	}

}
