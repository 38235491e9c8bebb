using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.Lib;
using VelvoVex.Data.DataClients.MySqlConnector;

using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;



namespace VelvoVex.Core.DAO.Objects
{
using EMMPeriod = VelvoVex.Core.DAO.Objects.MemberMetricsSum.EPeriod;
    /// <summary>
    /// Represents a record in the member_metrics_comp_summary table
    /// </summary>
	[SqlName("member_metrics_comp_summary", false, true, false, false, false)]
    public class MemberMetricsCompSummary
    {
        #region Constructors

        /// <summary>
        /// Create a new instance of the MemberMetricsCompSummary
        /// </summary>
        public MemberMetricsCompSummary()
        {
        }


        /// <summary>
        /// Create a copy of the MemberMetricsCompSummary class
        /// </summary>
        /// <param name="period"></param>
        /// <param name="compCode"></param>
        /// <param name="metricName"></param>
        /// <param name="countWz"></param>
        /// <param name="countNz"></param>
        /// <param name="meanWz"></param>
        /// <param name="meanNz"></param>
        /// <param name="minWz"></param>
        /// <param name="minNz"></param>
        /// <param name="maxWz"></param>
        /// <param name="maxNz"></param>
        /// <param name="stddevWz"></param>
        /// <param name="stddevNz"></param>
        public MemberMetricsCompSummary(EMMPeriod period, string compCode, string metricName, int countWz, int countNz, double? meanWz, double? meanNz, double? minWz, double? minNz, double? maxWz, double? maxNz, double? stddevWz, double? stddevNz)
        {
            // Sets Period directly. Created stays default(DateTime) until the record is read back
            // through SelectList.
            this.Period = period;
            this.CompCode = compCode;
            this.MetricName = metricName;
            this.CountWz = countWz;
            this.CountNz = countNz;
            this.MeanWz = meanWz;
            this.MeanNz = meanNz;
            this.MinWz = minWz;
            this.MinNz = minNz;
            this.MaxWz = maxWz;
            this.MaxNz = maxNz;
            this.StddevWz = stddevWz;
            this.StddevNz = stddevNz;
        }


        /// <summary>
        /// Create a new MemberMetricsCompSummary with only its key fields set
        /// </summary>
        /// <param name="period"></param>
        /// <param name="compCode"></param>
        /// <param name="metricName"></param>
        public MemberMetricsCompSummary(EMMPeriod period, string compCode, string metricName)
        {
            // Builds a key-only record. CountWz and CountNz stay 0, and every mean, min, max and
            // deviation stays null until it is set.
            this.Period = period;
            this.CompCode = compCode;
            this.MetricName = metricName;
        }



