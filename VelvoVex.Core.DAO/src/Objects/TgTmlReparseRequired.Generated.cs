using System;
using System.Collections.Generic;
using System.Diagnostics;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;


namespace VelvoVex.Core.DAO.Objects {

	/// <summary>
	/// Instances of the class <c>TgTmlReparseRequired</c> represent rows
	/// of records from 'TgTmlReparseRequired'.
	/// </summary>
	[SqlName("tg_tml_reparse_required", false, true, false, false, false)]
	public class TgTmlReparseRequired {
		/// <summary>Gets the MemCode.</summary>
		[SqlName("mem_code", true, true, false, false, false)]
		public int MemCode { get; private set; }

		/// <summary>Gets the ReparseStart.</summary>
		[SqlName("reparse_start", false, true, false, false, false)]
		public DateTime ReparseStart { get; set; }

		/// <summary>Gets the ReparseQueued.</summary>
		[SqlName("reparse_queued", false, true, false, false, false)]
		public bool ReparseQueued { get; set; }

		/// <summary>Gets the Created.</summary>
		[SqlName("created", false, true, false, true, false)]
		public DateTime Created { get; private set; }

		/// <summary>Gets the Updated.</summary>
		[SqlName("updated", false, true, false, true, false)]
		public DateTime Updated { get; private set; }


		/// <summary>
		/// Convert this tiny object to a string.
		/// </summary>
		/// <returns>
		/// A convenient and human-readable string representation of this instance.
		/// </returns>
		[DebuggerStepThrough]
		public override string ToString() {
			// Created and Updated are left out of this text.
			return string.Format("[TgTmlReparseRequired MemCode='{0}' ReparseStart='{1}' ReparseQueued='{2}' ]", MemCode, ReparseStart.MyDt(), ReparseQueued);
		}


	/// <summary>
	/// Create an instance by specifying all writable properties.
	/// </summary>
	/// <remarks>
	/// <p>Use this constructor typically when you create an instances which you
	///   might insert into the database, e.g. <c>new TgTmlReparseRequired(...).Insert(sql)</c>.
	/// </remarks>
	/// <param name="memCode">Initial value of the corresponding property.</param>
	/// <param name="reparseStart">Initial value of the corresponding property.</param>
	/// <param name="reparseQueued">Initial value of the corresponding property.</param>
	[DebuggerStepThrough]
	public TgTmlReparseRequired(int memCode, DateTime reparseStart, bool reparseQueued) {
		// Created and Updated keep default(DateTime) here; only instances built by SelectList
		// carry the stored values.
		this.MemCode = memCode;
		this.ReparseStart = reparseStart;
		this.ReparseQueued = reparseQueued;
	}

	/// <summary>
	/// Create a fully specified instance.
	/// </summary>
	/// <param name="memCode">Initial value of the corresponding property.</param>
	/// <param name="reparseStart">Initial value of the corresponding property.</param>
	/// <param name="reparseQueued">Initial value of the corresponding property.</param>
	/// <param name="created">Initial value of the corresponding property.</param>
	/// <param name="updated">Initial value of the corresponding property.</param>
	[DebuggerStepThrough]
	private TgTmlReparseRequired(int memCode, DateTime reparseStart, bool reparseQueued, DateTime created, DateTime updated) {
		this.MemCode = memCode;
		this.ReparseStart = reparseStart;
		this.ReparseQueued = reparseQueued;
		this.Created = created;
		this.Updated = updated;
	}


		/// <summary>
		/// Update matching row in database with this insance.
		/// </summary>
		/// <param name="sqlNdb"></param>
		/// <returns>The executed query.</returns>
		[DebuggerStepThrough]
		public string Update(ISql sqlNdb) {
			string query = SqlAtt.GetUpdateQuery(this);
			sqlNdb.ExecNon(query);
			return query;
		}


		/// <summary>
		/// Insert row in database with this insance.
		/// </summary>
		/// <param name="sqlNdb"></param>
		/// <returns>The executed query.</returns>
		[DebuggerStepThrough]
		public string Insert(ISql sqlNdb) {
			// The query is returned only after ExecNon has run, so the caller sees the exact
			// statement executed. An exception from ExecNon skips the return.
			string query = SqlAtt.GetInsertQuery(this, true, SqlAtt.EInsertOption.None);
			sqlNdb.ExecNon(query);
			return query;
		}


		/// <summary>
		/// Select an instance.
		/// </summary>
		/// <param name="sqlNdb">Command Object.</param>
		/// <param name="memCode">Value for 'MemCode'.</param>
		/// <returns>The matching instance, or <c>null</c>.</returns>
		[DebuggerStepThrough]
		public static TgTmlReparseRequired Select(ISql sqlNdb, int memCode) {
			string where = "mem_code = " + memCode;
			// No ORDER BY is given, so if several rows share this memCode, the one returned is
			// whichever the database lists first.
			List<TgTmlReparseRequired> list = SelectList(sqlNdb, where);
			if (list.Count == 0) return null;
			return list[0];
		}


		/// <summary>
		/// Select a list of instances of type <c>TgTmlReparseRequired</c> from the database.
		/// </summary>
		/// <param name="sqlNdb">Command Object.</param>
		/// <param name="where">The where-clause of this database select.</param>
		/// <returns>Returns a <c>List</c> of <c>TgTmlReparseRequired</c> objects.</returns>
		/// <example>
		/// <code>
		/// <![CDATA[ISql sqlNbdc = new SqlNdbc();
		/// List<TgTmlReparseRequired> list = TgTmlReparseRequired.SelectList(sqlNbdc, "length" + sqlEdit.Gt(10));
		/// foreach (TgTmlReparseRequired tm in list) { ... }]]>
		/// </code>
		/// </example>
		[DebuggerStepThrough]
		public static List<TgTmlReparseRequired> SelectList(ISql sqlNdb, string where = null) {
			List<TgTmlReparseRequired> list = new List<TgTmlReparseRequired>();
			// Columns are read by position, so their order here must match the reader calls below
			// and the parameter order of the private constructor.
			string query = "SELECT mem_code, reparse_start, reparse_queued, created, updated FROM tg_tml_reparse_required";
			// A null or empty where selects every row of the table.
			if (!string.IsNullOrEmpty(where)) query += " WHERE " + where;

			int fno = 0;
			using (IRtMySqlDataReader reader = sqlNdb.Exec(query)) {
				while (reader.Read()) {
					// fno restarts at 0 for every row, so each row reads columns 0 to 4 in the
					// order of the SELECT.
					fno = 0;
					TgTmlReparseRequired tm = new TgTmlReparseRequired(
						reader.GetInt32(fno++),
						reader.GetDateTime(fno++),
						reader.GetBoolean(fno++),
						reader.GetDateTime(fno++),
						reader.GetDateTime(fno++));

					list.Add(tm);
				}

			}

			return list;
		}

	}

}
