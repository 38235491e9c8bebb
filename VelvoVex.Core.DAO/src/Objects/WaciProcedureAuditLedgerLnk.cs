/*
 * Maps one row of waci_procedure_audit_ledger_lnk, which links a ledger entry to a procedure audit
 * for a member code at a time and records the points outstanding after that step. The public
 * constructor builds an unsaved row with a null Id. Insert requires LedgerId to be set and stores
 * the generated key in Id, after which Update and InsertUpdate treat the row as written. Static
 * readers rebuild rows through the private constructor. Static deleters remove rows by member and
 * start time, by ledger, or by the procedure audit tied to a ledger. GetReport renders rows as a
 * fixed-width text table, either from a list or straight from a query.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Core.DAO.BI;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace VelvoVex.Core.DAO.Objects
{
	[SqlNameAttribute ("waci_procedure_audit_ledger_lnk")]
	public class WaciProcedureAuditLedgerLnk
	{
		[SqlNameAttribute ("id", true)]
		public int? Id { get; set; }

		[SqlNameAttribute ("ledger_id")]
		public int? LedgerId { get; set; }

		[SqlNameAttribute ("proc_audit_id")]
		public int? ProcAuditId { get; set; }

		/// <summary>
		/// InfId, T and MemCode have private setters and are assigned only by the two constructors,
		/// so they are fixed once an object is built.
		/// </summary>
		[SqlNameAttribute ("inf_id")]
		public int InfId { get; private set; }

		[SqlNameAttribute ("t")]
		public DateTime T { get; private set; }

		[SqlNameAttribute ("proc_id")]
		public int ProcId { get; set; }

		[SqlNameAttribute ("trigger_level_change")]
		public bool TriggerLevelChange { get; set; }

		[SqlNameAttribute ("mem_code")]
		public int MemCode { get; private set; }

		[SqlNameAttribute ("points_outstanding_after")]
		public decimal PointsOutstandingAfter { get; set; }

		public WaciProcedureAuditLedgerLnk (int infId, int memCode, DateTime t, int procId, bool triggerLevelChange, decimal pointsOutstandingAfter)
		{
			// A null Id marks the row as new, which Insert requires and InsertUpdate tests;
			// LedgerId also starts null and must be assigned before Insert.
			this.Id = null;
			this.LedgerId = null;
			ProcAuditId = null;
			this.InfId = infId;
			this.MemCode = memCode;
			// Only this constructor passes T through ZeroSeconds; the private constructor keeps
			// the database value exactly as read.
			this.T = t.ZeroSeconds ();
			this.ProcId = procId;
			this.TriggerLevelChange = triggerLevelChange;
			this.PointsOutstandingAfter = pointsOutstandingAfter;
		}

		/// <summary>
		/// Argument order follows the SELECT column order used by the readers below, so LedgerId is
		/// never null on a row read back, while ProcAuditId may be.
		/// </summary>
		private WaciProcedureAuditLedgerLnk (int id, DateTime t, int ledgerId, int? procAuditId, int infId, int procId, bool triggerLevelChange, int memCode, decimal pointsOutstandingAfter)
		{
			this.Id = id;
			this.T = t;
			this.LedgerId = ledgerId;
			this.ProcAuditId = procAuditId;
			this.InfId = infId;
			this.ProcId = procId;
			this.TriggerLevelChange = triggerLevelChange;
			this.MemCode = memCode;
			this.PointsOutstandingAfter = pointsOutstandingAfter;
		}

		public override string ToString ()
		{
			// Null Id and ProcAuditId print as 'null', but a null LedgerId prints as an empty
			// field, because string.Format writes a null argument as empty text.
			return string.Format ("[lnk id='{0}' led='{1}' procAudit='{2}' inf='{3}' proc='{4}' t='{5}' pointsAfter='{6:0.0}']", 
				Id == null ? "null" : Id.ToString (), LedgerId, ProcAuditId == null ? "null" : ProcAuditId.Value.ToString (), 
				InfId, ProcId, T.MyDt (), PointsOutstandingAfter);
		}

		public void Insert (ISql sqlPar)
		{
			// A row that already has an Id has been written once, so it is refused here to avoid a
			// second insert.
			if (Id != null)
				throw new Exception ("This records is not new, with Id = '" + Id.Value.ToString () + "'");

			if (LedgerId == null)
				throw new Exception ("Please set ledger ID before inserting");

			// The INSERT text comes from SqlAtt working on this object, so new columns need a
			// SqlNameAttribute to be written.
			string query = SqlAtt.GetInsertQuery (this);
			sqlPar.ExecNon (query);
			// LastInsertID is read straight after ExecNon so that it reflects this insert, and it
			// is narrowed to int.
			Id = (int)sqlPar.LastInsertID;
		}

		public void Update (ISql sqlPar)
		{
			if (Id == null)
				throw new Exception ("Cannot update a record which has not been written: " + ToString ());

			string query = SqlAtt.GetUpdateQuery (this);
			sqlPar.ExecNon (query);
		}

		public void InsertUpdate (ISql _sqlPar)
		{
			// A null Id routes to Insert, which also needs LedgerId set; otherwise the row is
			// rewritten through Update.
			if (Id == null) 
				Insert (_sqlPar);
			else
				Update (_sqlPar);
		}

		public static void DeleteFrom(ISql sqlPar, int memCode, DateTime dtStart) 
		{
			// Only the member filter is built here; the range over column t starting at dtStart,
			// with null as the other bound, is handed to SqlHelper.
			SqlHelper.ExecuteTimeRangedQuery (sqlPar, "DELETE FROM waci_procedure_audit_ledger_lnk", "mem_code = " + memCode.ToString(),"t", dtStart, null, "id");
		}

		public static List<WaciProcedureAuditLedgerLnk> GetWhereNotIn (ISql sqlPar, int memCode, DateTime dtStart, List<WaciProcedureAuditLedgerLnk> lIgnore)
		{
			List<WaciProcedureAuditLedgerLnk> l = new List<WaciProcedureAuditLedgerLnk> ();

			// With nothing to exclude, the method runs no query and returns an empty list, not
			// every row from dtStart onward.
			if (lIgnore.Count == 0)
				return l;

			// ListToIn supplies the text placed directly after NOT IN, built from the ignore list.
			string innards = RtConvert.ListToIn (lIgnore);

			string query = "SELECT id, t, ledger_id, proc_audit_id, inf_id, proc_id, trigger_level_change, mem_code, points_outstanding_after" +
				" FROM waci_procedure_audit_ledger_lnk WHERE mem_code = " + memCode.ToString () +
				" AND t >= " + sqlPar.Esc (dtStart) +
				" AND ID NOT IN " + innards;

			using (IRtMySqlDataReader dr = sqlPar.Exec (query)) {
				while (dr.Read ()) {
					// Reader ordinals follow the SELECT column order; proc_audit_id is read as a
					// nullable value to match the constructor's int? parameter.
					WaciProcedureAuditLedgerLnk lnk = new WaciProcedureAuditLedgerLnk 
						(dr.GetInt32 (0), dr.GetDateTime(1), dr.GetInt32(2), dr.GetInt32N (3), dr.GetInt32 (4), dr.GetInt32 (5), dr.GetBoolean (6), dr.GetInt32(7), dr.GetDecimal(8));
					l.Add (lnk);
				}
			}

			return l;
		}

		public static List<WaciProcedureAuditLedgerLnk> SelectList (ISql sqlPar, string where = null)
		{
			List<WaciProcedureAuditLedgerLnk> l = new List<WaciProcedureAuditLedgerLnk> ();

			string query = "SELECT id, t, ledger_id, proc_audit_id, inf_id, proc_id, trigger_level_change, mem_code, points_outstanding_after" +
				" FROM waci_procedure_audit_ledger_lnk";

			// A null or empty where returns the whole table; any other text is appended as raw SQL
			// after WHERE.
			if (!string.IsNullOrEmpty (where))
				query += " WHERE " + where;

			using (IRtMySqlDataReader dr = sqlPar.Exec (query)) {
				while (dr.Read ()) {
					WaciProcedureAuditLedgerLnk lnk = new WaciProcedureAuditLedgerLnk 
						(dr.GetInt32 (0), dr.GetDateTime(1), dr.GetInt32(2), dr.GetInt32N (3), dr.GetInt32 (4), dr.GetInt32 (5), dr.GetBoolean (6), dr.GetInt32(7), dr.GetDecimal(8));
					l.Add (lnk);
				}
			}

			return l;
		}

		public static List<WaciProcedureAuditLedgerLnk> SelectList_FromProcedure (ISql sqlPar, int procedures)
		{
			List<WaciProcedureAuditLedgerLnk> l = new List<WaciProcedureAuditLedgerLnk> ();

			string query = "SELECT id, t, ledger_id, proc_audit_id, inf_id, proc_id, trigger_level_change, mem_code, points_outstanding_after" +
				" FROM waci_procedure_audit_ledger_lnk WHERE proc_audit_id = " + procedures.ToString ();

			using (IRtMySqlDataReader dr = sqlPar.Exec (query)) {
				while (dr.Read ()) {
					WaciProcedureAuditLedgerLnk lnk = new WaciProcedureAuditLedgerLnk 
						(dr.GetInt32 (0), dr.GetDateTime(1), dr.GetInt32(2), dr.GetInt32N (3), dr.GetInt32 (4), dr.GetInt32 (5), dr.GetBoolean (6), dr.GetInt32(7), dr.GetDecimal(8));
					l.Add (lnk);
				}
			}

			return l;
		}

		public static List<WaciProcedureAuditLedgerLnk> SelectList_FromTime (ISql sqlPar, int memCode, DateTime dtStart, DateTime? dtEnd = null)
		{
			List<WaciProcedureAuditLedgerLnk> l = new List<WaciProcedureAuditLedgerLnk> ();

			// This SELECT leaves out mem_code, so ordinal 7 is points_outstanding_after and the
			// memCode argument fills that field instead.
			string query = "SELECT id, t, ledger_id, proc_audit_id, inf_id, proc_id, trigger_level_change, points_outstanding_after" +
				" FROM waci_procedure_audit_ledger_lnk WHERE mem_code = " + memCode.ToString ();

			// Without dtEnd the range is open from dtStart; with it, BETWEEN includes both ends,
			// so for 09:00 to 10:00 a row at exactly 10:00 is kept.
			if (dtEnd == null)
				query += " AND t >= " + sqlPar.Esc (dtStart);
			else
				query += " AND t BETWEEN " + sqlPar.Esc (dtStart) + " AND " + sqlPar.Esc (dtEnd.Value);

			using (IRtMySqlDataReader dr = sqlPar.Exec (query)) {
				while (dr.Read ()) {
					WaciProcedureAuditLedgerLnk lnk = new WaciProcedureAuditLedgerLnk 
						(dr.GetInt32 (0), dr.GetDateTime (1), dr.GetInt32 (2), dr.GetInt32N (3), dr.GetInt32 (4), dr.GetInt32 (5), dr.GetBoolean (6), memCode, dr.GetDecimal (7));
					l.Add (lnk);
				}
			}

			return l;
		}

		public static void DeleteByProcAuditId (ISql sqlPar, int ledgerId)
		{
			// Finds the audit linked to this ledger, then deletes every link sharing that
			// proc_audit_id, which includes links that belong to other ledgers.
			string query = "SELECT proc_audit_id FROM waci_procedure_audit_ledger_lnk WHERE ledger_id = " + ledgerId.ToString ();
			int? procAuditId = sqlPar.ExecScIntN (query);

			// A null result means no audit id was found, and nothing is deleted.
			if (procAuditId == null)
				return;

			query = "DELETE FROM waci_procedure_audit_ledger_lnk WHERE proc_audit_id = " + procAuditId.Value.ToString ();
			sqlPar.ExecNon (query);
		}

		public static void DeleteByLedgerId (ISql sqlPar, int ledgerId)
		{
			string query = "DELETE FROM waci_procedure_audit_ledger_lnk WHERE ledger_id = " + ledgerId.ToString ();
			sqlPar.ExecNon (query);
		}

		[DebuggerStepThrough]
		public static string GetReport (List<WaciProcedureAuditLedgerLnk> lLnk)
		{
			// Each border segment equals the field width plus one space on each side; negative
			// widths left-align, so header text sits left and data sits right, except l_chg.
			StringBuilder sb = new StringBuilder (1000);

			sb.Append ("+--------+---------------------+----------+----------+----------+------+-------+--------+\r\n");
			sb.AppendFormat ("| {0,-6} | {1,-19} | {2,-8} | {3,-8} | {4,-8} | {5,4} | {6,5} | {7,6} |\r\n",
				"id", "t", "ledger", "proc_aud", "inf", "proc", "l_chg", "p_aftr");
			sb.Append ("+--------+---------------------+----------+----------+----------+------+-------+--------+\r\n");

			foreach (WaciProcedureAuditLedgerLnk lnk in lLnk) {
				// A null LedgerId prints blank; points show one decimal, so 12.34 prints as 12.3.
				sb.AppendFormat ("| {0,6} | {1,19} | {2,8} | {3,8} | {4,8} | {5,4} | {6,-5} | {7,6:0.0} |\r\n",
					(lnk.Id == null ? "NULL" : lnk.Id.Value.ToString ()), lnk.T.MyDt (), lnk.LedgerId,
					(lnk.ProcAuditId == null ? "NULL" : lnk.ProcAuditId.Value.ToString ()),
					lnk.InfId, lnk.ProcId, 
					lnk.TriggerLevelChange, lnk.PointsOutstandingAfter);
			}

			sb.Append ("+--------+---------------------+----------+----------+----------+------+-------+--------+");

			return sb.ToString ();
		}

		[DebuggerStepThrough]
		public static string GetReport (ISql sqlPar, int memCode, DateTime dtMin)
		{
			StringBuilder sb = new StringBuilder (1000);

			// Uses the same layout as the list overload, but rows come straight from the reader
			// ordered by t; mem_code is not selected, so the decimal sits at ordinal 7.
			string query = "SELECT id, t, ledger_id, proc_audit_id, inf_id, proc_id, trigger_level_change, points_outstanding_after" +
				" FROM waci_procedure_audit_ledger_lnk WHERE mem_code = " + memCode.ToString () +
				" AND t >= " + sqlPar.Esc (dtMin).ToString () + " ORDER BY t";

			sb.Append ("+--------+---------------------+----------+----------+----------+------+-------+--------+\r\n");
			sb.AppendFormat ("| {0,-6} | {1,-19} | {2,-8} | {3,-8} | {4,-8} | {5,4} | {6,5} | {7,6} |\r\n",
				"id", "t", "ledger", "proc_aud", "inf", "proc", "l_chg", "p_aftr");
			sb.Append ("+--------+---------------------+----------+----------+----------+------+-------+--------+\r\n");

			using (IRtMySqlDataReader dr = sqlPar.Exec (query)) {
				while (dr.Read ()) {
					sb.AppendFormat ("| {0,6} | {1,19} | {2,8} | {3,8} | {4,8} | {5,4} | {6,-5} | {7,6:0.0} |\r\n",
						(dr.GetInt32(0)), 
						(dr.GetDateTime(1).MyDt()),
						(dr.GetInt32(2)),
						(dr.IsDBNull(3) ? "NULL" : dr.GetInt32 (3).ToString ()),
						(dr.GetInt32 (4)),
						(dr.GetInt32 (5)), 
						(dr.GetBoolean (6)), 
						(dr.GetDecimal (7)));
				}	
			}

			sb.Append ("+--------+---------------------+----------+----------+----------+------+-------+--------+");

			return sb.ToString ();
		}
	}

}
