/*
 * Maps the dcrs3_tw_mem_hist_metric table, keyed by profile_id, mem_code and t. Objects built with
 * the public constructor are written through Insert or BulkInsert. Objects read by Select or
 * SelectList can have ProNow, IntLastYear or Dif28Days changed and then be written back with
 * Update. Statement text for writes comes from SqlAtt, and BulkInsert joins many rows into batched
 * multi-row inserts.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Text;

namespace VelvoVex.Core.DAO.Objects
{
	[SqlName("dcrs3_tw_mem_hist_metric")]
	public class Dcrs3TwMemHistMetric : IDbCrud
	{
		[SqlName("profile_id", PrimaryKey: true)]
		public Int32 ProfileId { get; private set; }
		[SqlName("mem_code", PrimaryKey: true)]
		public Int32 MemCode { get; private set; }
		[SqlName("t", PrimaryKey: true)]
		public DateTime T { get; private set; }
		[SqlName("site_no")]
		public Int32 SiteNo { get; private set; }
		[SqlName("comp_code")]
		public String CompCode { get; private set; }
		/// <summary>
		/// Only these three value properties have public setters; the keys, site_no and comp_code
		/// are fixed once the object is constructed.
		/// </summary>
		[SqlName("pro_now")]
		public Decimal ProNow { get; set; }
		[SqlName("int_last_year")]
		public Decimal IntLastYear { get; set; }
		[SqlName("dif_28_days")]
		public Decimal Dif28Days { get; set; }
		/// <summary>Create Time.</summary>
		[SqlName("created", Nullable: false)]
		public DateTime Created { get; private set; }
		/// <summary>Update Time.</summary>
		[SqlName("updated", Nullable: false)]
		public DateTime Updated { get; private set; }
		public override string ToString() { return $"[Dcrs3TwMemHistMetric ProfileId='{ProfileId}' MemCode='{MemCode}' T='{T.MyDt()}' SiteNo='{SiteNo}' CompCode='{CompCode}' ProNow='{ProNow}' IntLastYear='{IntLastYear}' Dif28Days='{Dif28Days}' ]"; }
		public string ToString_PrimaryKey() { return $"[PK ProfileId='{ProfileId}' MemCode='{MemCode}' T='{T.MyDt()}' ]"; }

		#region Constructors

		/// <summary>
		/// For new rows, Created and Updated are not set here and stay at default(DateTime).
		/// </summary>
		public Dcrs3TwMemHistMetric(Int32 profileId, Int32 memCode, DateTime t, Int32 siteNo, String compCode, Decimal proNow, Decimal intLastYear, Decimal dif28Days)
		{
			ProfileId = profileId;
			MemCode = memCode;
			T = t;
			SiteNo = siteNo;
			CompCode = compCode;
			ProNow = proNow;
			IntLastYear = intLastYear;
			Dif28Days = dif28Days;
		}

		/// <summary>
		/// SelectList uses this constructor, with parameters in the SELECT's column order, so
		/// created and updated come from ordinals 8 and 9.
		/// </summary>
		private Dcrs3TwMemHistMetric(Int32 profileId, Int32 memCode, DateTime t, Int32 siteNo, String compCode, Decimal proNow, Decimal intLastYear, Decimal dif28Days, DateTime created, DateTime updated)
		{
			ProfileId = profileId;
			MemCode = memCode;
			T = t;
			SiteNo = siteNo;
			CompCode = compCode;
			ProNow = proNow;
			IntLastYear = intLastYear;
			Dif28Days = dif28Days;
			Created = created;
			Updated = updated;
		}
		#endregion

		#region Crud

		/// <summary>
		/// Runs the statement SqlAtt builds for this object once and returns the same text to the
		/// caller.
		/// </summary>
		public string Update(ISql sql)
		{
			var query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);
			return query;
		}

		public string Insert(ISql sql)
		{
			var query = SqlAtt.GetInsertQuery(this);
			sql.ExecNon(query);
			return query;
		}

		public static Dcrs3TwMemHistMetric Select(ISql sql, Int32 profileId, Int32 memCode, DateTime t)
		{
			var where = $"profile_id = {sql.Esc(profileId)} AND mem_code = {sql.Esc(memCode)} AND t = {sql.Esc(t)}";
			var list = SelectList(sql, where);
			if (list.Count == 0) return null;
			return list[0];
		}

		public static List<Dcrs3TwMemHistMetric> SelectList(ISql sql, string where = null)
		{
			var list = new List<Dcrs3TwMemHistMetric>();

			var query = "SELECT profile_id, mem_code, t, site_no, comp_code, pro_now, int_last_year, dif_28_days, created, updated FROM dcrs3_tw_mem_hist_metric";
			if (!string.IsNullOrEmpty(where)) query += $" WHERE {where}";

			int i = 0;
			using (var reader = sql.Exec(query))
			{
				while (reader.Read())
				{
					i = 0;
					var o = new Dcrs3TwMemHistMetric(reader.GetInt32(i++), reader.GetInt32(i++), reader.GetDateTime(i++), reader.GetInt32(i++), reader.GetString(i++), reader.GetDecimal(i++), reader.GetDecimal(i++), reader.GetDecimal(i++), reader.GetDateTime(i++), reader.GetDateTime(i++));
					list.Add(o);
				}
			}
			return list;
		}

		/// <summary>
		/// Each batch gets one insert header followed by comma-separated rows; includePrimaryKey
		/// goes to both GetInsertHeader and GetInsertRow so the column list and the values match.
		/// </summary>
		public static void BulkInsert(ISql sqlPar, IEnumerable<Dcrs3TwMemHistMetric> items, bool includePrimaryKey = true)
		{
			// Empty input runs nothing; Count() walks the sequence here and the loop walks it
			// again.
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
				// The size check comes after the append, so a batch can pass 1047552 characters by
				// one row before it is sent.
				if (query.Length > 1047552)
				{
					sqlPar.ExecNon(query);
					// Clearing the builder makes the next row start a new batch with its own
					// header.
					query.Length = 0;
				}
			}
			// Sends the last batch, which holds whatever rows came after the last flush.
			if (query.Length > 0)
			{
				sqlPar.ExecNon(query);
			}
		}
		#endregion
	}
}