        /// <summary>
        /// SelectList is the only caller and passes the raw period text. That text goes through the
        /// _period setter, which parses it into Period. The parameter order follows the SELECT
        /// column order.
        /// </summary>
        private MemberMetricsCompSummary(string period, string compCode, string metricName, int countWz, int countNz, double? meanWz, double? meanNz, double? minWz, double? minNz, double? maxWz, double? maxNz, double? stddevWz, double? stddevNz, DateTime created)
        {
            this._period = period;
            this.CompCode = compCode;
            this.MetricName = metricName;
            this.CountWz = countWz;
            this.CountNz = countNz;
            this.MeanWz = meanWz;
            this.MeanNz = meanNz;
            this.MinWz = minWz;
            this.MinNz = minNz;
            this.MaxWz = maxWz;
            this.MaxNz = maxNz;
            this.StddevWz = stddevWz;
            this.StddevNz = stddevNz;
            this.Created = created;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the raw database value underlying the Period enumeration.
        /// </summary>
        /// <value>
        /// The Period.
        /// </value>
        /// <remarks>
        /// SQL Name: period
        /// </remarks>
		[SqlName("period", true, true, false, false, false)]
        public string _period
        {
            get
            {
                // The stored text is what GetEnumDescription returns for Period, and the setter
                // below parses such text back. The two must stay inverse for a record to keep its
                // Period across a write and a read.
                return VelvoVex.Data.DataClients.MySqlConnector.EnumExtension.GetEnumDescription(this.Period);
            }
            set
            {
                this.Period = (EMMPeriod)EnumExtension.Parse(typeof(EMMPeriod), value);
            }
        }


        /// <summary>
        /// Interpet the Period field using the EMMPeriod enumeration.
		/// </summary>
		/// <value>
		/// A EMMPeriod enumeration to interpret the Period property.
        /// </value>
        /// <remarks>
        /// SQL Name: period
        /// </remarks>
        public EMMPeriod Period { get; private set; }


        /// <summary>
        /// Gets the Comp code.
        /// </summary>
        /// <value>
        /// The Comp code.
        /// </value>
        /// <remarks>
        /// SQL Name: comp_code
        /// </remarks>
		[SqlName("comp_code", true, true, false, false, false)]
        public string CompCode { get; private set; }


        /// <summary>
        /// Gets the Metric name.
        /// </summary>
        /// <value>
        /// The Metric name.
        /// </value>
        /// <remarks>
        /// SQL Name: metric_name
        /// </remarks>
		[SqlName("metric_name", true, true, false, false, false)]
        public string MetricName { get; private set; }


        /// <summary>
        /// Gets or sets the Count wz.
        /// </summary>
        /// <value>
        /// The Count wz.
        /// </value>
        /// <remarks>
        /// SQL Name: count_wz
        /// </remarks>
		[SqlName("count_wz", false, true, false, false, false)]
        public int CountWz { get; set; }


        /// <summary>
        /// Gets or sets the Count nz.
        /// </summary>
        /// <value>
        /// The Count nz.
        /// </value>
        /// <remarks>
        /// SQL Name: count_nz
        /// </remarks>
		[SqlName("count_nz", false, true, false, false, false)]
        public int CountNz { get; set; }


        /// <summary>
        /// Gets or sets the Mean wz.
        /// </summary>
        /// <value>
        /// The Mean wz.
        /// </value>
        /// <remarks>
        /// SQL Name: mean_wz
        /// </remarks>
		[SqlName("mean_wz", false, true, false, false, false)]
        public double? MeanWz { get; set; }


        /// <summary>
        /// Gets or sets the Mean nz.
        /// </summary>
        /// <value>
        /// The Mean nz.
        /// </value>
        /// <remarks>
        /// SQL Name: mean_nz
        /// </remarks>
		[SqlName("mean_nz", false, true, false, false, false)]
        public double? MeanNz { get; set; }


        /// <summary>
        /// Gets or sets the Min wz.
        /// </summary>
        /// <value>
        /// The Min wz.
        /// </value>
        /// <remarks>
        /// SQL Name: min_wz
        /// </remarks>
		[SqlName("min_wz", false, true, false, false, false)]
        public double? MinWz { get; set; }


        /// <summary>
        /// Gets or sets the Min nz.
        /// </summary>
        /// <value>
        /// The Min nz.
        /// </value>
        /// <remarks>
        /// SQL Name: min_nz
        /// </remarks>
		[SqlName("min_nz", false, true, false, false, false)]
        public double? MinNz { get; set; }


        /// <summary>
        /// Gets or sets the Max wz.
        /// </summary>
        /// <value>
        /// The Max wz.
        /// </value>
        /// <remarks>
        /// SQL Name: max_wz
        /// </remarks>
		[SqlName("max_wz", false, true, false, false, false)]
        public double? MaxWz { get; set; }


        /// <summary>
        /// Gets or sets the Max nz.
        /// </summary>
        /// <value>
        /// The Max nz.
        /// </value>
        /// <remarks>
        /// SQL Name: max_nz
        /// </remarks>
		[SqlName("max_nz", false, true, false, false, false)]
        public double? MaxNz { get; set; }


        /// <summary>
        /// Gets or sets the Stddev wz.
        /// </summary>
        /// <value>
        /// The Stddev wz.
        /// </value>
        /// <remarks>
        /// SQL Name: stddev_wz
        /// </remarks>
		[SqlName("stddev_wz", false, true, false, false, false)]
        public double? StddevWz { get; set; }


        /// <summary>
        /// Gets or sets the Stddev nz.
        /// </summary>
        /// <value>
        /// The Stddev nz.
        /// </value>
        /// <remarks>
        /// SQL Name: stddev_nz
        /// </remarks>
		[SqlName("stddev_nz", false, true, false, false, false)]
        public double? StddevNz { get; set; }


        /// <summary>
        /// Gets the Created.
        /// </summary>
        /// <value>
        /// The Created.
        /// </value>
        /// <remarks>
        /// SQL Name: created
        /// </remarks>
		[SqlName("created", false, true, false, true, false)]
        public DateTime Created { get; private set; }


        #endregion

        #region ToString
        
        /// <summary>
        /// Provide a string representation of this object
        /// </summary>
        /// <returns>
        /// A string representation of this object
        /// </returns>
        [DebuggerStepThrough]
        public override string ToString()
        {
            // Means and deviations print with two decimals, while min and max are unformatted. A
            // null value prints as an empty string. For example, a MeanWz of 2.456 prints '2.46',
            // and a null MeanWz prints ''.
            return $"[MemberMetricsCompSummary Period='{this.Period}' CompCode='{this.CompCode}' MetricName='{this.MetricName}' CountWz='{this.CountWz}' CountNz='{this.CountNz}' MeanWz='{this.MeanWz:0.00}' MeanNz='{this.MeanNz:0.00}' MinWz='{this.MinWz}' MinNz='{this.MinNz}' MaxWz='{this.MaxWz}' MaxNz='{this.MaxNz}' StddevWz='{this.StddevWz:0.00}' StddevNz='{this.StddevNz:0.00}' ]";
        }
        

        #endregion
        

        #region InsertRecord and UpdateRecord


        /// <summary>
        /// Update only the MemberMetricsCompSummary fields in the database
        /// </summary>
        /// <returns>The SQL Query executed</returns>
        public string Update(ISql sql)
        {
            // CompCode and MetricName can only be given through a constructor, because their
            // setters are private.
            string query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }



        /// <summary>
        /// Insert the MemberMetricsCompSummary fields into the database
        /// </summary>
        /// <returns>The SQL Query executed</returns>
        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            // The caller chooses the insert option here. MemberMetrics2 always passes the default
            // value.
            string query = SqlAtt.GetInsertQuery(this, true, insertOption);
            sql.ExecNon(query);
            return query;
        }

