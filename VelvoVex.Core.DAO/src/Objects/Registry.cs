/*
 * Maps one row of the registry table, identified by a key name and a server name, to an object and
 * back. Update and Insert build their SQL through SqlAtt from the SqlName attributes on the
 * properties, run it with ExecNon and return the query text. Select and SelectList read rows with
 * a hand-written SELECT, and its column order must match the reader indexes used to construct each
 * object.
 */
using System;
using System.Collections.Generic;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
	[SqlName("registry")]
	public class Registry
	{
		#region properties

		[SqlName("key_name", true)]
		public string KeyName { get; private set; }

		[SqlName("server_name", true, true)]
		public string ServerName { get; private set; }

		[SqlName("value")]
		public string Value { get; set; }

		[SqlName("last_update", ReadOnly: true)]
		public DateTime LastUpdate { get; private set; }

		#endregion properties

		#region ctor

		public override string ToString()
		{
			return string.Format("[Registry KeyName='{0}' ServerName='{1}' Value='{2}' ]", KeyName, ServerName, Value);
		}

		public Registry(string keyName, string serverName, string value)
		{
			KeyName = keyName;
			ServerName = serverName;
			Value = value;
		}

		/// <summary>
		/// Used by SelectList so that LastUpdate, which the public constructor leaves at its
		/// default, is filled from the database.
		/// </summary>
		private Registry(string keyName, string serverName, string value, DateTime lastUpdate)
		{
			KeyName = keyName;
			ServerName = serverName;
			Value = value;
			LastUpdate = lastUpdate;
		}

		#endregion ctor

		#region DataAccess

		public string Update(ISql sql)
		{
			var query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);
			return query;
		}

		public string Insert(ISql sql)
		{
			var query = SqlAtt.GetInsertQuery(this, insertOption: SqlAtt.EInsertOption.InsertIgnore);
			sql.ExecNon(query);

			return query;
		}

		public static Registry Select(ISql sql, string keyName, string serverName)
		{
			var where = "key_name = " + sql.Esc(keyName)
								+ " AND server_name = " + sql.Esc(serverName);
			var lst = SelectList(sql, where);
			// If several rows match, the first one read is returned; no match gives null.
			if (lst.Count == 0)
				return null;
			return lst[0];
		}

		public static List<Registry> SelectList(ISql sql, string where = null)
		{
			var lst = new List<Registry>();

			var query = "SELECT key_name, server_name, value, last_update FROM registry";
			// A null or empty where selects every row of the table.
			if (!string.IsNullOrEmpty(where))
				query += " WHERE " + where;

			var i = 0;
			using (var rdr = sql.Exec(query))
			{
				while (rdr.Read())
				{
					// The index restarts at 0 for each row, and the four reads follow the SELECT
					// column order key_name, server_name, value, last_update; only value is read
					// through GetStringN.
					i = 0;
					var reg = new Registry(rdr.GetString(i++), rdr.GetString(i++), rdr.GetStringN(i++), rdr.GetDateTime(i++));
					lst.Add(reg);
				}
			}

			return lst;
		}

		#endregion DataAccess
	}
}
