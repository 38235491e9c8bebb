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
    /// Represents a record in the member_metrics_current table
    /// </summary>
	[SqlName("member_metrics_current", false, true, false, false, false)]
    public class MemberMetricsCurrent
    {
        #region Constructors



        /// <summary>
        /// Create a copy of the MemberMetricsCurrent class
        /// </summary>
        /// <param name="mm"></param>
        public MemberMetricsCurrent(MemberMetrics mm)
        {
            // Copies the nine metric fields from a MemberMetrics. Created is not copied and stays
            // default(DateTime).
            this.Period = mm.Period;
            this.MemCode = mm.MemCode;
            this.T = mm.T;
            this.CompCode = mm.CompCode;
            this.SiteNo = mm.SiteNo;
            this.DutyCount = mm.DutyCount;
            this.DutyTAll = mm.DutyTAll;
            this.DutyTDrive = mm.DutyTDrive;
            this.DutyOdo = mm.DutyOdo;
        }






        /// <summary>
        /// Create a copy of the MemberMetricsCurrent class
        /// </summary>
        /// <param name="period"></param>
        /// <param name="memCode"></param>
        /// <param name="t"></param>
        /// <param name="compCode"></param>
        /// <param name="siteNo"></param>
        /// <param name="dutyCount"></param>
        /// <param name="dutyTAll"></param>
        /// <param name="dutyTDrive"></param>
        /// <param name="dutyOdo"></param>
        public MemberMetricsCurrent(EMMPeriod period, int memCode, DateTime t, string compCode, int siteNo, decimal dutyCount, int dutyTAll, int dutyTDrive, int? dutyOdo)
        {
            this.Period = period;
            this.MemCode = memCode;
            this.T = t;
            this.CompCode = compCode;
            this.SiteNo = siteNo;
            this.DutyCount = dutyCount;
            this.DutyTAll = dutyTAll;
            this.DutyTDrive = dutyTDrive;
            this.DutyOdo = dutyOdo;
        }



        /// <summary>
        /// SelectList is the only caller. The period arrives as stored text and is parsed through
        /// the _period setter. The parameter order follows the SELECT columns.
        /// </summary>
        private MemberMetricsCurrent(string period, int memCode, DateTime t, string compCode, int siteNo, decimal dutyCount, int dutyTAll, int dutyTDrive, int? dutyOdo, DateTime created)
        {
            this._period = period;
            this.MemCode = memCode;
            this.T = t;
            this.CompCode = compCode;
            this.SiteNo = siteNo;
            this.DutyCount = dutyCount;
            this.DutyTAll = dutyTAll;
            this.DutyTDrive = dutyTDrive;
            this.DutyOdo = dutyOdo;
            this.Created = created;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the raw database value underlying the Period enumeration.
        /// </summary>
        /// <value>
        /// The Period.
        /// </value>
        /// <remarks>
        /// SQL Name: period
        /// </remarks>
		[SqlName("period", false, true, false, false, false)]
        public string _period
        {
            get
            {
                // The stored text is what GetEnumDescription returns for Period, and the setter
                // parses that same text back.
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
        /// Gets the Mem code.
        /// </summary>
        /// <value>
        /// The Mem code.
        /// </value>
        /// <remarks>
        /// SQL Name: mem_code
        /// </remarks>
		[SqlName("mem_code", false, true, false, false, false)]
        public int MemCode { get; private set; }


        /// <summary>
        /// Gets the T.
        /// </summary>
        /// <value>
        /// The T.
        /// </value>
        /// <remarks>
        /// SQL Name: t
        /// </remarks>
		[SqlName("t", false, true, false, false, false)]
        public DateTime T { get; private set; }


        /// <summary>
        /// Gets the Comp code.
        /// </summary>
        /// <value>
        /// The Comp code.
        /// </value>
        /// <remarks>
        /// SQL Name: comp_code
        /// </remarks>
		[SqlName("comp_code", false, true, false, false, false)]
        public string CompCode { get; private set; }


        /// <summary>
        /// Gets the Site no.
        /// </summary>
        /// <value>
        /// The Site no.
        /// </value>
        /// <remarks>
        /// SQL Name: site_no
        /// </remarks>
		[SqlName("site_no", false, true, false, false, false)]
        public int SiteNo { get; private set; }


        /// <summary>
        /// Gets the Duty count.
        /// </summary>
        /// <value>
        /// The Duty count.
        /// </value>
        /// <remarks>
        /// SQL Name: duty_count
        /// </remarks>
		[SqlName("duty_count", false, true, false, false, false)]
        public decimal DutyCount { get; private set; }


        /// <summary>
        /// Gets the Duty T all.
        /// </summary>
        /// <value>
        /// The Duty T all.
        /// </value>
        /// <remarks>
        /// SQL Name: duty_t_all
        /// </remarks>
		[SqlName("duty_t_all", false, true, false, false, false)]
        public int DutyTAll { get; private set; }


        /// <summary>
        /// Gets the Duty T drive.
        /// </summary>
        /// <value>
        /// The Duty T drive.
        /// </value>
        /// <remarks>
        /// SQL Name: duty_t_drive
        /// </remarks>
		[SqlName("duty_t_drive", false, true, false, false, false)]
        public int DutyTDrive { get; private set; }


        /// <summary>
        /// Gets the Duty odo.
        /// </summary>
        /// <value>
        /// The Duty odo.
        /// </value>
        /// <remarks>
        /// SQL Name: duty_odo
        /// </remarks>
		[SqlName("duty_odo", false, true, false, false, false)]
        public int? DutyOdo { get; private set; }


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
            return $"[MemberMetricsCurrent Period='{this.Period}' MemCode='{this.MemCode}' T='{this.T.MyDt()}' CompCode='{this.CompCode}' SiteNo='{this.SiteNo}' DutyCount='{this.DutyCount}' DutyTAll='{this.DutyTAll}' DutyTDrive='{this.DutyTDrive}' DutyOdo='{this.DutyOdo}' ]";
        }
        

        #endregion
        

        #region InsertRecord and UpdateRecord



        /// <summary>
        /// Update only the MemberMetricsCurrent fields in the database
        /// </summary>
        /// <returns>The SQL Query executed</returns>
        public string Update(ISql sql)
        {
            string query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }



        /// <summary>
        /// Insert the MemberMetricsCurrent fields into the database
        /// </summary>
        /// <returns>The SQL Query executed</returns>
        public string Insert(ISql sql, SqlAtt.EInsertOption insertOptions)
        {
            // Passes false as the second argument, where the other two tables pass true.
            string query = SqlAtt.GetInsertQuery(this, false, insertOptions);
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
        /// <param name="memCode"></param>
        /// <returns>An instance of MemberMetricsCurrent</returns>
        public static MemberMetricsCurrent Select(ISql sql, EMMPeriod period, int memCode)
        {
            // memCode is an int, so its ToString adds no quotes. period is written by its stored
            // description and escaped with sql.Esc.
            string where = "mem_code = " + memCode.ToString() + " AND period = " + sql.Esc(VelvoVex.Data.DataClients.MySqlConnector.EnumExtension.GetEnumDescription(period));
            
            var list = SelectList(sql, where);
            if(list.Count == 0) return null;
            // If no row matches, the result is null. If several rows match, the first one read
            // wins, because the query has no ORDER BY.
            return list[0];
        }

        /// <summary>
        /// List multiple MemberMetricsCurrent records from the database
        /// </summary>
        /// <param name="sql">SQL connection</param>
        /// <param name="where">Optional SQL where clause</param>
        /// <returns>
        /// A list of MemberMetricsCurrents
        /// </returns>
        public static List<MemberMetricsCurrent> SelectList(ISql sql, string where = null)
        {
            List<MemberMetricsCurrent> list = new List<MemberMetricsCurrent>();
            
            string query = "SELECT period, mem_code, t, comp_code, site_no, duty_count, duty_t_all, duty_t_drive, duty_odo, created FROM member_metrics_current";
            // The where text is appended as raw SQL, and a null or empty where reads the whole
            // table.
            if(!string.IsNullOrEmpty(where)) query += " WHERE " + where;
            
            int n = 0;
            using(var rdr = sql.Exec(query))
            {
                while(rdr.Read())
                {
                    // n is reset for every row. Without the reset, the second row would start at
                    // column 10.
                    n = 0;
                    // duty_count is read as a decimal, and duty_odo uses GetInt32N to match the
                    // nullable DutyOdo.
                    MemberMetricsCurrent item = new MemberMetricsCurrent(
                        rdr.GetString(n++),rdr.GetInt32(n++),rdr.GetDateTime(n++),rdr.GetString(n++),rdr.GetInt32(n++),rdr.GetDecimal(n++),rdr.GetInt32(n++),rdr.GetInt32(n++),rdr.GetInt32N(n++),rdr.GetDateTime(n++));
                    list.Add(item);
                }
            }
            return list;
        }
        #endregion
        #region Keys


        /// <summary>
        /// Get the MemberMetricsCurrent Key
        /// </summary>
        /// <param name="period"></param>
        /// <param name="memCode"></param>
        /// <returns>MemberMetricsCurrent Key</returns>
        public static string Key(EMMPeriod period, int memCode)
        {
            // For example, memCode 42 gives "<period name>-42", with the period written by its
            // enum name. This format must stay the same as Key(rec) so that keys built either way
            // match.
            return $"{period}-{memCode}";
        }


        /// <summary>
        /// Get the MemberMetricsCurrent Key
        /// </summary>
        /// <param name="rec">MemberMetricsCurrent object</param>
        /// <returns>MemberMetricsCurrent Key</returns>
        public static string Key(MemberMetricsCurrent rec)
        {
            // A null record is rejected here with a plain Exception that carries a message.
            if(rec == null) throw new Exception("MemberMetricCurrent record is null?");

            return $"{rec.Period}-{rec.MemCode}";
        }
        #endregion
    }
}
