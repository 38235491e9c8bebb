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
    /// <summary>
    /// Represents a record in the member_metrics_2 table
    /// </summary>
	[SqlName("member_metrics_2", false, true, false, false, false)]
    public class MemberMetrics2
    {
        #region Constructors

        /// <summary>
        /// Create a new instance of the MemberMetrics2
        /// </summary>
        public MemberMetrics2()
        {
        }


        /// <summary>
        /// Create a copy of the MemberMetrics2 class
        /// </summary>
        /// <param name="memCode"></param>
        /// <param name="compCode"></param>
        /// <param name="dutyCount"></param>
        /// <param name="shiftCount"></param>
        /// <param name="sumOdo"></param>
        /// <param name="sumSingle"></param>
        /// <param name="sumCrew"></param>
        /// <param name="sumLeadIn"></param>
        /// <param name="sumLeadOut"></param>
        /// <param name="timeW"></param>
        /// <param name="timeR"></param>
        /// <param name="timeA"></param>
        /// <param name="timeD"></param>
        /// <param name="timeWOut"></param>
        /// <param name="timeROut"></param>
        /// <param name="timeAOut"></param>
        /// <param name="timeDOut"></param>
        /// <param name="infrWtd"></param>
        /// <param name="infrUkd"></param>
        /// <param name="infrEcdh"></param>
        /// <param name="infrPsv"></param>
        /// <param name="infrChart"></param>
        /// <param name="infrManual"></param>
        /// <param name="infrPredrive"></param>
        [DebuggerStepThrough]
        public MemberMetrics2(int memCode, string compCode, int dutyCount, int shiftCount, int sumOdo, int sumSingle, int sumCrew, int sumLeadIn, int sumLeadOut, int timeW, int timeR, int timeA, int timeD, int timeWOut, int timeROut, int timeAOut, int timeDOut, int infrWtd, int infrUkd, int infrEcdh, int infrPsv, int infrChart, int infrManual, int infrPredrive)
        {
            // This constructor leaves Created and Updated at default(DateTime). Only the private
            // constructor that SelectList uses fills them from the row.
            this.MemCode = memCode;
            this.CompCode = compCode;
            this.DutyCount = dutyCount;
            this.ShiftCount = shiftCount;
            this.SumOdo = sumOdo;
            this.SumSingle = sumSingle;
            this.SumCrew = sumCrew;
            this.SumLeadIn = sumLeadIn;
            this.SumLeadOut = sumLeadOut;
            this.TimeW = timeW;
            this.TimeR = timeR;
            this.TimeA = timeA;
            this.TimeD = timeD;
            this.TimeWOut = timeWOut;
            this.TimeROut = timeROut;
            this.TimeAOut = timeAOut;
            this.TimeDOut = timeDOut;
            this.InfrWtd = infrWtd;
            this.InfrUkd = infrUkd;
            this.InfrEcdh = infrEcdh;
            this.InfrPsv = infrPsv;
            this.InfrChart = infrChart;
            this.InfrManual = infrManual;
            this.InfrPredrive = infrPredrive;
        }



        /// <summary>
        /// SelectList is the only caller. The parameter order follows the column order of its
        /// SELECT, so any column that is added, removed or moved has to change in both places
        /// together.
        /// </summary>
        [DebuggerStepThrough]
        private MemberMetrics2(int memCode, string compCode, int dutyCount, int shiftCount, int sumOdo, int sumSingle, int sumCrew, int sumLeadIn, int sumLeadOut, int timeW, int timeR, int timeA, int timeD, int timeWOut, int timeROut, int timeAOut, int timeDOut, int infrWtd, int infrUkd, int infrEcdh, int infrPsv, int infrChart, int infrManual, int infrPredrive, DateTime created, DateTime updated)
        {
            this.MemCode = memCode;
            this.CompCode = compCode;
            this.DutyCount = dutyCount;
            this.ShiftCount = shiftCount;
            this.SumOdo = sumOdo;
            this.SumSingle = sumSingle;
            this.SumCrew = sumCrew;
            this.SumLeadIn = sumLeadIn;
            this.SumLeadOut = sumLeadOut;
            this.TimeW = timeW;
            this.TimeR = timeR;
            this.TimeA = timeA;
            this.TimeD = timeD;
            this.TimeWOut = timeWOut;
            this.TimeROut = timeROut;
            this.TimeAOut = timeAOut;
            this.TimeDOut = timeDOut;
            this.InfrWtd = infrWtd;
            this.InfrUkd = infrUkd;
            this.InfrEcdh = infrEcdh;
            this.InfrPsv = infrPsv;
            this.InfrChart = infrChart;
            this.InfrManual = infrManual;
            this.InfrPredrive = infrPredrive;
            // Created and Updated have private setters, so reading a row is the only path here
            // that gives them a value.
            this.Created = created;
            this.Updated = updated;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the Mem code.
        /// </summary>
        /// <value>
        /// The Mem code.
        /// </value>
        /// <remarks>
        /// SQL Name: mem_code
        /// </remarks>
		[SqlName("mem_code", true, true, false, false, false)]
        public int MemCode { get; set; }


        /// <summary>
        /// Gets or sets the Comp code.
        /// </summary>
        /// <value>
        /// The Comp code.
        /// </value>
        /// <remarks>
        /// SQL Name: comp_code
        /// </remarks>
		[SqlName("comp_code", false, true, false, false, false)]
        public string CompCode { get; set; }


        /// <summary>
        /// Gets or sets the Duty count.
        /// </summary>
        /// <value>
        /// The Duty count.
        /// </value>
        /// <remarks>
        /// SQL Name: duty_count
        /// </remarks>
		[SqlName("duty_count", false, true, false, false, false)]
        public int DutyCount { get; set; }


        /// <summary>
        /// Gets or sets the Shift count.
        /// </summary>
        /// <value>
        /// The Shift count.
        /// </value>
        /// <remarks>
        /// SQL Name: shift_count
        /// </remarks>
		[SqlName("shift_count", false, true, false, false, false)]
        public int ShiftCount { get; set; }


        /// <summary>
        /// Gets or sets the Sum odo.
        /// </summary>
        /// <value>
        /// The Sum odo.
        /// </value>
        /// <remarks>
        /// SQL Name: sum_odo
        /// </remarks>
		[SqlName("sum_odo", false, true, false, false, false)]
        public int SumOdo { get; set; }


        /// <summary>
        /// Gets or sets the Sum single.
        /// </summary>
        /// <value>
        /// The Sum single.
        /// </value>
        /// <remarks>
        /// SQL Name: sum_single
        /// </remarks>
		[SqlName("sum_single", false, true, false, false, false)]
        public int SumSingle { get; set; }


        /// <summary>
        /// Gets or sets the Sum crew.
        /// </summary>
        /// <value>
        /// The Sum crew.
        /// </value>
        /// <remarks>
        /// SQL Name: sum_crew
        /// </remarks>
		[SqlName("sum_crew", false, true, false, false, false)]
        public int SumCrew { get; set; }


        /// <summary>
        /// Gets or sets the Sum lead in.
        /// </summary>
        /// <value>
        /// The Sum lead in.
        /// </value>
        /// <remarks>
        /// SQL Name: sum_lead_in
        /// </remarks>
		[SqlName("sum_lead_in", false, true, false, false, false)]
        public int SumLeadIn { get; set; }


        /// <summary>
        /// Gets or sets the Sum lead out.
        /// </summary>
        /// <value>
        /// The Sum lead out.
        /// </value>
        /// <remarks>
        /// SQL Name: sum_lead_out
        /// </remarks>
		[SqlName("sum_lead_out", false, true, false, false, false)]
        public int SumLeadOut { get; set; }


        /// <summary>
        /// Gets or sets the Time W.
        /// </summary>
        /// <value>
        /// The Time W.
        /// </value>
        /// <remarks>
        /// SQL Name: time_W
        /// </remarks>
		[SqlName("time_W", false, true, false, false, false)]
        public int TimeW { get; set; }


        /// <summary>
        /// Gets or sets the Time R.
        /// </summary>
        /// <value>
        /// The Time R.
        /// </value>
        /// <remarks>
        /// SQL Name: time_R
        /// </remarks>
		[SqlName("time_R", false, true, false, false, false)]
        public int TimeR { get; set; }


        /// <summary>
        /// Gets or sets the Time A.
        /// </summary>
        /// <value>
        /// The Time A.
        /// </value>
        /// <remarks>
        /// SQL Name: time_A
        /// </remarks>
		[SqlName("time_A", false, true, false, false, false)]
        public int TimeA { get; set; }


        /// <summary>
        /// Gets or sets the Time D.
        /// </summary>
        /// <value>
        /// The Time D.
        /// </value>
        /// <remarks>
        /// SQL Name: time_D
        /// </remarks>
		[SqlName("time_D", false, true, false, false, false)]
        public int TimeD { get; set; }


        /// <summary>
        /// Gets or sets the Time W _ out.
        /// </summary>
        /// <value>
        /// The Time W _ out.
        /// </value>
        /// <remarks>
        /// SQL Name: time_W_Out
        /// </remarks>
		[SqlName("time_W_Out", false, true, false, false, false)]
        public int TimeWOut { get; set; }


        /// <summary>
        /// Gets or sets the Time R _ out.
        /// </summary>
        /// <value>
        /// The Time R _ out.
        /// </value>
        /// <remarks>
        /// SQL Name: time_R_Out
        /// </remarks>
		[SqlName("time_R_Out", false, true, false, false, false)]
        public int TimeROut { get; set; }


        /// <summary>
        /// Gets or sets the Time A _ out.
        /// </summary>
        /// <value>
        /// The Time A _ out.
        /// </value>
        /// <remarks>
        /// SQL Name: time_A_Out
        /// </remarks>
		[SqlName("time_A_Out", false, true, false, false, false)]
        public int TimeAOut { get; set; }


        /// <summary>
        /// Gets or sets the Time D out.
        /// </summary>
        /// <value>
        /// The Time D out.
        /// </value>
        /// <remarks>
        /// SQL Name: time_D_out
        /// </remarks>
		[SqlName("time_D_out", false, true, false, false, false)]
        public int TimeDOut { get; set; }


        /// <summary>
        /// Gets or sets the Infr wtd.
        /// </summary>
        /// <value>
        /// The Infr wtd.
        /// </value>
        /// <remarks>
        /// SQL Name: infr_wtd
        /// </remarks>
		[SqlName("infr_wtd", false, true, false, false, false)]
        public int InfrWtd { get; set; }


        /// <summary>
        /// Gets or sets the Infr ukd.
        /// </summary>
        /// <value>
        /// The Infr ukd.
        /// </value>
        /// <remarks>
        /// SQL Name: infr_ukd
        /// </remarks>
		[SqlName("infr_ukd", false, true, false, false, false)]
        public int InfrUkd { get; set; }


        /// <summary>
        /// Gets or sets the Infr ecdh.
        /// </summary>
        /// <value>
        /// The Infr ecdh.
        /// </value>
        /// <remarks>
        /// SQL Name: infr_ecdh
        /// </remarks>
		[SqlName("infr_ecdh", false, true, false, false, false)]
        public int InfrEcdh { get; set; }


        /// <summary>
        /// Gets or sets the Infr psv.
        /// </summary>
        /// <value>
        /// The Infr psv.
        /// </value>
        /// <remarks>
        /// SQL Name: infr_psv
        /// </remarks>
		[SqlName("infr_psv", false, true, false, false, false)]
        public int InfrPsv { get; set; }


        /// <summary>
        /// Gets or sets the Infr chart.
        /// </summary>
        /// <value>
        /// The Infr chart.
        /// </value>
        /// <remarks>
        /// SQL Name: infr_chart
        /// </remarks>
		[SqlName("infr_chart", false, true, false, false, false)]
        public int InfrChart { get; set; }


        /// <summary>
        /// Gets or sets the Infr manual.
        /// </summary>
        /// <value>
        /// The Infr manual.
        /// </value>
        /// <remarks>
        /// SQL Name: infr_manual
        /// </remarks>
		[SqlName("infr_manual", false, true, false, false, false)]
        public int InfrManual { get; set; }


        /// <summary>
        /// Gets or sets the Infr predrive.
        /// </summary>
        /// <value>
        /// The Infr predrive.
        /// </value>
        /// <remarks>
        /// SQL Name: infr_preDrive
        /// </remarks>
		[SqlName("infr_preDrive", false, true, false, false, false)]
        public int InfrPredrive { get; set; }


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


        /// <summary>
        /// Gets the Updated.
        /// </summary>
        /// <value>
        /// The Updated.
        /// </value>
        /// <remarks>
        /// SQL Name: updated
        /// </remarks>
		[SqlName("updated", false, true, false, true, false)]
        public DateTime Updated { get; private set; }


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
            // Created and Updated are left out of this text, so two records that differ only in
            // those times print the same.
            return $"[MemberMetrics2 MemCode='{this.MemCode}' CompCode='{this.CompCode}' DutyCount='{this.DutyCount}' ShiftCount='{this.ShiftCount}' SumOdo='{this.SumOdo}' SumSingle='{this.SumSingle}' SumCrew='{this.SumCrew}' SumLeadIn='{this.SumLeadIn}' SumLeadOut='{this.SumLeadOut}' TimeW='{this.TimeW}' TimeR='{this.TimeR}' TimeA='{this.TimeA}' TimeD='{this.TimeD}' TimeWOut='{this.TimeWOut}' TimeROut='{this.TimeROut}' TimeAOut='{this.TimeAOut}' TimeDOut='{this.TimeDOut}' InfrWtd='{this.InfrWtd}' InfrUkd='{this.InfrUkd}' InfrEcdh='{this.InfrEcdh}' InfrPsv='{this.InfrPsv}' InfrChart='{this.InfrChart}' InfrManual='{this.InfrManual}' InfrPredrive='{this.InfrPredrive}' ]";
        }
        

        #endregion
        

        #region InsertRecord and UpdateRecord


        /// <summary>
        /// Update only the MemberMetrics2 fields in the database
        /// </summary>
        /// <returns>The SQL Query executed</returns>
        [DebuggerStepThrough]
        public string Update(ISql sql)
        {
            // Runs on the caller's connection and leaves it open. The returned text is exactly the
            // statement that was executed.
            string query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }


        /// <summary>
        /// Update only the MemberMetrics2 fields in the database
        /// </summary>
        /// <returns>The SQL Query executed</returns>
        public string Update()
        {
            // Opens a main connection for this one statement and disposes it when the using block
            // ends, including when ExecNon throws. Use the ISql overload to run several writes on
            // one connection.
            using(var sql = SqlConnections.OpenMain())
            {
                string query = SqlAtt.GetUpdateQuery(this);
                sql.ExecNon(query);
                return query;
            }
        }



        /// <summary>
        /// Insert the MemberMetrics2 fields into the database
        /// </summary>
        /// <returns>The SQL Query executed</returns>
        [DebuggerStepThrough]
        public string Insert(ISql sql)
        {
            // The insert option is default(SqlAtt.EInsertOption), the enum's zero value. This
            // table has no overload that lets the caller choose another option.
            string query = SqlAtt.GetInsertQuery(this, true, default(SqlAtt.EInsertOption));
            sql.ExecNon(query);
            return query;
        }



        /// <summary>
        /// Insert the MemberMetrics2 fields into the database
        /// </summary>
        /// <returns>The SQL Query executed</returns>
        public string Insert()
        {
            // Same insert as the ISql overload, on a main connection that is opened and disposed
            // for this call only.
            using(var sql = SqlConnections.OpenMain())
            {
                string query = SqlAtt.GetInsertQuery(this, true, default(SqlAtt.EInsertOption));
                sql.ExecNon(query);
                return query;
            }
        }
        #endregion

        #region Select
        
        /// <summary>
        /// Select a single record from the database
        /// </summary>
        /// <param name="sql">SQL connection</param>
        /// <param name="memCode"></param>
        /// <returns>An instance of MemberMetrics2</returns>
        [DebuggerStepThrough]
        public static MemberMetrics2 Select(ISql sql, int memCode)
        {
            // memCode is passed through sql.Esc before it is added to the WHERE text.
            string where = "mem_code = " + sql.Esc(memCode);
            
            var list = SelectList(sql, where);
            // If no row matches, the result is null rather than an exception, so callers must
            // check for it. If several rows match, the first one read wins. The query has no ORDER
            // BY, so the server decides which row that is.
            if(list.Count == 0) return null;
            return list[0];
        }

        /// <summary>
        /// Select a single record from the database using the MAIN connection
        /// </summary>
        /// <param name="memCode"></param>
        /// <returns>An instance of MemberMetrics2</returns>
        public static MemberMetrics2 Select(int memCode)
        {
            // Same lookup as the ISql overload, on a main connection that is opened and disposed
            // for this call only.
            using(var sql = SqlConnections.OpenMain())
            {
                string where = "mem_code = " + sql.Esc(memCode);
                
                var list = SelectList(sql, where);
                if(list.Count == 0) return null;
                return list[0];
            }
        }
        
        /// <summary>
        /// List multiple MemberMetrics2 records from the database
        /// </summary>
        /// <param name="sql">SQL connection</param>
        /// <param name="where">Optional SQL where clause</param>
        /// <returns>
        /// A list of MemberMetrics2s
        /// </returns>
        [DebuggerStepThrough]
        public static List<MemberMetrics2> SelectList(ISql sql, string where = null)
        {
            List<MemberMetrics2> list = new List<MemberMetrics2>();
            
            // The reader loop reads columns by position in this order. It must match the parameter
            // order of the private constructor.
            string query = "SELECT mem_code, comp_code, duty_count, shift_count, sum_odo, sum_single, sum_crew, sum_lead_in, sum_lead_out, time_W, time_R, time_A, time_D, time_W_Out, time_R_Out, time_A_Out, time_D_out, infr_wtd, infr_ukd, infr_ecdh, infr_psv, infr_chart, infr_manual, infr_preDrive, created, updated FROM member_metrics_2";
            // The where text is appended as raw SQL after WHERE, so the caller must escape any
            // value inside it. A null or empty where reads the whole table.
            if(!string.IsNullOrEmpty(where)) query += " WHERE " + where;
            
            int n = 0;
            // The reader is disposed when the loop ends or throws. The connection itself stays
            // with the caller.
            using(var rdr = sql.Exec(query))
            {
                while(rdr.Read())
                {
                    // n is reset for every row so that each row is read from column 0. Without the
                    // reset, the second row would start at column 26.
                    n = 0;
                    // Reads 26 columns by position: 0 is mem_code, 1 is comp_code as a string, 2
                    // to 23 are the int counts and times, 24 is created and 25 is updated. Every
                    // column uses a plain getter, none of the N getters.
                    MemberMetrics2 item = new MemberMetrics2(rdr.GetInt32(n++), rdr.GetString(n++),
                        rdr.GetInt32(n++), rdr.GetInt32(n++), rdr.GetInt32(n++), rdr.GetInt32(n++), rdr.GetInt32(n++),
                        rdr.GetInt32(n++), rdr.GetInt32(n++), rdr.GetInt32(n++), rdr.GetInt32(n++), rdr.GetInt32(n++),
                        rdr.GetInt32(n++), rdr.GetInt32(n++), rdr.GetInt32(n++), rdr.GetInt32(n++), rdr.GetInt32(n++),
                        rdr.GetInt32(n++), rdr.GetInt32(n++), rdr.GetInt32(n++), rdr.GetInt32(n++), rdr.GetInt32(n++),
                        rdr.GetInt32(n++), rdr.GetInt32(n++),
                        rdr.GetDateTime(n++), rdr.GetDateTime(n++));
                    list.Add(item);
                }
            }
            // The result is an empty list, never null, when nothing matches.
            return list;
        }
        #endregion
    }
}
