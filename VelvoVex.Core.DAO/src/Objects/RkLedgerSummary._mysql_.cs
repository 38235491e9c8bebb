namespace VelvoVex.Core.DAO.Objects;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using VelvoVex.Core.DAO.BI.Objects;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

/// <summary>
/// Ledger ammortized per day
/// </summary>
[SqlName("rk_ledger_summary")]
public class RkLedgerSummary : IDbCrud, ISummaryStats, IRkLedgerSummary {
	/** Key field.  */
	[SqlName("profile_id", PrimaryKey: true)]
	public int ProfileId { get; private set; } = default;

	/// <summary>
	/// Daily, weekly, monthly, or yearly period
	/// </summary>
	[SqlName("period", PrimaryKey: true)]
	public string _period { // int this scope supporting property only
		// The column holds the GetEnumDescription text. The setter parses that text back, so a
		// value read from the table turns into Period again.
		get { return this.Period.GetEnumDescription(); }
		set { this.Period = (EPeriod)typeof(EPeriod).Parse(value); }
	}

	/// <summary>
	/// Daily, weekly, monthly, or yearly period
	/// </summary>
	public EPeriod Period { get; private set; } = default;

	/// <summary>
	/// Driver
	/// </summary>
	[SqlName("mem_code", PrimaryKey: true)]
	public int MemCode { get; private set; } = default;

	/// <summary>
	/// Summary data for this day
	/// </summary>
	[SqlName("t", PrimaryKey: true)]
	public DateTime T { get; private set; } = default;

	[SqlName("risk_count")]
	public int RiskCount { get; set; } = default;

	[SqlName("risk_score_max")]
	public decimal RiskScoreMax { get; set; } = default;

	[SqlName("risk_score_min")]
	public decimal RiskScoreMin { get; set; } = default;

	[SqlName("risk_score_mean")]
	public decimal RiskScoreMean { get; set; } = default;

	[SqlName("risk_score_sum")]
	public decimal RiskScoreSum { get; set; } = default;

	[SqlName("risk_score_stddev")]
	public decimal RiskScoreStddev { get; set; } = default;

	[SqlName("risk_score_diff")]
	public decimal RiskScoreDiff { get; set; } = default;

	[SqlName("risk_score_int")]
	public decimal RiskScoreInt { get; set; } = default;

	[SqlName("illegal")]
	public bool Illegal { get; set; } = default;

	[SqlName("t_norm_record")]
	public DateTime? TNormRecord { get; set; } = default;

	/// <summary>
	/// Source of null normalisation
	/// </summary>
	[SqlName("norm_null")]
	public string _normNull { // int this scope supporting property only
		// This stores NormNull as description text and parses it back the same way as _period.
		get { return this.NormNull.GetEnumDescription(); }
		set { this.NormNull = (ENormNull)typeof(ENormNull).Parse(value); }
	}

	/// <summary>
	/// Source of null normalisation
	/// </summary>
	public ENormNull NormNull { get; set; } = default;

	/// <summary>
	/// Actual km driven
	/// </summary>
	[SqlName("km_driven")]
	public int? KmDriven { get; set; } = default;

	/// <summary>
	/// Either km driven or the constant
	/// </summary>
	[SqlName("km_const")]
	public double? KmConst { get; set; } = default;

	/// <summary>
	/// Risk score per km (min 1)
	/// </summary>
	[SqlName("rs_norm_km")]
	public decimal? RsNormKm { get; set; } = default;

	/// <summary>
	/// Difference from mean (or line) to 0..100
	/// </summary>
	[SqlName("rs_norm_km_diff")]
	public decimal? RsNormKmDiff { get; set; } = default;

	/// <summary>
	/// Integer difference (step function) for chart views
	/// </summary>
	[SqlName("rs_norm_km_int")]
	public decimal? RsNormKmInt { get; set; } = default;

	/// <summary>
	/// Actual shift count
	/// </summary>
	[SqlName("shift_count")]
	public decimal? ShiftCount { get; set; } = default;

	/// <summary>
	/// Either shift count or the constant
	/// </summary>
	[SqlName("shift_const")]
	public double? ShiftConst { get; set; } = default;

