#nullable disable warnings

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Lib;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;
using SqlAtt = VelvoVex.Data.DataClients.MySqlConnector.SqlAtt;


namespace VelvoVex.Core.DAO.Objects {
	/// <summary>
	/// source tables:
	/// `optifleet_company`
	/// </summary>
	[SqlName("optifleet_company", false, true, false, false, false)]
	public class OptifleetCompany : IDbCrud {
		/// <summary>
		/// Id has a private setter, so it is set only from a database row or from LastInsertID
		/// after Insert. A new object holds 0.
		/// </summary>
		[SqlName("id", true, true, false, false, true)]
		public int Id { get; private set; }

		[SqlName("comp_code", false, true, false, false, false)]
		public string CompCode { get; set; }

		[SqlName("is_live", false, true, false, false, false)]
		public bool IsLive { get; set; }

		[SqlName("username", false, true, false, false, false)]
		public string Username { get; set; }

		[SqlName("pass", false, true, false, false, false)]
		public string Pass { get; set; }

		[SqlName("last_run", false, true, false, false, false)]
		public DateTime? LastRun { get; set; }

		[SqlName("total_runs", false, true, false, false, false)]
		public int TotalRuns { get; set; }

		[SqlName("in_error", false, true, false, false, false)]
		public bool InError { get; set; }

		[SqlName("last_error", false, true, false, false, false)]
		public string? LastError { get; set; }

		[SqlName("last_driver_download_count", false, true, false, false, false)]
		public int LastDriverDownloadCount { get; set; }

		[SqlName("last_vu_download_count", false, true, false, false, false)]
		public int LastVuDownloadCount { get; set; }

		/// <summary>
		/// Created and Updated have private setters and no constructor argument. On a new object
		/// they stay at the DateTime default until it is selected again.
		/// </summary>
		[SqlName("created", false, true, false, true, false)]
		public DateTime Created { get; private set; }

		[SqlName("updated", false, true, false, true, false)]
		public DateTime Updated { get; private set; }

		/*************** STANDARD FUNCTIONS ****************/

		public override string ToString() {
			// Created and Updated are left out of this text.
			return $"[OptifleetCompany Id='{Id}' CompCode='{CompCode}' IsLive='{IsLive}' Username='{Username}' Pass='{(string.IsNullOrEmpty(Pass) ? Pass : "****")}' LastRun='{LastRun.MyDt()}' TotalRuns='{TotalRuns}' InError='{InError}' LastError='{LastError}' LastDriverDownloadCount='{LastDriverDownloadCount}' LastVuDownloadCount='{LastVuDownloadCount}' ]";
		}

		public string ToString_PrimaryKey() {
			return $"[PK Id='{Id}' ]";
		}

		/// Constructor for creating a new object and inserting it into the database on Insert()
		public OptifleetCompany(string compCode, bool isLive, string username, string pass, DateTime? lastRun, int totalRuns, bool inError, string? lastError, int lastDriverDownloadCount, int lastVuDownloadCount) {
			CompCode = compCode;
			IsLive = isLive;
			Username = username;
			Pass = pass;
			LastRun = lastRun;
			TotalRuns = totalRuns;
			InError = inError;
			LastError = lastError;
			LastDriverDownloadCount = lastDriverDownloadCount;
			LastVuDownloadCount = lastVuDownloadCount;
		}

		/// Constructor for creating an Object and populating it from the database
		private OptifleetCompany(int id, string compCode, bool isLive, string username, string pass, DateTime? lastRun, int totalRuns, bool inError, string? lastError, int lastDriverDownloadCount, int lastVuDownloadCount, DateTime created, DateTime updated) {
			Id = id;
			CompCode = compCode;
			IsLive = isLive;
			Username = username;
			Pass = pass;
			LastRun = lastRun;
			TotalRuns = totalRuns;
			InError = inError;
			LastError = lastError;
			LastDriverDownloadCount = lastDriverDownloadCount;
			LastVuDownloadCount = lastVuDownloadCount;
			Created = created;
			Updated = updated;
		}


		/* IDbCrud Standard Functions
         * 
         * These functions 
         * - Enable objects to be inserted, updated, selected and deleted
         * - Enable collections of objects to be selected
         */

		/// <summary>
		/// Updates the current object in the db using the give sql connection
		/// </summary>
		/// <returns>
		/// Returns the MySql query string used to update the object
		/// </returns>
		public string Update(ISql sql) {
			string query = SqlAtt.GetUpdateQuery(this);

			sql.ExecNon(query);
			return query;
		}