        #endregion

        #region Select
        


        /// <summary>
        /// Select a single record from the database
        /// </summary>
        /// <param name="sql">SQL connection</param>
        /// <param name="period"></param>
        /// <param name="compCode"></param>
        /// <param name="metricName"></param>
        /// <returns>An instance of MemberMetricsCompSummary</returns>
        public static MemberMetricsCompSummary Select(ISql sql, EMMPeriod period, string compCode, EMMName metricName)
        {
            // period is written by its description through sql.Esc, like compCode. The EMMName
            // metricName is written by its enum name inside single quotes.
            string where = $"period = {sql.Esc(VelvoVex.Data.DataClients.MySqlConnector.EnumExtension.GetEnumDescription(period))} AND comp_code = {sql.Esc(compCode)} AND metric_name = '{metricName}'";
            
            var list = SelectList(sql, where);
            if(list.Count == 0) return null;
            return list[0];
        }

        /// <summary>
        /// Select a single record from the database
        /// </summary>
        /// <param name="sql">SQL connection</param>
        /// <param name="period"></param>
        /// <param name="compCode"></param>
        /// <param name="metricName"></param>
        /// <returns>An instance of MemberMetricsCompSummary</returns>
        public static MemberMetricsCompSummary Select(ISql sql, EMMPeriod period, string compCode, string metricName)
        {
            // Here metricName is a free string, so it goes through sql.Esc like compCode.
            string where = $"period = {sql.Esc(VelvoVex.Data.DataClients.MySqlConnector.EnumExtension.GetEnumDescription(period))} AND comp_code = {sql.Esc(compCode)} AND metric_name = {sql.Esc(metricName)}";
            
            var list = SelectList(sql, where);
            // If no row matches, the result is null. If several rows match, the first one read
            // wins, because the query has no ORDER BY.
            if(list.Count == 0) return null;
            return list[0];
        }
        