	/// <summary>
	/// Risk score per shift (min 1)
	/// </summary>
	[SqlName("rs_norm_shift")]
	public decimal? RsNormShift { get; set; } = default;

	/// <summary>
	/// Difference from mean (or line) to 0..100
	/// </summary>
	[SqlName("rs_norm_shift_diff")]
	public decimal? RsNormShiftDiff { get; set; } = default;

	/// <summary>
	/// Integer difference (step function) for chart views
	/// </summary>
	[SqlName("rs_norm_shift_int")]
	public decimal? RsNormShiftInt { get; set; } = default;

	/// <summary>
	/// Actual mins shift
	/// </summary>
	[SqlName("mins_shift")]
	public int? MinsShift { get; set; } = default;

	/// <summary>
	/// Either mins shift or the constant
	/// </summary>
	[SqlName("mins_const")]
	public double? MinsConst { get; set; } = default;

	/// <summary>
	/// Risk score per hour (min 60)
	/// </summary>
	[SqlName("rs_norm_mins")]
	public decimal? RsNormMins { get; set; } = default;

	/// <summary>
	/// Difference from mean (or line) to 0..100
	/// </summary>
	[SqlName("rs_norm_mins_diff")]
	public decimal? RsNormMinsDiff { get; set; } = default;

	/// <summary>
	/// Integer difference (step function) for chart views
	/// </summary>
	[SqlName("rs_norm_mins_int")]
	public decimal? RsNormMinsInt { get; set; } = default;

	/// <summary>
	/// DB auto creation timestamp
	/// </summary>
	[SqlName("created", false, true, false, true)]
	public DateTime Created { get; private set; } = default;

	/// <summary>
	/// DB auto update timestamp
	/// </summary>
	[SqlName("updated", false, true, false, true)]
	public DateTime Updated { get; private set; } = default;

	/// <summary>
	/// A new RiskScore is built on each read, from the mean and Illegal only. Call BoundRisk first
	/// if the mean must be within 0..100.
	/// </summary>
	public RiskScore RSOut { get {
		return new RiskScore(this.RiskScoreMean, this.Illegal, true);
	}}
	/// <summary>
	/// This clamps mean, sum, max and min into 0..100. For example, a max of 130 becomes 100 and a
	/// min of -5 becomes 0. The sum is capped too, so three scores of 50 store a sum of 100, not
	/// 150. Stddev, Diff, Int and the normalised values are left unchanged.
	/// </summary>
	public void BoundRisk() {
		// The upper bound is applied before the lower one. Because 0 < 100, the order does not
		// change the result.
		RiskScoreMean = RiskScoreMean <= 100 ? RiskScoreMean : 100; 
		RiskScoreMean = RiskScoreMean >= 0 ? RiskScoreMean : 0; 
		RiskScoreSum = RiskScoreSum <= 100 ? RiskScoreSum : 100; 
		RiskScoreSum = RiskScoreSum >= 0 ? RiskScoreSum : 0; 
		RiskScoreMax = RiskScoreMax <= 100 ? RiskScoreMax : 100; 
		RiskScoreMax = RiskScoreMax >= 0 ? RiskScoreMax : 0; 
		RiskScoreMin = RiskScoreMin <= 100 ? RiskScoreMin : 100; 
		RiskScoreMin = RiskScoreMin >= 0 ? RiskScoreMin : 0; 
	}
	public override string ToString() {
		return $"[RkLedgerSummary ProfileId='{ProfileId}' Period='{Period}' MemCode='{MemCode}' T='{T.MyDt()}' RiskCount='{RiskCount}' RiskScoreMax='{RiskScoreMax}' RiskScoreMin='{RiskScoreMin}' RiskScoreMean='{RiskScoreMean}' RiskScoreSum='{RiskScoreSum}' RiskScoreStddev='{RiskScoreStddev}' RiskScoreDiff='{RiskScoreDiff}' RiskScoreInt='{RiskScoreInt}' Illegal='{Illegal}' TNormRecord='{TNormRecord.MyDt()}' NormNull='{NormNull}' KmDriven='{KmDriven}' KmConst='{KmConst}' RsNormKm='{RsNormKm}' RsNormKmDiff='{RsNormKmDiff}' RsNormKmInt='{RsNormKmInt}' ShiftCount='{ShiftCount}' ShiftConst='{ShiftConst}' RsNormShift='{RsNormShift}' RsNormShiftDiff='{RsNormShiftDiff}' RsNormShiftInt='{RsNormShiftInt}' MinsShift='{MinsShift}' MinsConst='{MinsConst}' RsNormMins='{RsNormMins}' RsNormMinsDiff='{RsNormMinsDiff}' RsNormMinsInt='{RsNormMinsInt}' ]";
	}
	/// <summary>
	/// Displays the primary key
	/// </summary>
	public string ToString_PrimaryKey() {
		// The four fields shown here make up the record's key, the same columns Select filters on.
		return $"[PK ProfileId='{ProfileId}' Period='{Period}' MemCode='{MemCode}' T='{T.MyDt()}' ]";
	}


