/*
 * Maps one row of the er_i_period_site table, keyed by op_id, comp_code_site_no, site_no and
 * p_start. Each row holds per-period counts, rates, trigger levels and red-reason codes for one
 * site. Each trigger column appears twice: a string property that carries the SqlName mapping and
 * converts to and from the enum's description text, and an ETriggerLevel? property that code works
 * with; parse_state and source follow the same split. Rows are read by SelectList, which reads
 * columns by ordinal into a private constructor, and are written by Insert and Update, which pass
 * the object to SqlAtt to build the SQL. CalcTriggersSingle turns rates into triggers using cached
 * KPI levels, sets red reasons, can mark earlier periods at the same site as suppressed, and then
 * saves the row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Core.DAO.BI;
using VelvoVex.Core.DAO.Cache;

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// A POCO entity class mapping to the 'er_i_period_site' table.
    /// </summary>
    [SqlNameAttribute("er_i_period_site")]
    public class ErIPeriodSite
    {
        #region "Member Attributes"

        // primary keys in the DB:
        [SqlNameAttribute("op_id", PrimaryKey: true)]
        public int OpId { get; set; }
        /// <summary>
        /// Mapped to comp_code_op_id but not flagged PrimaryKey, so it plays no part in the
        /// four-column key that Select filters on.
        /// </summary>
        [SqlNameAttribute("comp_code_op_id")]
        public string CompCodeOpId { get; set; }
        [SqlNameAttribute("comp_code_site_no", PrimaryKey: true)]
        public string CompCodeSiteNo { get; set; }
        [SqlNameAttribute("site_no", PrimaryKey: true)]
        public int SiteNo { get; set; }
        /// <summary>
        /// p_start is the last of the four key columns. SuppressKPIs compares other rows against it
        /// with a strict less-than, so a row is never suppressed by its own call.
        /// </summary>
        [SqlNameAttribute("p_start", PrimaryKey: true)]
        public DateTime PStart { get; set; }
        /// <summary>
        /// Only p_start is part of the key and of the SuppressKPIs comparison; p_end is carried as
        /// plain data.
        /// </summary>
        [SqlNameAttribute("p_end")]
        public DateTime PEnd { get; set; }
        [SqlNameAttribute("count_driver_tacho_day")]
        public int CountDriverTachoDay { get; set; }
        [SqlNameAttribute("count_unique_drivers")]
        public int CountUniqueDrivers { get; set; }
        [SqlNameAttribute("band_1_count")]
        public int Band1Count { get; set; }
        /// <summary>
        /// Nullable. The count-only constructor leaves it null, and CalcTriggersSingle passes it,
        /// null or not, straight to ErLogic.CalcTrigger.
        /// </summary>
        [SqlNameAttribute("band_1_rate")]
        public decimal? Band1Rate { get; set; }
        /// <summary>
        /// Column-facing side of Band1Trigger: the SqlName mapping sits on this string property, so
        /// the column holds the enum's description text rather than its number.
        /// </summary>
        [SqlNameAttribute("band_1_trigger")]
        public string _band1Trigger
        {
            get
            {
                // A null enum maps to a null column, which keeps a not-yet-calculated trigger
                // distinct from every level, including none.
                if (this.Band1Trigger == null)
                {
                    return null;
                }

                // The cast is safe only because of the null check above; GetEnumDescription works
                // on the plain enum.
                return ((ETriggerLevel)Band1Trigger).GetEnumDescription();
            }

            // Null text stays null; any other text goes through EnumExtension.Parse. The cast to
            // ETriggerLevel? gives both branches of the conditional the same nullable type.
            set => this.Band1Trigger = value == null ? null : (ETriggerLevel?)EnumExtension.Parse(typeof(ETriggerLevel), value);
        }

        /// <summary>
        /// Typed trigger used by the code. It has no column mapping of its own and is persisted
        /// through _band1Trigger.
        /// </summary>
        public ETriggerLevel? Band1Trigger { get; set; }

        /// <summary>
        /// CalcTriggersSingle sets this to 4 when Band1Trigger is toSchemeManager and to 0
        /// otherwise; the count-only constructor starts it at 0.
        /// </summary>
        [SqlNameAttribute("band_1_red_reason")]
        public UInt16 Band1RedReason { get; set; }

        [SqlNameAttribute("band_2_count")]
        public int Band2Count { get; set; }
        /// <summary>
        /// Band 2 repeats the band 1 pattern: count, nullable rate, string/enum trigger pair and
        /// red reason.
        /// </summary>
        [SqlNameAttribute("band_2_rate")]
        public decimal? Band2Rate { get; set; }
        /// <summary>
        /// Same string/enum bridge as _band1Trigger, for band_2_trigger.
        /// </summary>
        [SqlNameAttribute("band_2_trigger")]
        public string _band2Trigger
        {
            get
            {
                if (this.Band2Trigger == null)
                {
                    return null;
                }

                return ((ETriggerLevel)Band2Trigger).GetEnumDescription();
            }

            set => this.Band2Trigger = value == null ? null : (ETriggerLevel?)EnumExtension.Parse(typeof(ETriggerLevel), value);
        }

        public ETriggerLevel? Band2Trigger { get; set; }

        /// <summary>
        /// Set to 4 or 0 by CalcTriggersSingle, depending on whether Band2Trigger is
        /// toSchemeManager.
        /// </summary>
        [SqlNameAttribute("band_2_red_reason")]
        public UInt16 Band2RedReason { get; set; }

        [SqlNameAttribute("band_3_count")]
        public int Band3Count { get; set; }
        [SqlNameAttribute("band_3_rate")]
        public decimal? Band3Rate { get; set; }
        /// <summary>
        /// Same string/enum bridge as _band1Trigger, for band_3_trigger.
        /// </summary>
        [SqlNameAttribute("band_3_trigger")]
        public string _band3Trigger
        {
            get
            {
                if (this.Band3Trigger == null)
                {
                    return null;
                }

                return ((ETriggerLevel)Band3Trigger).GetEnumDescription();
            }

            set => this.Band3Trigger = value == null ? null : (ETriggerLevel?)EnumExtension.Parse(typeof(ETriggerLevel), value);
        }

        public ETriggerLevel? Band3Trigger { get; set; }

        [SqlNameAttribute("band_3_red_reason")]
        public UInt16 Band3RedReason { get; set; }

        [SqlNameAttribute("band_4_count")]
        public int Band4Count { get; set; }
        [SqlNameAttribute("band_4_rate")]
        public decimal? Band4Rate { get; set; }
        /// <summary>
        /// Same string/enum bridge as _band1Trigger, for band_4_trigger.
        /// </summary>
        [SqlNameAttribute("band_4_trigger")]
        public string _band4Trigger
        {
            get
            {
                if (this.Band4Trigger == null)
                {
                    return null;
                }

                return ((ETriggerLevel)Band4Trigger).GetEnumDescription();
            }

            set => this.Band4Trigger = value == null ? null : (ETriggerLevel?)EnumExtension.Parse(typeof(ETriggerLevel), value);
        }

        public ETriggerLevel? Band4Trigger { get; set; }

        [SqlNameAttribute("band_4_red_reason")]
        public UInt16 Band4RedReason { get; set; }


        /// <summary>
        /// The overall measure has the same count/rate/trigger/reason shape as the bands, and its
        /// trigger is derived from OverallRate.
        /// </summary>
        [SqlNameAttribute("overall_count")]
        public int OverallCount { get; set; }
        [SqlNameAttribute("overall_rate")]
        public decimal? OverallRate { get; set; }
        /// <summary>
        /// Same string/enum bridge as _band1Trigger, for overall_trigger.
        /// </summary>
        [SqlNameAttribute("overall_trigger")]
        public string _overallTrigger
        {
            get
            {
                if (this.OverallTrigger == null)
                {
                    return null;
                }

                return ((ETriggerLevel)OverallTrigger).GetEnumDescription();
            }

            set => this.OverallTrigger = value == null ? null : (ETriggerLevel?)EnumExtension.Parse(typeof(ETriggerLevel), value);
        }

        public ETriggerLevel? OverallTrigger { get; set; }

        [SqlNameAttribute("overall_red_reason")]
        public UInt16 OverallRedReason { get; set; }

        /// <summary>
        /// The wtd measure also has a rate column, and CalcTriggersSingle derives WtdTrigger from
        /// it like the bands.
        /// </summary>
        [SqlNameAttribute("wtd_count")]
        public int WtdCount { get; set; }
        [SqlNameAttribute("wtd_rate")]
        public decimal? WtdRate { get; set; }
        /// <summary>
        /// Same string/enum bridge as _band1Trigger, for wtd_trigger.
        /// </summary>
        [SqlNameAttribute("wtd_trigger")]
        public string _wtdTrigger
        {
            get
            {
                if (this.WtdTrigger == null)
                {
                    return null;
                }

                return ((ETriggerLevel)WtdTrigger).GetEnumDescription();
            }

            set => this.WtdTrigger = value == null ? null : (ETriggerLevel?)EnumExtension.Parse(typeof(ETriggerLevel), value);
        }

        public ETriggerLevel? WtdTrigger { get; set; }

        [SqlNameAttribute("wtd_red_reason")]
        public UInt16 WtdRedReason { get; set; }

        /// <summary>
        /// MSI has a count but no rate column, so CalcTriggersSingle does not derive its trigger
        /// from KPI levels; it assigns the trigger directly.
        /// </summary>
        [SqlNameAttribute("msi_count")]
        public int MsiCount { get; set; }
        /// <summary>
        /// Same string/enum bridge as _band1Trigger, for msi_trigger.
        /// </summary>
        [SqlNameAttribute("msi_trigger")]
        public string _msiTrigger
        {
            get
            {
                if (this.MsiTrigger == null)
                {
                    return null;
                }

                return ((ETriggerLevel)MsiTrigger).GetEnumDescription();
            }

            set => this.MsiTrigger = value == null ? null : (ETriggerLevel?)EnumExtension.Parse(typeof(ETriggerLevel), value);
        }

        public ETriggerLevel? MsiTrigger { get; set; }

        [SqlNameAttribute("msi_red_reason")]
        public UInt16 MsiRedReason { get; set; }

        /// <summary>
        /// Like MSI, RO has a count and no rate. The count-only constructor never assigns it, so
        /// new rows built that way start at 0.
        /// </summary>
        [SqlNameAttribute("ro_count")]
        public int ROCount { get; set; }
        /// <summary>
        /// Same string/enum bridge as _band1Trigger, for ro_trigger. The public constructors also
        /// set RO through this string form.
        /// </summary>
        [SqlNameAttribute("ro_trigger")]
        public string _rOTrigger
        {
            get
            {
                if (this.ROTrigger == null)
                {
                    return null;
                }

                return ((ETriggerLevel)ROTrigger).GetEnumDescription();
            }

            set => this.ROTrigger = value == null ? null : (ETriggerLevel?)EnumExtension.Parse(typeof(ETriggerLevel), value);
        }

        public ETriggerLevel? ROTrigger { get; set; }

        [SqlNameAttribute("ro_red_reason")]
        public UInt16 RORedReason { get; set; }

        /// <summary>
        /// Nullable Int64, read with GetInt64N, so a null column stays null rather than becoming 0.
        /// </summary>
        [SqlNameAttribute("missing_odo")]
        public Int64? MissingOdo { get; set; }

        /// <summary>
        /// Same string/enum bridge as _band1Trigger, for missing_odo_trigger.
        /// </summary>
        [SqlNameAttribute("missing_odo_trigger")]
        public string _missingOdoTrigger
        {
            get
            {
                if (this.MissingOdoTrigger == null)
                {
                    return null;
                }

                return ((ETriggerLevel)MissingOdoTrigger).GetEnumDescription();
            }

            set => this.MissingOdoTrigger = value == null ? null : (ETriggerLevel?)EnumExtension.Parse(typeof(ETriggerLevel), value);
        }

        public ETriggerLevel? MissingOdoTrigger { get; set; }

        /// <summary>
        /// Set to true in the database by SuppressKPIs on earlier rows at the same site_no; the
        /// count-only constructor starts it false.
        /// </summary>
        [SqlNameAttribute("suppressed")]
        public bool Suppressed { get; set; }
        /// <summary>
        /// Unlike the trigger bridges, there is no null branch here, because ParseState is a
        /// non-nullable enum and always has a description to write.
        /// </summary>
        [SqlNameAttribute("parse_state")]
        public string _parseState
        {
            get => this.ParseState.GetEnumDescription();
            set => this.ParseState = (EParseState)EnumExtension.Parse(typeof(EParseState), value);
        }

        /// <summary>
        /// Moves from writtenCount, set by the count-only constructor, to writtenTriggers, set by
        /// CalcTriggersSingle. The SelectList_ParseState overloads filter on it.
        /// </summary>
        public EParseState ParseState { get; set; }

        /// <summary>
        /// Whose figures a row holds: the operator's own, or an external supplier's
        /// (external_supplier_id).
        /// </summary>
        public enum ESource
        {
            /// <summary>
            /// The Description text is what _source writes to and reads from the source column. own
            /// is the first member, value 0, so it is the default when no constructor sets Source.
            /// </summary>
            [System.ComponentModel.Description("own")] own,
            [System.ComponentModel.Description("external")] external,
        }

        /// <summary>
        /// String bridge for the source column; its setter is the only way other than a constructor
        /// to change Source.
        /// </summary>
        [SqlNameAttribute("source")]
        public string _source
        {
            get => this.Source.GetEnumDescription();
            set => this.Source = (ESource)EnumExtension.Parse(typeof(ESource), value);
        }

        /// <summary>
        /// The private setter limits assignment to the constructors and the _source bridge.
        /// </summary>
        public ESource Source { get; private set; }

        /// <summary>
        /// Private setter. Only the public constructor that takes a source and the database-reading
        /// constructor that takes an external supplier id assign it; every other path leaves 0.
        /// </summary>
        [SqlNameAttribute("external_supplier_id")]
        public int ExternalSupplierId { get; private set; }

        /// <summary>
        /// Mapped boolean. The count-only constructor starts it false, and no method shown here
        /// changes it.
        /// </summary>
        [SqlNameAttribute("submitted")]
        public bool Submitted { get; set; }

        /// <summary>
        /// Marked ReadOnly for the SQL attribute helper, with a private setter. Only the
        /// database-reading constructors fill Created and Updated, so objects built in code hold
        /// DateTime's default until they are read back.
        /// </summary>
        [SqlNameAttribute("created", ReadOnly: true)]
        public DateTime Created { get; private set; }
        [SqlNameAttribute("updated", ReadOnly: true)]
        public DateTime Updated { get; private set; }

        #endregion

        /// <summary>
        /// The attribute makes the debugger step over this method rather than into it.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public override String ToString()
        {
            // Interpolated enums print their member names, not their descriptions, and a null
            // trigger prints as an empty string between the quotes.
            return "[ErIPeriodSite " +
            $"OpId='{OpId}' CompCodeOpId='{CompCodeOpId}' CompCodeSiteNo='{CompCodeSiteNo}' SiteNo='{SiteNo}' PStart='{PStart.MyDt()}' PEnd='{PEnd.MyDt()}' CountDriverTachoDay='{CountDriverTachoDay}' CountUniqueDrivers='{CountUniqueDrivers}' Band1Count='{Band1Count}' Band1Rate='{Band1Rate}' Band1Trigger='{Band1Trigger}' Band1RedReason='{Band1RedReason}' Band2Count='{Band2Count}' Band2Rate='{Band2Rate}' Band2Trigger='{Band2Trigger}' Band2RedReason='{Band2RedReason}' Band3Count='{Band3Count}' Band3Rate='{Band3Rate}' Band3Trigger='{Band3Trigger}' Band3RedReason='{Band3RedReason}' Band4Count='{Band4Count}' Band4Rate='{Band4Rate}' Band4Trigger='{Band4Trigger}' Band4RedReason='{Band4RedReason}' OverallCount='{OverallCount}' OverallRate='{OverallRate}' OverallTrigger='{OverallTrigger}' OverallRedReason='{OverallRedReason}' WtdCount='{WtdCount}' WtdRate='{WtdRate}' WtdTrigger='{WtdTrigger}' WtdRedReason='{WtdRedReason}' MsiCount='{MsiCount}' MsiTrigger='{MsiTrigger}' MsiRedReason='{MsiRedReason}' MissingOdo='{MissingOdo}' MissingOdoTrigger='{MissingOdoTrigger}' Suppressed='{Suppressed}' ParseState='{ParseState}' Submitted='{Submitted}' ]";
        }

        #region "Constructors"

        /// <summary>
        /// Leaves every property at its default. Nullable rates and triggers are null, ParseState
        /// and Source hold their value-0 members, and the DateTimes are MinValue.
        /// </summary>
        public ErIPeriodSite() { } // for deserialization

        /// <summary>
        /// Constructor for use when creating a new database row.
        /// </summary>
        public ErIPeriodSite(int opID, string compCodeOpId, string compCodeSiteNo, int siteNo, DateTime pStart, DateTime pEnd,
            int countDriverTachoDay, int countUniqueDrivers,
            int band1Count, decimal? band1Rate, ETriggerLevel band1Trigger, UInt16 band1RedReason, 
            int band2Count, decimal? band2Rate, ETriggerLevel band2Trigger, UInt16 band2RedReason, 
            int band3Count, decimal? band3Rate, ETriggerLevel band3Trigger, UInt16 band3RedReason, 
            int band4Count, decimal? band4Rate, ETriggerLevel band4Trigger, UInt16 band4RedReason, 
            int overallCount, decimal? overallRate, ETriggerLevel overallTrigger, UInt16 overallRedReason, 
            int wtdCount, decimal? wtdRate, ETriggerLevel wtdTrigger, UInt16 wtdRedReason, 
            int msiCount, ETriggerLevel msiTrigger, UInt16 msiRedReason, 
            int rOCount, string rOTrigger, UInt16 rORedReason, 
            Int64? missingOdo, ETriggerLevel missingOdoTrigger, 
            bool suppressed, DAO.EParseState parseState, ESource source, int externalSupplierId, bool submitted)
        {
            // Triggers arrive as non-nullable ETriggerLevel, so every trigger except RO is
            // non-null after this constructor. RO arrives as text instead.
            this.OpId = opID;

            this.CompCodeOpId = compCodeOpId;
            this.CompCodeSiteNo = compCodeSiteNo;
            this.SiteNo = siteNo;
            this.PStart = pStart;
            this.PEnd = pEnd;
            this.CountDriverTachoDay = countDriverTachoDay;
            this.CountUniqueDrivers = countUniqueDrivers;

            this.Band1Count = band1Count;
            this.Band1Rate = band1Rate;
            this.Band1Trigger = band1Trigger;
            this.Band1RedReason = band1RedReason;

            this.Band2Count = band2Count;
            this.Band2Rate = band2Rate;
            this.Band2Trigger = band2Trigger;
            this.Band2RedReason = band2RedReason;

            this.Band3Count = band3Count;
            this.Band3Rate = band3Rate;
            this.Band3Trigger = band3Trigger;
            this.Band3RedReason = band3RedReason;

            this.Band4Count = band4Count;
            this.Band4Rate = band4Rate;
            this.Band4Trigger = band4Trigger;
            this.Band4RedReason = band4RedReason;

            this.OverallCount = overallCount;
            this.OverallRate = overallRate;
            this.OverallTrigger = overallTrigger;
            this.OverallRedReason = overallRedReason;

            this.WtdCount = wtdCount;
            this.WtdRate = wtdRate;
            this.WtdTrigger = wtdTrigger;
            this.WtdRedReason = wtdRedReason;

            this.MsiCount = msiCount;
            this.MsiTrigger = msiTrigger;
            this.MsiRedReason = msiRedReason;

            this.ROCount = rOCount;
            // rOTrigger is text and goes through the string bridge, so null leaves ROTrigger null
            // and other text is parsed into the enum.
            this._rOTrigger = rOTrigger;
            this.RORedReason = rORedReason;

            this.MissingOdo = missingOdo;
            this.MissingOdoTrigger = missingOdoTrigger;
            this.Suppressed = suppressed;
            this.ParseState = parseState;

            // Of the public constructors, only this one sets Source and ExternalSupplierId; the
            // Source assignment works because the private setter is reachable from inside the
            // class.
            this.Source = source;
            this.ExternalSupplierId = externalSupplierId;
            this.Submitted = submitted;
        }

        /// <summary>
        /// Same assignments as the constructor above, without source and supplier. Source keeps its
        /// default, own, and ExternalSupplierId stays 0.
        /// </summary>
        public ErIPeriodSite(int opID, string compCodeOpId, string compCodeSiteNo, int siteNo, DateTime pStart, DateTime pEnd,
            int countDriverTachoDay, int countUniqueDrivers,
            int band1Count, decimal? band1Rate, ETriggerLevel band1Trigger, UInt16 band1RedReason, int band2Count, decimal? band2Rate, ETriggerLevel band2Trigger, UInt16 band2RedReason,
            int band3Count, decimal? band3Rate, ETriggerLevel band3Trigger, UInt16 band3RedReason, int band4Count, decimal? band4Rate, ETriggerLevel band4Trigger, UInt16 band4RedReason,
            int overallCount, decimal? overallRate, ETriggerLevel overallTrigger, UInt16 overallRedReason, int wtdCount, decimal? wtdRate, ETriggerLevel wtdTrigger, UInt16 wtdRedReason,
            int msiCount, ETriggerLevel msiTrigger, UInt16 msiRedReason, int rOCount, string rOTrigger, UInt16 rORedReason,
            Int64? missingOdo, ETriggerLevel missingOdoTrigger,
            bool suppressed, DAO.EParseState parseState, bool submitted)
        {
            this.OpId = opID;

            this.CompCodeOpId = compCodeOpId;
            this.CompCodeSiteNo = compCodeSiteNo;
            this.SiteNo = siteNo;
            this.PStart = pStart;
            this.PEnd = pEnd;
            this.CountDriverTachoDay = countDriverTachoDay;
            this.CountUniqueDrivers = countUniqueDrivers;

            this.Band1Count = band1Count;
            this.Band1Rate = band1Rate;
            this.Band1Trigger = band1Trigger;
            this.Band1RedReason = band1RedReason;

            this.Band2Count = band2Count;
            this.Band2Rate = band2Rate;
            this.Band2Trigger = band2Trigger;
            this.Band2RedReason = band2RedReason;

            this.Band3Count = band3Count;
            this.Band3Rate = band3Rate;
            this.Band3Trigger = band3Trigger;
            this.Band3RedReason = band3RedReason;

            this.Band4Count = band4Count;
            this.Band4Rate = band4Rate;
            this.Band4Trigger = band4Trigger;
            this.Band4RedReason = band4RedReason;

            this.OverallCount = overallCount;
            this.OverallRate = overallRate;
            this.OverallTrigger = overallTrigger;
            this.OverallRedReason = overallRedReason;

            this.WtdCount = wtdCount;
            this.WtdRate = wtdRate;
            this.WtdTrigger = wtdTrigger;
            this.WtdRedReason = wtdRedReason;

            this.MsiCount = msiCount;
            this.MsiTrigger = msiTrigger;
            this.MsiRedReason = msiRedReason;

            this.ROCount = rOCount;
            // As in the full constructor, RO is set through its string bridge.
            this._rOTrigger = rOTrigger;
            this.RORedReason = rORedReason;

            this.MissingOdo = missingOdo;
            this.MissingOdoTrigger = missingOdoTrigger;
            this.Suppressed = suppressed;
            this.ParseState = parseState;

            // Created and Updated are left at DateTime's default here as well.
            this.Submitted = submitted;
        }

        /// <summary>
        /// Constructor for use when creating a new database row.
        /// </summary>
        public ErIPeriodSite(int opID, string compCodeOpId, string compCodeSiteNo, int siteNo, DateTime pStart, DateTime pEnd,
            int countDriverTachoDay, int countUniqueDrivers,
            int band1Count, int band2Count , int band3Count, int band4Count ,
            int overallCount, int wtdCount, int msiCount, 
            Int64? missingOdo)
        {
            // Count-only constructor for a fresh row. Everything beyond the counts is reset so the
            // row starts out as not yet calculated.
            this.OpId = opID;

            this.CompCodeOpId = compCodeOpId;
            this.CompCodeSiteNo = compCodeSiteNo;
            this.SiteNo = siteNo;
            this.PStart = pStart;
            this.PEnd = pEnd;
            this.CountDriverTachoDay = countDriverTachoDay;
            this.CountUniqueDrivers = countUniqueDrivers;

            this.Band1Count = band1Count;
            // Rates and triggers start null and red reasons start 0; the same reset is applied to
            // each band and to overall and wtd.
            this.Band1Rate = null;
            this.Band1Trigger = null;
            this.Band1RedReason = 0;

            this.Band2Count = band2Count;
            this.Band2Rate = null;
            this.Band2Trigger = null;
            this.Band2RedReason = 0;

            this.Band3Count = band3Count;
            this.Band3Rate = null;
            this.Band3Trigger = null;
            this.Band3RedReason = 0;

            this.Band4Count = band4Count;
            this.Band4Rate = null;
            this.Band4Trigger = null;
            this.Band4RedReason = 0;

            this.OverallCount = overallCount;
            this.OverallRate = null;
            this.OverallTrigger = null;
            this.OverallRedReason = 0;

            this.WtdCount = wtdCount;
            this.WtdRate = null;
            this.WtdTrigger = null;
            this.WtdRedReason = 0;

            // MSI gets the same reset, minus a rate. The RO fields are not assigned at all, so
            // ROCount and RORedReason are 0 and ROTrigger is null.
            this.MsiCount = msiCount;
            this.MsiTrigger = null;
            this.MsiRedReason = 0;

            // MissingOdo is kept as given, which may be null, while its trigger starts null.
            this.MissingOdo = missingOdo;
            this.MissingOdoTrigger = null;
            this.Suppressed = false;
            // writtenCount marks a row that holds counts only; CalcTriggersSingle later advances
            // it to writtenTriggers.
            this.ParseState = EParseState.writtenCount;
            this.Submitted = false;

        }

        /// <summary>
        /// Constructor for use when reading from database row.
        /// </summary>
        private ErIPeriodSite(int opId, string compCodeOpId, string compCodeSiteNo, int siteNo, DateTime pStart, DateTime pEnd,
            int countDriverTachoDay, int countUniqueDrivers,
            int band1Count, decimal? band1Rate, string band1Trigger, UInt16 band1RedReason, int band2Count, decimal? band2Rate, string band2Trigger, UInt16 band2RedReason,
            int band3Count, decimal? band3Rate, string band3Trigger, UInt16 band3RedReason, int band4Count, decimal? band4Rate, string band4Trigger, UInt16 band4RedReason,
            int overallCount, decimal? overallRate, string overallTrigger, UInt16 overallRedReason, int wtdCount, decimal? wtdRate, string wtdTrigger, UInt16 wtdRedReason,
            int msiCount, string msiTrigger, UInt16 msiRedReason, int rOCount, string rOTrigger, UInt16 rORedReason,
            Int64? missingOdo, string missingOdoTrigger, 
            bool suppressed, string parseState, bool submitted, DateTime created, DateTime updated,
            string source, int externalSupplierID)
        {
            // Database-reading constructor. Argument order must match the column order of the
            // SELECT in SelectList, because that method passes values by ordinal.
            this.OpId = opId;

            this.CompCodeOpId = compCodeOpId;
            this.CompCodeSiteNo = compCodeSiteNo;
            this.SiteNo = siteNo;
            this.PStart = pStart;
            this.PEnd = pEnd;
            this.CountDriverTachoDay = countDriverTachoDay;
            this.CountUniqueDrivers = countUniqueDrivers;

            this.Band1Count = band1Count;
            this.Band1Rate = band1Rate;
            // Trigger text from the row is parsed here through the bridge, and a null column gives
            // a null enum.
            this._band1Trigger = band1Trigger;
            this.Band1RedReason = band1RedReason;

            this.Band2Count = band2Count;
            this.Band2Rate = band2Rate;
            this._band2Trigger = band2Trigger;
            this.Band2RedReason = band2RedReason;

            this.Band3Count = band3Count;
            this.Band3Rate = band3Rate;
            this._band3Trigger = band3Trigger;
            this.Band3RedReason = band3RedReason;

            this.Band4Count = band4Count;
            this.Band4Rate = band4Rate;
            this._band4Trigger = band4Trigger;
            this.Band4RedReason = band4RedReason;

            this.OverallCount = overallCount;
            this.OverallRate = overallRate;
            this._overallTrigger = overallTrigger;
            this.OverallRedReason = overallRedReason;

            this.WtdCount = wtdCount;
            this.WtdRate = wtdRate;
            this._wtdTrigger = wtdTrigger;
            this.WtdRedReason = wtdRedReason;

            this.MsiCount = msiCount;
            this._msiTrigger = msiTrigger;
            this.MsiRedReason = msiRedReason;

            this.ROCount = rOCount;
            this._rOTrigger = rOTrigger;
            this.RORedReason = rORedReason;

            this.MissingOdo = missingOdo;
            this._missingOdoTrigger = missingOdoTrigger;
            this.Suppressed = suppressed;
            // parse_state goes through a bridge that has no null branch, and SelectList reads it
            // with GetString, not GetStringN.
            this._parseState = parseState;
            this.Submitted = submitted;
            // The source text is parsed into Source here, and the supplier id is stored directly.
            this._source = source;
            this.ExternalSupplierId = externalSupplierID;
            // Created and Updated are only ever set from the database, here and in the constructor
            // below.
            this.Created = created;
            this.Updated = updated;
        }

        /// <summary>
        /// Same as the reading constructor above, without source and external supplier: Source
        /// stays own and ExternalSupplierId stays 0.
        /// </summary>
        private ErIPeriodSite(int opId, string compCodeOpId, string compCodeSiteNo, int siteNo, DateTime pStart, DateTime pEnd,
            int countDriverTachoDay, int countUniqueDrivers,
            int band1Count, decimal? band1Rate, string band1Trigger, UInt16 band1RedReason, int band2Count, decimal? band2Rate, string band2Trigger, UInt16 band2RedReason,
            int band3Count, decimal? band3Rate, string band3Trigger, UInt16 band3RedReason, int band4Count, decimal? band4Rate, string band4Trigger, UInt16 band4RedReason,
            int overallCount, decimal? overallRate, string overallTrigger, UInt16 overallRedReason, int wtdCount, decimal? wtdRate, string wtdTrigger, UInt16 wtdRedReason,
            int msiCount, string msiTrigger, UInt16 msiRedReason, int rOCount, string rOTrigger, UInt16 rORedReason,
            Int64? missingOdo, string missingOdoTrigger, 
            bool suppressed, string parseState, bool submitted, DateTime created, DateTime updated)
        {
            this.OpId = opId;

            this.CompCodeOpId = compCodeOpId;
            this.CompCodeSiteNo = compCodeSiteNo;
            this.SiteNo = siteNo;
            this.PStart = pStart;
            this.PEnd = pEnd;
            this.CountDriverTachoDay = countDriverTachoDay;
            this.CountUniqueDrivers = countUniqueDrivers;

            this.Band1Count = band1Count;
            this.Band1Rate = band1Rate;
            this._band1Trigger = band1Trigger;
            this.Band1RedReason = band1RedReason;

            this.Band2Count = band2Count;
            this.Band2Rate = band2Rate;
            this._band2Trigger = band2Trigger;
            this.Band2RedReason = band2RedReason;

            this.Band3Count = band3Count;
            this.Band3Rate = band3Rate;
            this._band3Trigger = band3Trigger;
            this.Band3RedReason = band3RedReason;

            this.Band4Count = band4Count;
            this.Band4Rate = band4Rate;
            this._band4Trigger = band4Trigger;
            this.Band4RedReason = band4RedReason;

            this.OverallCount = overallCount;
            this.OverallRate = overallRate;
            this._overallTrigger = overallTrigger;
            this.OverallRedReason = overallRedReason;

            this.WtdCount = wtdCount;
            this.WtdRate = wtdRate;
            this._wtdTrigger = wtdTrigger;
            this.WtdRedReason = wtdRedReason;

            this.MsiCount = msiCount;
            this._msiTrigger = msiTrigger;
            this.MsiRedReason = msiRedReason;

            this.ROCount = rOCount;
            this._rOTrigger = rOTrigger;
            this.RORedReason = rORedReason;

            this.MissingOdo = missingOdo;
            this._missingOdoTrigger = missingOdoTrigger;
            this.Suppressed = suppressed;
            // The parse_state text is parsed into ParseState just as in the full reading
            // constructor.
            this._parseState = parseState;
            this.Submitted = submitted;
            this.Created = created;
            this.Updated = updated;
        }


        #endregion

        #region "Methods"
        
        /// <summary>
        /// Populates band trigger fields.
        /// Uses a rule table caching scheme to avoid repeated database calls.
        /// </summary>
        /// <param name="sqlMain">The main database connection.</param>
        /// <param name="sqlPar">The parameter database connection.</param>
        /// <param name="testing">Whether to skip updating this object in the database.</param>
        public void CalcTriggersSingle(ISql sqlMain, ISql sqlPar, bool testing = false)
        {
            // KPI levels come from ErKpiLevelsCache keyed on sqlMain; all writes below go to
            // sqlPar instead.
            List<ErKpiLevels> l = ErKpiLevelsCache.Get(sqlMain);

            // FirstOrDefault takes the first level row whose InfrType matches, or null if none
            // match, and ErLogic.CalcTrigger receives that together with the rate. The same lookup
            // runs for each of the six rate-based measures.
            this.Band1Trigger = ErLogic.CalcTrigger(this.Band1Rate, l.Where(x => x.InfrType == EInfrType.band1).FirstOrDefault());
            this.Band2Trigger = ErLogic.CalcTrigger(this.Band2Rate, l.Where(x => x.InfrType == EInfrType.band2).FirstOrDefault());
            this.Band3Trigger = ErLogic.CalcTrigger(this.Band3Rate, l.Where(x => x.InfrType == EInfrType.band3).FirstOrDefault());
            this.Band4Trigger = ErLogic.CalcTrigger(this.Band4Rate, l.Where(x => x.InfrType == EInfrType.band4).FirstOrDefault());
            this.OverallTrigger = ErLogic.CalcTrigger(this.OverallRate, l.Where(x => x.InfrType == EInfrType.overall).FirstOrDefault());
            this.WtdTrigger = ErLogic.CalcTrigger(this.WtdRate, l.Where(x => x.InfrType == EInfrType.wtd).FirstOrDefault());

            // The state is advanced before the red reasons are set, so the single Update at the
            // end writes the new state and the reasons together.
            this.ParseState = EParseState.writtenTriggers;
            
            // MissingOdo, RO and MSI triggers are set straight to none, and the RO and MSI reasons
            // are reset to 0, with no lookup of KPI levels.
            this.MissingOdoTrigger = ETriggerLevel.none;

            this.ROTrigger = ETriggerLevel.none;
            this.RORedReason = 0;
            this.MsiTrigger = ETriggerLevel.none;
            this.MsiRedReason = 0;

            // Each rate-based trigger is checked on its own. toSchemeManager sets red reason 4 and
            // runs SuppressKPIs; any other result, including null, resets the reason to 0.
            if (this.Band1Trigger == ETriggerLevel.toSchemeManager)
            {
                this.Band1RedReason = 4;
                // SuppressKPIs runs once per band at toSchemeManager. Because its UPDATE only
                // matches rows with suppressed = 0, a repeat call in the same pass finds nothing
                // new to change.
                this.SuppressKPIs(sqlPar);
            }
            else
            {
                this.Band1RedReason = 0;
            }

            if (this.Band2Trigger == ETriggerLevel.toSchemeManager)
            {
                this.Band2RedReason = 4;
                this.SuppressKPIs(sqlPar);
            }
            else
            {
                this.Band2RedReason = 0;
            }

            if (this.Band3Trigger == ETriggerLevel.toSchemeManager)
            {
                this.Band3RedReason = 4;
                this.SuppressKPIs(sqlPar);
            }
            else
            {
                this.Band3RedReason = 0;
            }

            if (this.Band4Trigger == ETriggerLevel.toSchemeManager)
            {
                this.Band4RedReason = 4;
                this.SuppressKPIs(sqlPar);
            }
            else
            {
                this.Band4RedReason = 0;
            }

            if (this.OverallTrigger == ETriggerLevel.toSchemeManager)
            {
                this.OverallRedReason = 4;
                this.SuppressKPIs(sqlPar);
            }
            else
            {
                this.OverallRedReason = 0;
            }

            if (this.WtdTrigger == ETriggerLevel.toSchemeManager)
            {
                this.WtdRedReason = 4;
                this.SuppressKPIs(sqlPar);
            }
            else
            {
                this.WtdRedReason = 0;
            }
            
            // MSI and RO are checked in the same way but use red reason 18 instead of 4.
            if (this.MsiTrigger == ETriggerLevel.toSchemeManager)
            {
                this.MsiRedReason = 18;
                this.SuppressKPIs(sqlPar);
            }
            else
            {
                this.MsiRedReason = 0;
            }
            
            if (this.ROTrigger == ETriggerLevel.toSchemeManager)
            {
                this.RORedReason = 18;
                this.SuppressKPIs(sqlPar);
            }
            else
            {
                this.MsiRedReason = 0;
            }

            // testing skips only this final save. Any SuppressKPIs calls made above have already
            // written to sqlPar.
            if (!testing)
                this.Update(sqlPar);
        }

        /// <summary>
        /// Writes Supressed = 1 on the relevant periods (not including this one) at the relevant site.
        /// </summary>
        /// <param name="sqlPar">Database connection to write the update to.</param>
        public void SuppressKPIs(ISql sqlPar)
        {
            // Matches on site_no and p_start alone, so earlier rows at that site number are
            // suppressed for any op_id or comp_code_site_no. PStart goes through EscDate, while
            // SiteNo is an int formatted straight into the SQL.
            string query = String.Format("UPDATE er_i_period_site set suppressed = 1 where p_start < {0} and site_no = {1} and suppressed = 0",
                sqlPar.EscDate(this.PStart),
                this.SiteNo);
            // Runs as a non-query, and the number of rows changed is not used.
            sqlPar.ExecNon(query);
        }

        /// <summary>
        /// Persist changed field values in the database.
        /// </summary>
        /// <returns>The update SQL query.</returns>
        public string Update(ISql sql)
        {
            // SqlAtt builds the statement from the SqlName attributes on this object. The query is
            // executed first and then returned to the caller.
            String query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }

        /// <summary>
        /// Inserts this object as a new row in the database.
        /// </summary>
        public string Insert(ISql sql)
        {
            // Builds the statement from the same attributes as Update, so a new row's key fields
            // must be set before this is called.
            String query = SqlAtt.GetInsertQuery(this);
            sql.ExecNon(query);
            return query;
        }
        #endregion

        #region "Static Accessor Methods"

        public static ErIPeriodSite Select(ISql sql, int opId, string compCodeSiteNo, int siteNo, DateTime pStart)
        {
            // Filters on exactly the four PrimaryKey columns. The string and date values pass
            // through sql.Esc and sql.EscDate, and the ints are concatenated directly.
            string where = $"op_id = " + opId + " AND comp_code_site_no = "
                + sql.Esc(compCodeSiteNo) + " AND site_no = " + siteNo + " AND p_start = " + sql.EscDate(pStart);
            List<ErIPeriodSite> results = SelectList(sql, where);
            // No match returns null rather than throwing. With more than one match, the first row
            // in reader order is returned.
            if (results.Count == 0)
                return null;
            return results[0];
        }

        public static List<ErIPeriodSite> SelectList_ParseState(ISql sql, EParseState parseState)
        {
            // ORDER BY can ride inside the where text because SelectList appends it after WHERE
            // with nothing following. Rows come back grouped by site and then in period order.
            string where = $"parse_state = " + sql.Esc(parseState.GetEnumDescription()) + " ORDER BY comp_code_site_no, site_no, p_start";
            return SelectList(sql, where);
        }

        public static List<ErIPeriodSite> SelectList_ParseState(ISql sql, EParseState parseState, string comp)
        {
            // Same as the overload above, narrowed to one comp_code_site_no.
            string where = $"parse_state = " + sql.Esc(parseState.GetEnumDescription())
                + " AND comp_code_site_no = " + sql.Esc(comp) + " ORDER BY comp_code_site_no, site_no, p_start";
            return SelectList(sql, where);
        }

        public static List<ErIPeriodSite> SelectList_ParseState(ISql sql, EParseState parseState, int opID, ESource source = ESource.own)
        {
            // Narrowed to one op_id and one source, which defaults to own, and ordered by p_start
            // alone.
            string where = $"parse_state = " + sql.Esc(parseState.GetEnumDescription())
                + " AND op_id = " + opID + " AND source = " + sql.Esc(source.GetEnumDescription()) + " ORDER BY p_start";
            return SelectList(sql, where);
        }

        /// <summary>
        /// Select list of rows from the 'er_i_period_site' table.
        /// </summary>
        /// <param name="sql">The database connection to use.</param>
        /// <param name="where">Optional where clause.</param>
        /// <returns>A list of results.</returns>
        public static List<ErIPeriodSite> SelectList(ISql sql, string where = null)
        {
            // An empty list, not null, is returned when no rows match.
            List<ErIPeriodSite> results = new List<ErIPeriodSite>();

            // Column order here defines the ordinals read below and must match the parameter order
            // of the private reading constructor; adding a column means changing all three
            // together.
            string selectStr =
                "SELECT op_id," +
                "comp_code_op_id," +
                "comp_code_site_no," +
                "site_no," +
                "p_start," +
                "p_end," +
                "count_driver_tacho_day," +
                "count_unique_drivers," +
                "band_1_count," +
                "band_1_rate," +
                "band_1_trigger," +
                "band_1_red_reason," +
                "band_2_count," +
                "band_2_rate," +
                "band_2_trigger," +
                "band_2_red_reason," +
                "band_3_count," +
                "band_3_rate," +
                "band_3_trigger," +
                "band_3_red_reason," +
                "band_4_count," +
                "band_4_rate," +
                "band_4_trigger," +
                "band_4_red_reason," +
                "overall_count," +
                "overall_rate," +
                "overall_trigger," +
                "overall_red_reason," +
                "wtd_count," +
                "wtd_rate," +
                "wtd_trigger," +
                "wtd_red_reason," +
                "msi_count," +
                "msi_trigger," +
                "msi_red_reason," +
                "ro_count," +
                "ro_trigger," +
                "ro_red_reason," +
                "missing_odo," +
                "missing_odo_trigger," +
                "suppressed," +
                "parse_state," +
                "submitted," +
                "created," +
                "updated," +
                "source," +
                "external_supplier_id" +
                " FROM er_i_period_site";

            // A null or empty where returns the whole table.
            if (!string.IsNullOrEmpty(where))
            {
                selectStr += " WHERE " + where;
            }

            // i is reset for each row, because the ordinal reads below advance it once per column.
            int i = 0;
            // The using block disposes the reader even if a row fails to convert.
            using (var sr = sql.Exec(selectStr))
            {
                while (sr.Read())
                {
                    i = 0;
                    // The N-suffixed getters feed the nullable parameters (rates, triggers,
                    // missing_odo). Non-null columns use plain getters, so a null in one of those
                    // columns is not turned into a default.
                    ErIPeriodSite x = new ErIPeriodSite(
                        sr.GetInt32(i++), // op_id
                        sr.GetString(i++), // comp_code_op_id
                        sr.GetString(i++), // comp_code_site_no
                        sr.GetInt32(i++), // site_no
                        sr.GetDateTime(i++), // p_start
                        sr.GetDateTime(i++), // p_end
                        sr.GetInt32(i++), // count_driver_tacho_day
                        sr.GetInt32(i++), // count_unique_drivers
                        sr.GetInt32(i++), // band_1_count
                        sr.GetDecimalN(i++), // band_1_rate
                        sr.GetStringN(i++), // band_1_trigger
                        sr.GetUInt16(i++), // band_1_red_reason
                        sr.GetInt32(i++), // band_2_count
                        sr.GetDecimalN(i++), // band_2_rate
                        sr.GetStringN(i++), // band_2_trigger
                        sr.GetUInt16(i++), // band_2_red_reason
                        sr.GetInt32(i++), // band_3_count
                        sr.GetDecimalN(i++), // band_3_rate
                        sr.GetStringN(i++), // band_3_trigger
                        sr.GetUInt16(i++), // band_3_red_reason
                        sr.GetInt32(i++), // band_4_count
                        sr.GetDecimalN(i++), // band_4_rate
                        sr.GetStringN(i++), // band_4_trigger
                        sr.GetUInt16(i++), // band_4_red_reason
                        sr.GetInt32(i++), // overall_count
                        sr.GetDecimalN(i++), // overall_rate
                        sr.GetStringN(i++), // overall_trigger
                        sr.GetUInt16(i++), // overall_red_reason
                        sr.GetInt32(i++), // wtd_count
                        sr.GetDecimalN(i++), // wtd_rate
                        sr.GetStringN(i++), // wtd_trigger
                        sr.GetUInt16(i++), // wtd_red_reason
                        sr.GetInt32(i++), // msi_count
                        sr.GetStringN(i++), // msi_trigger
                        sr.GetUInt16(i++), // msi_red_reason
                        sr.GetInt32(i++), // ro_count
                        sr.GetStringN(i++), // ro_trigger
                        sr.GetUInt16(i++), // ro_red_reason
                        sr.GetInt64N(i++), // missing_odo
                        sr.GetStringN(i++), // missing_odo_trigger
                        sr.GetBoolean(i++),// suppressed
                        sr.GetString(i++), // parse_state
                        sr.GetBoolean(i++),// submitted
                        sr.GetDateTime(i++), //created
                        sr.GetDateTime(i++), //updated
                        sr.GetString(i++), // source
                        sr.GetInt32(i++));// external_supplier_id

                    // Rows are kept in the order the reader returns them, so any ORDER BY carried
                    // in the where clause is preserved.
                    results.Add(x);
                }
            }

            return results;
        }
        #endregion
    }

}
