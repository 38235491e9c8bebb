/*
 * Loads the period score rows of one item from rk_item_period_profile, making one ItemPeriod per
 * row.
 */
using System.Collections.Generic;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Core.DAO.Objects
{
	public class ItemPeriod
	{
		static readonly string table = "rk_item_period_profile";
		public int item_id { get; set; }
		public string period { get; set; }
		public decimal score { get; set; }
		public bool illegal { get; set; }
		
		/// <summary>
		/// Uses neither of this instance's fields. The max_period column fills period. Returns an
		/// empty list when the item has no rows.
		/// </summary>
		public List<ItemPeriod> GetPeriodScores(int id, ISql sqlPar)
		{
			string query = $"SELECT item_id, max_period, score, illegal FROM {table} WHERE item_id = {id}";
			List<ItemPeriod> li = new List<ItemPeriod>();
			using (var rm = sqlPar.Exec(query))
				while (rm.Read())
				{
					li.Add(
						new ItemPeriod()
						{
							item_id = rm.GetInt32(0),
							period = rm.GetString(1),
							score = rm.GetDecimal(2),
							illegal = rm.GetBoolean(3),
						}
						);
				}
			return li;
		}
	}
}
