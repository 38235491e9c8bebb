/*
 * Maps dcrs3_tw_mem rows, keyed by profile_id and mem_code, into read-only objects. The only
 * constructor is private, every property has a private setter, and the class offers no insert or
 * update. SelectList runs one SELECT with optional WHERE text and builds an object per row by
 * column position, and Select wraps it for a single key. Apart from the key, site, company code
 * and time columns, every field is a decimal taken as stored, with no computation here.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using System.Text;

namespace VelvoVex.Core.DAO.Objects;

/// <summary>
/// Carries SqlName attributes like the other mapped tables but, unlike them, does not implement
/// IDbCrud.
/// </summary>
[SqlName("dcrs3_tw_mem",false,true,false,false,false)]
public class Dcrs3TwMem{
		
	#region Variables
	



	#endregion
	#region Properties

	[SqlName("profile_id",true,true,false,false,false)]
	public int ProfileId { get; private set; }
	[SqlName("mem_code",true,true,false,false,false)]
	public int MemCode { get; private set; }
	[SqlName("site_no",false,true,false,false,false)]
	public int SiteNo { get; private set; }
	[SqlName("comp_code",false,true,false,false,false)]
	public string CompCode { get; private set; }
	[SqlName("t",false,true,false,false,false)]
	public DateTime T { get; private set; }
	[SqlName("pro_now",false,true,false,false,false)]
	public decimal ProNow { get; private set; }
	[SqlName("pro_now_norm_site",false,true,false,false,false)]
	public decimal ProNowNormSite { get; private set; }
	[SqlName("pro_now_norm_profile",false,true,false,false,false)]
	public decimal ProNowNormProfile { get; private set; }
	[SqlName("int_last_year",false,true,false,false,false)]
	public decimal IntLastYear { get; private set; }
	[SqlName("int_last_year_norm_site",false,true,false,false,false)]
	public decimal IntLastYearNormSite { get; private set; }
	[SqlName("int_last_year_norm_profile",false,true,false,false,false)]
	public decimal IntLastYearNormProfile { get; private set; }
	[SqlName("dif_28_days",false,true,false,false,false)]
	public decimal Dif28Days { get; private set; }
	[SqlName("dif_28_days_norm_site",false,true,false,false,false)]
	public decimal Dif28DaysNormSite { get; private set; }
	[SqlName("dif_28_days_norm_profile",false,true,false,false,false)]
	public decimal Dif28DaysNormProfile { get; private set; }
	[SqlName("mean_norm_site",false,true,false,false,false)]
	public decimal MeanNormSite { get; private set; }
	[SqlName("mean_norm_profile",false,true,false,false,false)]
	public decimal MeanNormProfile { get; private set; }
	[SqlName("worst_norm_site",false,true,false,false,false)]
	public decimal WorstNormSite { get; private set; }
	[SqlName("worst_norm_profile",false,true,false,false,false)]
	public decimal WorstNormProfile { get; private set; }
	[SqlName("best_norm_site",false,true,false,false,false)]
	public decimal BestNormSite { get; private set; }
	[SqlName("best_norm_profile",false,true,false,false,false)]
	public decimal BestNormProfile { get; private set; }
	#endregion
	#region Methods

	public override string ToString(){
		return $"[Dcrs3TwMem ProfileId='{ProfileId}' MemCode='{MemCode}' SiteNo='{SiteNo}' CompCode='{CompCode}' T='{T.MyDt()}' ProNow='{ProNow}' ProNowNormSite='{ProNowNormSite}' ProNowNormProfile='{ProNowNormProfile}' IntLastYear='{IntLastYear}' IntLastYearNormSite='{IntLastYearNormSite}' IntLastYearNormProfile='{IntLastYearNormProfile}' Dif28Days='{Dif28Days}' Dif28DaysNormSite='{Dif28DaysNormSite}' Dif28DaysNormProfile='{Dif28DaysNormProfile}' MeanNormSite='{MeanNormSite}' MeanNormProfile='{MeanNormProfile}' WorstNormSite='{WorstNormSite}' WorstNormProfile='{WorstNormProfile}' BestNormSite='{BestNormSite}' BestNormProfile='{BestNormProfile}' ]";
	}

	/// <summary>
	/// Parameter order follows the SELECT column list in SelectList exactly, because rows are
	/// mapped by position.
	/// </summary>
	private Dcrs3TwMem(int profileId, int memCode, int siteNo, string compCode, DateTime t, decimal proNow, decimal proNowNormSite, decimal proNowNormProfile, decimal intLastYear, decimal intLastYearNormSite, decimal intLastYearNormProfile, decimal dif28Days, decimal dif28DaysNormSite, decimal dif28DaysNormProfile, decimal meanNormSite, decimal meanNormProfile, decimal worstNormSite, decimal worstNormProfile, decimal bestNormSite, decimal bestNormProfile){
		this.ProfileId = profileId;
		this.MemCode = memCode;
		this.SiteNo = siteNo;
		this.CompCode = compCode;
		this.T = t;
		this.ProNow = proNow;
		this.ProNowNormSite = proNowNormSite;
		this.ProNowNormProfile = proNowNormProfile;
		this.IntLastYear = intLastYear;
		this.IntLastYearNormSite = intLastYearNormSite;
		this.IntLastYearNormProfile = intLastYearNormProfile;
		this.Dif28Days = dif28Days;
		this.Dif28DaysNormSite = dif28DaysNormSite;
		this.Dif28DaysNormProfile = dif28DaysNormProfile;
		this.MeanNormSite = meanNormSite;
		this.MeanNormProfile = meanNormProfile;
		this.WorstNormSite = worstNormSite;
		this.WorstNormProfile = worstNormProfile;
		this.BestNormSite = bestNormSite;
		this.BestNormProfile = bestNormProfile;
	}

	public static Dcrs3TwMem Select(ISql sql,int profileId,int memCode)
	{
		// Both key values are escaped with sql.Esc before they go into the WHERE text.
		string where = $"profile_id = {sql.Esc(profileId)} AND mem_code = {sql.Esc(memCode)}";
		List<Dcrs3TwMem> recs = SelectList(sql, where);
		// No match returns null. If several rows matched, only the first in reader order is
		// returned.
		if (recs.Count == 0) return null;
		return recs[0];
	}

	public static List<Dcrs3TwMem> SelectList(ISql sql, string where = null)
	{
		List<Dcrs3TwMem> recs = new List<Dcrs3TwMem>();
		// Twenty columns, whose order is the contract with the ordinals used below. Adding a
		// column means changing this list, the constructor and the read line together.
		string q = "SELECT profile_id, mem_code, site_no, comp_code, t, pro_now, pro_now_norm_site, pro_now_norm_profile, int_last_year, int_last_year_norm_site, int_last_year_norm_profile, dif_28_days, dif_28_days_norm_site, dif_28_days_norm_profile, mean_norm_site, mean_norm_profile, worst_norm_site, worst_norm_profile, best_norm_site, best_norm_profile FROM dcrs3_tw_mem";
		if (!string.IsNullOrEmpty(where))
		{
			// The where text is appended verbatim after WHERE, so values in it must be escaped by
			// the caller, as Select does with sql.Esc.
			q += $" WHERE {where}";
		}

		int x = 0;
		using (IRtMySqlDataReader r = sql.Exec(q))
		{
			while (r.Read())
			{
				// x restarts at 0 for each row. Arguments are evaluated left to right, so each x++
				// reads the next ordinal: 0 profile_id, 3 comp_code, 4 t, and 5 to 19 the decimal
				// columns in list order.
				x = 0;
				Dcrs3TwMem rec = new Dcrs3TwMem(r.GetInt32(x++), r.GetInt32(x++), r.GetInt32(x++), r.GetString(x++), r.GetDateTime(x++), r.GetDecimal(x++), r.GetDecimal(x++), r.GetDecimal(x++), r.GetDecimal(x++), r.GetDecimal(x++), r.GetDecimal(x++), r.GetDecimal(x++), r.GetDecimal(x++), r.GetDecimal(x++), r.GetDecimal(x++), r.GetDecimal(x++), r.GetDecimal(x++), r.GetDecimal(x++), r.GetDecimal(x++), r.GetDecimal(x++));
				recs.Add(rec);
			}
		}

		// Returns an empty list, never null, when no row matches.
		return recs;
	}

	#endregion
}
