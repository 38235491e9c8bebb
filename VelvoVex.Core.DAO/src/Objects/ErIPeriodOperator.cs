/*
 * Maps rows of the er_i_period_operator table to objects and back, and computes trigger levels for
 * one operator over one period. SelectList reads every column in order into a private constructor.
 * That constructor passes trigger and parse-state text through string properties, which parse it
 * into enums. Select and SelectList_ParseState narrow the query with WHERE phrases.
 * CalcTriggersSingle compares the stored rates with cached KPI levels and sets trigger levels and
 * red-reason codes. Unless testing, it then writes the row with Update and may mark earlier
 * periods suppressed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using VelvoVex.Core.DAO.BI;
using VelvoVex.Core.DAO.Cache;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;


namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// One row per operator and period start. Each metric has a count, often a rate, a trigger
    /// level and a red-reason code. The logic reads and writes the enum trigger properties. The
    /// underscore string properties carry the SqlName attributes, and the constructor uses them to
    /// move those values as text.
    /// </summary>
    [SqlName("er_i_period_operator", false)]
    public class ErIPeriodOperator
    {
        [SqlName("op_id", true)]
        public int OpId { get; set; }

        /// <summary>
        /// The column name differs from the property name. SelectList reads it with GetString, not
        /// with the nullable getter.
        /// </summary>
        [SqlName("comp_code_op_id")]
        public string CompCode { get; set; }

        /// <summary>
        /// Together with OpId it picks the row in Select, and SuppressKPIs compares other rows'
        /// p_start against it.
        /// </summary>
        [SqlName("p_start", true)]
        public DateTime PStart { get; set; }

        [SqlName("p_end")]
        public DateTime PEnd { get; set; }

        [SqlName("count_driver_tacho_day")]
        public int CountDriverTachoDay { get; set; }

        [SqlName("count_unique_drivers")]
        public int CountUniqueDrivers { get; set; }

        [SqlName("band_1_count")]
        public int Band1Count { get; set; }

        [SqlName("band_1_rate")]
        public decimal? Band1Rate { get; set; }

        /// <summary>
        /// Text form of Band1Trigger for the database column. Reading gives the enum's description,
        /// or null when no trigger is set. Writing null clears the enum, and any other text is
        /// parsed into ETriggerLevel. Every trigger string property below follows the same pattern.
        /// </summary>
        [SqlName("band_1_trigger", false)]
        public string _band1Trigger
        {
            get => Band1Trigger.HasValue ? Band1Trigger.GetEnumDescription() : (string) null;
            set => Band1Trigger = value == null ?  (ETriggerLevel?) null : (ETriggerLevel?)EnumExtension.Parse(typeof(ETriggerLevel), value);
        }
        
        /// <summary>
        /// Null means no trigger has been set yet. IsPdfRequired treats null as not reaching
        /// toSchemeManager.
        /// </summary>
        public ETriggerLevel? Band1Trigger { get; set; } = null;

        /// <summary>
        /// CalcTriggersSingle sets this to 4 when Band1Trigger is toSchemeManager and to 0
        /// otherwise. The other band, overall and wtd reasons follow the same rule.
        /// </summary>
        [SqlName("band_1_red_reason")]
        public ushort Band1RedReason { get; set; }
        
        [SqlName("band_2_count")]
        public int Band2Count { get; set; }

        [SqlName("band_2_rate")]
        public decimal? Band2Rate { get; set; }

        [SqlName("band_2_trigger", false)]
        public string _band2Trigger
        {
            get => Band2Trigger.HasValue ? Band2Trigger.GetEnumDescription() : (string) null;
            set => Band2Trigger = value == null ?  (ETriggerLevel?) null : (ETriggerLevel?)EnumExtension.Parse(typeof(ETriggerLevel), value);
        }
        
        public ETriggerLevel? Band2Trigger { get; set; } = null;

        [SqlName("band_2_red_reason")]
        public ushort Band2RedReason { get; set; }
        
        [SqlName("band_3_count")]
        public int Band3Count { get; set; }

        [SqlName("band_3_rate")]
        public decimal? Band3Rate { get; set; }

        [SqlName("band_3_trigger", false)]
        public string _band3Trigger
        {
            get => Band3Trigger.HasValue ? Band3Trigger.GetEnumDescription() : (string) null;
            set => Band3Trigger = value == null ?  (ETriggerLevel?) null : (ETriggerLevel?)EnumExtension.Parse(typeof(ETriggerLevel), value);
        }
        
        public ETriggerLevel? Band3Trigger { get; set; } = null;

        [SqlName("band_3_red_reason")]
        public ushort Band3RedReason { get; set; }
        
        [SqlName("band_4_count")]
        public int Band4Count { get; set; }

        [SqlName("band_4_rate")]
        public decimal? Band4Rate { get; set; }

        [SqlName("band_4_trigger", false)]
        public string _band4Trigger
        {
            get => Band4Trigger.HasValue ? Band4Trigger.GetEnumDescription() : (string) null;
            set => Band4Trigger = value == null ?  (ETriggerLevel?) null : (ETriggerLevel?)EnumExtension.Parse(typeof(ETriggerLevel), value);
        }
        public ETriggerLevel? Band4Trigger { get; set; } = null;

        [SqlName("band_4_red_reason")]
        public ushort Band4RedReason { get; set; }
        
        [SqlName("overall_count")]
        public int OverallCount { get; set; }

        [SqlName("overall_rate")]
        public decimal? OverallRate { get; set; }

        [SqlName("overall_trigger", false)]
        public string _overallTrigger
        {
            get => OverallTrigger.HasValue ? OverallTrigger.GetEnumDescription() : (string) null;
            set => OverallTrigger = value == null ?  (ETriggerLevel?) null : (ETriggerLevel?)EnumExtension.Parse(typeof(ETriggerLevel), value);
        }
        
        public ETriggerLevel? OverallTrigger { get; set; } = null;
        
        [SqlName("overall_red_reason")]
        public ushort OverallRedReason { get; set; }

        [SqlName("wtd_count")]
        public int WtdCount { get; set; }

        [SqlName("wtd_rate")]
        public decimal? WtdRate { get; set; }

        [SqlName("wtd_trigger", false)]
        public string _wtdTrigger
        {
            get => WtdTrigger.HasValue ? WtdTrigger.GetEnumDescription() : (string) null;
            set => WtdTrigger = value == null ?  (ETriggerLevel?) null : (ETriggerLevel?)EnumExtension.Parse(typeof(ETriggerLevel), value);
        }

        public ETriggerLevel? WtdTrigger { get; set; } = null;

        [SqlName("wtd_red_reason")]
        public ushort WtdRedReason { get; set; }

        [SqlName("msi_count")]
        public int MsiCount { get; set; }

        /// <summary>
        /// MSI and RO have a count but no rate column. CalcTriggersSingle does not derive these
        /// triggers from KPI levels; it resets them to none.
        /// </summary>
        [SqlName("msi_trigger", false)]
        public string _msiTrigger
        {
            get => MsiTrigger.HasValue ? MsiTrigger.GetEnumDescription() : (string) null;
            set => MsiTrigger = value == null ?  (ETriggerLevel?) null : (ETriggerLevel?)EnumExtension.Parse(typeof(ETriggerLevel), value);
        }

        public ETriggerLevel? MsiTrigger { get; set; } = null;

        [SqlName("msi_red_reason")]
        public ushort MsiRedReason { get; set; }

        [SqlName("ro_count")]
        public int ROCount { get; set; }

        [SqlName("ro_trigger", false)]
        public string _rOTrigger
        {
            get => ROTrigger.HasValue ? ROTrigger.GetEnumDescription() : (string) null;
            set => ROTrigger = value == null ?  (ETriggerLevel?) null : (ETriggerLevel?)EnumExtension.Parse(typeof(ETriggerLevel), value);
        }

        public ETriggerLevel? ROTrigger { get; set; } = null;

        [SqlName("ro_red_reason")]
        public ushort RORedReason { get; set; }

        /// <summary>
        /// Nullable count, read with GetInt64N. Unlike the other metrics, it has no red-reason
        /// column.
        /// </summary>
        [SqlName("missing_odo")]
        public long? MissingOdo { get; set; }

        [SqlName("missing_odo_trigger", false)]
        public string _missingOdoTrigger
        {
            get => MissingOdoTrigger.HasValue ?MissingOdoTrigger.GetEnumDescription() : (string) null;
            set => MissingOdoTrigger = value == null ?  (ETriggerLevel?) null : (ETriggerLevel?)EnumExtension.Parse(typeof(ETriggerLevel), value);
        }
        
        /// <summary>
        /// The setter is private, so code outside this class changes the value only through
        /// _missingOdoTrigger.
        /// </summary>
        public ETriggerLevel? MissingOdoTrigger { get; private set; } = null;

        /// <summary>
        /// SuppressKPIs sets this column to 1 on earlier rows of the same operator in the database.
        /// It does not change this object's own value.
        /// </summary>
        [SqlName("suppressed")]
        public bool Suppressed { get; set; }

        /// <summary>
        /// Unlike the trigger wrappers, this has no null branch. The getter always returns a
        /// description and the setter always parses, so it relies on parse_state holding an
        /// EParseState description.
        /// </summary>
        [SqlName("parse_state", false)]
        public string _parseState 
        {
            get => ((Enum)ParseState).GetEnumDescription();
            set => ParseState = (EParseState) EnumExtension.Parse(typeof(EParseState), value);
        }
        
        public EParseState ParseState { get; set; }

        [SqlName("external_source")]
        public bool ExternalSource { get; set; }

        [SqlName("submitted")]
        public bool Submitted { get; set; }
        
        /// <summary>
        /// Only assigned through the private constructor, from the values SelectList reads.
        /// </summary>
        [SqlName("created", false, true, false, true)]
        public DateTime Created { get; private set; }

        [SqlName("updated", false, true, false, true)]
        public DateTime Updated { get; private set; }

        public bool IsPdfRequired()
        {
            // Nullable equality is lifted, so a null trigger compares as false. For example, if
            // every trigger is null except WtdTrigger = toSchemeManager, the result is true; if
            // all are null, it is false.
            return Band1Trigger == ETriggerLevel.toSchemeManager ||
                   Band2Trigger == ETriggerLevel.toSchemeManager ||
                   Band3Trigger == ETriggerLevel.toSchemeManager ||
                   Band4Trigger == ETriggerLevel.toSchemeManager ||
                   OverallTrigger == ETriggerLevel.toSchemeManager ||
                   WtdTrigger == ETriggerLevel.toSchemeManager ||
                   MsiTrigger == ETriggerLevel.toSchemeManager ||
                   ROTrigger == ETriggerLevel.toSchemeManager ||
                   MissingOdoTrigger == ETriggerLevel.toSchemeManager;
        }

        /// <summary>
        /// The debugger skips this when stepping. The string leaves out ExternalSource, Created and
        /// Updated.
        /// </summary>
        [DebuggerStepThrough]
        public override string ToString()
        {

            return
                $"[ErIPeriodOperator OpId='{this.OpId}' CompCode='{this.CompCode}' PStart='{this.PStart.MyDate()}' PEnd='{this.PEnd.MyDate()}' CountDriverTachoDay='{this.CountDriverTachoDay}' CountUniqueDrivers='{this.CountUniqueDrivers}' Band1Count='{this.Band1Count}' Band1Rate='{this.Band1Rate}' Band1Trigger='{this.Band1Trigger}' Band1RedReason='{this.Band1RedReason}' Band2Count='{this.Band2Count}' Band2Rate='{this.Band2Rate}' Band2Trigger='{this.Band2Trigger}' Band2RedReason='{this.Band2RedReason}' Band3Count='{this.Band3Count}' Band3Rate='{this.Band3Rate}' Band3Trigger='{this.Band3Trigger}' Band3RedReason='{this.Band3RedReason}' Band4Count='{this.Band4Count}' Band4Rate='{this.Band4Rate}' Band4Trigger='{this.Band4Trigger}' Band4RedReason='{this.Band4RedReason}' OverallCount='{this.OverallCount}' OverallRate='{this.OverallRate}' OverallTrigger='{this.OverallTrigger}' OverallRedReason='{this.OverallRedReason}' WtdCount='{this.WtdCount}' WtdRate='{this.WtdRate}' WtdTrigger='{this.WtdTrigger}' WtdRedReason='{this.WtdRedReason}' MsiCount='{this.MsiCount}' MsiTrigger='{this.MsiTrigger}' MsiRedReason='{this.MsiRedReason}' RoCount='{this.ROCount}' RoTrigger='{this.ROTrigger}' RoRedReason='{this.RORedReason}' MissingOdo='{this.MissingOdo}' MissingOdoTrigger='{this.MissingOdoTrigger}' Suppressed='{this.Suppressed}' ParseState='{this.ParseState}' Submitted='{this.Submitted}' ]";
        }

        /// <summary>
        /// Leaves every trigger null and ParseState at its default enum value.
        /// </summary>
        public ErIPeriodOperator()
        { }

        /// <summary>
        /// The parameter order matches the column order of the SELECT in SelectList, which calls
        /// this by position. Adding or moving a column means changing the query, the reads and this
        /// list together.
        /// </summary>
        private ErIPeriodOperator(int OpId,
            string compCode, DateTime pStart, DateTime pEnd,int countDriverTachoDay, int countUniqueDrivers,int band1Count,
            decimal? band1Rate, string band1Trigger, ushort band1RedReason, int band2Count, decimal? band2Rate, string band2Trigger,
            ushort band2RedReason, int band3Count, decimal? band3Rate, string band3Trigger, ushort band3RedReason,int band4Count,
            decimal? band4Rate, string band4Trigger, ushort band4RedReason, int overallCount,decimal? overallRate, string overallTrigger,
            ushort overallRedReason, int wtdCount, decimal? wtdRate, string wtdTrigger, ushort wtdRedReason, int msiCount,
            string msiTrigger, ushort msiRedReason, int rOCount, string rOTrigger, ushort rORedReason, long? missingOdo,
            string missingOdoTrigger, bool suppressed, string parseState, bool submitted, DateTime created, DateTime updated, bool externalSource = false)
        {
            this.OpId = OpId;
            CompCode = compCode;
            PStart = pStart;
            PEnd = pEnd;
            CountDriverTachoDay = countDriverTachoDay;
            CountUniqueDrivers = countUniqueDrivers;
            
            Band1Count = band1Count;
            Band1Rate = band1Rate;
            // Assigning through the string property parses the stored text into Band1Trigger. The
            // same is done for each trigger below.
            _band1Trigger = band1Trigger;
            Band1RedReason = band1RedReason;
            
            Band2Count = band2Count;
            Band2Rate = band2Rate;
            _band2Trigger = band2Trigger;
            Band2RedReason = band2RedReason;
            
            Band3Count = band3Count;
            Band3Rate = band3Rate;
            _band3Trigger = band3Trigger;
            Band3RedReason = band3RedReason;
            
            Band4Count = band4Count;
            Band4Rate = band4Rate;
            _band4Trigger = band4Trigger;
            Band4RedReason = band4RedReason;
            
            OverallCount = overallCount;
            OverallRate = overallRate;
            _overallTrigger = overallTrigger;
            OverallRedReason = overallRedReason;
            
            WtdCount = wtdCount;
            WtdRate = wtdRate;
            _wtdTrigger = wtdTrigger;
            WtdRedReason = wtdRedReason;
            
            MsiCount = msiCount;
            _msiTrigger = msiTrigger;
            MsiRedReason = msiRedReason;
            
            ROCount = rOCount;
            _rOTrigger = rOTrigger;
            RORedReason = rORedReason;
            
            MissingOdo = missingOdo;
            _missingOdoTrigger = missingOdoTrigger;
            
            Suppressed = suppressed;
            // Goes through _parseState so the text column is parsed into ParseState.
            _parseState = parseState;
            Submitted = submitted;
            ExternalSource = externalSource;
            Created = created;
            Updated = updated;
        }
        
        /// <summary>
        /// Recomputes triggers and red reasons for this row from its rates. sqlMain is used only to
        /// fetch KPI levels through the cache, and sqlPar only for writes. With testing set to
        /// true, the object changes in memory but nothing is written.
        /// </summary>
        public void CalcTriggersSingle(ISql sqlMain, ISql sqlPar, bool testing = false)
        {
            bool SuppressOtherKPIs = false;
            // Each lookup below takes the first level whose InfrType matches. If none exists,
            // FirstOrDefault passes null to CalcTrigger.
            List<ErKpiLevels> kpiLevels = ErKpiLevelsCache.Get(sqlMain);
            Band1Trigger = ErLogic.CalcTrigger(Band1Rate, kpiLevels.Where(x => x.InfrType == EInfrType.band1).FirstOrDefault());
            Band2Trigger = ErLogic.CalcTrigger(Band2Rate, kpiLevels.Where(x => x.InfrType == EInfrType.band2).FirstOrDefault());
            Band3Trigger = ErLogic.CalcTrigger(Band3Rate, kpiLevels.Where(x => x.InfrType == EInfrType.band3).FirstOrDefault());
            Band4Trigger = ErLogic.CalcTrigger(Band4Rate, kpiLevels.Where(x => x.InfrType == EInfrType.band4).FirstOrDefault());
            OverallTrigger = ErLogic.CalcTrigger(OverallRate, kpiLevels.Where(x => x.InfrType == EInfrType.overall).FirstOrDefault());
            WtdTrigger = ErLogic.CalcTrigger(WtdRate, kpiLevels.Where(x => x.InfrType == EInfrType.wtd).FirstOrDefault());
            // The new state reaches the database only through the Update call below, so it stays
            // in memory when testing.
            ParseState = EParseState.writtenTriggers;
            // The missing-odometer, RO and MSI triggers are reset to none here rather than
            // computed, and the RO and MSI reasons are cleared.
            MissingOdoTrigger = ETriggerLevel.none;
            ROTrigger = ETriggerLevel.none;
            RORedReason = 0;
            MsiTrigger = ETriggerLevel.none;
            MsiRedReason = 0;
            // Each KPI at toSchemeManager gets reason code 4 and raises the suppression flag; any
            // other level, including null, resets its code to 0. For example, if Band2Trigger is
            // toSchemeManager and the rest are lower, Band2RedReason becomes 4, the other band
            // reasons become 0 and SuppressOtherKPIs is true.
            if (Band1Trigger == ETriggerLevel.toSchemeManager)
            {
                Band1RedReason = 4;//Common infringement
                SuppressOtherKPIs = true;
            }
            else
                Band1RedReason = 0;
            if (Band2Trigger == ETriggerLevel.toSchemeManager)
            {
                Band2RedReason = 4;//Common infringement
                SuppressOtherKPIs = true;
            }
            else
                Band2RedReason = 0;
            if (Band3Trigger == ETriggerLevel.toSchemeManager)
            {
                Band3RedReason = 4;//Common infringement
                SuppressOtherKPIs = true;
            }
            else
                Band3RedReason = 0;
            if (Band4Trigger == ETriggerLevel.toSchemeManager)
            {
                Band4RedReason = 4;//Common infringement
                SuppressOtherKPIs = true;
            }
            else
                Band4RedReason = 0;
            if (OverallTrigger == ETriggerLevel.toSchemeManager)
            {
                OverallRedReason = 4;//Common infringement
                SuppressOtherKPIs = true;
            }
            else
                OverallRedReason = 0;
            if (WtdTrigger == ETriggerLevel.toSchemeManager)
            {
                WtdRedReason = 4;//Common infringement
                SuppressOtherKPIs = true;
            }
            else
                WtdRedReason = 0;
            if (MsiTrigger == ETriggerLevel.toSchemeManager)
            {
                MsiRedReason = 18;//Company issue
                SuppressOtherKPIs = true;
            }
            else
                MsiRedReason = 0;
            if (ROTrigger == ETriggerLevel.toSchemeManager)
            {
                RORedReason = 18;//Company issue
                SuppressOtherKPIs = true;
            }
            else
                MsiRedReason = 0;
            // Update runs first, so this row is saved before earlier periods are suppressed.
            // SuppressKPIs leaves this row alone because it filters on p_start strictly before
            // PStart.
            if (testing == false)
            {
                Update(sqlPar);
                if(SuppressOtherKPIs == true)
                    SuppressKPIs(sqlPar);
            }            
        }

        /// <summary>
        /// Marks every not-yet-suppressed row of the same operator with an earlier period start as
        /// suppressed. The row at PStart and any later periods are left unchanged.
        /// </summary>
        public void SuppressKPIs(ISql sqlPar)
        {
            // The suppressed = 0 filter means a repeated call with the same PStart changes no
            // further rows.
            string humongousQuery = $@"UPDATE er_i_period_operator set suppressed = 1 where p_start < {sqlPar.EscDate(PStart)} and op_id = {OpId} and suppressed = 0";
            sqlPar.ExecNon(humongousQuery);
        }
        /// <summary>
        /// SqlAtt builds the statement from this object. It runs on the given connection, and the
        /// query text is returned to the caller.
        /// </summary>
        public string Update(ISql sql)
        {
            string query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }

        /// <summary>
        /// Same pattern as Update: the statement built by SqlAtt is executed, then returned.
        /// </summary>
        public string Insert(ISql sql)
        {
            string query = SqlAtt.GetInsertQuery(this);
            sql.ExecNon(query);
            return query;
        }

        /// <summary>
        /// Looks up one row by operator and exact period start. It returns null when nothing
        /// matches, and the first row read if several do.
        /// </summary>
        public static ErIPeriodOperator Select(ISql sql, int opID, DateTime pStart)
        {
            // Now select the item.
            string where = $"op_id = {opID} and p_start = {sql.Esc(pStart)}";
            List<ErIPeriodOperator> list = SelectList(sql, where);
            if (list.Count == 0)
                return null;

            // Return only the first.
            return list[0];
        }

        /// <summary>
        /// Returns one operator's rows in the given parse state, ordered by period start.
        /// </summary>
        public static List<ErIPeriodOperator> SelectList_ParseState(ISql sql, EParseState parseState, int opID)
        {
            // ORDER BY travels inside the where text. This works because SelectList appends the
            // phrase right after WHERE with nothing following it. The state is matched by its
            // description, the same text _parseState writes.
            string where = "parse_state = " + sql.Esc(parseState.GetEnumDescription()) + " AND op_id = " + opID.ToString() + " ORDER BY p_start";
            return SelectList(sql, where);
        }

        /// <summary>
        /// Selects a list of er_i_period_operator rows.
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="where">Optional; SQL phrase without "where" clause. Optional.</param>
        /// <returns></returns>
        public static List<ErIPeriodOperator> SelectList(ISql sql, string where = null)
        {
            // Create a result object.
            List<ErIPeriodOperator> resultList = new List<ErIPeriodOperator>();

            // join array to string, apply query, execute query.
            string query = @"SELECT op_id, comp_code_op_id, p_start, p_end, count_driver_tacho_day, count_unique_drivers, band_1_count, band_1_rate, band_1_trigger, band_1_red_reason, band_2_count, band_2_rate, band_2_trigger, band_2_red_reason, band_3_count, band_3_rate, band_3_trigger, band_3_red_reason, band_4_count, band_4_rate, band_4_trigger, band_4_red_reason, overall_count, overall_rate, overall_trigger, overall_red_reason, wtd_count, wtd_rate, wtd_trigger, wtd_red_reason, msi_count, msi_trigger, msi_red_reason, ro_count, ro_trigger, ro_red_reason, missing_odo, missing_odo_trigger, suppressed, parse_state, submitted, created, updated, external_source FROM er_i_period_operator";

            // With a null or empty phrase, no WHERE is added and every row in the table is
            // returned.
            if (String.IsNullOrEmpty(where) == false)
                query += $" WHERE {where}";

            int idx = 0;
            using (var rdr = sql.Exec(query))
            {
                while (rdr.Read())
                {
                    // idx is reset for each row so the reads start at op_id again.
                    idx = 0;
                    // Reads are positional and must follow the SELECT column list exactly. The
                    // N-suffixed getters read the nullable columns (rates, trigger texts and
                    // missing_odo). Plain getters read the rest, so comp_code_op_id and
                    // parse_state are read as non-null. The last read, external_source, fills the
                    // constructor's optional externalSource parameter.
                    ErIPeriodOperator n = new ErIPeriodOperator(rdr.GetInt32(idx++), rdr.GetString(idx++), rdr.GetDateTime(idx++), rdr.GetDateTime(idx++), rdr.GetInt32(idx++), rdr.GetInt32(idx++), rdr.GetInt32(idx++), rdr.GetDecimalN(idx++), rdr.GetStringN(idx++), rdr.GetUInt16(idx++), rdr.GetInt32(idx++), rdr.GetDecimalN(idx++), rdr.GetStringN(idx++), rdr.GetUInt16(idx++),
                        rdr.GetInt32(idx++), rdr.GetDecimalN(idx++), rdr.GetStringN(idx++), rdr.GetUInt16(idx++),rdr.GetInt32(idx++), rdr.GetDecimalN(idx++), rdr.GetStringN(idx++), rdr.GetUInt16(idx++),rdr.GetInt32(idx++), rdr.GetDecimalN(idx++), rdr.GetStringN(idx++), rdr.GetUInt16(idx++),
                        rdr.GetInt32(idx++), rdr.GetDecimalN(idx++), rdr.GetStringN(idx++), rdr.GetUInt16(idx++), rdr.GetInt32(idx++), rdr.GetStringN(idx++), rdr.GetUInt16(idx++),rdr.GetInt32(idx++), rdr.GetStringN(idx++), rdr.GetUInt16(idx++), rdr.GetInt64N(idx++), rdr.GetStringN(idx++), rdr.GetBoolean(idx++),
                        rdr.GetString(idx++), rdr.GetBoolean(idx++),rdr.GetDateTime(idx++), rdr.GetDateTime(idx++), rdr.GetBoolean(idx++));
                    resultList.Add(n);
                }
            }

            // All done.
            return resultList;
        }

    }
}
