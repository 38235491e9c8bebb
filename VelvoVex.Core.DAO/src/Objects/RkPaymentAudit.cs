/*
 * Loads rows of the rk_payment_audit table. Each row holds one insert, update or delete on a
 * payment, with the payment's column values, the mysql_user value and the audit time. Rows come
 * only through Select and SelectList, which read columns by position into the private constructor.
 * Update and Insert throw, so the IDbCrud members exist but nothing is written. The nested
 * EAuditDml and EPayState enums carry Description text, and the _auditDml and _payState properties
 * convert that text to and from the enum values.
 */
namespace VelvoVex.Core.DAO.Objects
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Text;
	using System.Diagnostics;
	using VelvoVex.Data.DataClients.MySqlConnector;
	using VelvoVex.Data.DataClients.Interface;

	[SqlName("rk_payment_audit")]
	public class RkPaymentAudit : IDbCrud
	{
		/// <summary>
		/// AuditId is the key that Select looks up, and ToString_PrimaryKey prints it.
		/// </summary>
		[SqlName("audit_id", true, true, false, false, true)]
		public int AuditId { get; private set; }
		[SqlName("audit_t", false, true, false, true)]
		public DateTime AuditT { get; private set; }
		/// <summary>
		/// Reading this gives the Description text of AuditDml, and writing it parses the column
		/// text back, so the stored form is lower-case text.
		/// </summary>
		[SqlName("audit_dml")]
		public string _auditDml
		{
			get
			{
				return AuditDml.GetEnumDescription();
			}

			set
			{
				AuditDml = (EAuditDml)EnumExtension.Parse(typeof(EAuditDml), value);
			}
		}

		public EAuditDml AuditDml { get; private set; }


		/// <summary>
		/// The Description strings are what audit_dml holds, and they are matched when rows are
		/// loaded.
		/// </summary>
		public enum EAuditDml
		{
			[Description("insert")]
			insert = 0,
			[Description("update")]
			update = 1,
			[Description("delete")]
			delete = 2,
		}

		/// <summary>
		/// Id copies the payment's id column and is not this table's key; several audit rows can
		/// carry the same Id.
		/// </summary>
		[SqlName("id")]
		public int Id { get; private set; }
		[SqlName("mem_code")]
		public int MemCode { get; private set; }
		[SqlName("week_monday")]
		public DateTime WeekMonday { get; private set; }
		[SqlName("comp_code")]
		public string? CompCode { get; private set; }
		[SqlName("site_no")]
		public int SiteNo { get; private set; }
		[SqlName("tg_account_code")]
		public string? TgAccountCode { get; private set; }
		[SqlName("pay_state")]
		public string _payState
		{
			get
			{
				return PayState.GetEnumDescription();
			}

			set
			{
				PayState = (EPayState)EnumExtension.Parse(typeof(EPayState), value);
			}
		}

		public EPayState PayState { get; private set; }

		/// <summary>
		/// Some descriptions, such as "demo-foc", differ from the member names, so the column text
		/// maps to a member only through its Description.
		/// </summary>
		public enum EPayState
		{
			[Description("unpaid")]
			unpaid = 0,
			[Description("paid")]
			paid = 1,
			[Description("demo-foc")]
			demofoc = 2,
			[Description("data-deleted")]
			datadeleted = 3,
			[Description("out-of-scope-foc")]
			outofscopefoc = 4,
			[Description("written-off")]
			writtenoff = 5,
		}

		[SqlName("charged_amount")]
		public decimal? ChargedAmount { get; private set; }
		/// <summary>
		/// Here the ledger id is a signed long? read with GetInt64N, where RkPayment uses ulong?.
		/// </summary>
		[SqlName("sales_ledger_lines_id")]
		public long? SalesLedgerLinesId { get; private set; }
		/// <summary>
		/// Provenance stays as the raw number in this class, with no enum conversion.
		/// </summary>
		[SqlName("provenance")]
		public UInt64 Provenance { get; private set; }
		[SqlName("profile_list")]
		public String? ProfileList { get; private set; }
		[SqlName("mysql_user")]
		public String MysqlUser { get; private set; }
		[SqlName("created", false, true, false, true)]
		public DateTime Created { get; private set; }
		[SqlName("updated", false, true, false, true)]
		public DateTime Updated { get; private set; }
		[DebuggerStepThrough]
		public override String ToString()
		{
			// AuditT, Created and Updated are not in this text, and WeekMonday goes through MyDt.
			return String.Format("[RkPaymentAudit " +
				"AuditId='{0}' " +
				"AuditDml='{1}' " +
				"Id='{2}' " +
				"MemCode='{3}' " +
				"WeekMonday='{4}' " +
				"CompCode='{5}' " +
				"SiteNo='{6}' " +
				"TgAccountCode='{7}' " +
				"PayState='{8}' " +
				"ChargedAmount='{9}' " +
				"SalesLedgerLinesId='{10}' " +
				"Provenance='{11}' " +
				"ProfileList='{12}' " +
				"MysqlUser='{13}' " +
				"]",
				AuditId,
				AuditDml,
				Id,
				MemCode,
				WeekMonday.MyDt(),
				CompCode,
				SiteNo,
				TgAccountCode,
				PayState,
				ChargedAmount,
				SalesLedgerLinesId,
				Provenance,
				ProfileList,
				MysqlUser
				);
		}

		[DebuggerStepThrough]
		public String ToString_PrimaryKey()
		{
			return String.Format("[PK " +
				"AuditId='{0}' " +
				"]",
				AuditId
				);
		}

		#region CONSTRUCTOR for Database
		[DebuggerStepThrough]
		private RkPaymentAudit(int auditId, DateTime auditT, String auditDml, int id, int memCode, DateTime weekMonday, String? compCode, int siteNo, String? tgAccountCode, String payState, decimal? chargedAmount, long? salesLedgerLinesId, UInt64 provenance, String? profileList, String mysqlUser, DateTime created, DateTime updated)
		{
			AuditId = auditId;
			AuditT = auditT;
			// These assignments go through the setters of _auditDml and _payState, which parse the
			// column text into AuditDml and PayState.
			_auditDml = auditDml;
			Id = id;
			MemCode = memCode;
			WeekMonday = weekMonday;
			CompCode = compCode;
			SiteNo = siteNo;
			TgAccountCode = tgAccountCode;
			_payState = payState;
			ChargedAmount = chargedAmount;
			SalesLedgerLinesId = salesLedgerLinesId;
			Provenance = provenance;
			ProfileList = profileList;
			MysqlUser = mysqlUser;
			Created = created;
			Updated = updated;
		}
		#endregion

		#region DATABASE FUNCTION(s)

		[DebuggerStepThrough]
		public String Update(ISql sql)
		{
			// This throws whenever it is called, even though IDbCrud has an Update member.
			throw new Exception("Cannot UPDATE, this table is read-only.");
		}

		[DebuggerStepThrough]
		public String Insert(ISql sql)
		{
			// Like Update, this throws on every call.
			throw new Exception("Cannot INSERT, this table is read-only.");
		}

		[DebuggerStepThrough]
		public static RkPaymentAudit? Select(ISql sql,
		  int auditId)
		{
			// The id goes through sql.Esc before it is joined into the filter.
			string where = "audit_id = " + sql.Esc(auditId);
			var list = SelectList(sql, where);
			if (list.Count == 0) return null;
			return list[0];
		}

		[DebuggerStepThrough]
		public static List<RkPaymentAudit> SelectList(ISql sql,
			string? where = null)
		{
			var list = new List<RkPaymentAudit>();
			// The seventeen columns must stay in the same order as the private constructor's
			// parameters, because the reader reads them by position.
			var query = "SELECT audit_id, audit_t, audit_dml, id, mem_code, week_monday, comp_code, site_no, tg_account_code, pay_state, charged_amount, sales_ledger_lines_id, provenance, profile_list, mysql_user, created, updated FROM rk_payment_audit";
			if (!String.IsNullOrEmpty(where))
			{
				query += " WHERE " + where;
			}

			int colIdx = 0;
			using (var rdr = sql.Exec(query))
			{
				while (rdr.Read())
				{
					// colIdx goes back to 0 so each row is read from its first column.
					colIdx = 0;
					var x = new RkPaymentAudit(
						rdr.GetInt32(colIdx++),
						rdr.GetDateTime(colIdx++),
						rdr.GetString(colIdx++),
						rdr.GetInt32(colIdx++),
						rdr.GetInt32(colIdx++),
						rdr.GetDateTime(colIdx++),
						rdr.GetStringN(colIdx++),
						rdr.GetInt32(colIdx++),
						rdr.GetStringN(colIdx++),
						rdr.GetString(colIdx++),
						rdr.GetDecimalN(colIdx++),
						rdr.GetInt64N(colIdx++),
						rdr.GetUInt64(colIdx++),
						rdr.GetStringN(colIdx++),
						rdr.GetString(colIdx++),
						rdr.GetDateTime(colIdx++),
						rdr.GetDateTime(colIdx++)
						);
					list.Add(x);

				}
			}

			return list;
		}
		#endregion
	}
}
