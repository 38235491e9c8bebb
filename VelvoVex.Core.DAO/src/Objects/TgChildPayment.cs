/*
 * Maps one row of the tg_child_payment table to an object and back; a row is keyed by service
 * code, o_id and week Monday. SelectList reads rows: it adds an optional WHERE clause to a fixed
 * column list and passes each reader row through the private constructor in column order. Select
 * narrows that read to one key. Insert and Update pass the object to SqlAtt, which builds the SQL
 * from the SqlName attributes; they run it through the ISql client and return the query text. The
 * pay state is held as an enum but stored as its description string through _payState.
 */
using System;
using System.Collections.Generic;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
	/// <summary>
	/// Describes a child payment for a park-in.
	/// 
	/// pay_state = 'M'an, '+' = already paid, 'A'uto
	/// charged_amount = the amount that need to be paid, at given time.
	///
	/// WARN : caller is responsible to check for ChargedAmount, and put pay_state to 'A' (Auto) if ChargedAmount = Zero (exact charge).
	///
	/// </summary>
	[SqlName("tg_child_payment")]
	public class TgChildPayment
	{
		[SqlName("service_code", PrimaryKey: true)] public string ServiceCode { get; }
		[SqlName("o_id", PrimaryKey: true)] public long OId { get; }
		[SqlName("week_monday", PrimaryKey: true)] public DateTime WeekMonday { get; }
		[SqlName("comp_code", Nullable: false)] public string CompCode { get; }

		/// <summary>
		/// _payState is the column-bound form of PayState. Reading it gives the enum's description
		/// string, and writing it parses a string back to the enum, so PayState and the stored
		/// pay_state text describe the same value.
		/// </summary>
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
		[SqlName("flags")] public UInt16 Flags { get; private set; }
		[SqlName("method")] public string Method { get; private set; }
		[SqlName("user_mem_code")] public int? UserMemCode { get; private set; }

		/// <summary>
		/// Created and Updated are marked ReadOnly for the attribute mapping. Only the row-reading
		/// constructor sets them, so objects built by the public constructors keep default DateTime
		/// values.
		/// </summary>
		[SqlName("created", Nullable: false, ReadOnly: true)] public DateTime Created { get; private set; }
		[SqlName("updated", Nullable: false, ReadOnly: true)] public DateTime Updated { get; private set; }

		public override string ToString()
		{
			// Flags is printed as four hex digits, so a value of 5 shows as 0x0005 and 300 shows
			// as 0x012C.
			return $"[TgChildPayment ServiceCode='{ServiceCode}' OId='{OId}' WeekMonday='{WeekMonday.MyDate()}' CompCode='{CompCode}' PayState='{PayState}' ChargedAmount='{ChargedAmount}' SalesLedgerLinesId='{SalesLedgerLinesId}' CardRecId='{CardRecId}' SiteNo='{SiteNo}' TgAccountCode='{TgAccountCode}' MergeFromOId='{MergeFromOId}' Flags='0x{Flags:X4}' Method='{Method}' UserMemCode='{UserMemCode}']";
		}

		/// <summary>
		/// Full constructor for a row built in code; it takes PayState directly as the enum.
		/// </summary>
		public TgChildPayment(string serviceCode, long oId, DateTime weekMonday, string compCode, EPayState payState,
				decimal? chargedAmount, long? salesLedgerLinesId, long? cardRecId, int? siteNo, string tgAccountCode,
				long? mergeFromOId, UInt16 flags, string method, Int32? userMemCode)
		{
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
		/// Short form for a fresh row: the charge, ledger line, account code, merge source, method
		/// and user are all null, and Flags is 0.
		/// </summary>
		public TgChildPayment(string serviceCode, long oId, DateTime weekMonday, string compCode, EPayState payState,
				long? cardRecId, int? siteNo)
		{
			ServiceCode = serviceCode;
			OId = oId;
			WeekMonday = weekMonday;
			CompCode = compCode;
			PayState = payState;
			ChargedAmount = null;
			SalesLedgerLinesId = null;
			CardRecId = cardRecId;
			SiteNo = siteNo;
			TgAccountCode = null;
			MergeFromOId = null;
			Flags = 0;
			Method = null;
			UserMemCode = null;
		}

		/// <summary>
		/// Called by SelectList. It takes pay_state as the raw column string and routes it through
		/// _payState to parse it, and it fills the created and updated timestamps that the public
		/// constructors leave unset.
		/// </summary>
		private TgChildPayment(string serviceCode, long oId, DateTime weekMonday, string compCode, string payState,
				decimal? chargedAmount, long? salesLedgerLinesId, long? cardRecId, int? siteNo, string tgAccountCode,
				long? mergeFromOId, UInt16 flags, string method, Int32? userMemCode, DateTime created, DateTime updated)
		{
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
			Created = created;
			Updated = updated;
		}

		/// <summary>
		/// SqlAtt builds the statement from this object's attributed properties; it runs without a
		/// result set, and the SQL text is returned to the caller.
		/// </summary>
		public string Update(ISql sql)
		{
			string q = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(q);
			return q;
		}

		public string Insert(ISql sql)
		{
			string q = SqlAtt.GetInsertQuery(this);
			sql.ExecNon(q);
			return q;
		}

		/// <summary>
		/// Each key part is escaped with sql.Esc before it goes into the WHERE text. Returns the
		/// first matching row, or null when none matches; these three columns are the attributed
		/// primary key.
		/// </summary>
		public static TgChildPayment Select(ISql sql, string serviceCode, long oId, DateTime weekMonday)
		{
			string where =
				$"service_code = {sql.Esc(serviceCode)}" +
				$" AND o_id = {sql.Esc(oId)}" +
				$" AND week_monday = {sql.Esc(weekMonday)}";

			List<TgChildPayment> list = SelectList(sql, where);
			if (list.Count == 0) return null;
			return list[0];
		}

		/// <summary>
		/// The where text is appended unchanged after WHERE, so any values in it must be escaped by
		/// the caller. Null or empty selects every row of the table.
		/// </summary>
		public static List<TgChildPayment> SelectList(ISql sql, string where = null)
		{
			List<TgChildPayment> list = new List<TgChildPayment>();

			string q = "SELECT service_code, o_id, week_monday, comp_code, pay_state, charged_amount," +
				" sales_ledger_lines_id, card_rec_id, site_no, tg_account_code, merge_from_o_id, flags, method, user_mem_code," +
				" created, updated" +
				" FROM tg_child_payment";
			if (!String.IsNullOrEmpty(where)) q += " WHERE " + where;

			//ID Position, maintained with new fields or code field move
			int id = 0;

			using (var reader = sql.Exec(q))
			{
				while (reader.Read())
				{
					// The column index restarts at zero for each row, and each id++ advances it in
					// the same order as the SELECT list. A column added to or moved in the query
					// must be moved in this argument list too. The N-suffixed getters are used for
					// the nullable columns; for example, index 4 is pay_state, read as a plain
					// string.
					id = 0;
					TgChildPayment obj = new TgChildPayment(reader.GetString(id++), reader.GetInt64(id++), reader.GetDateTime(id++), reader.GetStringN(id++), reader.GetString(id++),
						reader.GetDecimalN(id++), reader.GetInt64N(id++), reader.GetInt64N(id++), reader.GetInt32N(id++), reader.GetStringN(id++),
						reader.GetInt64N(id++),
						reader.GetUInt16(id++), reader.GetStringN(id++), reader.GetInt32N(id++),
						reader.GetDateTime(id++), reader.GetDateTime(id++));
					list.Add(obj);
				}
			}

			return list;
		}
	}
}
