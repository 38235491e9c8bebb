#nullable enable

#pragma warning disable CS0168, CS0169, CS0414

using System;
using System.Collections.Generic;
using System.Text;

using System.Data;
using MySqlConnector;
using VelvoVex.Data.DataClients.MySqlConnector;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.Lib;

namespace VelvoVex.Core.DAO.Objects
{
	[SqlName("tg_card_comp")]
	public class TgCardComp
	{
		// P R O P E R T I E S

		/// primary key
		[SqlName("card_no", true)]
		public string CardNo { get; private set; }

		/// primary key
		[SqlName("comp_code", true)]
		public string CompCode { get; private set; }

		[SqlName("mem_code")]
		public int? MemCode { get; private set; }

		[SqlName("veh_code")]
		public string? VehCode { get; private set; }

		[SqlName("created", false, true, false, false)]
		public DateTime Created { get; private set; }

		[SqlName("last_update", false, true, false, true)]
		public DateTime LastUpdate { get; private set; }

		// R E G U L A R   C O N S T R U C T O R

		public override string ToString()
		{
			return string.Format("[TgCardComp CardNo='{0}' CompCode='{1}' MemCode='{2}' VehCode='{3}' Created='{4}' ]",
			CardNo, CompCode, MemCode, VehCode, Created.MyDt());
		}
		/// <summary>
		/// Leaves LastUpdate at default(DateTime); only rows read through SelectList carry it.
		/// </summary>
		public TgCardComp(string cardNo, string compCode, int? memCode, string vehCode, DateTime created)
		{
			CardNo = cardNo;
			CompCode = compCode;
			MemCode = memCode;
			VehCode = vehCode;
			Created = created;
		}
		/// <summary>
		/// Used by SelectList; parameters follow the SELECT column order.
		/// </summary>
		TgCardComp(string cardNo, string compCode, int? memCode, string vehCode, DateTime created, DateTime lastUpdate) // SQL mapping (SELECT)
		{
			CardNo = cardNo;
			CompCode = compCode;
			MemCode = memCode;
			VehCode = vehCode;
			Created = created;
			LastUpdate = lastUpdate;
		}

		// U P D A T E   -   I N S E R T   -   D E L E T E

		public string Update(ISql sql)
		{
			var query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);
			return query;
		}

		public string Insert(ISql sql)
		{
			var query = SqlAtt.GetInsertQuery(this, true, SqlAtt.EInsertOption.Normal);
			sql.ExecNon(query);
			return query;
		}

		// O T H E R

		public static TgCardComp? Select_ByCard(ISql sql, string cardNo, string compCode)
		{
			// Both key columns are matched and escaped; only the first row returned is used.
			string cond = "card_no = " + sql.Esc(cardNo) + " AND comp_code = " + sql.Esc(compCode);
			var list = SelectList(sql, cond);
			if (list.Count == 0)
				return null;
			return list[0];
		}
		
		/// <summary>
		/// mem_code is not part of the key, so several rows may match. Without ORDER BY, which one
		/// comes first is not fixed.
		/// </summary>
		public static TgCardComp? Select_ByMem(ISql sql, int memCode)
		{
			string cond = "mem_code = " + memCode;
			var list = SelectList(sql, cond);
			if (list.Count == 0)
				return null;
			return list[0];
		}
		
		/// <summary>
		/// where is appended verbatim after WHERE, so any values in it must already be escaped.
		/// Null or empty reads the whole table.
		/// </summary>
		public static List<TgCardComp> SelectList(ISql sql, string? where = null)
		{
			var dst = new List<TgCardComp>();
			var query = "SELECT card_no, comp_code, mem_code, veh_code, created, last_update FROM tg_card_comp";
			
			if (!string.IsNullOrEmpty(where))
				query += " WHERE " + where;
			
			int getCol = 0;
			using(var dr = sql.Exec(query))
			{
				while(dr.Read())
				{
					// Columns are read by position, so each read must stay in step with the SELECT
					// list.
					getCol = 0;

					var el = new TgCardComp(
						dr.GetString(getCol++),  // card_no
						dr.GetString(getCol++),  // comp_code
						dr.GetInt32N(getCol++),  // mem_code
						dr.GetStringN(getCol++),  // veh_code
						dr.GetDateTime(getCol++),  // created
						dr.GetDateTime(getCol++)  // last_update
					);

					dst.Add(el);
				}
			}

			return dst;
		}
	}
}
