/*
 * Maps rows of tg_child_payment_audit to objects. Each row records one insert, update or delete
 * against a child payment, with that payment's column values plus an id and a timestamp t. The
 * code here only reads: SelectList runs a fixed column list with an optional WHERE clause and
 * builds each object through the private constructor in column order, and Select fetches one row
 * by id. The DML kind and the pay state are held as enums and carried as their description strings
 * through _dml and _payState.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
	[SqlName("tg_child_payment_audit")]
	public class TgChildPaymentAudit
	{
		/// <summary>
		/// Each member's Description is the text that _dml reads from and writes to the dml column.
		/// </summary>
		public enum EDml
		{
			[Description("insert")] insert,
			[Description("update")] update,
			[Description("delete")] delete
		}

		[SqlName("id", PrimaryKey: true)] public int Id { get; }
		/// <summary>
		/// t is ReadOnly for the attribute mapping, and only the row-reading constructor fills it.
		/// </summary>
		[SqlName("t", Nullable: false, ReadOnly: true)] public DateTime T { get; }
		/// <summary>
		/// Converts between the dml column string and Dml. The getter gives the enum's description,
		/// so EDml.update yields "update", and the setter parses such a string back to the enum.
		/// </summary>
		[SqlName("dml", Nullable: false)]

		public string _dml
		{
			get { return Dml.GetEnumDescription(); }
			set { Dml = (EDml) EnumExtension.Parse(typeof (EDml), value); }
		}
		public EDml Dml { get; private set; }

		[SqlName("service_code", Nullable: false)] public string ServiceCode { get; private set; }
		[SqlName("o_id", Nullable: false)] public long OId { get; private set; }
		[SqlName("week_monday", Nullable: false)] public DateTime WeekMonday { get; private set; }
		[SqlName("comp_code", Nullable: false)] public string CompCode { get; private set; }

		[SqlName("pay_state", Nullable: false)]
		public string _payState
		{
			get { return PayState.GetEnumDescription(); }
			set { PayState = ((EPayState) EnumExtension.Parse(typeof (EPayState), value)); }
		}
		public EPayState PayState { get; private set; }
		[SqlName("charged_amount")] public decimal? ChargedAmount { get; private set; }
		[SqlName("sales_ledger_lines_id")] public long? SalesLedgerLinesId { get; private set; }
		[SqlName("card_rec_id")] public long? CardRecId { get; private set; }
		[SqlName("site_no")] public int? SiteNo { get; private set; }
		[SqlName("tg_account_code")] public string TgAccountCode { get; private set; }
		[SqlName("merge_from_o_id")] public long? MergeFromOId { get; private set; }
		[SqlName("flags")] public Int16 Flags { get; private set; }
		[SqlName("method")] public string Method { get; private set; }
		[SqlName("user_mem_code")] public int? UserMemCode { get; private set; }

		public override string ToString()
		{
			return $"[TgChildPaymentAudit Id='{Id}' Dml='{Dml}' ServiceCode='{ServiceCode}' OId='{OId}' WeekMonday='{WeekMonday.MyDt()}' CompCode='{CompCode}'" +
					$" PayState='{PayState}' ChargedAmount='{ChargedAmount}' SalesLedgerLinesId='{SalesLedgerLinesId}' CardRecId='{CardRecId}' SiteNo='{SiteNo}'" +
					$" TgAccountCode='{TgAccountCode}' MergeFromOId='{MergeFromOId}' Flags='{Flags}' Method='{Method}' UserMemCode='{UserMemCode}' ]";
		}

		/// <summary>
		/// Builds an audit entry in code. Id and T are left at their defaults, because only the
		/// row-reading constructor sets them.
		/// </summary>
		public TgChildPaymentAudit(EDml dml, string serviceCode, long oId, DateTime weekMonday, string compCode, EPayState payState,
				decimal? chargedAmount, long? salesLedgerLinesId, long? cardRecId, int? siteNo, string tgAccountCode,
				long? mergeFromOId, Int16 flags, string method, Int32? userMemCode)
		{
			Dml = dml;
			ServiceCode = serviceCode;
			OId = oId;
			WeekMonday = weekMonday;
			CompCode = compCode;
			PayState = payState;
			ChargedAmount = chargedAmount;
			SalesLedgerLinesId = salesLedgerLinesId;
			CardRecId = cardRecId;
			SiteNo = siteNo;
			TgAccountCode = tgAccountCode;
			MergeFromOId = mergeFromOId;
			Flags = flags;
			Method = method;
			UserMemCode = userMemCode;
		}

		/// <summary>
		/// Called by SelectList. The dml and payState values arrive as raw column strings and are
		/// parsed through the underscore properties, while id and t come straight from the row.
		/// </summary>
		private TgChildPaymentAudit(int id, DateTime t, string dml, string serviceCode, long oId, DateTime weekMonday, string compCode, string payState,
				decimal? chargedAmount, long? salesLedgerLinesId, long? cardRecId, int? siteNo, string tgAccountCode,
				long? mergeFromOId, Int16 flags, string method, Int32? userMemCode)
		{
			Id = id;
			T = t;
			_dml = dml;
			ServiceCode = serviceCode;
			OId = oId;
			WeekMonday = weekMonday;
			CompCode = compCode;
			_payState = payState;
			ChargedAmount = chargedAmount;
			SalesLedgerLinesId = salesLedgerLinesId;
			CardRecId = cardRecId;
			SiteNo = siteNo;
			TgAccountCode = tgAccountCode;
			MergeFromOId = mergeFromOId;
			Flags = flags;
			Method = method;
			UserMemCode = userMemCode;
		}

		/// <summary>
		/// The id is escaped before use. Returns the row with that id, or null when there is none.
		/// </summary>
		public static TgChildPaymentAudit Select(ISql sql, int id)
		{
			string where = $"id = {sql.Esc(id)}";

			List<TgChildPaymentAudit> list = SelectList(sql, where);
			if (list.Count == 0) return null;
			return list[0];
		}

		/// <summary>
		/// The where text is appended unchanged, so values in it must be escaped by the caller.
		/// Null or empty returns every audit row.
		/// </summary>
		public static List<TgChildPaymentAudit> SelectList(ISql sql, string where = null)
		{
			List<TgChildPaymentAudit> list = new List<TgChildPaymentAudit>();

			string q = "SELECT id, t, dml, service_code, o_id, week_monday, comp_code, pay_state, charged_amount, sales_ledger_lines_id, card_rec_id, site_no, tg_account_code, merge_from_o_id, flags, method, user_mem_code FROM tg_child_payment_audit";
			if (!String.IsNullOrEmpty(where)) q += " WHERE " + where;

			//ID Position, maintained with new fields or code field move
			int id = 0;

			using (var reader = sql.Exec(q))
			{
				while (reader.Read())
				{
					// The index is reset for each row, and each id++ walks the SELECT list from
					// left to right, so the getter order must match it exactly. Index 0 is id, 2
					// is dml, 7 is pay_state, and 14 is flags, read as a 16-bit signed integer.
					id = 0;
					TgChildPaymentAudit obj = new TgChildPaymentAudit(
							reader.GetInt32(id++),
							reader.GetDateTime(id++),
							reader.GetString(id++),
							reader.GetString(id++),
							reader.GetInt64(id++),
							reader.GetDateTime(id++),
							reader.GetStringN(id++),
							reader.GetString(id++),
							reader.GetDecimalN(id++),
							reader.GetInt64N(id++),
							reader.GetInt64N(id++),
							reader.GetInt32N(id++),
							reader.GetStringN(id++),
							reader.GetInt64N(id++),
							reader.GetInt16(id++),
							reader.GetStringN(id++),
							reader.GetInt32N(id++)
									);
					list.Add(obj);
				}
			}

			return list;
		}
	}
}