	/// <summary>
	/// Initializes a new instance of the RkLedgerSummary class.
	/// Used for updating records in the database.
	/// </summary>
	/// <param name="profileId">Key field.</param>
	/// <param name="period">Daily, weekly, monthly, or yearly period</param>
	/// <param name="memCode">Driver</param>
	/// <param name="t">Summary data for this day</param>
	public RkLedgerSummary(int profileId, EPeriod period, int memCode, DateTime t, int riskCount, decimal riskScoreMax, decimal riskScoreMin, decimal riskScoreMean, decimal riskScoreSum, decimal riskScoreStddev, decimal riskScoreDiff, decimal riskScoreInt, bool illegal, DateTime? tNormRecord, ENormNull normNull, int? kmDriven, double? kmConst, decimal? rsNormKm, decimal? rsNormKmDiff, decimal? rsNormKmInt, decimal? shiftCount, double? shiftConst, decimal? rsNormShift, decimal? rsNormShiftDiff, decimal? rsNormShiftInt, int? minsShift, double? minsConst, decimal? rsNormMins, decimal? rsNormMinsDiff, decimal? rsNormMinsInt) {
		// Created and Updated stay at their defaults here. Only the reading constructor sets them,
		// from the database.
		ProfileId = profileId;
		Period = period;
		MemCode = memCode;
		T = t;
		RiskCount = riskCount;
		RiskScoreMax = riskScoreMax;
		RiskScoreMin = riskScoreMin;
		RiskScoreMean = riskScoreMean;
		RiskScoreSum = riskScoreSum;
		RiskScoreStddev = riskScoreStddev;
		RiskScoreDiff = riskScoreDiff;
		RiskScoreInt = riskScoreInt;
		Illegal = illegal;
		TNormRecord = tNormRecord;
		NormNull = normNull;
		KmDriven = kmDriven;
		KmConst = kmConst;
		RsNormKm = rsNormKm;
		RsNormKmDiff = rsNormKmDiff;
		RsNormKmInt = rsNormKmInt;
		ShiftCount = shiftCount;
		ShiftConst = shiftConst;
		RsNormShift = rsNormShift;
		RsNormShiftDiff = rsNormShiftDiff;
		RsNormShiftInt = rsNormShiftInt;
		MinsShift = minsShift;
		MinsConst = minsConst;
		RsNormMins = rsNormMins;
		RsNormMinsDiff = rsNormMinsDiff;
		RsNormMinsInt = rsNormMinsInt;
	}

