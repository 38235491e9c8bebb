/*
 * Maps rows of ws_hit_transactions, each recording a hit count for a company code and server name.
 * The time T is a read-only column filled by the database. Insert stores a new row and copies the
 * generated id into Id. SelectList and Select read rows back, and Update rewrites an existing one
 * through the generated query.
 */
using MySqlConnector;
using System;
using System.Collections.Generic;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects {
	[SqlName("ws_hit_transactions")]
	public class WsHitTransactions {
		[SqlName("id", PrimaryKey: true)]
		public Int32 Id { get; private set; }
	
		[SqlName("t", ReadOnly: true)]
		public DateTime T { get; private set; }
	
		[SqlName("comp_code")]
		public String CompCode { get; private set; }
	
		[SqlName("server_name")]
		public String ServerName { get; private set; }
	
		[SqlName("hits")]
		public Int32 Hits { get; private set; }
	
		public override String ToString() {
			return $"[WsHitTransactions Id='{Id}' T='{T.MyDt()}' CompCode='{CompCode}' ServerName='{ServerName}' Hits='{Hits}' ]";
		}
	
		///<summary>
		///For constructing an object BEFORE it is inserted. This allows us to query the object for its values before it exists.
		///This is useful when creating other objects that need the information that this object will have when it is inserted.
		///</summary>
		public WsHitTransactions(String compCode, String serverName, Int32 hits) {
			// Id is 0 and T is DateTime.MinValue until the row is saved and reloaded. T is marked
			// read-only, so only a load gives its real value.
			this.Id = 0;
			this.CompCode = compCode;
			this.ServerName = serverName;
			this.Hits = hits;
			this.T = new DateTime();
		}
	
		private WsHitTransactions(Int32 id, DateTime t, String compCode, String serverName, Int32 hits) {
			this.Id = id;
			this.T = t;
			this.CompCode = compCode;
			this.ServerName = serverName;
			this.Hits = hits;
		}

		#region SqlAtt Simple Methods

		public String Update(ISql sql) {
			String query = this.GetUpdateQuery();
			sql.ExecNon(query);
			return query;
		}

		public String Insert(ISql sql) {
			String query = this.GetInsertQuery(false, SqlAtt.EInsertOption.None);
			sql.ExecNon(query);
			// Assigned after ExecNon so that Id holds this row's generated key.
			this.Id = (int)sql.LastInsertID;
			return query;
		}

		public static WsHitTransactions Select(ISql sql, Int32 id) {
			// The id is an Int32, so it is formatted into the filter as a bare number. No match
			// gives null.
			List<WsHitTransactions> list = SelectList(sql, $"id = {id}");
			if (list.Count == 0) return null;
			return list[0];
		}

		public static List<WsHitTransactions> SelectList(ISql sql, string where = null) {
			List<WsHitTransactions> list = new List<WsHitTransactions>();
			string query = "SELECT id, t, comp_code, server_name, hits FROM ws_hit_transactions";
			if (!string.IsNullOrEmpty(where)) query += $" WHERE {where}";
			
			int index;
	
			using (var reader = sql.Exec(query)) {
				while (reader.Read()) {
					index = 0;
					// This private constructor takes id and t first, unlike the public one. Its
					// order matches the SELECT list: id, t, comp_code, server_name, hits.
					WsHitTransactions obj = new WsHitTransactions(
						reader.GetInt32 (index++), 
						reader.GetDateTime(index++), 
						reader.GetString(index++), 
						reader.GetString(index++), 
						reader.GetInt32 (index++)
					);
					list.Add(obj);
				}
			}
			return list;
		}

		#endregion
	}
}
