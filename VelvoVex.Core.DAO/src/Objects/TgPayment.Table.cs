using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Linq;
using System.Data;
using System.Text;
using System.Diagnostics;
using System.Diagnostics.Contracts;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;




namespace VelvoVex.Core.DAO.Objects
{
	//**********************************************************
	// Class TgPayment:
	//**********************************************************

	[SqlName("tg_payment", false, true, false, false, false)]
	public partial class TgPayment: IDbCrud
	{
		#region Data members

		#region Keys

		/// <summary>
		/// o_table row-ID (Null not defined), not null
		/// </summary>
		[SqlName("o_id", true, true, false, false, false)]
		public long OId { get; private set; }
		/// <summary>
		/// Week which payment covers (usually Monday. Occasionally TgPayment periods may not match usual weeks.), (Null not defined), date-type, not null
		/// </summary>
		[SqlName("week_monday", true, true, false, false, false)]
		public DateTime WeekMonday { get; private set; }

		#endregion Keys

		/// <summary>
		/// Not NULL
		/// </summary>
		[SqlName("comp_code", false, true, false, false, false)]
		public string CompCode { get; private set; }
		/// <summary>
		/// Last time the record was updated automatically.  DEFAULT CURRENT_TIMESTAMP, not null
		/// </summary>
		[SqlName("last_update", false, true, false, true, false)]
		public DateTime LastUpdate { get; private set; }
		/// <summary>
		/// Character version of PayState enum
		/// </summary>
		[SqlName("pay_state", false, true, false, false, false)]
		public string _payState
		{ 
			// pay_state is read and written through this string, and PayState holds the parsed
			// enum.
			get
			{
				return PayState.GetEnumDescription();
			}
			set
			{
				// Every load passes the stored text through here to set PayState.
				PayState = (EPayState)EnumExtension.Parse(typeof(EPayState),value);
			}
		}

		/// <summary>
		/// Original type: decimal(9,2)
		/// </summary>
		[SqlName("charged_amount", false, true, false, false, false)]
		public decimal? ChargedAmount { get; private set; }
		/// <summary>
		/// Original type: bigint(20) unsigned
		/// </summary>
		[SqlName("sales_ledger_lines_id", false, true, false, false, false)]
		public ulong? SalesLedgerLinesId { get; private set; }
		/// <summary>
		/// Original type: bigint(20)
		/// </summary>
		[SqlName("card_rec_id", false, true, false, false, false)]
		public long? CardRecId { get; private set; }
		/// <summary>
		/// Original type: int(11)
		/// </summary>
		[SqlName("site_no", false, true, false, false, false)]
		public int? SiteNo { get; private set; }
		/// <summary>
		/// Original type: varchar(30)
		/// </summary>
		[SqlName("tg_account_code", false, true, false, false, false)]
		public string TgAccountCode { get; private set; }
		/// <summary>
		/// Original type: bigint(20)
		/// </summary>
		[SqlName("merge_from_o_id", false, true, false, false, false)]
		public long? MergeFromOId { get; private set; }
		/// <summary>
		/// Bit pattern: 0x01: User admin issue, 0x02: Fuel merge, 0x04: Multicard merge, 0x10 Smart21 delete, 0x40: payment failed on download attempt, 0x80: Card failed ACE assessment, 0x100 Not all cards checked during authorisation, 0x200 External TRUCKER flags, 0x300 TRUCKER user download delete.      (see enum RtdType::EPaymentFlags), 1, not null
		/// </summary>
		[SqlName("flags", false, true, false, false, false)]
		public EPaymentFlags Flags 
		{
			// Flags and _flags share one value. The getter casts _flags to EPaymentFlags, and the
			// setter stores it back as ulong.
			get { return (EPaymentFlags)_flags; }
			set {  _flags = (ulong)value; }
		}
		/// <summary>
		/// enum (RtdType.PaymentFlags)
		/// </summary>
		public ulong _flags
		{ 
			// _flags has no SqlName, so only Flags maps to the flags column. The loading
			// constructor fills _flags directly with the raw value.
			get;
			private set;
		}
		/// <summary>
		/// Original type: varchar(10)
		/// </summary>
		[SqlName("method", false, true, false, false, false)]
		public string Method { get; private set; }
		/// <summary>
		/// Original type: int(11)
		/// </summary>
		[SqlName("user_mem_code", false, true, false, false, false)]
		public int? UserMemCode { get; private set; }
		#endregion Data members

		#region Generated methods

		//==========================================================
		[System.Diagnostics.DebuggerStepThrough]
		public override string ToString()
		{
			// LastUpdate is left out of this text.
			return string.Format("[TgPayment OId='{0}' WeekMonday='{1}' CompCode='{2}' PayState='{3}' ChargedAmount='{4}' SalesLedgerLinesId='{5}' CardRecId='{6}' SiteNo='{7}' TgAccountCode='{8}' MergeFromOId='{9}' Flags='{10}' Method='{11}' UserMemCode='{12}' ]", OId, WeekMonday.MyDate(), CompCode, PayState, ChargedAmount, SalesLedgerLinesId, CardRecId, SiteNo, TgAccountCode, MergeFromOId, Flags, Method, UserMemCode);
		}

		//==========================================================
		[System.Diagnostics.DebuggerStepThrough]
		public string ToString_PrimaryKey()
		{
			// The key is o_id plus week_monday, and neither is generated by the database.
			return string.Format("[PK OId='{0}' WeekMonday='{1}' ]", OId, WeekMonday.MyDt());
		}

