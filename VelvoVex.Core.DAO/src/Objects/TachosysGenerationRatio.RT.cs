/*
 * Maps the tachosys_generation_ratio table to objects that can be read, updated and inserted. Each
 * row is keyed by t and holds gen1 and gen2 card and VU counts. The public constructor sets every
 * column, including the key t. Insert and Update hand the object to SqlAtt for the statement text
 * and then execute it. SelectList reads rows by column position, Select narrows it to one t, and
 * BulkInsert packs many objects into multi-row INSERT statements kept near the packet limit.
 */
using MySqlConnector;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.Linq;

namespace VelvoVex.Core.DAO.Objects
{
	[SqlName("tachosys_generation_ratio")]
	public class TachosysGenerationRatio : IDbCrud
	{
		[SqlName("t", true)]
		public DateTime T { get; private set; }
		[SqlName("gen1_card_count")]
		public int Gen1CardCount { get; private set; }
		[SqlName("gen1_vu_count")]
		public int Gen1VuCount { get; private set; }
		[SqlName("gen2_card_count")]
		public int Gen2CardCount { get; private set; }
		[SqlName("gen2_vu_count")]
		public int Gen2VuCount { get; private set; }

		[DebuggerStepThrough]
		public override string ToString()
		{
			return $"[TachosysGenerationRatio T='{T.MyDt()}' Gen1CardCount='{Gen1CardCount}' Gen1VuCount='{Gen1VuCount}' Gen2CardCount='{Gen2CardCount}' Gen2VuCount='{Gen2VuCount}' ]";
		}

		[DebuggerStepThrough]
		public string ToString_PrimaryKey()
		{
			return $"[PK T='{T.MyDt()}' ]";
		}

		[DebuggerStepThrough]
		public TachosysGenerationRatio(DateTime t, int gen1CardCount, int gen1VuCount, int gen2CardCount, int gen2VuCount)
		{
			T = t;
			Gen1CardCount = gen1CardCount;
			Gen1VuCount = gen1VuCount;
			Gen2CardCount = gen2CardCount;
			Gen2VuCount = gen2VuCount;
		}

		[DebuggerStepThrough]
		public string Update(ISql sql)
		{
			var q = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(q);
			return q;
		}

		[DebuggerStepThrough]
		public string Insert(ISql sql)
		{
			return Insert(sql, SqlAtt.EInsertOption.insert);
		}

		[DebuggerStepThrough]
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
		{
			var q = SqlAtt.GetInsertQuery(this, true, insertOption);
			sql.ExecNon(q);
			return q;
		}

		[DebuggerStepThrough]
		public static TachosysGenerationRatio Select(ISql sql, DateTime t)
		{
			// t is escaped and must match the stored value exactly; no match gives null.
			string where = "t = " + sql.Esc(t);

			var itemList = SelectList(sql, where);
			if (itemList.Count == 0)
				return null;
			return itemList[0];
		}

		[DebuggerStepThrough]
		public static List<TachosysGenerationRatio> SelectList(ISql sql, string where = null)
		{
			List<TachosysGenerationRatio> itemList = new List<TachosysGenerationRatio>();

			// SelectList reads values by index, so this column order must match the constructor's
			// parameter order.
			var q = "SELECT t, gen1_card_count, gen1_vu_count, gen2_card_count, gen2_vu_count FROM tachosys_generation_ratio";
			if (!string.IsNullOrEmpty(where))
				q += " WHERE " + where;

			int col = 0;
			using (var dr = sql.Exec(q))
			{
				while (dr.Read())
				{
					col = 0;
					var item = new TachosysGenerationRatio(
						dr.GetDateTime(col++),
						dr.GetInt32(col++),
						dr.GetInt32(col++),
						dr.GetInt32(col++),
						dr.GetInt32(col++));
					itemList.Add(item);
				}
			}

			return itemList;
		}

		[DebuggerStepThrough]
		public static void BulkInsert(ISql sql, IEnumerable<TachosysGenerationRatio> items, bool includePrimaryKey = true, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.insert)
		{
			// Null or empty input sends nothing.
			if (items == null || items.Count() == 0)
				return;

			StringBuilder sb = new StringBuilder();
			foreach (var item in items)
			{
				// A new statement begins whenever the builder is empty, including after each
				// flush.
				if (sb.Length == 0)
				{
					sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
				}
				else
					sb.Append(", ");

				sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

				// max packet 1,048,576
				if (sb.Length > 1_047_552)
				{
					sql.ExecNon(sb);
					sb.Length = 0;
				}
			}
			
			// Sends whatever rows the loop did not flush.
			if (sb.Length > 0)
			{
				sql.ExecNon(sb);
			}
		}
	}
}