		/// <summary>
		/// Inserts the current object into the database using the given sql connection
		/// </summary>
		/// <param name="sql">Sql connection object</param>
		/// <returns>
		/// Returns the MySql query string used to insert the object
		/// </returns>
		public string Insert(ISql sql) {
			return Insert(sql, SqlAtt.EInsertOption.kNone);
		}

		/// <summary>
		/// Inserts the current object into the database using the given sql connection
		/// </summary>
		/// <param name="sql">Sql connection object</param>
		/// <param name="insertOption">SQL insert option to use</param>
		/// <returns>
		/// Returns the MySql query string used to insert the object
		/// </returns>
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption) {
			string query = SqlAtt.GetInsertQuery(this, false, insertOption);

			sql.ExecNon(query);
			// The id is read straight after the insert on the same sql object and narrowed to int.
			// Created and Updated are not refreshed here.
			Id = (int)sql.LastInsertID;
			return query;
		}

		/// <summary>
		/// Selects an object from the database
		/// </summary>
		/// <param name="sql">Sql connection object</param>
		/// <param name="id">Unique identifier</param>
		/// <returns>
		/// Object populated from the database
		/// </returns>
		public static OptifleetCompany Select(ISql sql, int id) {
			// The column name is unqualified to match the unqualified FROM in SelectList.
			string where = "id = " + sql.Esc(id);

			List<OptifleetCompany> l = SelectList(sql, where);
			// Returns null when no row matches. Otherwise only the first row is used.
			return l.Count == 0 ? null : l[0];
		}

		/// <summary>
		/// Selects a list of OptifleetCompany objects from the database
		/// </summary>
		/// <param name="sql">Sql connection object</param>
		/// <param name="where">SQL where condition to filter by, e.g. "column = 1"</param>
		/// <returns>
		/// List of Object populated from the database
		/// </returns>
		public static List<OptifleetCompany> SelectList(ISql sql, string where = null) {
			List<OptifleetCompany> l = new List<OptifleetCompany>();
			// The column order here fixes the reader order below. Add or move a column in both
			// places together.
			string query = @"SELECT id, comp_code, is_live, username, pass, last_run, total_runs, in_error, last_error, last_driver_download_count, last_vu_download_count, created, updated FROM optifleet_company";

			if (!string.IsNullOrEmpty(where))
				query += " WHERE " + where;

			int idx = 0;

			using (IRtMySqlDataReader r = sql.Exec(query)) {
				while (r.Read()) {
					// idx restarts at 0 for each row, so every row is read from its first column.
					idx = 0;

					// Arguments are evaluated left to right, so each idx++ reads the next column
					// in query order. last_run is the only column read as nullable.
					OptifleetCompany t = new OptifleetCompany(r.GetInt32(idx++), r.GetString(idx++), r.GetBoolean(idx++), r.GetString(idx++), r.GetString(idx++), r.GetDateTimeN(idx++), r.GetInt32(idx++), r.GetBoolean(idx++), r.GetString(idx++), r.GetInt32(idx++), r.GetInt32(idx++), r.GetDateTime(idx++), r.GetDateTime(idx++));

					l.Add(t);
				}
			}

			return l;
		}


		/// <summary>
		/// Bulk [high performance] inserts a list of OptifleetCompany objects into the database
		/// </summary>
		/// <param name="sql">Sql connection object</param>
		/// <param name="items">List of objects to bulk insert</param>
		/// <param name="includePrimaryKey">Include the primary key in the insert statement</param>
		/// <param name="insertOption">SQL insert option to use</param>
		/// <returns>
		/// Void
		/// </returns>
		public static void BulkInsert(
			ISql sql,
			IEnumerable<OptifleetCompany> items,
			bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.kNone) {

			// Nothing to do?
			if (items == null || items.Count() == 0)
				return;

			StringBuilder sb = new StringBuilder();

			foreach (OptifleetCompany item in items) {
				// Start a new query
				if (sb.Length == 0) {
					// The header is built from the first item of each batch, so every statement
					// sent starts with its own INSERT header.
					sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
				} else {
					sb.Append(", ");
				}

				// The size check comes after this append, so a statement can pass 1047552
				// characters by up to one row.
				sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

				// Once the query passes 1047552 bytes - execute it and build another
				if (sb.Length > 1047552) {
					sql.ExecNon(sb);
					// Clearing the builder makes the next item start a new statement with a fresh
					// header.
					sb.Length = 0;
				}
			}

			if (sb.Length > 0) {
				// Sends the last partial batch. The builder is empty here only when the final item
				// triggered a send.
				sql.ExecNon(sb);
			}
		}
	}
}
