/*
 * Maps rows of ws_backoff, where the key is a company code, a server name and a t_hour time. Each
 * row carries a delay rate and a tally. The caller supplies the whole key, so Insert reads back no
 * generated id and builds its query with the OnDuplicateKeyUpdate option. Select matches all three
 * key columns, and SelectList loads rows with an optional raw filter. ServerName and Tally can be
 * changed after construction, and the other values are fixed once built.
 */
using MySqlConnector;
using System;
using System.Collections.Generic;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects {
	[SqlName("ws_backoff")]
	public class WsBackoff {
		[SqlName("comp_code", PrimaryKey: true)]
		public String CompCode { get; private set; }
	
		[SqlName("server_name", PrimaryKey: true)]
		public String ServerName { get; set; }
	
		[SqlName("t_hour", PrimaryKey: true)]
		public DateTime THour { get; private set; }
	
		[SqlName("delay_rate")]
		public Int32 DelayRate { get; private set; }
	
		[SqlName("tally")]
		public Int32 Tally { get; set; }
	
		[SqlName("created", ReadOnly: true)]
		public DateTime Created { get; private set; }
	
		public override String ToString() {
			return $"[WsBackoff CompCode='{CompCode}' ServerName='{ServerName}' THour='{THour.MyDt()}' DelayRate='{DelayRate}' Tally='{Tally}' ]";
		}
	
		///<summary>
		///For constructing an object BEFORE it is inserted. This allows us to query the object for its values before it exists.
		///This is useful when creating other objects that need the information that this object will have when it is inserted.
		///</summary>
		public WsBackoff(String compCode, String serverName, DateTime tHour, Int32 delayRate, Int32 tally) {
			// All three key values come from the caller. Created stays DateTime.MinValue because
			// the database sets that read-only column.
			this.CompCode = compCode;
			this.ServerName = serverName;
			this.THour = tHour;
			this.DelayRate = delayRate;
			this.Tally = tally;
			this.Created = new DateTime();
		}
	
		private WsBackoff(String compCode, String serverName, DateTime tHour, Int32 delayRate, Int32 tally, DateTime created) {
			this.CompCode = compCode;
			this.ServerName = serverName;
			this.THour = tHour;
			this.DelayRate = delayRate;
			this.Tally = tally;
			this.Created = created;
		}

		#region SqlAtt Simple Methods

		public String Update(ISql sql) {
			String query = this.GetUpdateQuery();
			sql.ExecNon(query);
			return query;
		}

		public String Insert(ISql sql) {
			// This is the only insert here built with OnDuplicateKeyUpdate, not None.
			String query = this.GetInsertQuery(true, SqlAtt.EInsertOption.OnDuplicateKeyUpdate);
			sql.ExecNon(query);
			return query;
		}

		/// <summary>
		/// Filters on the whole key: comp_code, server_name and t_hour.
		/// </summary>
		public static WsBackoff Select(ISql sql, String compCode, String serverName, DateTime tHour) {
			// The time is escaped and compared for equality. A stored t_hour differing by even a
			// second from tHour gives no match, and Select returns null.
			List<WsBackoff> list = SelectList(sql, $"comp_code = {sql.Esc(compCode)} AND server_name = {sql.Esc(serverName)} AND t_hour = {sql.Esc(tHour)}");
			if (list.Count == 0) return null;
			return list[0];
		}

		public static List<WsBackoff> SelectList(ISql sql, string where = null) {
			List<WsBackoff> list = new List<WsBackoff>();
			string query = "SELECT comp_code, server_name, t_hour, delay_rate, tally, created FROM ws_backoff";
			// Without a filter every row is returned. A filter is appended as raw SQL.
			if (!string.IsNullOrEmpty(where)) query += $" WHERE {where}";
			
			int index;
	
			using (var reader = sql.Exec(query)) {
				while (reader.Read()) {
					index = 0;
					// Positions 0 to 5 follow the SELECT list: comp_code, server_name, t_hour,
					// delay_rate, tally, created.
					WsBackoff obj = new WsBackoff(
						reader.GetString (index++), 
						reader.GetString(index++), 
						reader.GetDateTime(index++), 
						reader.GetInt32 (index++), 
						reader.GetInt32 (index++), 
						reader.GetDateTime(index++)
					);
					list.Add(obj);
				}
			}
			return list;
		}

		#endregion
	}
}