	/// <summary>
	/// Initializes a new instance of the RkLedgerSummary class.
	/// Used for retrieving records from the database.
	/// </summary>
	/// <param name="profileId">Key field.</param>
	/// <param name="period">Daily, weekly, monthly, or yearly period</param>
	/// <param name="memCode">Driver</param>
	/// <param name="t">Summary data for this day</param>
	/// <param name="created">DB auto creation timestamp</param>
	/// <param name="updated">DB auto update timestamp</param>
	private RkLedgerSummary(int profileId, string period, int memCode, DateTime t, int riskCount, decimal riskScoreMax, decimal riskScoreMin, decimal riskScoreMean, decimal riskScoreSum, decimal riskScoreStddev, decimal riskScoreDiff, decimal riskScoreInt, bool illegal, DateTime? tNormRecord, string normNull, int? kmDriven, double? kmConst, decimal? rsNormKm, decimal? rsNormKmDiff, decimal? rsNormKmInt, decimal? shiftCount, double? shiftConst, decimal? rsNormShift, decimal? rsNormShiftDiff, decimal? rsNormShiftInt, int? minsShift, double? minsConst, decimal? rsNormMins, decimal? rsNormMinsDiff, decimal? rsNormMinsInt, DateTime created, DateTime updated) {
		ProfileId = profileId;
		// This goes through _period rather than Period, so the stored text is parsed back into the
		// enum.
		_period = period;
		MemCode = memCode;
		T = t;
		RiskCount = riskCount;
		RiskScoreMax = riskScoreMax;
		RiskScoreMin = riskScoreMin;
		RiskScoreMean = riskScoreMean;
		RiskScoreSum = riskScoreSum;
		RiskScoreStddev = riskScoreStddev;
		RiskScoreDiff = riskScoreDiff;
		RiskScoreInt = riskScoreInt;
		Illegal = illegal;
		TNormRecord = tNormRecord;
		// This goes through _normNull, so the stored text is parsed into ENormNull the same way.
		_normNull = normNull;
		KmDriven = kmDriven;
		KmConst = kmConst;
		RsNormKm = rsNormKm;
		RsNormKmDiff = rsNormKmDiff;
		RsNormKmInt = rsNormKmInt;
		ShiftCount = shiftCount;
		ShiftConst = shiftConst;
		RsNormShift = rsNormShift;
		RsNormShiftDiff = rsNormShiftDiff;
		RsNormShiftInt = rsNormShiftInt;
		MinsShift = minsShift;
		MinsConst = minsConst;
		RsNormMins = rsNormMins;
		RsNormMinsDiff = rsNormMinsDiff;
		RsNormMinsInt = rsNormMinsInt;
		Created = created;
		Updated = updated;
	}


	/// <summary>
	/// Updates the record in the database.
	/// </summary>
	/// <returns>the SQL statement</returns>
	public string Update(ISql sql) {
		// The statement is built from the SqlName attributes on this class, then executed. The SQL
		// text is returned only if execution does not throw.
		string ret = SqlAtt.GetUpdateQuery(this);
		sql.ExecNon(ret);
		return ret;
	}

	/// <summary>
	/// Inserts a new record into the database.
	/// </summary>
	/// <returns>the SQL statement</returns>
	public string Insert(ISql sql) {
		// This uses the normal insert option. Pass another EInsertOption to change how the insert
		// statement is built.
		return this.Insert(sql, SqlAtt.EInsertOption.normal);
	}

	/// <summary>
	/// Inserts a new record into the database.
	/// </summary>
	/// <param name="insertOption">The insert option to use.</param>
	/// <returns>the SQL statement</returns>
	public string Insert(ISql sql, SqlAtt.EInsertOption insertOption) {
		// The statement is built and executed first. The returned text is the exact SQL that was
		// sent.
		string ret = SqlAtt.GetInsertQuery(this, true, insertOption);
		sql.ExecNon(ret);
		return ret;
	}
	/// <summary>
	/// Selects a record from the database.
	/// </summary>
	public static RkLedgerSummary? Select(ISql sql, int profileId, EPeriod period, int memCode, DateTime t) {
		// The condition covers all four key columns, matching the fields shown by
		// ToString_PrimaryKey.
		string where = $"profile_id = {sql.Esc(profileId)} AND period = {sql.Esc(period)} AND mem_code = {sql.Esc(memCode)} AND t = {sql.Esc(t)}";

		List<RkLedgerSummary> all = RkLedgerSummary.SelectList(sql, where);
		// No match gives null. If several rows match, the first one the reader returns is used.
		if (all.Count == 0)
			return null;
		return all[0];
	}

