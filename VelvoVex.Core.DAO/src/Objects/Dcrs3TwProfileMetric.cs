/*
 * Maps the dcrs3_tw_profile_metric table, with one object per profile_id and t key pair carrying
 * comp_code, mem_count and three max/min pairs. Rows made with the public constructor go in
 * through Insert or BulkInsert. Rows fetched by Select or SelectList expose the six max and min
 * values through public setters so they can be changed for Update. Writes take their statement
 * text from SqlAtt, and BulkInsert splits large inputs into several multi-row inserts.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Text;

namespace VelvoVex.Core.DAO.Objects
{
	[SqlName("dcrs3_tw_profile_metric")]
	public class Dcrs3TwProfileMetric : IDbCrud
	{
		[SqlName("profile_id", PrimaryKey: true)]
		public Int32 ProfileId { get; private set; }
		[SqlName("t", PrimaryKey: true)]
		public DateTime T { get; private set; }
		[SqlName("comp_code")]
		public String CompCode { get; private set; }
		/// <summary>
		/// MemCount has a private setter, so after construction only the max and min values can
		/// change.
		/// </summary>
		[SqlName("mem_count")]
		public Int32 MemCount { get; private set; }
		/// <summary>
		/// Each max and min value is stored as given; nothing in this class compares them.
		/// </summary>
		[SqlName("pro_max")]
		public Decimal ProMax { get; set; }
		[SqlName("pro_min")]
		public Decimal ProMin { get; set; }
		[SqlName("int_max")]
		public Decimal IntMax { get; set; }
		[SqlName("int_min")]
		public Decimal IntMin { get; set; }
		[SqlName("dif_max")]
		public Decimal DifMax { get; set; }
		[SqlName("dif_min")]
		public Decimal DifMin { get; set; }
		/// <summary>Create Time.</summary>
		[SqlName("created", Nullable: false)]
		public DateTime Created { get; private set; }
		/// <summary>Update Time.</summary>
		[SqlName("updated", Nullable: false)]
		public DateTime Updated { get; private set; }
		public override string ToString() { return $"[Dcrs3TwProfileMetric ProfileId='{ProfileId}' T='{T.MyDt()}' CompCode='{CompCode}' MemCount='{MemCount}' ProMax='{ProMax}' ProMin='{ProMin}' IntMax='{IntMax}' IntMin='{IntMin}' DifMax='{DifMax}' DifMin='{DifMin}' ]"; }
		/// <summary>
		/// The key text shows ProfileId and T, the two PrimaryKey columns.
		/// </summary>
		public string ToString_PrimaryKey() { return $"[PK ProfileId='{ProfileId}' T='{T.MyDt()}' ]"; }

		#region Constructors

		/// <summary>
		/// Created and Updated are left at default(DateTime) for objects built here.
		/// </summary>
		public Dcrs3TwProfileMetric(Int32 profileId, DateTime t, String compCode, Int32 memCount, Decimal proMax, Decimal proMin, Decimal intMax, Decimal intMin, Decimal difMax, Decimal difMin)
		{
			ProfileId = profileId;
			T = t;
			CompCode = compCode;
			MemCount = memCount;
			ProMax = proMax;
			ProMin = proMin;
			IntMax = intMax;
			IntMin = intMin;
			DifMax = difMax;
			DifMin = difMin;
		}

		/// <summary>
		/// Takes twelve parameters in SELECT order, and ordinals 10 and 11 supply created and
		/// updated.
		/// </summary>
		private Dcrs3TwProfileMetric(Int32 profileId, DateTime t, String compCode, Int32 memCount, Decimal proMax, Decimal proMin, Decimal intMax, Decimal intMin, Decimal difMax, Decimal difMin, DateTime created, DateTime updated)
		{
			ProfileId = profileId;
			T = t;
			CompCode = compCode;
			MemCount = memCount;
			ProMax = proMax;
			ProMin = proMin;
			IntMax = intMax;
			IntMin = intMin;
			DifMax = difMax;
			DifMin = difMin;
			Created = created;
			Updated = updated;
		}
		#endregion

		#region Crud

		public string Update(ISql sql)
		{
			var query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);
			return query;
		}

		/// <summary>
		/// Runs the SqlAtt insert text once and returns it.
		/// </summary>
		public string Insert(ISql sql)
		{
			var query = SqlAtt.GetInsertQuery(this);
			sql.ExecNon(query);
			return query;
		}

		public static Dcrs3TwProfileMetric Select(ISql sql, Int32 profileId, DateTime t)
		{
			// Both key values pass through sql.Esc before they form the condition.
			var where = $"profile_id = {sql.Esc(profileId)} AND t = {sql.Esc(t)}";
			var list = SelectList(sql, where);
			if (list.Count == 0) return null;
			return list[0];
		}

		public static List<Dcrs3TwProfileMetric> SelectList(ISql sql, string where = null)
		{
			var list = new List<Dcrs3TwProfileMetric>();

			var query = "SELECT profile_id, t, comp_code, mem_count, pro_max, pro_min, int_max, int_min, dif_max, dif_min, created, updated FROM dcrs3_tw_profile_metric";
			// A non-empty where is appended after WHERE word for word; null reads every row of the
			// table.
			if (!string.IsNullOrEmpty(where)) query += $" WHERE {where}";

			int i = 0;
			using (var reader = sql.Exec(query))
			{
				while (reader.Read())
				{
					i = 0;
					var o = new Dcrs3TwProfileMetric(reader.GetInt32(i++), reader.GetDateTime(i++), reader.GetString(i++), reader.GetInt32(i++), reader.GetDecimal(i++), reader.GetDecimal(i++), reader.GetDecimal(i++), reader.GetDecimal(i++), reader.GetDecimal(i++), reader.GetDecimal(i++), reader.GetDateTime(i++), reader.GetDateTime(i++));
					list.Add(o);
				}
			}
			return list;
		}

		public static void BulkInsert(ISql sqlPar, IEnumerable<Dcrs3TwProfileMetric> items, bool includePrimaryKey = true)
		{
			// Empty input sends nothing.
			if (items.Count() == 0) return;
			StringBuilder query = new StringBuilder();
			foreach (var item in items)
			{
				if (query.Length == 0)
				{
					query.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey));
				}
				else
				{
					query.Append(", ");
				}
				query.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
				// With rows of 300 characters each, the check first passes after just under 3,500
				// rows, which are then sent together before the builder is cleared for a new
				// header.
				if (query.Length > 1047552)
				{
					sqlPar.ExecNon(query);
					query.Length = 0;
				}
			}
			// The rows left after the last flush go out as one final statement.
			if (query.Length > 0)
			{
				sqlPar.ExecNon(query);
			}
		}
		#endregion
	}
}
