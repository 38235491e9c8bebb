/*
 * Reads rows of the dcrs3_tw_mem_hist table into objects whose properties can only be set by the
 * private constructor, so every instance comes from SelectList. Select turns the three key values
 * into a WHERE condition, passes it to SelectList, and keeps the first row or returns null.
 * SelectList appends any condition the caller gives to a fixed column list and reads each row by
 * ordinal into the constructor. The column list, the constructor parameters and the reader calls
 * must therefore stay in the same order. This class offers no insert or update path.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System.Collections.Generic;
using System;

namespace VelvoVex.Core.DAO.Objects
{
	/// <summary>
	/// The SELECT in SelectList writes this table name in its own text, so a rename has to change
	/// both places.
	/// </summary>
	[SqlName("dcrs3_tw_mem_hist")]
	public class Dcrs3TwMemHist
	{
		/// <summary>
		/// profile_id, mem_code and t are the PrimaryKey columns, and Select filters on exactly
		/// these three.
		/// </summary>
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
		[SqlName("pro_now")]
		public Decimal ProNow { get; private set; }
		[SqlName("pro_now_norm_site")]
		public Decimal ProNowNormSite { get; private set; }
		[SqlName("pro_now_norm_profile")]
		public Decimal ProNowNormProfile { get; private set; }
		[SqlName("int_last_year")]
		public Decimal IntLastYear { get; private set; }
		[SqlName("int_last_year_norm_site")]
		public Decimal IntLastYearNormSite { get; private set; }
		[SqlName("int_last_year_norm_profile")]
		public Decimal IntLastYearNormProfile { get; private set; }
		[SqlName("dif_28_days")]
		public Decimal Dif28Days { get; private set; }
		[SqlName("dif_28_days_norm_site")]
		public Decimal Dif28DaysNormSite { get; private set; }
		[SqlName("dif_28_days_norm_profile")]
		public Decimal Dif28DaysNormProfile { get; private set; }
		[SqlName("mean_norm_site")]
		public Decimal MeanNormSite { get; private set; }
		[SqlName("mean_norm_profile")]
		public Decimal MeanNormProfile { get; private set; }
		[SqlName("worst_norm_site")]
		public Decimal WorstNormSite { get; private set; }
		[SqlName("worst_norm_profile")]
		public Decimal WorstNormProfile { get; private set; }
		[SqlName("best_norm_site")]
		public Decimal BestNormSite { get; private set; }
		[SqlName("best_norm_profile")]
		public Decimal BestNormProfile { get; private set; }
		/// <summary>
		/// T is formatted through MyDt, while the numeric values use default interpolation
		/// formatting.
		/// </summary>
		public override string ToString() { return $"[Dcrs3TwMemHist ProfileId='{ProfileId}' MemCode='{MemCode}' T='{T.MyDt()}' SiteNo='{SiteNo}' CompCode='{CompCode}' ProNow='{ProNow}' ProNowNormSite='{ProNowNormSite}' ProNowNormProfile='{ProNowNormProfile}' IntLastYear='{IntLastYear}' IntLastYearNormSite='{IntLastYearNormSite}' IntLastYearNormProfile='{IntLastYearNormProfile}' Dif28Days='{Dif28Days}' Dif28DaysNormSite='{Dif28DaysNormSite}' Dif28DaysNormProfile='{Dif28DaysNormProfile}' MeanNormSite='{MeanNormSite}' MeanNormProfile='{MeanNormProfile}' WorstNormSite='{WorstNormSite}' WorstNormProfile='{WorstNormProfile}' BestNormSite='{BestNormSite}' BestNormProfile='{BestNormProfile}' ]"; }

		#region Constructors

		/// <summary>
		/// Parameters follow the SELECT's column order: ordinal 0 is profileId, 4 is compCode and
		/// 19 is bestNormProfile.
		/// </summary>
		private Dcrs3TwMemHist(Int32 profileId, Int32 memCode, DateTime t, Int32 siteNo, String compCode, Decimal proNow, Decimal proNowNormSite, Decimal proNowNormProfile, Decimal intLastYear, Decimal intLastYearNormSite, Decimal intLastYearNormProfile, Decimal dif28Days, Decimal dif28DaysNormSite, Decimal dif28DaysNormProfile, Decimal meanNormSite, Decimal meanNormProfile, Decimal worstNormSite, Decimal worstNormProfile, Decimal bestNormSite, Decimal bestNormProfile)
		{
			ProfileId = profileId;
			MemCode = memCode;
			T = t;
			SiteNo = siteNo;
			CompCode = compCode;
			ProNow = proNow;
			ProNowNormSite = proNowNormSite;
			ProNowNormProfile = proNowNormProfile;
			IntLastYear = intLastYear;
			IntLastYearNormSite = intLastYearNormSite;
			IntLastYearNormProfile = intLastYearNormProfile;
			Dif28Days = dif28Days;
			Dif28DaysNormSite = dif28DaysNormSite;
			Dif28DaysNormProfile = dif28DaysNormProfile;
			MeanNormSite = meanNormSite;
			MeanNormProfile = meanNormProfile;
			WorstNormSite = worstNormSite;
			WorstNormProfile = worstNormProfile;
			BestNormSite = bestNormSite;
			BestNormProfile = bestNormProfile;
		}
		#endregion

		#region Crud

		public static Dcrs3TwMemHist Select(ISql sql, Int32 profileId, Int32 memCode, DateTime t)
		{
			// Each key value goes through sql.Esc before it is spliced into the condition text.
			var where = $"profile_id = {sql.Esc(profileId)} AND mem_code = {sql.Esc(memCode)} AND t = {sql.Esc(t)}";
			var list = SelectList(sql, where);
			// No match gives null, and if the reader returned several rows, only the first is
			// kept.
			if (list.Count == 0) return null;
			return list[0];
		}

		public static List<Dcrs3TwMemHist> SelectList(ISql sql, string where = null)
		{
			var list = new List<Dcrs3TwMemHist>();

			var query = "SELECT profile_id, mem_code, t, site_no, comp_code, pro_now, pro_now_norm_site, pro_now_norm_profile, int_last_year, int_last_year_norm_site, int_last_year_norm_profile, dif_28_days, dif_28_days_norm_site, dif_28_days_norm_profile, mean_norm_site, mean_norm_profile, worst_norm_site, worst_norm_profile, best_norm_site, best_norm_profile FROM dcrs3_tw_mem_hist";
			// where is appended after the WHERE keyword as it is, so callers supply only the
			// condition; null or empty reads the whole table.
			if (!string.IsNullOrEmpty(where)) query += $" WHERE {where}";

			int i = 0;
			using (var reader = sql.Exec(query))
			{
				while (reader.Read())
				{
					// i restarts at 0 for each row, and C# evaluates arguments left to right, so
					// the twenty i++ reads take ordinals 0 through 19 in order.
					i = 0;
					var o = new Dcrs3TwMemHist(reader.GetInt32(i++), reader.GetInt32(i++), reader.GetDateTime(i++), reader.GetInt32(i++), reader.GetString(i++), reader.GetDecimal(i++), reader.GetDecimal(i++), reader.GetDecimal(i++), reader.GetDecimal(i++), reader.GetDecimal(i++), reader.GetDecimal(i++), reader.GetDecimal(i++), reader.GetDecimal(i++), reader.GetDecimal(i++), reader.GetDecimal(i++), reader.GetDecimal(i++), reader.GetDecimal(i++), reader.GetDecimal(i++), reader.GetDecimal(i++), reader.GetDecimal(i++));
					list.Add(o);
				}
			}
			// With no rows the result is an empty list, not null.
			return list;
		}
		#endregion
	}
}
