/*
 * Maps one row of the rk_member_type table to an object, keyed by profile, period, metric type and
 * member code. Each row holds aggregate risk-score statistics and scores normalised by kilometres,
 * shifts and minutes. SqlName attributes tie properties to columns so SqlAtt can build insert and
 * update statements from the object itself. SelectList reads rows back with its own column list
 * and positional reader calls. Enum columns travel through string shadow properties (_period,
 * _NormNull) that format on get and parse on set, and Select narrows SelectList to the four-part
 * key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Core.DAO.BI.Objects;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("rk_member_type")]
    public class RkMemberType : IRkMember
    {
        /// <summary>
        /// The four PrimaryKey properties together form the row's key; three have private setters,
        /// so outside this class the key changes only through _period's public setter.
        /// </summary>
        [SqlName("profile_id", PrimaryKey: true)]
        public int ProfileId { get; private set; }

        /// <summary>
        /// The column holds the enum member's name; the setter uses Enum.Parse, which is
        /// case-sensitive and throws on a name EPeriod does not define, so a bad stored value fails
        /// when the row is read.
        /// </summary>
        [SqlName("period", PrimaryKey: true)]
        public string _period { get => Period.ToString(); set => Period = (EPeriod)Enum.Parse(typeof(EPeriod), value); }
        /// <summary>
        /// Carries no SqlName, so only _period maps it to a column.
        /// </summary>
        public EPeriod Period { get; private set; }

        [SqlName("metric_type_id", PrimaryKey: true)]
        public int MetricTypeId { get; private set; }

        [SqlName("mem_code", PrimaryKey: true)]
        public int MemCode { get; private set; }

        [SqlName("last_parse")]
        public DateTime? LastParse { get; set; }

        [SqlName("risk_date")]
        public DateTime? RiskDate { get; set; }

        [SqlName("risk_score_max")]
        public decimal? RiskScoreMax { get; set; }

        [SqlName("risk_score_min")]
        public decimal? RiskScoreMin { get; set; }

        [SqlName("risk_score_mean")]
        public decimal? RiskScoreMean { get; set; }

        [SqlName("risk_score_sum")]
        public decimal? RiskScoreSum { get; set; }

        [SqlName("risk_score_stddev")]
        public decimal? RiskScoreStddev { get; set; }

        [SqlName("risk_score_diff")]
        public decimal? RiskScoreDiff { get; set; }

        [SqlName("risk_score_int")]
        public decimal? RiskScoreInt { get; set; }

        [SqlName("illegal")]
        public bool Illegal { get; set; }

        [SqlName("risk_score_year_high")]
        public decimal? RiskScoreYearHigh { get; set; }

        [SqlName("risk_score_year_high_t")]
        public DateTime? RiskScoreYearHighT { get; set; }

        [SqlName("risk_score_4_week_avg")]
        public decimal? RiskScore4WeekAvg { get; set; }

        [SqlName("risk_score_12_week_avg")]
        public decimal? RiskScore12WeekAvg { get; set; }

        [SqlName("t_norm_record")]
        public DateTime? TNormRecord { get; set; }

        /// <summary>
        /// Same name-based round trip as _period, here for ENormNull.
        /// </summary>
        [SqlName("norm_null")]
        public string _NormNull { get => NormNull.ToString(); set => NormNull = (ENormNull)Enum.Parse(typeof(ENormNull), value); }
        public ENormNull NormNull {get;set;}


        [SqlName("km_driven")]
        public int? KmDriven { get; set; }

        [SqlName("rs_norm_km")]
        public decimal? RsNormKm { get;set; }

        [SqlName("rs_norm_km_diff")]
        public decimal? RsNormKmDiff { get;set; }

        [SqlName("rs_norm_km_int")]
        public decimal? RsNormKmInt { get;set; }

        [SqlName("shift_count")]
        public decimal? ShiftCount { get; set; }

        [SqlName("rs_norm_shift")]
        public decimal? RsNormShift { get;set; }

        [SqlName("rs_norm_shift_diff")]
        public decimal? RsNormShiftDiff { get;set; }

        [SqlName("rs_norm_shift_int")]
        public decimal? RsNormShiftInt { get;set; }

        [SqlName("mins_shift")]
        public int? MinsShift { get; set; }

        [SqlName("rs_norm_mins")]
        public decimal? RsNormMins { get;set; }

        [SqlName("rs_norm_mins_diff")]
        public decimal? RsNormMinsDiff { get;set; }

        [SqlName("rs_norm_mins_int")]
        public decimal? RsNormMinsInt { get;set; }


        /// <summary>
        /// Flagged ReadOnly; in this class these are only filled by the full-row constructor when
        /// reading.
        /// </summary>
        [SqlName("created", ReadOnly: true)]
        public DateTime Created { get; set; }

        [SqlName("updated", ReadOnly: true)]
        public DateTime Updated { get; set; }


        /// <summary>
        /// Null when there is no mean; otherwise wraps the mean and Illegal, e.g. a mean of 3.5
        /// with Illegal false gives new RiskScore(3.5, false, true).
        /// </summary>
        public RiskScore RSOut
        {
            get => RiskScoreMean.HasValue ? new RiskScore(RiskScoreMean!.Value, Illegal, true) : null;
        }

        public override string ToString()
        {
            // RiskScoreSum, Created and Updated are left out; nullable dates go through MyDt,
            // TNormRecord through MyDate.
            return $"[RkMemberType ProfileId='{ProfileId}' Period='{Period}' MetricTypeId='{MetricTypeId}' MemCode='{MemCode}' LastParse='{LastParse.MyDt()}' RiskDate='{RiskDate.MyDt()}' RiskScoreMax='{RiskScoreMax}' RiskScoreMin='{RiskScoreMin}' RiskScoreMean='{RiskScoreMean}' RiskScoreStddev='{RiskScoreStddev}' RiskScoreDiff='{RiskScoreDiff}' RiskScoreInt='{RiskScoreInt}' Illegal='{Illegal}' RiskScoreYearHigh='{RiskScoreYearHigh}' RiskScoreYearHighT='{RiskScoreYearHighT.MyDt()}' RiskScore4WeekAvg='{RiskScore4WeekAvg}' RiskScore12WeekAvg='{RiskScore12WeekAvg}' KmDriven='{KmDriven}' RsNormKm='{RsNormKm}' RsNormKmDiff='{RsNormKmDiff}' RsNormKmInt='{RsNormKmInt}' ShiftCount='{ShiftCount}' RsNormShift='{RsNormShift}' RsNormShiftDiff='{RsNormShiftDiff}' RsNormShiftInt='{RsNormShiftInt}' MinsShift='{MinsShift}' RsNormMins='{RsNormMins}' RsNormMinsDiff='{RsNormMinsDiff}' RsNormMinsInt='{RsNormMinsInt}' "
            + $" TNormRecord='{TNormRecord.MyDate()}' NormNull='{NormNull}']";
        }


        /// <summary>
        /// Leaves every property at its type default, so NormNull holds the enum's zero value
        /// rather than the not_populated that the key constructor sets.
        /// </summary>
        public RkMemberType() { }
        /// <summary>
        /// Builds a new row with only its key set: every statistic null, Illegal false, and Created
        /// and Updated left at DateTime.MinValue.
        /// </summary>
        public RkMemberType(int profileId, EPeriod period, int metricTypeId, int memCode)
        {
            ProfileId = profileId;
            Period = period;
            MemCode = memCode;
            MetricTypeId = metricTypeId;

            LastParse = null;
            RiskDate = null;
            RiskScoreMax = null;
            RiskScoreMin = null;
            RiskScoreMean = null;
            RiskScoreSum = null;
            RiskScoreStddev = null;
            RiskScoreDiff = null;
            RiskScoreInt = null;
            Illegal = false;
            RiskScoreYearHigh = null;
            RiskScoreYearHighT = null;
            RiskScore4WeekAvg = null;
            RiskScore12WeekAvg = null;
            TNormRecord = null;
            // The only assignment here that differs from the parameterless constructor's defaults.
            NormNull = ENormNull.not_populated;

            KmDriven = null;
            RsNormKm = null;
            RsNormKmDiff = null;
            RsNormKmInt = null;
            ShiftCount = null;
            RsNormShift = null;
            RsNormShiftDiff = null;
            RsNormShiftInt = null;
            MinsShift = null;
            RsNormMins = null;
            RsNormMinsDiff = null;
            RsNormMinsInt = null;
        }

        /// <summary>
        /// Full-row constructor fed by SelectList; period and normNull arrive as strings and are
        /// parsed through the shadow setters.
        /// </summary>
        public RkMemberType(int profileId, string period, int metricTypeId, int memCode, DateTime? lastParse, DateTime? riskDate, decimal? riskScoreMax, decimal? riskScoreMin, decimal? riskScoreMean, decimal? riskScoreSum, decimal? riskScoreStddev, decimal? riskScoreDiff, decimal? riskScoreInt, bool illegal, decimal? riskScoreYearHigh, DateTime? riskScoreYearHighT, decimal? riskScore4WeekAvg, decimal? riskScore12WeekAvg, DateTime? tNormRecord, string normNull, int? kmDriven, decimal? rsNormKm, decimal? rsNormKmDiff, decimal? rsNormKmInt, decimal? shiftCount, decimal? rsNormShift, decimal? rsNormShiftDiff, decimal? rsNormShiftInt, int? minsShift, decimal? rsNormMins, decimal? rsNormMinsDiff, decimal? rsNormMinsInt, DateTime created, DateTime updated)
        {
            ProfileId = profileId;
            // Assigning the string property rather than Period runs the Enum.Parse in _period's
            // setter.
            _period = period;
            MetricTypeId = metricTypeId;
            MemCode = memCode;
            LastParse = lastParse;
            RiskDate = riskDate;
            RiskScoreMax = riskScoreMax;
            RiskScoreMin = riskScoreMin;
            RiskScoreMean = riskScoreMean;
            RiskScoreSum = riskScoreSum;
            RiskScoreStddev = riskScoreStddev;
            RiskScoreDiff = riskScoreDiff;
            RiskScoreInt = riskScoreInt;
            Illegal = illegal;
            RiskScoreYearHigh = riskScoreYearHigh;
            RiskScoreYearHighT = riskScoreYearHighT;
            RiskScore4WeekAvg = riskScore4WeekAvg;
            RiskScore12WeekAvg = riskScore12WeekAvg;
            TNormRecord = tNormRecord;
            _NormNull = normNull;
            KmDriven = kmDriven;
            RsNormKm = rsNormKm;
            RsNormKmDiff = rsNormKmDiff;
            RsNormKmInt = rsNormKmInt;
            ShiftCount = shiftCount;
            RsNormShift = rsNormShift;
            RsNormShiftDiff = rsNormShiftDiff;
            RsNormShiftInt = rsNormShiftInt;
            MinsShift = minsShift;
            RsNormMins = rsNormMins;
            RsNormMinsDiff = rsNormMinsDiff;
            RsNormMinsInt = rsNormMinsInt;
            Created = created;
            Updated = updated;


        }

        /// <summary>
        /// Builds the UPDATE from the attributes, executes it, and returns the SQL text to the
        /// caller.
        /// </summary>
        public string Update(ISql sql)
        {
            string q = SqlAtt.GetUpdateQuery(this);

            sql.ExecNon(q);
            return q;
        }
        /// <summary>
        /// Same pattern as Update, but with an INSERT built by SqlAtt.
        /// </summary>
        public string Insert(ISql sql)
        {
            string q = SqlAtt.GetInsertQuery(this);

            sql.ExecNon(q);
            return q;
        }

        /// <summary>
        /// Filters on all four key columns; the period is written as its enum name in quotes, the
        /// same text _period stores.
        /// </summary>
        public static RkMemberType Select(ISql sql, int profileId, EPeriod period, int metricTypeId, int memCode)
        {
            string where = $"profile_id = {profileId} AND period = '{period}' AND metric_type_id = {metricTypeId} AND mem_code = {memCode}";

            var list = SelectList(sql, where);

            // Returns the first matching row, or null when none match.
            return list.Count == 0 ? null : list.First();
        }

        /// <summary>
        /// The where text is appended verbatim after WHERE, so the caller must pass valid SQL; null
        /// or empty reads the whole table.
        /// </summary>
        public static List<RkMemberType> SelectList(ISql sql, string where = null)
        {
            var liodata = new List<RkMemberType>();


            // This column order sets the ordinals used below: t_norm_record and norm_null sit
            // last, at 32 and 33, so inserting a column before them means renumbering every later
            // read.
            string q = "SELECT profile_id, period, metric_type_id, mem_code, last_parse, risk_date, risk_score_max, risk_score_min, risk_score_mean, risk_score_sum, risk_score_stddev, risk_score_diff, risk_score_int, illegal, risk_score_year_high, risk_score_year_high_t, risk_score_4_week_avg, risk_score_12_week_avg, km_driven, rs_norm_km, rs_norm_km_diff, rs_norm_km_int, shift_count, rs_norm_shift, rs_norm_shift_diff, rs_norm_shift_int, mins_shift, rs_norm_mins, rs_norm_mins_diff, rs_norm_mins_int, created, updated, t_norm_record, norm_null FROM rk_member_type";
            if (!string.IsNullOrEmpty(where))
            {
                q += " WHERE " + where;
            }

            // The using block disposes the reader even if a read or a parse throws mid-loop.
            using (var reader = sql.Exec(q))
            {
                while (reader.Read())
                {
                    // Ordinals are not sequential: after 17 the constructor takes tNormRecord from
                    // 32 and normNull from 33, then resumes at 18. The N-suffixed readers feed
                    // nullable parameters, while ordinals 1, 13, 30, 31 and 33 are read as
                    // non-nullable values.
                    RkMemberType item = new RkMemberType(reader.GetInt32(0),
reader.GetString(1),
reader.GetInt32(2),
reader.GetInt32(3),
reader.GetDateTimeN(4),
reader.GetDateTimeN(5),
reader.GetDecimalN(6),
reader.GetDecimalN(7),
reader.GetDecimalN(8),
reader.GetDecimalN(9),
reader.GetDecimalN(10),
reader.GetDecimalN(11),
reader.GetDecimalN(12),
reader.GetBoolean(13),
reader.GetDecimalN(14),
reader.GetDateTimeN(15),
reader.GetDecimalN(16),
reader.GetDecimalN(17),
reader.GetDateTimeN(32),
reader.GetString(33),
reader.GetInt32N(18),
reader.GetDecimalN(19),
reader.GetDecimalN(20),
reader.GetDecimalN(21),
reader.GetDecimalN(22),
reader.GetDecimalN(23),
reader.GetDecimalN(24),
reader.GetDecimalN(25),
reader.GetInt32N(26),
reader.GetDecimalN(27),
reader.GetDecimalN(28),
reader.GetDecimalN(29),
reader.GetDateTime(30),
reader.GetDateTime(31));


                    liodata.Add(item);
                }
            }

            // An empty list, never null, when no row matches.
            return liodata;
        }


    }
}
