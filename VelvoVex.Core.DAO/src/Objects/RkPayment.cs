/*
 * Maps one row of the rk_payment table to an object and reads and writes it through an ISql
 * connection. SqlName attributes tie properties to columns, and the SqlAtt helpers use them to
 * build the UPDATE and INSERT statements. SelectList writes its own SELECT and reads columns by
 * position, so its column order and the private constructor's parameter order must stay in step.
 * PayState and Provenance are enums in code but reach the database through the _payState text and
 * _provenance number properties. BulkInsert groups many objects into multi-row INSERT statements
 * that are split by size.
 */
namespace VelvoVex.Core.DAO.Objects
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;
	using System.Diagnostics;
	using VelvoVex.Data.DataClients.MySqlConnector;
	using VelvoVex.Data.DataClients.Interface;

	[SqlName("rk_payment")]
	public class RkPayment : IDbCrud
	{
		/// <summary>
		/// The private setter means a new payment has no Id until Insert copies the last insert id
		/// into it, or until it is loaded by SelectList.
		/// </summary>
		[SqlName("id", true, true, false, false, true)]
		public int Id
		{
			get;
			private set;
		}

		[SqlName("mem_code")]
		public int MemCode
		{
			get;
			private set;
		}

		[SqlName("week_monday")]
		public DateTime WeekMonday
		{
			get;
			private set;
		}

		[SqlName("comp_code")]
		public string CompCode
		{
			get;
			private set;
		}

		[SqlName("site_no")]
		public int SiteNo { get; set; }
		[SqlName("tg_account_code")]
		public string TgAccountCode { get; set; }
		/// <summary>
		/// This property is the form the column sees: reading gives the description text of
		/// PayState, and writing parses that text back into PayState, so the two always agree.
		/// </summary>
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

		public EPayState PayState { get; set; }
		[SqlName("charged_amount")]
		public decimal? ChargedAmount { get; set; }
		[SqlName("sales_ledger_lines_id")]
		public ulong? SalesLedgerLinesId { get; set; }
		/// <summary>
		/// This property carries Provenance as its raw number; C# enum casts do no range check, so
		/// a stored number with no named member still loads.
		/// </summary>
		[SqlName("provenance")]
		public UInt64 _provenance
		{
			get
			{
				return (UInt64)Provenance;
			}

			set
			{
				Provenance = (EPaymentProvenance)value;
			}
		}

		public EPaymentProvenance Provenance { get; set; }
		[SqlName("profile_list")]
		public string ProfileList { get; set; }
		/// <summary>
		/// Created and Updated have private setters and are set only by the database constructor,
		/// so an object built with the public constructor holds default(DateTime) here.
		/// </summary>
		[SqlName("created", false, true, false, true)]
		public DateTime Created { get; private set; }
		[SqlName("updated", false, true, false, true)]
		public DateTime Updated { get; private set; }
		[DebuggerStepThrough]
		public override String ToString()
		{
			// Created and Updated are left out of this text, and WeekMonday is formatted through
			// MyDate.
			return String.Format("[RkPayment " +
				"Id='{0}' " +
				"MemCode='{1}' " +
				"WeekMonday='{2}' " +
				"CompCode='{3}' " +
				"SiteNo='{4}' " +
				"TgAccountCode='{5}' " +
				"PayState='{6}' " +
				"ChargedAmount='{7}' " +
				"SalesLedgerLinesId='{8}' " +
				"Provenance='{9}' " +
				"ProfileList='{10}' " +
				"]",
				Id,
				MemCode,
				WeekMonday.MyDate(),
				CompCode,
				SiteNo,
				TgAccountCode,
				PayState,
				ChargedAmount,
				SalesLedgerLinesId,
				Provenance,
				ProfileList
				);
		}

		[DebuggerStepThrough]
		public String ToString_PrimaryKey()
		{
			return String.Format("[PK " +
				"Id='{0}' " +
				"]",
				Id
				);
		}

		#region Static/Constructors
		// CONSTRUCTOR for all Fields
		[DebuggerStepThrough]
		public RkPayment(int memCode, DateTime weekMonday, string compCode, int siteNo, string tgAccountCode, EPayState payState, decimal? chargedAmount, ulong? salesLedgerLinesId, EPaymentProvenance provenance, string profileList)
		{
			// The public constructor leaves Id, Created and Updated at their defaults.
			MemCode = memCode;
			WeekMonday = weekMonday;
			CompCode = compCode;
			SiteNo = siteNo;
			TgAccountCode = tgAccountCode;
			PayState = payState;
			ChargedAmount = chargedAmount;
			SalesLedgerLinesId = salesLedgerLinesId;
			Provenance = provenance;
			ProfileList = profileList;
		}

		// CONSTRUCTOR from database
		[DebuggerStepThrough]
		private RkPayment(int id, int memCode, DateTime week_monday, string compCode, int siteNo, string tgAccountCode, string payState, decimal? chargedAmount, ulong? salesLedgerLinesId, UInt64 provenance, string profileList, DateTime created, DateTime updated)
		{
			Id = id;
			MemCode = memCode;
			WeekMonday = week_monday;
			CompCode = compCode;
			SiteNo = siteNo;
			TgAccountCode = tgAccountCode;
			// Assigning through _payState and _provenance runs their setters, which convert the
			// stored text and number into the enum properties.
			_payState = payState;
			ChargedAmount = chargedAmount;
			SalesLedgerLinesId = salesLedgerLinesId;
			_provenance = provenance;
			ProfileList = profileList;
			Created = created;
			Updated = updated;
		}
		#endregion

		#region DATABASE FUNCTION(s)

		[DebuggerStepThrough]
		public String Update(ISql sql)
		{
			// The query text is returned after it runs, so callers can log it.
			var query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);
			return query;
		}

		[DebuggerStepThrough]
		public String Insert(ISql sql)
		{
			return Insert(sql, SqlAtt.EInsertOption.eIgnoreOnUniqueKey);
		}

		[DebuggerStepThrough]
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
		{
			var query = SqlAtt.GetInsertQuery(this, false, insertOption);
			sql.ExecNon(query);
			// LastInsertID is read straight after the statement on the same ISql and cast to int.
			this.Id = (int)sql.LastInsertID;
			return query;
		}

		[DebuggerStepThrough]
		public static RkPayment Select(ISql sql,
			int id
		  )
		{
			// The value goes through sql.Esc before it is joined into the WHERE text.
			var where = "id = " + sql.Esc(id);
			var list = SelectList(sql, where);
			if (list.Count == 0) return null;
			return list[0];
		}

		[DebuggerStepThrough]
		public static RkPayment Select(ISql sql,
			int memCode, DateTime weekMonday
		  )
		{
			// SelectList has no ORDER BY, so if several rows share mem_code and week_monday, the
			// first row the reader returns is the one used.
			var where = "mem_code = " + sql.Esc(memCode) + " AND week_monday = " + sql.Esc(weekMonday);
			var list = SelectList(sql, where);
			if (list.Count == 0) return null;
			return list[0];
		}

		[DebuggerStepThrough]
		public static List<RkPayment> SelectList(ISql sql,
			string? where = null)
		{

			var list = new List<RkPayment>();

			// The private constructor takes these thirteen columns by position, so any column
			// added here must be added there in the same place.
			var query = "SELECT id, mem_code, week_monday, comp_code, site_no, tg_account_code, pay_state, charged_amount, sales_ledger_lines_id, provenance, profile_list, created, updated FROM rk_payment";
			if (!String.IsNullOrEmpty(where))
			{
				query += " WHERE " + where;
			}

			var colIdx = 0;
			using (var rdr = sql.Exec(query))
			{
				while (rdr.Read())
				{
					// colIdx goes back to 0 for each row, so every row is read from the first
					// column.
					colIdx = 0;
					// The N-suffixed readers are used for comp_code, tg_account_code,
					// charged_amount and sales_ledger_lines_id; the last two feed the decimal? and
					// ulong? properties.
					var t = new RkPayment(
						rdr.GetInt32(colIdx++),
						rdr.GetInt32(colIdx++),
						rdr.GetDateTime(colIdx++),
						rdr.GetStringN(colIdx++),
						rdr.GetInt32(colIdx++),
						rdr.GetStringN(colIdx++),
						rdr.GetString(colIdx++),
						rdr.GetDecimalN(colIdx++),
						rdr.GetUInt64N(colIdx++),
						rdr.GetUInt64(colIdx++),
						rdr.GetString(colIdx++),
						rdr.GetDateTime(colIdx++),
						rdr.GetDateTime(colIdx++)
						);
					list.Add(t);

				}
			}

			return list;
		}

		[DebuggerStepThrough]
		public static void BulkInsert(ISql sql, IEnumerable<RkPayment> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.eIgnoreOnUniqueKey)
		{
			// items.Count() walks the sequence once, and the foreach below walks it again.
			if (items == null || items.Count() == 0) return;
			var sb = new StringBuilder();
			foreach (var x in items)
			{
				// An empty buffer means a new statement is starting, so it gets the INSERT header;
				// each later row is joined on with a comma.
				if (sb.Length == 0)
				{
					sb.Append(SqlAtt.GetInsertHeader(x, includePrimaryKey, insertOption));
				}
				else
				{
					sb.Append(", ");
				}
				sb.Append(SqlAtt.GetInsertRow(x, includePrimaryKey));

				// The size check comes after a row is added. Once the text passes maxPacketSize
				// minus 1024 characters, the statement is sent and the buffer is cleared, so the
				// next item opens a new statement with its own header. For example, with a
				// maxPacketSize of 10,000 the batch is sent as soon as it passes 8,976 characters.
				if (sb.Length > (SqlAtt.maxPacketSize - 1024))
				{
					sql.ExecNon(sb);
					sb.Length = 0;
				}
			}
			// This sends the last partial batch, which has not reached the size limit.
			if (sb.Length > 0)
			{
				sql.ExecNon(sb);
			}
		}
		#endregion
	}
}
