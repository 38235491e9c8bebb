/*
 * Maps one row of the rk_member table to an object holding risk score statistics and their
 * kilometre, shift and minute normalised variants. The row is keyed by profile id, period and
 * member code. SqlName attributes tie each property to a column, and the SqlAtt helpers build
 * insert, update and select statements from an instance, which ISql then runs. The enum properties
 * are stored as text through string shadow properties, which parse the text on write and return
 * the member name on read. Select loads one row through SqlAtt, SelectList reads many rows by
 * column position, and the two simple list methods return only member codes for the 'day' period.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Core.DAO.BI.Objects;

namespace VelvoVex.Core.DAO.Objects {
    [SqlName ( "rk_member" )]
    public class RkMember:IRkMember {
        /// <summary>
        /// ProfileId, Period and MemCode together make up the primary key, and their setters are
        /// private, so code outside the class cannot change a key after construction.
        /// </summary>
        [SqlName ("profile_id", PrimaryKey: true)]
        public int ProfileId { get; private set; }

        [SqlName ("period", PrimaryKey: true)]
        public string _period {
            get {
                return Period.ToString ();
            }
            set {
                Period = ( EPeriod )Enum.Parse ( typeof ( EPeriod ), value );
            }
        }

        /// <summary>
        /// Outside the constructors, Period changes only through _period.
        /// </summary>
        public EPeriod Period { get; private set; }

        [SqlName ("mem_code", PrimaryKey: true)]
        public int MemCode { get; private set; }

        [SqlName ("last_parse")]
        public DateTime ? LastParse { get; set; }

        [SqlName ("risk_date")]
        public DateTime ? RiskDate { get; set; }

        [SqlName ("risk_score_max")]
        public decimal ? RiskScoreMax { get; set; }

        [SqlName ("risk_score_min")]
        public decimal ? RiskScoreMin { get; set; }

        [SqlName ("risk_score_mean")]
        public decimal ? RiskScoreMean { get; set; }

        [SqlName ("risk_score_sum")]
        public decimal ? RiskScoreSum { get; set; }

        [SqlName ("risk_score_stddev")]
        public decimal ? RiskScoreStddev { get; set; }

        [SqlName ("risk_score_diff")]
        public decimal ? RiskScoreDiff { get; set; }

        [SqlName ("risk_score_int")]
        public decimal ? RiskScoreInt { get; set; }

        [SqlName ("illegal")]
        public bool Illegal { get; set; }

        [SqlName ("risk_score_year_high")]
        public decimal ? RiskScoreYearHigh { get; set; }

        [SqlName ("risk_score_year_high_t")]
        public DateTime ? RiskScoreYearHighT { get; set; }

        [SqlName ("risk_score_4_week_avg")]
        public decimal ? RiskScore4WeekAvg { get; set; }

        [SqlName ("risk_score_12_week_avg")]
        public decimal ? RiskScore12WeekAvg { get; set; }

        [SqlName ("t_norm_record")]
        public DateTime ? TNormRecord { get; set; }

        [SqlName ("norm_null")]
        public string _NormNull {
            get {
                return NormNull.ToString ();
            }
            set {
                NormNull = ( ENormNull )Enum.Parse ( typeof ( ENormNull ), value );
            }
        }

        public ENormNull NormNull { get; set; }

        [SqlName ("km_driven")]
        public int ? KmDriven { get; set; }

        [SqlName ("rs_norm_km")]
        public decimal ? RsNormKm { get; set; }

        [SqlName ("rs_norm_km_diff")]
        public decimal ? RsNormKmDiff { get; set; }

        [SqlName ("rs_norm_km_int")]
        public decimal ? RsNormKmInt { get; set; }

        [SqlName ("shift_count")]
        public decimal ? ShiftCount { get; set; }

        [SqlName ("rs_norm_shift")]
        public decimal ? RsNormShift { get; set; }

        [SqlName ("rs_norm_shift_diff")]
        public decimal ? RsNormShiftDiff { get; set; }

        [SqlName ("rs_norm_shift_int")]
        public decimal ? RsNormShiftInt { get; set; }

        [SqlName ("mins_shift")]
        public int ? MinsShift { get; set; }

        [SqlName ("rs_norm_mins")]
        public decimal ? RsNormMins { get; set; }

        [SqlName ("rs_norm_mins_diff")]
        public decimal ? RsNormMinsDiff { get; set; }

        [SqlName ("rs_norm_mins_int")]
        public decimal ? RsNormMinsInt { get; set; }

        [SqlName ("created")]
        public DateTime Created { get; set; }

        [SqlName ("updated")]
        public DateTime Updated { get; set; }

        /// <summary>
        /// Returns null whenever RiskScoreMean is unset, so callers must check the result before
        /// use. Otherwise the mean is wrapped with the Illegal flag and a constant true; for
        /// example, a mean of 12.5 with Illegal false gives new RiskScore(12.5, false, true). None
        /// of the other statistics are carried over.
        /// </summary>
        public RiskScore RSOut {
            get {
                if ( RiskScoreMean.HasValue )
                    return new RiskScore ( ( decimal )RiskScoreMean, Illegal, true );
                return null;
            }
        }

        [DebuggerStepThrough]
        public override string ToString () {
            return string.Format ( @"[RkMember ProfileId='{0}' Period='{1}' MemCode='{2}' LastParse='{3}' RiskDate='{4}' RiskScoreMax='{5}' RiskScoreMin='{6}' RiskScoreMean='{7}' RiskScoreStddev='{8}' RiskScoreDiff='{9}' RiskScoreInt='{10}' Illegal='{11}' RiskScoreYearHigh='{12}' RiskScoreYearHighT='{13}' RiskScore4WeekAvg='{14}' RiskScore12WeekAvg='{15}' KmDriven='{16}' RsNormKm='{17}' RsNormKmDiff='{18}' RsNormKmInt='{19}' ShiftCount='{20}' RsNormShift='{21}' RsNormShiftDiff='{22}' RsNormShiftInt='{23}' MinsShift='{24}' RsNormMins='{25}' RsNormMinsDiff='{26}' RsNormMinsInt='{27}' TNormRecord='{28}' NormNull='{29}']",  ProfileId, Period, MemCode, LastParse.MyDt (), RiskDate.MyDate (), RiskScoreMax, RiskScoreMin, RiskScoreMean, RiskScoreStddev, RiskScoreDiff, RiskScoreInt, Illegal, RiskScoreYearHigh, RiskScoreYearHighT.MyDt (), RiskScore4WeekAvg, RiskScore12WeekAvg, KmDriven, RsNormKm, RsNormKmDiff, RsNormKmInt, ShiftCount, RsNormShift, RsNormShiftDiff, RsNormShiftInt, MinsShift, RsNormMins, RsNormMinsDiff, RsNormMinsInt, TNormRecord.MyDate (), NormNull);
        }

        /// <summary>
        /// Creates an instance with no values set; Period and NormNull hold their enums' default
        /// values until something assigns them.
        /// </summary>
        public RkMember () { }

        /// <summary>
        /// Builds a key-only record: every statistic is null, Illegal is false, and NormNull starts
        /// as not_populated rather than the enum default. Select builds its query from an instance
        /// made here.
        /// </summary>
        public RkMember ( int profileId, EPeriod period, int memCode ) {
            ProfileId = profileId;
            Period = period;
            MemCode = memCode;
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
        /// Full constructor used by SelectList. period and normNull arrive as text and go through
        /// _period and _NormNull, so an unknown value throws here and no object is returned.
        /// </summary>
        public RkMember ( int profileId, string period, int memCode, DateTime ? lastParse, DateTime ? riskDate, decimal ? riskScoreMax, decimal ? riskScoreMin, decimal ? riskScoreMean, decimal ? riskScoreSum, decimal ? riskScoreStddev, decimal ? riskScoreDiff, decimal ? riskScoreInt, bool illegal, decimal ? riskScoreYearHigh, DateTime ? riskScoreYearHighT, decimal ? riskScore4WeekAvg, decimal ? riskScore12WeekAvg, DateTime ? tNormRecord, string normNull, int ? kmDriven, decimal ? rsNormKm, decimal ? rsNormKmDiff, decimal ? rsNormKmInt, decimal ? shiftCount, decimal ? rsNormShift, decimal ? rsNormShiftDiff, decimal ? rsNormShiftInt, int ? minsShift, decimal ? rsNormMins, decimal ? rsNormMinsDiff, decimal ? rsNormMinsInt, DateTime created, DateTime updated ) {
            ProfileId = profileId;
            _period = period;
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
        /// Runs the statement SqlAtt builds from the current property values. Nothing is returned,
        /// unlike RkMemberReparseHistory.Update, which hands back the query text.
        /// </summary>
        public void Update ( ISql sql ) {
            string updateQuery = SqlAtt.GetUpdateQuery ( this );
            sql.ExecNon ( updateQuery );
        }

        /// <summary>
        /// No generated key is read back, because the caller sets all three key columns.
        /// </summary>
        public void Insert ( ISql sql ) {
            string insertQuery = SqlAtt.GetInsertQuery ( this );
            sql.ExecNon ( insertQuery );
        }

        /// <summary>
        /// Returns null when PopulateSingle reports false, otherwise the populated template. The
        /// using block disposes the reader on both return paths.
        /// </summary>
        public static RkMember Select ( ISql sql, int profileId, EPeriod period, int memCode ) {
            RkMember _rkMember = new RkMember ( profileId, period, memCode );
            string selectQuery = SqlAtt.GetSelectQuery ( _rkMember );

            using ( IRtMySqlDataReader reader = sql.Exec ( selectQuery ) ) {
                if ( SqlAtt.PopulateSingle ( _rkMember, reader ) )
                    return _rkMember;
                else
                    return null;
            }
        }

        /// <summary>
        /// Codes come back in ascending order, and only rows with period 'day' count, whatever
        /// other periods exist for the profile. An unknown profile gives an empty list, never null.
        /// </summary>
        public static List<int> SelectSimpleList ( ISql sql, int profileId ) {
            List<int> returnValue = new List<int> ();
            string query = "SELECT mem_code FROM rk_member WHERE profile_id = " + profileId.ToString () + " AND period = 'day' ORDER BY mem_code";
			
            using ( IRtMySqlDataReader reader = sql.Exec ( query ) ) {
                while ( reader.Read () ) {
                    returnValue.Add ( reader.GetInt32 ( 0 ) );
                }
            }
            return returnValue;
        }
		
        /// <summary>
        /// Works like SelectSimpleList, but DISTINCT drops repeated codes; for example, codes 4, 4,
        /// 7 come back as 4, 7.
        /// </summary>
        public static List<int> SelectDistinctSimpleList ( ISql sql, int profileId ) {
            List<int> returnValue = new List<int> ();
            string query = "SELECT DISTINCT mem_code FROM rk_member WHERE profile_id = " + profileId.ToString () + " AND period = 'day' ORDER BY mem_code";
			
            using ( IRtMySqlDataReader reader = sql.Exec ( query ) ) {
                while ( reader.Read () ) {
                    returnValue.Add ( reader.GetInt32 ( 0 ) );
                }
            }
            return returnValue;
        }

        /// <summary>
        /// The where text is appended verbatim after " WHERE ", so it must be a complete SQL
        /// condition; null or empty returns every row. No ORDER BY is added, so rows come back in
        /// whatever order the database gives.
        /// </summary>
        public static List<RkMember> SelectList ( ISql sql, string where = null ) {
            List<RkMember> returnValue = new List<RkMember> ();
            // The column order here fixes the reader indexes below. t_norm_record and norm_null
            // are selected last, at indexes 31 and 32, after created and updated at 29 and 30.
            string query = "SELECT profile_id, period, mem_code, last_parse, risk_date, risk_score_max, risk_score_min, risk_score_mean, risk_score_sum, risk_score_stddev, risk_score_diff, risk_score_int, illegal, risk_score_year_high, risk_score_year_high_t, risk_score_4_week_avg, risk_score_12_week_avg, km_driven, rs_norm_km, rs_norm_km_diff, rs_norm_km_int, shift_count, rs_norm_shift, rs_norm_shift_diff, rs_norm_shift_int, mins_shift, rs_norm_mins, rs_norm_mins_diff, rs_norm_mins_int, created, updated, t_norm_record, norm_null FROM rk_member";

            if ( !string.IsNullOrEmpty ( where ) )
                query += " WHERE " + where;

            using ( IRtMySqlDataReader reader = sql.Exec ( query ) ) {
                while ( reader.Read () ) {
                    // Arguments follow the constructor's parameter order, not the column order,
                    // which is why indexes 31 and 32 appear between 16 and 17. Adding a column
                    // means updating both the SELECT list and these indexes together.
                    RkMember _rkMember = new RkMember (
                        reader.GetInt32 ( 0 ),//profile_id
                        reader.GetString ( 1 ),//period
                        reader.GetInt32 ( 2 ),//mem_code
                        reader.GetDateTimeN ( 3 ),//last_parse
                        reader.GetDateTimeN ( 4 ),//risk_date
                        reader.GetDecimalN ( 5 ),//risk_score_max
                        reader.GetDecimalN ( 6 ),//risk_score_min
                        reader.GetDecimalN ( 7 ),//risk_score_mean
                        reader.GetDecimalN ( 8 ),//risk_score_sum
                        reader.GetDecimalN ( 9 ),//risk_score_stddev
                        reader.GetDecimalN ( 10 ),//risk_score_diff
                        reader.GetDecimalN ( 11 ),//risk_score_int
                        reader.GetBoolean ( 12 ),//illegal
                        reader.GetDecimalN ( 13 ),//risk_score_year_high
                        reader.GetDateTimeN ( 14 ),//risk_score_year_high_t
                        reader.GetDecimalN ( 15 ),//risk_score_4_week_avg
                        reader.GetDecimalN ( 16 ),//risk_score_12_week_avg
                        reader.GetDateTimeN ( 31 ),//t_norm_record
                        reader.GetString ( 32 ),//norm_null
                        reader.GetInt32N ( 17 ),//km_driven
                        reader.GetDecimalN ( 18 ),//rs_norm_km
                        reader.GetDecimalN ( 19 ),//rs_norm_km_diff
                        reader.GetDecimalN ( 20 ),//rs_norm_km_int
                        reader.GetDecimalN ( 21 ),//shift_count
                        reader.GetDecimalN ( 22 ),//rs_norm_shift
                        reader.GetDecimalN ( 23 ),//rs_norm_shift_diff
                        reader.GetDecimalN ( 24 ),//rs_norm_shift_int
                        reader.GetInt32N ( 25 ),//mins_shift
                        reader.GetDecimalN ( 26 ),//rs_norm_mins
                        reader.GetDecimalN ( 27 ),//rs_norm_mins_diff
                        reader.GetDecimalN ( 28 ),//rs_norm_mins_int
                        reader.GetDateTime ( 29 ),//created
                        reader.GetDateTime ( 30 )//updated
                    );
                    returnValue.Add ( _rkMember );
                }
            }
            return returnValue;
        }
    }
}
