/*
 * Holds one member's figures for one month as a row of waci_mem_month. SqlAtt turns the
 * attribute-mapped properties into REPLACE and SELECT statements. The member's code, site and
 * company are not stored on the object; they are read through the owning WaciMember, so Mem must
 * be set before any query is built. Start, end and delta values are kept for stage line, points
 * level, gross points and clean months, and nothing here derives one of them from the others.
 */
using System;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.Lib;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlNameAttribute("waci_mem_month")]
    public class WaciMemMonth
    {
        public WaciMember Mem { get; private set; }


        /// <summary>
        /// The three member-key properties read through Mem on every access, and their setters
        /// discard any value assigned to them. Only a different WaciMember can change mem_code,
        /// site_no or comp_code.
        /// </summary>
        [SqlNameAttribute("mem_code", true, true)]
        public int _memCode { get {return this.Mem.MemCode; } set { /* Do nothing */ } }

        [SqlNameAttribute("site_no")]
        public int _siteNo { get {return this.Mem.SiteNo; } set { /* Do nothing */ } }

        [SqlNameAttribute("comp_code")]
        public string _compCode { get {return this.Mem.CompCode; } set { /* Do nothing */ } }

        [SqlNameAttribute("t_month", true, true)]
        public DateTime TMonth { get; private set; }

        [SqlNameAttribute("employ_day_count")]
        public int EmployDayCount { get; set; }

        [SqlNameAttribute("stage_id")]
        public int StageId { get; private set; }

        [SqlNameAttribute("stage_line_start")]
        public decimal StageLineStart { get; set; }

        [SqlNameAttribute("stage_line_end")]
        public decimal StageLineEnd { get; set; }
        
        [SqlNameAttribute("stage_line_delta")]
        public decimal StageLineDelta { get; set; }

        [SqlNameAttribute("infringe_count_hit_on_stage")]
        public int InfringeCountHitOnStage { get; set; }


        [SqlNameAttribute("points_level_start")]
        public decimal PointsLevelStart { get; set; }

        [SqlNameAttribute("points_level_end")]
        public decimal PointsLevelEnd { get; set; }

        [SqlNameAttribute("points_level_delta")]
        public decimal PointslevelDelta { get; set; }


        [SqlNameAttribute("points_gross_start")]
        public decimal PointsGrossStart { get; set; }

        [SqlNameAttribute("points_gross_end")]
        public decimal PointsGrossEnd { get; set; }

        [SqlNameAttribute("points_gross_delta")]
        public decimal PointsGrossDelta { get; set; }


        [SqlNameAttribute("months_clean_start")]
        public int MonthsCleanStart { get; set; }

        [SqlNameAttribute("months_clean_end")]
        public int MonthsCleanEnd { get; set; }

        [SqlNameAttribute("months_clean_delta")]
        public int MonthsCleanDelta { get; set; }

        /// <summary>
        /// The public constructor starts this as null.
        /// </summary>
        [SqlNameAttribute("summary_processed_t")]
        public DateTime? SummaryProcessedT { get; private set; }

        [SqlNameAttribute("created", false, true, false, true)]
        public DateTime Created { get; private set; }



        public WaciMemMonth(WaciMember mem, DateTime tMonth, int stageId)
        {
            this.Mem = mem;
            this._siteNo = mem.SiteNo;
            this._compCode = mem.CompCode;
            this.TMonth = tMonth;
            this.StageId = stageId;

            this.SummaryProcessedT = null;

        }

        /// <summary>
        /// Select uses this parameterless constructor and fills Mem and TMonth itself before
        /// loading the remaining columns.
        /// </summary>
        private WaciMemMonth()
        {
        }

        /// <summary>
        /// Builds the statement with the Replace insert option instead of a plain insert. It runs
        /// the statement on the given connection and reads nothing back.
        /// </summary>
        public void Replace(ISql sqlPar)
        {
            string sql = SqlAtt.GetInsertQuery(this, true, SqlAtt.EInsertOption.Replace);

            sqlPar.ExecNon(sql);
        }

        public override string ToString()
        {
            return $"[MemMonth mem='{Mem.MemCode}' month='{TMonth.MyDate()}' point0='{PointsLevelStart:0.0}' points1='{PointsLevelEnd:0.0}' level0='{StageLineStart:0.000}' level1='{StageLineEnd:0.000}' clean0='{MonthsCleanStart}' clean1='{MonthsCleanEnd}' ]";
        }


        /// <summary>
        /// Only Mem and TMonth are filled before GetSelectQuery runs, so those are the only values
        /// the generated query can look up by. Returns null when PopulateSingle reports no row;
        /// otherwise returns this same instance with its columns loaded.
        /// </summary>
        internal static WaciMemMonth Select(ISql sqlPar, WaciMember mem, DateTime tMonth)
        {
            WaciMemMonth m = new WaciMemMonth();
            m.Mem = mem;
            m.TMonth = tMonth;
            string sql = SqlAtt.GetSelectQuery(m);

            using (IRtMySqlDataReader re = sqlPar.Exec(sql))
            {
                if(SqlAtt.PopulateSingle(m, re))
                {
                    return m;
                }
            }

            return null;
        }
    }
}
