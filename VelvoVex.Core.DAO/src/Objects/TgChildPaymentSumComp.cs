/*
 * Maps rows of tg_child_payment_sum_comp, which hold per-week count and charged-amount totals
 * split by service code, comp code, week Monday and pay state; those four columns together form
 * the key. SelectList appends an optional WHERE clause to a fixed column list and builds each
 * object with the private constructor, and Select fetches the row for one key. Insert, which takes
 * a caller-chosen insert option, and Update build their statements through SqlAtt from the
 * property attributes, execute them and return the SQL text.
 */
using System;
using System.Collections.Generic;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
	[SqlName("tg_child_payment_sum_comp")]
	public class TgChildPaymentSumComp
	{
		[SqlName("service_code", PrimaryKey: true, Nullable: false)]
		public string ServiceCode { get; }

		[SqlName("comp_code", PrimaryKey: true, Nullable: false)]
		public string CompCode { get; }

		[SqlName("week_monday", PrimaryKey: true)] public DateTime WeekMonday { get; }

		/// <summary>
		/// pay_state is one of the four key columns. It is stored as the enum's description string,
		/// which the setter parses back into PayState.
		/// </summary>
		[SqlName("pay_state", PrimaryKey: true, Nullable: false)]
		public string _payState
		{
			get { return PayState.GetEnumDescription(); }
			set { PayState = ((EPayState) EnumExtension.Parse(typeof (EPayState), value)); }
		}
		public EPayState PayState { get; private set; }
		[SqlName("count_sum")]
		public int CountSum { get; private set; }
		[SqlName("charged_amount_sum")]
		public decimal ChargedAmountSum { get; private set; }

		[SqlName("created", Nullable: false, ReadOnly: true)]
		public DateTime Created { get; private set; }

		public override string ToString()
		{
			return $"[TgChildPaymentSumComp Service='{ServiceCode}' Comp='{CompCode}' Monday='{WeekMonday.MyDate()}' Pay='{PayState}' Count='{CountSum}'" +
					$" ChargedAmount='{ChargedAmountSum}']";
		}

		/// <summary>
		/// Constructor for a new total; Created keeps its default value, because only the
		/// row-reading constructor sets it.
		/// </summary>
		public TgChildPaymentSumComp(string serviceCode, string compCode, DateTime weekMonday, EPayState payState, int countSum, decimal chargedAmountSum)
		{
			ServiceCode = serviceCode;
			CompCode = compCode;
			WeekMonday = weekMonday;
			PayState = payState;
			CountSum = countSum;
			ChargedAmountSum = chargedAmountSum;
		}

		/// <summary>
		/// Row constructor called by SelectList. The pay state arrives as the raw column string and
		/// is parsed through _payState.
		/// </summary>
		private TgChildPaymentSumComp(string serviceCode, string compCode, DateTime weekMonday, string payState, int countSum, decimal chargedAmountSum, DateTime created)
		{
			ServiceCode = serviceCode;
			CompCode = compCode;
			WeekMonday = weekMonday;
			_payState = payState;
			CountSum = countSum;
			ChargedAmountSum = chargedAmountSum;
			Created = created;
		}

		public string Update(ISql sql)
		{
			string q = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(q);
			return q;
		}

		/// <summary>
		/// insertOption is passed unchanged to SqlAtt.GetInsertQuery; the resulting statement is
		/// executed and its text is returned.
		/// </summary>
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
		{
			string q = SqlAtt.GetInsertQuery(this, insertOption:insertOption);
			sql.ExecNon(q);
			return q;
		}

		/// <summary>
		/// All four key parts are escaped and joined with AND. Returns the first match, or null
		/// when no row has this key.
		/// </summary>
		public static TgChildPaymentSumComp Select(ISql sql, string serviceCode, string compCode, DateTime weekMonday, EPayState payState)
		{
			string where =
				$"service_code = {sql.Esc(serviceCode)}" +
				$" AND comp_code = {sql.Esc(compCode)}" +
				$" AND week_monday = {sql.Esc(weekMonday)}" +
				$" AND pay_state = {sql.Esc(payState)}";

			List<TgChildPaymentSumComp> list = SelectList(sql, where);
			if (list.Count == 0) return null;
			return list[0];
		}

		/// <summary>
		/// The where text is appended unchanged after WHERE; null or empty reads the whole table.
		/// </summary>
		public static List<TgChildPaymentSumComp> SelectList(ISql sql, string where = null)
		{
			List<TgChildPaymentSumComp> list = new List<TgChildPaymentSumComp>();

			string q =
				"SELECT service_code, comp_code, week_monday, pay_state, count_sum, charged_amount_sum, created" +
				" FROM tg_child_payment_sum_comp";
			if (!String.IsNullOrEmpty(where)) q += " WHERE " + where;

			//ID Position, maintained with new fields or code field move
			int id = 0;

			using (var reader = sql.Exec(q))
			{
				while (reader.Read())
				{
					// The index resets for each row and must follow the SELECT order: 0 is
					// service_code, 1 comp_code (read with the nullable string getter), 2
					// week_monday, 3 pay_state, 4 count_sum, 5 charged_amount_sum and 6 created.
					id = 0;
					TgChildPaymentSumComp obj =
						new TgChildPaymentSumComp(
							reader.GetString(id++),
							reader.GetStringN(id++),
							reader.GetDateTime(id++),
							reader.GetString(id++),
							reader.GetInt32(id++),
							reader.GetDecimal(id++),
							reader.GetDateTime(id++));
					list.Add(obj);
				}
			}

			return list;
		}
	}
}
