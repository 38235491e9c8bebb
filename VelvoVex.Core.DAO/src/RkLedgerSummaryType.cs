/*
 * Maps rows of rk_ledger_summary_type, which hold risk-score statistics plus optional km, shift
 * and minute columns, to objects and moves them to and from the database through ISql. SqlName
 * attributes tie each column to a property, and SqlAtt reads them to build the UPDATE and INSERT
 * text; the two enum columns are stored as strings through the _period and _normNull bridge
 * properties. Reading goes through SelectList, whose hand-written SELECT column order must match
 * both the reader ordinals and the private full constructor's parameter order. New rows are built
 * with the public constructor, can be clamped with BoundRisk, then written one at a time with
 * Insert, which fills SumId, or in size-limited chunks with BulkInsert.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using VelvoVex.Core.DAO.BI.Objects;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.
    Objects
{
    /// <summary>
    /// The class-level SqlName gives the table name used by the SqlAtt query builders, and
    /// SelectList repeats the same name by hand, so a rename must change both.
    /// </summary>
    [SqlName("rk_ledger_summary_type")]
    public class RkLedgerSummaryType:IDbCrud, ISummaryStats, IRkLedgerSummary
    {

        /// <summary>
        /// The key has a private setter, so it is set only by Insert from LastInsertID or by the
        /// full constructor when reading; an object made with the public constructor keeps 0 until
        /// inserted.
        /// </summary>
        [SqlName("sum_id", true, true, false, false, true)]
        public long SumId { get; private set; }

        [SqlName("profile_id", false, true)]
        public int ProfileId { get; private set; }

        /// <summary>
        /// The column carries the enum's description string: the getter returns GetEnumDescription
        /// of Period, and the setter parses the stored text back into Period, so this property and
        /// Period always describe the same value.
        /// </summary>
        [SqlName("period", false, true, false)]
        public string _period { get { return Period.GetEnumDescription(); } set { Period = (EPeriod)EnumExtension.Parse(typeof(EPeriod), value); } }
        /// <summary>
        /// Has no SqlName of its own, so only its string form in _period reaches the database.
        /// </summary>
        public EPeriod Period { get; private set; }

        [SqlName("mem_code", false, true)]
        public int MemCode { get; private set; }

        [SqlName("metric_type_id", false, true)]
        public int MetricTypeId { get; private set; }

        [SqlName("t", false, true)]
        public DateTime T { get; private set; }

        [SqlName("risk_count", false, true)]
        public int RiskCount { get; set; }

        [SqlName("risk_score_max", false, true)]
        public decimal RiskScoreMax { get; set; }

        [SqlName("risk_score_min", false, true)]
        public decimal RiskScoreMin { get; set; }

        [SqlName("risk_score_mean", false, true)]
        public decimal RiskScoreMean { get; set; }

        [SqlName("risk_score_sum", false, true)]
        public decimal RiskScoreSum { get; set; }

        [SqlName("risk_score_stddev", false, true)]
        public decimal RiskScoreStddev { get; set; }

        [SqlName("risk_score_diff", false, true)]
        public decimal RiskScoreDiff { get; set; }

        [SqlName("risk_score_int", false, true)]
        public decimal RiskScoreInt { get; set; }

        [SqlName("illegal", false, true)]
        public bool Illegal { get; set; }

        [SqlName("t_norm_record", false, true)]
        public DateTime? TNormRecord { get; set; }

        /// <summary>
        /// Works the same way as _period: it stores NormNull as its description string and parses
        /// that string back when a row is loaded.
        /// </summary>
        [SqlName("norm_null", false, true, false)]
        public string _normNull { get { return NormNull.GetEnumDescription(); } set { NormNull = (ENormNull)EnumExtension.Parse(typeof(ENormNull), value); } }
        public ENormNull NormNull { get; set; }

        [SqlName("km_driven", false, true)]
        public int? KmDriven { get; set; }

        [SqlName("km_const", false, true)]
        public double? KmConst { get; set; }

        [SqlName("rs_norm_km", false, true)]
        public decimal? RsNormKm { get; set; }

        [SqlName("rs_norm_km_diff", false, true)]
        public decimal? RsNormKmDiff { get; set; }

        [SqlName("rs_norm_km_int", false, true)]
        public decimal? RsNormKmInt { get; set; }

        [SqlName("shift_count", false, true)]
        public decimal? ShiftCount { get; set; }

        [SqlName("shift_const", false, true)]
        public double? ShiftConst { get; set; }

        [SqlName("rs_norm_shift", false, true)]
        public decimal? RsNormShift { get; set; }

        [SqlName("rs_norm_shift_diff", false, true)]
        public decimal? RsNormShiftDiff { get; set; }

        [SqlName("rs_norm_shift_int", false, true)]
        public decimal? RsNormShiftInt { get; set; }

        [SqlName("mins_shift", false, true)]
        public int? MinsShift { get; set; }

        [SqlName("mins_const", false, true)]
        public double? MinsConst { get; set; }

        [SqlName("rs_norm_mins", false, true)]
        public decimal? RsNormMins { get; set; }

        [SqlName("rs_norm_mins_diff", false, true)]
        public decimal? RsNormMinsDiff { get; set; }

        [SqlName("rs_norm_mins_int", false, true)]
        public decimal? RsNormMinsInt { get; set; }

        /// <summary>
        /// Created and Updated are filled only by the full constructor from a stored row, so on a
        /// newly built object they stay at default(DateTime), and ToString leaves them out.
        /// </summary>
        [SqlName("created", false, true, false, true, false)]
        public DateTime Created { get; private set; }

        [SqlName("updated", false, true, false, true, false)]
        public DateTime Updated { get; private set; }
        //RISK SCORE interface used, just need to output what's expected
        public RiskScore RSOut
        {
            // RSOut exposes RiskScoreSum, not the mean, together with Illegal; the third argument
            // is true here, while RkLedgerType passes false.
            get { return new RiskScore(RiskScoreSum, Illegal, true); }
        }
        public void BoundRisk()
        {
            // Clamps only mean, sum, max and min into 0 to 100, so a sum of 130 becomes 100 and a
            // min of -5 becomes 0; stddev, diff, int and all of the normalised scores are left as
            // they are.
            if (RiskScoreMean > 100) RiskScoreMean = 100;
            if (RiskScoreMean < 0) RiskScoreMean = 0;
            if (RiskScoreSum > 100) RiskScoreSum = 100;
            if (RiskScoreSum < 0) RiskScoreSum = 0;
            if (RiskScoreMax > 100) RiskScoreMax = 100;
            if (RiskScoreMax < 0) RiskScoreMax = 0;
            if (RiskScoreMin > 100) RiskScoreMin = 100;
            if (RiskScoreMin < 0) RiskScoreMin = 0;
        }

        [DebuggerStepThrough]
        public override string ToString()
        { 
            // Lists the 32 data fields in column order except Created and Updated, and formats the
            // timestamps through MyDt.
            return string.Format(
                "[RkLedgerSummaryType SumId='{0}' ProfileId='{1}' Period='{2}' MemCode='{3}' MetricTypeId='{4}' T='{5}' RiskCount='{6}' RiskScoreMax='{7}' RiskScoreMin='{8}' RiskScoreMean='{9}' RiskScoreSum='{10}' RiskScoreStddev='{11}' RiskScoreDiff='{12}' RiskScoreInt='{13}' Illegal='{14}' TNormRecord='{15}' NormNull='{16}' KmDriven='{17}' KmConst='{18}' RsNormKm='{19}' RsNormKmDiff='{20}' RsNormKmInt='{21}' ShiftCount='{22}' ShiftConst='{23}' RsNormShift='{24}' RsNormShiftDiff='{25}' RsNormShiftInt='{26}' MinsShift='{27}' MinsConst='{28}' RsNormMins='{29}' RsNormMinsDiff='{30}' RsNormMinsInt='{31}']", 
                SumId, 
                ProfileId, Period, MemCode, MetricTypeId, T.MyDt(), RiskCount, RiskScoreMax, RiskScoreMin, RiskScoreMean, RiskScoreSum, RiskScoreStddev, RiskScoreDiff, RiskScoreInt, Illegal, TNormRecord.MyDt(), NormNull, KmDriven, KmConst, RsNormKm, RsNormKmDiff, RsNormKmInt, ShiftCount, ShiftConst, RsNormShift, RsNormShiftDiff, RsNormShiftInt, MinsShift, MinsConst, RsNormMins, RsNormMinsDiff, RsNormMinsInt);
        }
        /// <summary>
        /// Shows only SumId, the single column that Select uses as the key.
        /// </summary>
        [DebuggerStepThrough]
        public string ToString_PrimaryKey()
        { return string.Format("[PK SumId='{0}' ]", SumId); }
        // proc constructor
        [DebuggerStepThrough]
        public RkLedgerSummaryType(int profileId, EPeriod period, int memCode, int metricTypeId, DateTime t, int riskCount, decimal riskScoreMax, decimal riskScoreMin, decimal riskScoreMean, decimal riskScoreSum, decimal riskScoreStddev, decimal riskScoreDiff, decimal riskScoreInt, bool illegal, DateTime? tNormRecord, ENormNull normNull, int? kmDriven, double? kmConst, decimal? rsNormKm, decimal? rsNormKmDiff, decimal? rsNormKmInt, decimal? shiftCount, double? shiftConst, decimal? rsNormShift, decimal? rsNormShiftDiff, decimal? rsNormShiftInt, int? minsShift, double? minsConst, decimal? rsNormMins, decimal? rsNormMinsDiff, decimal? rsNormMinsInt) 
        {
            // Sets every data column except SumId, Created and Updated, which come from the
            // database; Period and NormNull are assigned as enums directly, so no string parsing
            // happens here.
            ProfileId = profileId;
            Period = period;
            MemCode = memCode;
            MetricTypeId = metricTypeId;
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
        // full constructor	
        [DebuggerStepThrough]
        private RkLedgerSummaryType(long sumId, int profileId, string period, int memCode, int metricTypeId, DateTime t, int riskCount, decimal riskScoreMax, decimal riskScoreMin, decimal riskScoreMean, decimal riskScoreSum, decimal riskScoreStddev, decimal riskScoreDiff, decimal riskScoreInt, bool illegal, DateTime? tNormRecord, string normNull, int? kmDriven, double? kmConst, decimal? rsNormKm, decimal? rsNormKmDiff, decimal? rsNormKmInt, decimal? shiftCount, double? shiftConst, decimal? rsNormShift, decimal? rsNormShiftDiff, decimal? rsNormShiftInt, int? minsShift, double? minsConst, decimal? rsNormMins, decimal? rsNormMinsDiff, decimal? rsNormMinsInt, DateTime created, DateTime updated) 
        {
            // Called only by SelectList with one reader row; the parameter order matches the
            // SELECT column order exactly.
            SumId = sumId;
            ProfileId = profileId;
            // Goes through the string bridge, so the period text read from the row is parsed into
            // Period here; the same happens for norm_null a few lines below.
            _period = period;
            MemCode = memCode;
            MetricTypeId = metricTypeId;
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

        // update/insert
        // note that the generated string is returned, so that it can be logged by the caller if desired
        [DebuggerStepThrough]
        public string Update(ISql sql)
        {
            // The SQL is built from the current property values by SqlAtt and returned after it
            // runs, so the caller can log the exact statement that was sent.
            string sqlStr = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(sqlStr);
            return sqlStr;
        }
        [DebuggerStepThrough]
        public string Insert(ISql sql) 
        {
            // Forwards with EInsertOption.None, the same default that BulkInsert uses.
            return Insert(sql, SqlAtt.EInsertOption.None);
        }
        [DebuggerStepThrough]
        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            string sqlStr = SqlAtt.GetInsertQuery(this, false, insertOption);
            sql.ExecNon(sqlStr);
            // After the insert, LastInsertID is read into SumId, so a later Update or
            // ToString_PrimaryKey on this object sees the new key; this relies on no other insert
            // running on the same ISql in between.
            SumId = sql.LastInsertID;
            return sqlStr;
        }
        // Select by primary key(s)
        [DebuggerStepThrough]
        public static RkLedgerSummaryType Select(ISql sql, long sumId) 
        {
            // The key is passed through sql.Esc before being placed in the WHERE text, and the
            // lookup reuses SelectList, so it reads the same columns as a list query.
            var where = "sum_id = " + sql.Esc(sumId);
            var colObject = SelectList(sql, @where);
            // Returns null when no row matches; if several rows match, only the first one the
            // reader returns is used.
            if (colObject.Count == 0) return null;
            return colObject[0];
        }
        [DebuggerStepThrough]
        static public List<RkLedgerSummaryType> SelectList(ISql sql, string where = null) 
        { 
            var items = new List<RkLedgerSummaryType>();
            var sqlStr =
                "SELECT sum_id, profile_id, period, mem_code, metric_type_id, t, risk_count, risk_score_max, risk_score_min, risk_score_mean, risk_score_sum, risk_score_stddev, risk_score_diff, risk_score_int, illegal, t_norm_record, norm_null, km_driven, km_const, rs_norm_km, rs_norm_km_diff, rs_norm_km_int, shift_count, shift_const, rs_norm_shift, rs_norm_shift_diff, rs_norm_shift_int, mins_shift, mins_const, rs_norm_mins, rs_norm_mins_diff, rs_norm_mins_int, created, updated FROM rk_ledger_summary_type";
            // The where text is appended verbatim after WHERE, so the caller must escape any
            // values itself, as Select does with Esc; a null or empty string reads the whole
            // table.
            if (!string.IsNullOrEmpty(where)) sqlStr += " WHERE " + where;
            var i = 0;
            using (var reader = sql.Exec(sqlStr))
            {
                while (reader.Read())
                {
                    // Resets the column ordinal for each row; every i++ below reads the next
                    // SELECT column, so adding, dropping or moving a column in the SELECT means
                    // changing this list and the constructor in the same order.
                    i = 0;
                    // The N variants are used for the columns that map to nullable properties,
                    // while the plain getters are used for columns that must hold a value.
                    var a = new RkLedgerSummaryType(
                        reader.GetInt64(i++),//SumId, 
                        reader.GetInt32(i++),//ProfileId, 
                        reader.GetString(i++),//Period, 
                        reader.GetInt32(i++),//MemCode, 
                        reader.GetInt32(i++),//MetricTypeId, 
                        reader.GetDateTime(i++),//T, 
                        reader.GetInt32(i++),//RiskCount, 
                        reader.GetDecimal(i++),//RiskScoreMax, 
                        reader.GetDecimal(i++),//RiskScoreMin, 
                        reader.GetDecimal(i++),//RiskScoreMean, 
                        reader.GetDecimal(i++),//RiskScoreSum, 
                        reader.GetDecimal(i++),//RiskScoreStddev, 
                        reader.GetDecimal(i++),//RiskScoreDiff, 
                        reader.GetDecimal(i++),//RiskScoreInt, 
                        reader.GetBoolean(i++),//Illegal, 
                        reader.GetDateTimeN(i++),//TNormRecord, 
                        reader.GetString(i++),//NormNull, 
                        reader.GetInt32N(i++),//KmDriven, 
                        reader.GetDoubleN(i++),//KmConst, 
                        reader.GetDecimalN(i++),//RsNormKm, 
                        reader.GetDecimalN(i++),//RsNormKmDiff, 
                        reader.GetDecimalN(i++),//RsNormKmInt, 
                        reader.GetDecimalN(i++),//ShiftCount, 
                        reader.GetDoubleN(i++),//ShiftConst, 
                        reader.GetDecimalN(i++),//RsNormShift, 
                        reader.GetDecimalN(i++),//RsNormShiftDiff, 
                        reader.GetDecimalN(i++),//RsNormShiftInt, 
                        reader.GetInt32N(i++),//MinsShift, 
                        reader.GetDoubleN(i++),//MinsConst, 
                        reader.GetDecimalN(i++),//RsNormMins, 
                        reader.GetDecimalN(i++),//RsNormMinsDiff, 
                        reader.GetDecimalN(i++),//RsNormMinsInt, 
                        reader.GetDateTime(i++),//Created, 
                        reader.GetDateTime(i++)//Updated
                        );
                    items.Add(a);
                }
            }
            return items;
        }

        [DebuggerStepThrough]
        static public void BulkInsert(ISql sql, IEnumerable<RkLedgerSummaryType> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.None)
        {
            // Null or empty input sends nothing; Count() walks the sequence once before the loop
            // walks it again.
            if (items == null || items.Count() == 0) return;
            const int limitSQLChars = Constants._1MB;
            var sb = new StringBuilder();

            foreach (var r in items)
            {
                // The INSERT header is written only when the buffer is empty, which happens at the
                // start and after each flush, so every chunk is a complete statement of the form
                // header, row, row.
                if (sb.Length == 0) sb.Append(SqlAtt.GetInsertHeader(r, includePrimaryKey, insertOption));
                else sb.Append(", ");
                sb.Append(SqlAtt.GetInsertRow(r, includePrimaryKey));
                // break insert to chunks
                if (sb.Length > limitSQLChars - 1024)
                {
                    // A chunk is sent once its length passes the 1MB constant minus 1024
                    // characters; the row that crosses that mark is already in the buffer, so a
                    // statement can exceed the threshold by at most one row before the buffer is
                    // cleared.
                    sql.ExecNon(sb);
                    sb.Length = 0;
                }
            }
            // Sends whatever rows are left after the loop; it is skipped when the last row
            // triggered a flush and left the buffer empty.
            if (sb.Length > 0)
                sql.ExecNon(sb);
        }
    }
}
