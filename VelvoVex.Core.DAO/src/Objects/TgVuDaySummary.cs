/*
 * Holds one tg_vu_day_summary row, an aggregate per vehicle, period and T, and reads or writes it
 * through generated SQL. Callers build a summary with a public constructor, feed odometer readings
 * through SetOdo, set the tally properties and then call Insert or Update. SelectList rebuilds
 * stored rows through the private constructor, which is the only path that sets Created. Period is
 * the enum used in code, and _period is its text form for the period column. Unlike the day
 * record, no write state is tracked, so callers must choose Insert or Update themselves.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects;

[SqlName("tg_vu_day_summary", false, true, false, false, false)]
public class TgVuDaySummary
{
	/// <summary>
	/// The period column stores these members as text through _period. Together with VehRtid and T,
	/// the period is the key that Select looks up.
	/// </summary>
	public enum EPeriod
	{
		[Description("week")]
		week = 0,
		[Description("month")]
		month = 1,
		[Description("year")]
		year = 2
	}

	[SqlName("veh_rtid", true, true, false, false, false)]
	public int VehRtid
	{
		get;
		private set;
	}

	/// <summary>
	/// Text view of Period for the period column: the getter renders the enum, and the setter
	/// parses text into it. The private constructor loads database values through this setter.
	/// </summary>
	[SqlName("period", true, true, false, false, false)]
	public string _period
	{
		get
		{
			return Period.GetEnumDescription();
		}
		set
		{
			Period = (EPeriod)(object)EnumExtension.Parse(typeof(EPeriod), value);
		}
	}

	public EPeriod Period
	{
		get;
		private set;
	}

	[SqlName("t", true, true, false, false, false)]
	public DateTime T
	{
		get;
		private set;
	}

	[SqlName("comp_code", false, true, false, false, false)]
	public string CompCode
	{
		get;
		private set;
	}

	[SqlName("veh_code", false, true, false, false, false)]
	public string VehCode
	{
		get;
		private set;
	}

	[SqlName("site_no", false, true, false, false, false)]
	public int SiteNo
	{
		get;
		private set;
	}

	[SqlName("odo_min", false, true, false, false, false)]
	public int? OdoMin
	{
		get;
		set;
	}

	[SqlName("odo_max", false, true, false, false, false)]
	public int? OdoMax
	{
		get;
		set;
	}

	[SqlName("odo_delta", false, true, false, false, false)]
	public int? OdoDelta
	{
		get;
		set;
	}

	[SqlName("tally_days", false, true, false, false, false)]
	public int TallyDays
	{
		get;
		set;
	}

	[SqlName("tally_days_locked", false, true, false, false, false)]
	public int TallyDaysLocked
	{
		get;
		set;
	}

	[SqlName("tally_days_odo_delta", false, true, false, false, false)]
	public int TallyDaysOdoDelta
	{
		get;
		set;
	}

	[SqlName("tally_img_count", false, true, false, false, false)]
	public int TallyImgCount
	{
		get;
		set;
	}

	[SqlName("created", false, true, false, true, false)]
	public DateTime Created
	{
		get;
		private set;
	}

	public override string ToString()
	{
		return string.Format("[TgVuDaySummary VehRtid='{0}' Period='{1}' T='{2}' CompCode='{3}' VehCode='{4}' SiteNo='{5}' OdoMin='{6}' OdoMax='{7}' OdoDelta='{8}' TallyDays='{9}' TallyDaysLocked='{10}' TallyDaysOdoDelta='{11}' TallyImgCount='{12}' ]", VehRtid, Period, T.MyDt(), CompCode, VehCode, SiteNo, OdoMin, OdoMax, OdoDelta, TallyDays, TallyDaysLocked, TallyDaysOdoDelta, TallyImgCount);
	}

	/// <summary>
	/// Full constructor for a summary built in code. Created is left at its default because only
	/// rows loaded by SelectList carry it.
	/// </summary>
	public TgVuDaySummary(int vehRtid, EPeriod period, DateTime t, string compCode, string vehCode, int siteNo, int? odoMin, int? odoMax, int? odoDelta, int tallyDays, int tallyDaysLocked, int tallyDaysOdoDelta, int tallyImgCount)
	{
		VehRtid = vehRtid;
		Period = period;
		T = t;
		CompCode = compCode;
		VehCode = vehCode;
		SiteNo = siteNo;
		OdoMin = odoMin;
		OdoMax = odoMax;
		OdoDelta = odoDelta;
		TallyDays = tallyDays;
		TallyDaysLocked = tallyDaysLocked;
		TallyDaysOdoDelta = tallyDaysOdoDelta;
		TallyImgCount = tallyImgCount;
	}

	/// <summary>
	/// Starts an empty summary with no odometer bounds, a null delta and every tally at zero, so
	/// the first non-null reading passed to SetOdo sets both bounds.
	/// </summary>
	public TgVuDaySummary(int vehRtid, EPeriod period, DateTime t, string compCode, string vehCode, int siteNo)
	{
		VehRtid = vehRtid;
		Period = period;
		T = t;
		CompCode = compCode;
		VehCode = vehCode;
		SiteNo = siteNo;
		OdoMin = null;
		OdoMax = null;
		OdoDelta = null;
		TallyDays = 0;
		TallyDaysLocked = 0;
		TallyDaysOdoDelta = 0;
		TallyImgCount = 0;
	}

	/// <summary>
	/// Used by SelectList with values in SELECT column order. The period arrives as text and is
	/// parsed through _period.
	/// </summary>
	private TgVuDaySummary(int vehRtid, string period, DateTime t, string compCode, string vehCode, int siteNo, int? odoMin, int? odoMax, int? odoDelta, int tallyDays, int tallyDaysLocked, int tallyDaysOdoDelta, int tallyImgCount, DateTime created)
	{
		VehRtid = vehRtid;
		_period = period;
		T = t;
		CompCode = compCode;
		VehCode = vehCode;
		SiteNo = siteNo;
		OdoMin = odoMin;
		OdoMax = odoMax;
		OdoDelta = odoDelta;
		TallyDays = tallyDays;
		TallyDaysLocked = tallyDaysLocked;
		TallyDaysOdoDelta = tallyDaysOdoDelta;
		TallyImgCount = tallyImgCount;
		Created = created;
	}

	/// <summary>
	/// Widens the odometer range by one reading and recomputes OdoDelta, while a null reading
	/// changes nothing. For example, starting empty, 100 gives min 100, max 100 and delta 0. Then
	/// 90 gives min 90 and delta 10, and 120 gives max 120 and delta 30.
	/// </summary>
	public void SetOdo(int? odo)
	{
		if (!odo.HasValue)
		{
			return;
		}
		// An unset bound is taken from the reading itself, so after any non-null call both bounds
		// have values and OdoDelta is never null.
		if (!OdoMin.HasValue || OdoMin.Value > odo.Value)
		{
			OdoMin = odo;
		}
		if (!OdoMax.HasValue || OdoMax.Value < odo.Value)
		{
			OdoMax = odo;
		}
		OdoDelta = OdoMax - OdoMin;
	}

	/// <summary>
	/// Runs the generated UPDATE and returns its text. No object state changes here.
	/// </summary>
	public string Update(ISql sqlPar)
	{
		string updateQuery = SqlAtt.GetUpdateQuery(this);
		sqlPar.ExecNon(updateQuery);
		return updateQuery;
	}

	public string Insert(ISql sqlPar, SqlAtt.EInsertOption insertOption)
	{
		// insertOption is passed unchanged to SqlAtt.GetInsertQuery, together with true, to shape
		// the INSERT statement.
		string insertQuery = SqlAtt.GetInsertQuery(this, true, insertOption);
		sqlPar.ExecNon(insertQuery);
		return insertQuery;
	}

	public static TgVuDaySummary Select(ISql sqlPar, int vehRtid, EPeriod period, DateTime t)
	{
		// Matches vehicle, period and T. Returns null when no row matches and otherwise the first
		// row.
		string where = "veh_rtid = " + sqlPar.Esc(vehRtid) + " AND period = " + sqlPar.Esc((object)period) + " AND t = " + sqlPar.Esc(t);
		List<TgVuDaySummary> list = SelectList(sqlPar, where);
		if (list.Count == 0)
		{
			return null;
		}
		return list[0];
	}

	public static List<TgVuDaySummary> SelectList(ISql sqlPar, string where = null)
	{
		List<TgVuDaySummary> list = new List<TgVuDaySummary>();
		string text = "SELECT veh_rtid, period, t, comp_code, veh_code, site_no, odo_min, odo_max, odo_delta, tally_days, tally_days_locked, tally_days_odo_delta, tally_img_count, created FROM tg_vu_day_summary";
		if (!string.IsNullOrEmpty(where))
		{
			text = text + " WHERE " + where;
		}
		int num = 0;
		using IRtMySqlDataReader rtMySqlDataReader = sqlPar.Exec(text);
		while (rtMySqlDataReader.Read())
		{
			num = 0;
			// Columns are read by position, so this call order must match the SELECT list and the
			// private constructor's parameters. num restarts at 0 for each row.
			TgVuDaySummary item = new TgVuDaySummary(rtMySqlDataReader.GetInt32(num++), rtMySqlDataReader.GetString(num++), rtMySqlDataReader.GetDateTime(num++), rtMySqlDataReader.GetString(num++), rtMySqlDataReader.GetString(num++), rtMySqlDataReader.GetInt32(num++), rtMySqlDataReader.GetInt32N(num++), rtMySqlDataReader.GetInt32N(num++), rtMySqlDataReader.GetInt32N(num++), rtMySqlDataReader.GetInt32(num++), rtMySqlDataReader.GetInt32(num++), rtMySqlDataReader.GetInt32(num++), rtMySqlDataReader.GetInt32(num++), rtMySqlDataReader.GetDateTime(num++));
			list.Add(item);
		}
		return list;
	}
}
