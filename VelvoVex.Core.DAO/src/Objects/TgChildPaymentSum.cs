/*
 * Maps rows of tg_child_payment_sum, which hold a count and a charged-amount total for each
 * service code, week Monday and pay state; those three columns together form the key. SelectList
 * reads rows with an optional WHERE clause, and Select narrows the read to one key. Insert and
 * Update build their SQL through SqlAtt from the property attributes, execute it and return the
 * text they ran. Insert also takes an insert option, which it passes on to SqlAtt unchanged.
 */
using System;
using System.Collections.Generic;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
	[SqlName("tg_child_payment_sum")]
	public class TgChildPaymentSum
	{
		[SqlName("service_code", PrimaryKey: true, Nullable: false)]
		public string ServiceCode { get; }

		[SqlName("week_monday", PrimaryKey: true)] public DateTime WeekMonday { get; }

		/// <summary>
		/// pay_state is part of the key, so two rows for the same service and week differ by the
		/// description string this getter produces.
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
			return $"[TgChildPaymentSum Service='{ServiceCode}' Monday='{WeekMonday.MyDate()}' Pay='{PayState}' Count='{CountSum}'" +
					$" ChargedAmount='{ChargedAmountSum}']";
		}

		/// <summary>
		/// Constructor for a new total; Created stays at its default value.
		/// </summary>
		public TgChildPaymentSum(string serviceCode, DateTime weekMonday, EPayState payState, int countSum, decimal chargedAmountSum)
		{
			ServiceCode = serviceCode;
			WeekMonday = weekMonday;
			PayState = payState;
			CountSum = countSum;
			ChargedAmountSum = chargedAmountSum;
		}

		/// <summary>
		/// Row constructor used by SelectList. It parses the pay_state string through _payState and
		/// also sets Created.
		/// </summary>
		private TgChildPaymentSum(string serviceCode, DateTime weekMonday, string payState, int countSum, decimal chargedAmountSum, DateTime created)
		{
			ServiceCode = serviceCode;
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
		/// insertOption is forwarded to SqlAtt.GetInsertQuery, which decides how each option shapes
		/// the statement.
		/// </summary>
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
		{
			string q = SqlAtt.GetInsertQuery(this, insertOption:insertOption);
			sql.ExecNon(q);
			return q;
		}

		/// <summary>
		/// Returns the one row for this service, week and pay state after escaping each part, or
		/// null when no such row exists.
		/// </summary>
		public static TgChildPaymentSum Select(ISql sql, string serviceCode, DateTime weekMonday, EPayState payState)
		{
			string where =
				$"service_code = {sql.Esc(serviceCode)}" +
				$" AND week_monday = {sql.Esc(weekMonday)}" +
				$" AND pay_state = {sql.Esc(payState)}";

			List<TgChildPaymentSum> list = SelectList(sql, where);
			if (list.Count == 0) return null;
			return list[0];
		}

		public static List<TgChildPaymentSum> SelectList(ISql sql, string where = null)
		{
			List<TgChildPaymentSum> list = new List<TgChildPaymentSum>();

			string q =
				"SELECT service_code, week_monday, pay_state, count_sum, charged_amount_sum, created" +
				" FROM tg_child_payment_sum";
			if (!String.IsNullOrEmpty(where)) q += " WHERE " + where;

			//ID Position, maintained with new fields or code field move
			int id = 0;

			using (var reader = sql.Exec(q))
			{
				while (reader.Read())
				{
					// The index resets for each row and follows the SELECT order: 0 is
					// service_code, 1 week_monday, 2 pay_state as a string, 3 count_sum, 4
					// charged_amount_sum and 5 created. All six are read with non-nullable
					// getters.
					id = 0;
					TgChildPaymentSum obj =
						new TgChildPaymentSum(
							reader.GetString(id++),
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