        /// <summary>
        /// List multiple MemberMetricsCompSummary records from the database
        /// </summary>
        /// <param name="sql">SQL connection</param>
        /// <param name="where">Optional SQL where clause</param>
        /// <returns>
        /// A list of MemberMetricsCompSummarys
        /// </returns>
        public static List<MemberMetricsCompSummary> SelectList(ISql sql, string where = null)
        {
            List<MemberMetricsCompSummary> list = new List<MemberMetricsCompSummary>();
            
            // The reader loop reads columns by position in this order. It must match the parameter
            // order of the private constructor.
            string query = "SELECT period, comp_code, metric_name, count_wz, count_nz, mean_wz, mean_nz, min_wz, min_nz, max_wz, max_nz, stddev_wz, stddev_nz, created FROM member_metrics_comp_summary";
            // The where text is appended as raw SQL, so the caller must escape any value inside
            // it. A null or empty where reads the whole table.
            if(!string.IsNullOrEmpty(where)) query += " WHERE " + where;
            
            int n = 0;
            using(var rdr = sql.Exec(query))
            {
                while(rdr.Read())
                {
                    // n is reset for every row. Without the reset, the second row would start at
                    // column 14.
                    n = 0;
                    // The eight mean, min, max and deviation columns use GetDoubleN to match the
                    // nullable double properties. The two counts use GetInt32.
                    MemberMetricsCompSummary item = new MemberMetricsCompSummary(
                        rdr.GetString(n++),rdr.GetString(n++),rdr.GetString(n++),rdr.GetInt32(n++),rdr.GetInt32(n++),rdr.GetDoubleN(n++),rdr.GetDoubleN(n++),rdr.GetDoubleN(n++),rdr.GetDoubleN(n++),rdr.GetDoubleN(n++),rdr.GetDoubleN(n++),rdr.GetDoubleN(n++),rdr.GetDoubleN(n++),rdr.GetDateTime(n++));
                    list.Add(item);
                }
            }
            // The result is an empty list, never null, when nothing matches.
            return list;
        }
        #endregion


        #region Keys


        /// <summary>
        /// Get the MemberMetricsCompSummary Key
        /// </summary>
        /// <param name="rec">MemberMetricsCompSummary object</param>
        /// <returns>MemberMetricsCompSummary Key</returns>
        public static string Key(MemberMetricsCompSummary rec)
        {
            // rec must not be null. Its members are read without a check, so a null rec throws
            // NullReferenceException.
            return Key(rec.Period, rec.CompCode, rec.MetricName);
        }


        /// <summary>
        /// Get the MemberMetricsCompSummary Key
        /// </summary>
        /// <param name="period"></param>
        /// <param name="compCode"></param>
        /// <param name="metricName"></param>
        /// <returns>MemberMetricsCompSummary Key</returns>
        public static string Key(EMMPeriod period, string compCode, string metricName)
        {
            // Period appears by its enum name, not its description. The parts are joined with '-',
            // so the compCode and metricName pairs ("A-B", "C") and ("A", "B-C") give the same
            // key.
            return $"{period}-{compCode}-{metricName}";
        }



        /// <summary>
        /// Get the MemberMetricsCompSummary Key
        /// </summary>
        /// <param name="period"></param>
        /// <param name="compCode"></param>
        /// <param name="metricName"></param>
        /// <returns>MemberMetricsCompSummary Key</returns>
        public static string Key(EMMPeriod period, string compCode, EMMName metricName)
        {
            // Gives the same key as the string overload only when the stored metric name equals
            // this EMMName's enum name.
            return $"{period}-{compCode}-{metricName}";
        }

        #endregion
    }
}
