/*
 * Maps tg_not_employ_map rows, keyed by member code and time, each with an optional reason. The
 * public constructor builds new entries for Insert and Update, which get their SQL text from
 * SqlAtt, run it with ExecNon, and return the query text. Select and SelectList read rows back
 * through the private constructor. BulkInsert joins many rows into multi-row insert statements and
 * flushes the buffer whenever it passes a size threshold.
 */
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;
using System.ComponentModel;
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Diagnostics;

namespace VelvoVex.Core.DAO.Objects
{
	[SqlName("tg_not_employ_map")]
	public class TgNotEmployMap : IDbCrud
	{
		[SqlName("mem_code", PrimaryKey: true)]	public int MemCode { get; private set; }
		[SqlName("t", PrimaryKey: true)]	public DateTime T { get; private set; }
		/// <summary>
		/// A null text value maps to a null Reason in both directions. Any other value is parsed
		/// into an EReason.
		/// </summary>
		[SqlName("reason")] public string _reason { get { if (! Reason.HasValue) return null; return Reason.GetEnumDescription(); } set { if (value == null) { Reason = null; } else Reason = (EReason)EnumExtension.Parse(typeof(EReason), value); } }
		public EReason? Reason { get; private set; }
		[SqlName("created", ReadOnly: true)]	public DateTime Created { get; private set; }
		
		#region "overrides"
		[DebuggerStepThrough]
		public override string ToString() { return $"[TgNotEmployMap MemCode='{this.MemCode}' T='{this.T.MyDt()}' Reason='{Reason}' ]"; }
		[DebuggerStepThrough]
		public string ToString_PrimaryKey() { return $"[PK MemCode='{this.MemCode}' T='{this.T.MyDt()}' ]"; }
		#endregion

		#region "constructors"
		[DebuggerStepThrough]
		public TgNotEmployMap(int memCode, DateTime t, EReason? reason) { this.MemCode = memCode; this.T = t; this.Reason = reason; }
		[DebuggerStepThrough]
		private TgNotEmployMap(int memCode, DateTime t, string reason, DateTime created) { this.MemCode = memCode; this.T = t; this._reason = reason; this.Created = created; }
		#endregion

		#region "database access"
		[DebuggerStepThrough]
		public string Update(ISql sql)
		{
			string query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);
			return query;
		}

		[DebuggerStepThrough]
		public string Insert(ISql sql) { return Insert(sql, SqlAtt.EInsertOption.update); }

		[DebuggerStepThrough]
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
		{
			// Passes true in the position where BulkInsert passes its includePrimaryKey argument.
			string query = SqlAtt.GetInsertQuery(this, true, insertOption);
			sql.ExecNon(query);
			return query;
		}

		[DebuggerStepThrough]
		public static TgNotEmployMap Select(ISql sql, int memCode, DateTime t)
		{
			// Both key values pass through sql.Esc before being placed in the filter.
			string where = "mem_code = " + sql.Esc(memCode) + " AND t = " + sql.Esc(t);
			List<TgNotEmployMap> retVal = SelectList(sql, where);
			if (retVal.Count == 0) return null;
			return retVal[0];
		}

		[DebuggerStepThrough]
		public static List<TgNotEmployMap> SelectList(ISql sql, string? where = null)
		{
			List<TgNotEmployMap> retVal = new List<TgNotEmployMap>();

			string query = "SELECT mem_code, t, reason, created FROM tg_not_employ_map";
			if (!string.IsNullOrEmpty(where))
				query += " WHERE " + where;

			int index = 0;
			using (IRtMySqlDataReader dr = sql.Exec(query))
			{
				while (dr.Read())
				{
					index = 0;
					// The reason column is read with GetStringN, so a NULL reason reaches the
					// constructor as null.
					TgNotEmployMap tgNotEmployMapTemp = new TgNotEmployMap(
						memCode: dr.GetInt32(index++),
						t: dr.GetDateTime(index++),
						reason: dr.GetStringN(index++),
						created: dr.GetDateTime(index++)
					);
					retVal.Add(tgNotEmployMapTemp);
				}
			}
			return retVal;
		}
		
		[DebuggerStepThrough]
		public static void BulkInsert(ISql sql, IEnumerable<TgNotEmployMap> items, bool includePrimaryKey = true, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.update)
		{
			// A null or empty sequence returns without running any statement.
			if (items == null || !items.Any()) return;

			StringBuilder sb = new StringBuilder();
			foreach (TgNotEmployMap tgNotEmployMap in items)
			{
				// The header is written only when the buffer is empty: for the first item and for
				// the first item after each flush. Later items are joined with ", ". For example,
				// three items yield header+row1, ", "+row2, ", "+row3 as one statement.
				if (sb.Length == 0)
					sb.Append(SqlAtt.GetInsertHeader(tgNotEmployMap, includePrimaryKey, insertOption));
				else
					sb.Append(", ");

				sb.Append(SqlAtt.GetInsertRow(tgNotEmployMap, includePrimaryKey));

				// Each sql statement can have an upper limit.
				// Execute the SQL query if it's buffer reaches 1023 KB (leaving 1 KB for the closing query <, the Data-Packet-Header> and any other unseen delta)
				if (sb.Length > 1047552)
				{
					// The size check runs after a row is appended, so one statement can exceed the
					// threshold by at most one row. Clearing the buffer makes the next item start
					// a fresh header.
					sql.ExecNon(sb);
					sb.Length = 0;
				}
			}

			// Execute any remaining Sql that is pending
			if (sb.Length > 0)
				sql.ExecNon(sb);
		}
		#endregion

		#region "E N U M S"
		/// <summary>
		/// The Description strings are the text values that _reason reads and writes.
		/// </summary>
		public enum EReason
		{
			[Description("before_employment")]
			beforeEmployment,
			[Description("between_employment")]
			betweenEmployment,
			[Description("after_employment")]
			afterEmployment,
			[Description("agency_veh_miss")]
			agencyVehMiss,
			[Description("unknown")]
			unknown,
			[Description("work_other_company")]
			workOtherCompany,
			[Description("no_activity")]
			noActivity,
			[Description("dead_zone")]
			deadZone,
		}
		#endregion
	}
}