		//==========================================================
		[System.Diagnostics.DebuggerStepThrough]
		public TgPayment(long oId, DateTime weekMonday, string compCode, EPayState payState, decimal? chargedAmount, ulong? salesLedgerLinesId, long? cardRecId, int? siteNo, string tgAccountCode, long? mergeFromOId, EPaymentFlags flags, string method, int? userMemCode)
		{
			// Constructor for new rows. The caller supplies both key parts, and LastUpdate stays
			// DateTime.MinValue in memory until the row is read back.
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


		//==========================================================
		/// <summary>
		/// This is normally hidden and instead Load should be used.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		private TgPayment(long oId, DateTime weekMonday, string compCode, DateTime lastUpdate, string payState, decimal? chargedAmount, ulong? salesLedgerLinesId, long? cardRecId, int? siteNo, string tgAccountCode, long? mergeFromOId, ulong flags, string method, int? userMemCode)
		{
			// Takes pay_state as text and flags as a raw ulong, the forms the reader returns.
			OId = oId;
			WeekMonday = weekMonday;
			CompCode = compCode;
			LastUpdate = lastUpdate;
			// Assigning through the property runs the parse in its setter, which sets PayState.
			_payState = payState;
			ChargedAmount = chargedAmount;
			SalesLedgerLinesId = salesLedgerLinesId;
			CardRecId = cardRecId;
			SiteNo = siteNo;
			TgAccountCode = tgAccountCode;
			MergeFromOId = mergeFromOId;
			_flags = flags;
			Method = method;
			UserMemCode = userMemCode;
		}


		//==========================================================
		/// <summary>
		/// Update this entire row
		/// </summary>
		/// <returns>SQL query</returns>
		[System.Diagnostics.DebuggerStepThrough]
		public string Update(ISql sql)
		{
			string query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);
			return query;
		}


		//==========================================================
		/// <summary>
		/// Performs an INSERT in the database
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		public string Insert(ISql sql)
		{
			return Insert(sql, SqlAtt.EInsertOption.Normal);
		}

		//==========================================================
		/// <summary>
		/// Performs an INSERT in the database
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
		{
			// true is the same value BulkInsert defaults to here, because o_id and week_monday
			// come from the caller. No id is read back.
			string query = SqlAtt.GetInsertQuery(this, true, insertOption);
			sql.ExecNon(query);
			return query;
		}


		//**********************************************************
		[System.Diagnostics.DebuggerStepThrough]
		public static TgPayment Select(ISql sql, long oId, DateTime weekMonday)
		{
			// Both key parts are required, so at most one row matches.
			string where = "o_id = " + sql.Esc(oId) + " AND week_monday = " + sql.Esc(weekMonday);
			List<TgPayment> tgPayments = SelectList(sql, where);
			if (tgPayments.Count == 0) { return null; }
			return tgPayments[0];
		}

		//**********************************************************
		[System.Diagnostics.DebuggerStepThrough]
		public static List<TgPayment> SelectList(ISql sql, string where = null)
		{
			List<TgPayment> list = new List<TgPayment>();
			// This column order must match the reader indices and the private constructor.
			string query = "SELECT o_id, week_monday, comp_code, last_update, pay_state, charged_amount, sales_ledger_lines_id, card_rec_id, site_no, tg_account_code, merge_from_o_id, flags, method, user_mem_code FROM tg_payment";
			// where is appended verbatim and must already be escaped. Null or empty returns all
			// rows.
			if (!string.IsNullOrEmpty(where)) { query += " WHERE " + where; }
			int n = 0;
			using (IRtMySqlDataReader dataReader = sql.Exec(query))
				while (dataReader.Read())
				{
					n = 0;
					TgPayment item = new TgPayment(
						dataReader.GetInt64(n++), 
						dataReader.GetDateTime(n++), 
						dataReader.GetStringN(n++), 
						dataReader.GetDateTime(n++), 
						dataReader.GetString(n++), 
						dataReader.GetDecimalN(n++), 
						dataReader.GetUInt64N(n++), 
						dataReader.GetInt64N(n++), 
						dataReader.GetInt32N(n++), 
						dataReader.GetStringN(n++), 
						dataReader.GetInt64N(n++), 
						dataReader.GetUInt64(n++), 
						dataReader.GetStringN(n++), 
						dataReader.GetInt32N(n++)
					);
					list.Add(item);
				}
			return list;
		}


		//**********************************************************
		[System.Diagnostics.DebuggerStepThrough]
		public static void BulkInsert(ISql sql, IEnumerable<TgPayment> items, bool includePrimaryKey = true, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Normal)
		{
			// includePrimaryKey defaults to true here, unlike the auto-increment tables, because
			// the key comes from the caller.
			if (items == null || items.Count() == 0) return;

			StringBuilder query = new StringBuilder();

			foreach (TgPayment item in items)
			{
				if (query.Length == 0)
				{
					query.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
				}
				else
				{
					query.Append(", ");
				}
				query.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

				// Rows go out in chunks of a little over 1048064 characters, and each chunk is a
				// separate statement.
				if (query.Length > SqlAtt.maxPacketSize - 512) // arbitrary buffer: (MySQL default buffer: 1048576 - the query overhead)
				{
					sql.ExecNon(query);
					query.Length = 0;
				}
			}
			if (query.Length > 0)
			{
				sql.ExecNon(query);
			}

		}
		#endregion Generated methods


	}
}