	/// <summary>
	/// Selects a list of records from the database.
	/// </summary>
	/// <param name="where">The condition for selecting records.</param>
	/// <returns>A list of RkLedgerSummary objects.</returns>
	public static List<RkLedgerSummary> SelectList(ISql sql, string? @where = null) {
		List<RkLedgerSummary> ret = new List<RkLedgerSummary>();
		string sqlStmt = "SELECT profile_id, period, mem_code, t, risk_count, risk_score_max, risk_score_min, risk_score_mean, risk_score_sum, risk_score_stddev, risk_score_diff, risk_score_int, illegal, t_norm_record, norm_null, km_driven, km_const, rs_norm_km, rs_norm_km_diff, rs_norm_km_int, shift_count, shift_const, rs_norm_shift, rs_norm_shift_diff, rs_norm_shift_int, mins_shift, mins_const, rs_norm_mins, rs_norm_mins_diff, rs_norm_mins_int, created, updated" +
			" FROM rk_ledger_summary";

		// The condition is appended as raw SQL text. Values inside it must already be escaped, as
		// Select does with sql.Esc.
		if (!String.IsNullOrEmpty(@where))
			sqlStmt += " WHERE " + @where;

		int i = 0;
		using (IRtMySqlDataReader r = sql.Exec(sqlStmt)) {
		  while(r.Read()) {
			// The index restarts for each row, so every row reads from column 0.
			i = 0;
			// The reader index must follow the SELECT column order and the private constructor's
			// parameter order. Adding or moving a column means changing all three together.
			// Nullable columns use the N getters, and created and updated come last.
			RkLedgerSummary addMe = new RkLedgerSummary(r.GetInt32(i++), r.GetString(i++), r.GetInt32(i++), r.GetDateTime(i++), r.GetInt32(i++), r.GetDecimal(i++), r.GetDecimal(i++), r.GetDecimal(i++), r.GetDecimal(i++), r.GetDecimal(i++), r.GetDecimal(i++), r.GetDecimal(i++), r.GetBoolean(i++), r.GetDateTimeN(i++), r.GetString(i++), r.GetInt32N(i++), r.GetDoubleN(i++), r.GetDecimalN(i++), r.GetDecimalN(i++), r.GetDecimalN(i++), r.GetDecimalN(i++), r.GetDoubleN(i++), r.GetDecimalN(i++), r.GetDecimalN(i++), r.GetDecimalN(i++), r.GetInt32N(i++), r.GetDoubleN(i++), r.GetDecimalN(i++), r.GetDecimalN(i++), r.GetDecimalN(i++), r.GetDateTime(i++), r.GetDateTime(i++));
			ret.Add(addMe);
		  }
		}
		return ret;
	}

    /// <summary>
    /// Performs a bulk insert of multiple RkLedgerSummary objects into the database.
    /// </summary>
    /// <param name="sql">The ISql object to execute the query.</param>
    /// <param name="items">The collection of RkLedgerSummary objects to insert.</param>
    /// <param name="includePrimaryKey">Whether to include the primary key in the insert statement. Default value is true.</param>
    /// <param name="insertOption">The insert option to use when executing the insert statement. Default value is SqlAtt.EInsertOption.normal.</param>
    public static void BulkInsert(ISql sql, IEnumerable<RkLedgerSummary> items, bool includePrimaryKey = true, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.normal)
	{
		// Count() walks the sequence once and the loop walks it again, so a lazy sequence is
		// enumerated twice. A null or empty sequence returns without touching the database.
		if (items == null || items.Count() == 0)
			return;
		// The batch limit is 1048576 chars. The 1024 headroom makes the flush threshold 1047552.
		const uint MAX_PACKET_SIZE = SqlAtt.maxPacketSize;
		const uint SAFE_PACKET_SIZE = MAX_PACKET_SIZE - 1024;
		StringBuilder values = new StringBuilder();
		foreach (RkLedgerSummary addMe in items) {
			// An empty buffer means a new statement, so every batch begins with its own INSERT
			// header. Later rows in the same batch are joined by commas.
			if (values.Length == 0)
				values.Append(SqlAtt.GetInsertHeader(addMe, includePrimaryKey, insertOption));
			else
				values.Append(", ");

			values.Append(SqlAtt.GetInsertRow(addMe, includePrimaryKey));
			//max 1 MB packet size
			if (values.Length > SAFE_PACKET_SIZE) {
				sql.ExecNon(values);
				// Clearing the buffer makes the next row start a fresh statement with a new
				// header.
				values.Length = 0;
			}
		}
		// This sends the last partial batch, which never reached the threshold.
		if (values.Length > 0)
			sql.ExecNon(values);
	}
}

//EOF
