/*
 * Maps rows of the MySQL table dcrs3_mem_sum to objects and back. Writes go through SqlAtt, which
 * builds INSERT and UPDATE text from the SqlName attributes on the properties. Reads use SELECT
 * strings whose 43 columns PopRec reads by position into the private constructor. Lookups by
 * primary key, or by the profile/period/code/t combination, can go through a static cache of aged
 * CacheRec entries, and list queries can fill the primary-key part of that cache. BulkInsert packs
 * many records into multi-row INSERT statements, and SqlFieldNames gives qualified column names
 * for callers writing their own WHERE or JOIN text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
	/// <summary>
	/// The class-level SqlName names the table that SqlAtt's generated INSERT and UPDATE statements
	/// target, and SqlTableName returns the same name in backquotes for hand-written SQL.
	/// </summary>
	[SqlName("dcrs3_mem_sum")]
	public class Dcrs3MemSum : IDbCrud
	{
		/// <summary>
		/// Column list used by SelectList. The same 43 columns, in the same order, are repeated
		/// inline in both Select overloads and in SelectList_WithJoin, and PopRec reads them by
		/// index 0 to 42. Adding, removing or reordering a column means changing all four strings,
		/// PopRec and the private constructor together.
		/// </summary>
		private const string SelectFieldList = "SELECT `dcrs3_mem_sum`.`id`, `dcrs3_mem_sum`.`profile_id`, `dcrs3_mem_sum`.`period`, `dcrs3_mem_sum`.`mem_code`, `dcrs3_mem_sum`.`t`, `dcrs3_mem_sum`.`comp_code`, `dcrs3_mem_sum`.`site_no`, `dcrs3_mem_sum`.`employ_day_count`, `dcrs3_mem_sum`.`level_start`, `dcrs3_mem_sum`.`level_end`, `dcrs3_mem_sum`.`level_delta`, `dcrs3_mem_sum`.`infringe_count`, `dcrs3_mem_sum`.`points_gross_start`, `dcrs3_mem_sum`.`points_gross_end`, `dcrs3_mem_sum`.`points_gross_delta`, `dcrs3_mem_sum`.`months_clean_start_since_level`, `dcrs3_mem_sum`.`months_clean_end_since_level`, `dcrs3_mem_sum`.`months_clean_delta_since_level`, `dcrs3_mem_sum`.`weeks_clean_start_since_level`, `dcrs3_mem_sum`.`weeks_clean_end_since_level`, `dcrs3_mem_sum`.`weeks_clean_delta_since_level`, `dcrs3_mem_sum`.`days_clean_start_since_level`, `dcrs3_mem_sum`.`days_clean_end_since_level`, `dcrs3_mem_sum`.`days_clean_delta_since_level`, `dcrs3_mem_sum`.`days_clean_any_start_since_level`, `dcrs3_mem_sum`.`days_clean_any_end_since_level`, `dcrs3_mem_sum`.`days_clean_any_delta_since_level`, `dcrs3_mem_sum`.`months_clean_start_since_inf`, `dcrs3_mem_sum`.`months_clean_end_since_inf`, `dcrs3_mem_sum`.`months_clean_delta_since_inf`, `dcrs3_mem_sum`.`weeks_clean_start_since_inf`, `dcrs3_mem_sum`.`weeks_clean_end_since_inf`, `dcrs3_mem_sum`.`weeks_clean_delta_since_inf`, `dcrs3_mem_sum`.`days_clean_start_since_inf`, `dcrs3_mem_sum`.`days_clean_end_since_inf`, `dcrs3_mem_sum`.`days_clean_delta_since_inf`, `dcrs3_mem_sum`.`days_clean_any_start_since_inf`, `dcrs3_mem_sum`.`days_clean_any_end_since_inf`, `dcrs3_mem_sum`.`days_clean_any_delta_since_inf`, `dcrs3_mem_sum`.`summary_processed`, `dcrs3_mem_sum`.`trendwatcher_processed`, `dcrs3_mem_sum`.`created`, `dcrs3_mem_sum`.`updated` FROM `dcrs3_mem_sum`";

		#region Instance Fields (40)

		/// <summary>
		/// Filled from the database only: Insert overwrites it with the new key, and PopRec reads
		/// it from column 0. The public constructor leaves it at 0.
		/// </summary>
		[SqlName("id", true, true, false, false, true)]
		public int Id { get; set; }
		/// <summary>
		/// ProfileId, Period, MemCode and T together form the WHERE clause of the second Select
		/// overload and the parts of its UK0_ cache key.
		/// </summary>
		[SqlName("profile_id")]
		public int ProfileId { get; set; }
		/// <summary>
		/// Carries no SqlName of its own. The period column is read and written through _period,
		/// which converts between this enum and text.
		/// </summary>
		public EDcrs3SummaryPeriod Period { get; set; }
		[SqlName("period")]
		public string _period
		{
			// The column receives whatever text GetEnumDescription returns for the current Period,
			// not the value string.Format would print for the enum.
			get { return EnumExtension.GetEnumDescription(Period); }
			// Parsing back uses EnumExtension.Parse plus a cast, so any text stored in the column
			// must be one that Parse maps to an EDcrs3SummaryPeriod value. The private constructor
			// relies on this when it assigns column 2 here.
			set { Period = (EDcrs3SummaryPeriod)EnumExtension.Parse(typeof(EDcrs3SummaryPeriod), value); }
		}
		[SqlName("mem_code")]
		public int MemCode { get; set; }
		[SqlName("t")]
		public DateTime T { get; set; }
		[SqlName("comp_code")]
		public string CompCode { get; set; }
		[SqlName("site_no")]
		public int SiteNo { get; set; }
		[SqlName("employ_day_count")]
		public int EmployDayCount { get; set; }
		/// <summary>
		/// Level and points values are decimals, read with GetDecimal at indices 8 to 10 and 12 to
		/// 14, so their precision follows the column and not a floating-point conversion.
		/// </summary>
		[SqlName("level_start")]
		public decimal LevelStart { get; set; }
		[SqlName("level_end")]
		public decimal LevelEnd { get; set; }
		[SqlName("level_delta")]
		public decimal LevelDelta { get; set; }
		[SqlName("infringe_count")]
		public int InfringeCount { get; set; }
		[SqlName("points_gross_start")]
		public decimal PointsGrossStart { get; set; }
		[SqlName("points_gross_end")]
		public decimal PointsGrossEnd { get; set; }
		[SqlName("points_gross_delta")]
		public decimal PointsGrossDelta { get; set; }
		/// <summary>
		/// From here to DaysCleanAnyDeltaSinceInf the counts are nullable. PopRec reads exactly
		/// these positions, 15 to 38, with GetInt32N, while the int columns above use GetInt32.
		/// </summary>
		[SqlName("months_clean_start_since_level")]
		public int? MonthsCleanStartSinceLevel { get; set; }
		[SqlName("months_clean_end_since_level")]
		public int? MonthsCleanEndSinceLevel { get; set; }
		[SqlName("months_clean_delta_since_level")]
		public int? MonthsCleanDeltaSinceLevel { get; set; }
		[SqlName("weeks_clean_start_since_level")]
		public int? WeeksCleanStartSinceLevel { get; set; }
		[SqlName("weeks_clean_end_since_level")]
		public int? WeeksCleanEndSinceLevel { get; set; }
		[SqlName("weeks_clean_delta_since_level")]
		public int? WeeksCleanDeltaSinceLevel { get; set; }
		[SqlName("days_clean_start_since_level")]
		public int? DaysCleanStartSinceLevel { get; set; }
		[SqlName("days_clean_end_since_level")]
		public int? DaysCleanEndSinceLevel { get; set; }
		[SqlName("days_clean_delta_since_level")]
		public int? DaysCleanDeltaSinceLevel { get; set; }
		[SqlName("days_clean_any_start_since_level")]
		public int? DaysCleanAnyStartSinceLevel { get; set; }
		[SqlName("days_clean_any_end_since_level")]
		public int? DaysCleanAnyEndSinceLevel { get; set; }
		[SqlName("days_clean_any_delta_since_level")]
		public int? DaysCleanAnyDeltaSinceLevel { get; set; }
		[SqlName("months_clean_start_since_inf")]
		public int? MonthsCleanStartSinceInf { get; set; }
		[SqlName("months_clean_end_since_inf")]
		public int? MonthsCleanEndSinceInf { get; set; }
		[SqlName("months_clean_delta_since_inf")]
		public int? MonthsCleanDeltaSinceInf { get; set; }
		[SqlName("weeks_clean_start_since_inf")]
		public int? WeeksCleanStartSinceInf { get; set; }
		[SqlName("weeks_clean_end_since_inf")]
		public int? WeeksCleanEndSinceInf { get; set; }
		[SqlName("weeks_clean_delta_since_inf")]
		public int? WeeksCleanDeltaSinceInf { get; set; }
		[SqlName("days_clean_start_since_inf")]
		public int? DaysCleanStartSinceInf { get; set; }
		[SqlName("days_clean_end_since_inf")]
		public int? DaysCleanEndSinceInf { get; set; }
		[SqlName("days_clean_delta_since_inf")]
		public int? DaysCleanDeltaSinceInf { get; set; }
		[SqlName("days_clean_any_start_since_inf")]
		public int? DaysCleanAnyStartSinceInf { get; set; }
		[SqlName("days_clean_any_end_since_inf")]
		public int? DaysCleanAnyEndSinceInf { get; set; }
		[SqlName("days_clean_any_delta_since_inf")]
		public int? DaysCleanAnyDeltaSinceInf { get; set; }
		/// <summary>
		/// The two flags sit at indices 39 and 40 and are read with GetBoolean.
		/// </summary>
		[SqlName("summary_processed")]
		public bool SummaryProcessed { get; set; }
		[SqlName("trendwatcher_processed")]
		public bool TrendwatcherProcessed { get; set; }
		/// <summary>
		/// Created and Updated use a different SqlName flag pattern from the other columns. Neither
		/// constructor used for new records sets them: only the private reader constructor fills
		/// them, from columns 41 and 42, and Updated stays nullable through GetDateTimeN.
		/// </summary>
		[SqlName("created", false, true, false, true, false)]
		public DateTime Created { get; set; }
		[SqlName("updated", false, true, false, true, false)]
		public DateTime? Updated { get; set; }

		#endregion Instance Fields

		#region AutoGen String Methods (2)

		[DebuggerStepThrough]
		public string ToString_PrimaryKey()
		{
			// For Id 42 this gives [PK Id='42' ], keeping the space before the closing bracket.
			return string.Format("[PK Id='{0}' ]", this.Id);
		}

		/// <summary>Used by AutoGenerator - do not change</summary>
		[DebuggerStepThrough]
		public override string ToString()
		{
			// Placeholders 0 to 40 follow column order, so a new property needs a placeholder and
			// an argument at matching positions. Created and Updated are not printed, and T is
			// formatted through MyDate rather than the default DateTime text.
			return string.Format("[Dcrs3MemSum " +
				"Id='{0}' " +
				"ProfileId='{1}' " +
				"Period='{2}' " +
				"MemCode='{3}' " +
				"T='{4}' " +
				"CompCode='{5}' " +
				"SiteNo='{6}' " +
				"EmployDayCount='{7}' " +
				"LevelStart='{8}' " +
				"LevelEnd='{9}' " +
				"LevelDelta='{10}' " +
				"InfringeCount='{11}' " +
				"PointsGrossStart='{12}' " +
				"PointsGrossEnd='{13}' " +
				"PointsGrossDelta='{14}' " +
				"MonthsCleanStartSinceLevel='{15}' " +
				"MonthsCleanEndSinceLevel='{16}' " +
				"MonthsCleanDeltaSinceLevel='{17}' " +
				"WeeksCleanStartSinceLevel='{18}' " +
				"WeeksCleanEndSinceLevel='{19}' " +
				"WeeksCleanDeltaSinceLevel='{20}' " +
				"DaysCleanStartSinceLevel='{21}' " +
				"DaysCleanEndSinceLevel='{22}' " +
				"DaysCleanDeltaSinceLevel='{23}' " +
				"DaysCleanAnyStartSinceLevel='{24}' " +
				"DaysCleanAnyEndSinceLevel='{25}' " +
				"DaysCleanAnyDeltaSinceLevel='{26}' " +
				"MonthsCleanStartSinceInf='{27}' " +
				"MonthsCleanEndSinceInf='{28}' " +
				"MonthsCleanDeltaSinceInf='{29}' " +
				"WeeksCleanStartSinceInf='{30}' " +
				"WeeksCleanEndSinceInf='{31}' " +
				"WeeksCleanDeltaSinceInf='{32}' " +
				"DaysCleanStartSinceInf='{33}' " +
				"DaysCleanEndSinceInf='{34}' " +
				"DaysCleanDeltaSinceInf='{35}' " +
				"DaysCleanAnyStartSinceInf='{36}' " +
				"DaysCleanAnyEndSinceInf='{37}' " +
				"DaysCleanAnyDeltaSinceInf='{38}' " +
				"SummaryProcessed='{39}' " +
				"TrendwatcherProcessed='{40}' " +
				"]", Id, ProfileId, Period, MemCode, T.MyDate(), CompCode, SiteNo, EmployDayCount, LevelStart, LevelEnd, LevelDelta, InfringeCount, PointsGrossStart, PointsGrossEnd, PointsGrossDelta, MonthsCleanStartSinceLevel, MonthsCleanEndSinceLevel, MonthsCleanDeltaSinceLevel, WeeksCleanStartSinceLevel, WeeksCleanEndSinceLevel, WeeksCleanDeltaSinceLevel, DaysCleanStartSinceLevel, DaysCleanEndSinceLevel, DaysCleanDeltaSinceLevel, DaysCleanAnyStartSinceLevel, DaysCleanAnyEndSinceLevel, DaysCleanAnyDeltaSinceLevel, MonthsCleanStartSinceInf, MonthsCleanEndSinceInf, MonthsCleanDeltaSinceInf, WeeksCleanStartSinceInf, WeeksCleanEndSinceInf, WeeksCleanDeltaSinceInf, DaysCleanStartSinceInf, DaysCleanEndSinceInf, DaysCleanDeltaSinceInf, DaysCleanAnyStartSinceInf, DaysCleanAnyEndSinceInf, DaysCleanAnyDeltaSinceInf, SummaryProcessed, TrendwatcherProcessed
			);
		}

		#endregion AutoGen String Methods

		#region AutoGen Constructors (1)

		/// <summary>
		/// Leaves every property at its default: Id 0, Period the enum's zero value, CompCode null,
		/// nullable counts null. Properties must be set before Insert or Update for the row to hold
		/// meaningful values.
		/// </summary>
		public Dcrs3MemSum()
		{
		}

		/// <summary>Build from Given Properties</summary>
		[DebuggerStepThrough]
		public Dcrs3MemSum(int profileId,
			EDcrs3SummaryPeriod period,
			int memCode,
			DateTime t,
			string compCode,
			int siteNo,
			int employDayCount,
			decimal levelStart,
			decimal levelEnd,
			decimal levelDelta,
			int infringeCount,
			decimal pointsGrossStart,
			decimal pointsGrossEnd,
			decimal pointsGrossDelta,
			int? monthsCleanStartSinceLevel,
			int? monthsCleanEndSinceLevel,
			int? monthsCleanDeltaSinceLevel,
			int? weeksCleanStartSinceLevel,
			int? weeksCleanEndSinceLevel,
			int? weeksCleanDeltaSinceLevel,
			int? daysCleanStartSinceLevel,
			int? daysCleanEndSinceLevel,
			int? daysCleanDeltaSinceLevel,
			int? daysCleanAnyStartSinceLevel,
			int? daysCleanAnyEndSinceLevel,
			int? daysCleanAnyDeltaSinceLevel,
			int? monthsCleanStartSinceInf,
			int? monthsCleanEndSinceInf,
			int? monthsCleanDeltaSinceInf,
			int? weeksCleanStartSinceInf,
			int? weeksCleanEndSinceInf,
			int? weeksCleanDeltaSinceInf,
			int? daysCleanStartSinceInf,
			int? daysCleanEndSinceInf,
			int? daysCleanDeltaSinceInf,
			int? daysCleanAnyStartSinceInf,
			int? daysCleanAnyEndSinceInf,
			int? daysCleanAnyDeltaSinceInf,
			bool summaryProcessed,
			bool trendwatcherProcessed)
		{
			// Sets every column except Id, Created and Updated. Insert later fills Id from the
			// database, and the two timestamps are only filled when a row is read back.
			this.ProfileId = profileId;
			this.Period = period;
			this.MemCode = memCode;
			this.T = t;
			this.CompCode = compCode;
			this.SiteNo = siteNo;
			this.EmployDayCount = employDayCount;
			this.LevelStart = levelStart;
			this.LevelEnd = levelEnd;
			this.LevelDelta = levelDelta;
			this.InfringeCount = infringeCount;
			this.PointsGrossStart = pointsGrossStart;
			this.PointsGrossEnd = pointsGrossEnd;
			this.PointsGrossDelta = pointsGrossDelta;
			this.MonthsCleanStartSinceLevel = monthsCleanStartSinceLevel;
			this.MonthsCleanEndSinceLevel = monthsCleanEndSinceLevel;
			this.MonthsCleanDeltaSinceLevel = monthsCleanDeltaSinceLevel;
			this.WeeksCleanStartSinceLevel = weeksCleanStartSinceLevel;
			this.WeeksCleanEndSinceLevel = weeksCleanEndSinceLevel;
			this.WeeksCleanDeltaSinceLevel = weeksCleanDeltaSinceLevel;
			this.DaysCleanStartSinceLevel = daysCleanStartSinceLevel;
			this.DaysCleanEndSinceLevel = daysCleanEndSinceLevel;
			this.DaysCleanDeltaSinceLevel = daysCleanDeltaSinceLevel;
			this.DaysCleanAnyStartSinceLevel = daysCleanAnyStartSinceLevel;
			this.DaysCleanAnyEndSinceLevel = daysCleanAnyEndSinceLevel;
			this.DaysCleanAnyDeltaSinceLevel = daysCleanAnyDeltaSinceLevel;
			this.MonthsCleanStartSinceInf = monthsCleanStartSinceInf;
			this.MonthsCleanEndSinceInf = monthsCleanEndSinceInf;
			this.MonthsCleanDeltaSinceInf = monthsCleanDeltaSinceInf;
			this.WeeksCleanStartSinceInf = weeksCleanStartSinceInf;
			this.WeeksCleanEndSinceInf = weeksCleanEndSinceInf;
			this.WeeksCleanDeltaSinceInf = weeksCleanDeltaSinceInf;
			this.DaysCleanStartSinceInf = daysCleanStartSinceInf;
			this.DaysCleanEndSinceInf = daysCleanEndSinceInf;
			this.DaysCleanDeltaSinceInf = daysCleanDeltaSinceInf;
			this.DaysCleanAnyStartSinceInf = daysCleanAnyStartSinceInf;
			this.DaysCleanAnyEndSinceInf = daysCleanAnyEndSinceInf;
			this.DaysCleanAnyDeltaSinceInf = daysCleanAnyDeltaSinceInf;
			this.SummaryProcessed = summaryProcessed;
			this.TrendwatcherProcessed = trendwatcherProcessed;
		}

		/// <summary>DataReader Constructor - MUST parse in SqlSelectFieldList Order</summary>
		[DebuggerStepThrough]
		private Dcrs3MemSum(int id,
			int profileId,
			string period,
			int memCode,
			DateTime t,
			string compCode,
			int siteNo,
			int employDayCount,
			decimal levelStart,
			decimal levelEnd,
			decimal levelDelta,
			int infringeCount,
			decimal pointsGrossStart,
			decimal pointsGrossEnd,
			decimal pointsGrossDelta,
			int? monthsCleanStartSinceLevel,
			int? monthsCleanEndSinceLevel,
			int? monthsCleanDeltaSinceLevel,
			int? weeksCleanStartSinceLevel,
			int? weeksCleanEndSinceLevel,
			int? weeksCleanDeltaSinceLevel,
			int? daysCleanStartSinceLevel,
			int? daysCleanEndSinceLevel,
			int? daysCleanDeltaSinceLevel,
			int? daysCleanAnyStartSinceLevel,
			int? daysCleanAnyEndSinceLevel,
			int? daysCleanAnyDeltaSinceLevel,
			int? monthsCleanStartSinceInf,
			int? monthsCleanEndSinceInf,
			int? monthsCleanDeltaSinceInf,
			int? weeksCleanStartSinceInf,
			int? weeksCleanEndSinceInf,
			int? weeksCleanDeltaSinceInf,
			int? daysCleanStartSinceInf,
			int? daysCleanEndSinceInf,
			int? daysCleanDeltaSinceInf,
			int? daysCleanAnyStartSinceInf,
			int? daysCleanAnyEndSinceInf,
			int? daysCleanAnyDeltaSinceInf,
			bool summaryProcessed,
			bool trendwatcherProcessed,
			DateTime created,
			DateTime? updated)
		{
			// Parameter order matches column indices 0 to 42 of the SELECT lists. Period goes
			// through _period so the raw column text is parsed into the enum.
			this.Id = id;
			this.ProfileId = profileId;
			this._period = period;
			this.MemCode = memCode;
			this.T = t;
			this.CompCode = compCode;
			this.SiteNo = siteNo;
			this.EmployDayCount = employDayCount;
			this.LevelStart = levelStart;
			this.LevelEnd = levelEnd;
			this.LevelDelta = levelDelta;
			this.InfringeCount = infringeCount;
			this.PointsGrossStart = pointsGrossStart;
			this.PointsGrossEnd = pointsGrossEnd;
			this.PointsGrossDelta = pointsGrossDelta;
			this.MonthsCleanStartSinceLevel = monthsCleanStartSinceLevel;
			this.MonthsCleanEndSinceLevel = monthsCleanEndSinceLevel;
			this.MonthsCleanDeltaSinceLevel = monthsCleanDeltaSinceLevel;
			this.WeeksCleanStartSinceLevel = weeksCleanStartSinceLevel;
			this.WeeksCleanEndSinceLevel = weeksCleanEndSinceLevel;
			this.WeeksCleanDeltaSinceLevel = weeksCleanDeltaSinceLevel;
			this.DaysCleanStartSinceLevel = daysCleanStartSinceLevel;
			this.DaysCleanEndSinceLevel = daysCleanEndSinceLevel;
			this.DaysCleanDeltaSinceLevel = daysCleanDeltaSinceLevel;
			this.DaysCleanAnyStartSinceLevel = daysCleanAnyStartSinceLevel;
			this.DaysCleanAnyEndSinceLevel = daysCleanAnyEndSinceLevel;
			this.DaysCleanAnyDeltaSinceLevel = daysCleanAnyDeltaSinceLevel;
			this.MonthsCleanStartSinceInf = monthsCleanStartSinceInf;
			this.MonthsCleanEndSinceInf = monthsCleanEndSinceInf;
			this.MonthsCleanDeltaSinceInf = monthsCleanDeltaSinceInf;
			this.WeeksCleanStartSinceInf = weeksCleanStartSinceInf;
			this.WeeksCleanEndSinceInf = weeksCleanEndSinceInf;
			this.WeeksCleanDeltaSinceInf = weeksCleanDeltaSinceInf;
			this.DaysCleanStartSinceInf = daysCleanStartSinceInf;
			this.DaysCleanEndSinceInf = daysCleanEndSinceInf;
			this.DaysCleanDeltaSinceInf = daysCleanDeltaSinceInf;
			this.DaysCleanAnyStartSinceInf = daysCleanAnyStartSinceInf;
			this.DaysCleanAnyEndSinceInf = daysCleanAnyEndSinceInf;
			this.DaysCleanAnyDeltaSinceInf = daysCleanAnyDeltaSinceInf;
			this.SummaryProcessed = summaryProcessed;
			this.TrendwatcherProcessed = trendwatcherProcessed;
			this.Created = created;
			this.Updated = updated;
		}

		#endregion AutoGen Constructors

		#region AutoGen Methods (10)

		/// <summary>
		/// Performs an SQL Update using values from class from primary key
		/// </summary>
		/// <param name="sql">Sql Database Connection</param>
		/// <returns>The SQL that was Executed</returns>
		[DebuggerStepThrough]
		public string Update(ISql sql)
		{
			// SqlAtt builds the UPDATE text from this instance's tagged properties, ExecNon runs
			// it, and the same text is returned. The cache is not touched, so an instance cached
			// earlier for this row keeps its old values until it ages out or is replaced by a Set.
			string sqlText = SqlAtt.GetUpdateQuery(this);	// Update Main Record
			sql.ExecNon(sqlText);
			return sqlText;
		}

		/// <summary>
		/// Performs an SQL Insert using values from class from primary key, then gets Identity Value
		/// </summary>
		/// <param name="sql">Sql Database Connection</param>
		/// <returns>The SQL that was Executed</returns>
		[DebuggerStepThrough]
		public string Insert(ISql sql)
		{
			// Delegates with EInsertOption.None, the same option BulkInsert uses by default.
			return Insert(sql, SqlAtt.EInsertOption.None);
		}

		/// <summary>
		/// Performs an SQL Insert using values from class from primary key, then gets Identity Value
		/// </summary>
		/// <param name="sql">Sql Database Connection</param>
		/// <param name="insertOption">Option for how the Insert should Execute</param>
		/// <returns>The SQL that was Executed</returns>
		[DebuggerStepThrough]
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
		{
			string sqlText = SqlAtt.GetInsertQuery(this, false, insertOption);	// Insert Main Record
			sql.ExecNon(sqlText);
			// Read straight after ExecNon on the same connection and cast to int. After this,
			// Select(sql, Id) finds the new row, but no cache entry is created for it.
			this.Id = (int)sql.LastInsertID;
			return sqlText;
		}

		/// <summary>Select using values from class from primary key</summary>
		/// <param name="sql">Sql Database Connection</param>
		/// <param name="id">Value for Field 'id'</param>
		/// <param name="useCache">Use cache, only valid for secondary indexes lookups</param>
		/// <returns>Populated instance of Dcrs3MemSum selected using values from</returns>
		[DebuggerStepThrough]
		public static Dcrs3MemSum Select(ISql sql, int id, bool useCache = false)
		{
			// On a cache hit the stored instance itself is returned, so changes a caller makes to
			// it are seen by every later cached lookup of the same key. On a miss this method
			// calls itself with useCache false and stores whatever comes back, including null.
			if (useCache)
			{
				// Id 42 gives the key PK_42. SelectList_Int writes keys in the same form, so
				// records loaded with addResultToCache true are found here.
				string cacheKey = string.Format("PK_{0}", id);
				var cacheFind = _cache.Get(cacheKey);
				if (cacheFind != null)
					return cacheFind;
				// When no row exists, null is stored under the key. Get returns null for it just
				// as for a missing key, so the next cached lookup queries the database again and
				// overwrites the entry.
				var cacheAdd = Select(sql, id, false);
				_cache.Set(cacheKey, cacheAdd);
				return cacheAdd;
			}
			// The id passes through sql.Esc before being joined into the WHERE clause. The column
			// order in this string must stay in step with PopRec.
			string sqlText = "SELECT `dcrs3_mem_sum`.`id`, `dcrs3_mem_sum`.`profile_id`, `dcrs3_mem_sum`.`period`, `dcrs3_mem_sum`.`mem_code`, `dcrs3_mem_sum`.`t`, `dcrs3_mem_sum`.`comp_code`, `dcrs3_mem_sum`.`site_no`, `dcrs3_mem_sum`.`employ_day_count`, `dcrs3_mem_sum`.`level_start`, `dcrs3_mem_sum`.`level_end`, `dcrs3_mem_sum`.`level_delta`, `dcrs3_mem_sum`.`infringe_count`, `dcrs3_mem_sum`.`points_gross_start`, `dcrs3_mem_sum`.`points_gross_end`, `dcrs3_mem_sum`.`points_gross_delta`, `dcrs3_mem_sum`.`months_clean_start_since_level`, `dcrs3_mem_sum`.`months_clean_end_since_level`, `dcrs3_mem_sum`.`months_clean_delta_since_level`, `dcrs3_mem_sum`.`weeks_clean_start_since_level`, `dcrs3_mem_sum`.`weeks_clean_end_since_level`, `dcrs3_mem_sum`.`weeks_clean_delta_since_level`, `dcrs3_mem_sum`.`days_clean_start_since_level`, `dcrs3_mem_sum`.`days_clean_end_since_level`, `dcrs3_mem_sum`.`days_clean_delta_since_level`, `dcrs3_mem_sum`.`days_clean_any_start_since_level`, `dcrs3_mem_sum`.`days_clean_any_end_since_level`, `dcrs3_mem_sum`.`days_clean_any_delta_since_level`, `dcrs3_mem_sum`.`months_clean_start_since_inf`, `dcrs3_mem_sum`.`months_clean_end_since_inf`, `dcrs3_mem_sum`.`months_clean_delta_since_inf`, `dcrs3_mem_sum`.`weeks_clean_start_since_inf`, `dcrs3_mem_sum`.`weeks_clean_end_since_inf`, `dcrs3_mem_sum`.`weeks_clean_delta_since_inf`, `dcrs3_mem_sum`.`days_clean_start_since_inf`, `dcrs3_mem_sum`.`days_clean_end_since_inf`, `dcrs3_mem_sum`.`days_clean_delta_since_inf`, `dcrs3_mem_sum`.`days_clean_any_start_since_inf`, `dcrs3_mem_sum`.`days_clean_any_end_since_inf`, `dcrs3_mem_sum`.`days_clean_any_delta_since_inf`, `dcrs3_mem_sum`.`summary_processed`, `dcrs3_mem_sum`.`trendwatcher_processed`, `dcrs3_mem_sum`.`created`, `dcrs3_mem_sum`.`updated` FROM `dcrs3_mem_sum` WHERE `dcrs3_mem_sum`.`id` = " + sql.Esc(id);
			using (var r = sql.Exec(sqlText))
			{
				// Only the first row is read. With no row the result is null, and the using block
				// disposes the reader on both paths.
				if (r.Read())
					return PopRec(r);
				return null;
			}
		}

		/// <summary>Select using values from class from Secondary Index: dcrs3_mem_sum_UK0</summary>
		/// <param name="sql">Sql Database Connection</param>
		/// <param name="profileId">Value for Field 'profile_id'</param>
		/// <param name="period">Value for Field 'period'</param>
		/// <param name="memCode">Value for Field 'mem_code'</param>
		/// <param name="t">Value for Field 't'</param>
		/// <param name="useCache">Use cache, only valid for secondary indexes lookups</param>
		/// <returns>Populated instance of Dcrs3MemSum selected using values from</returns>
		[DebuggerStepThrough]
		public static Dcrs3MemSum Select(ISql sql, int profileId, EDcrs3SummaryPeriod period, int memCode, DateTime t, bool useCache = false)
		{
			// Same cache pattern as the key lookup, under a separate UK0_ prefix in the same
			// dictionary. For example, profileId 7 and memCode 3 give UK0_7_, then Period as
			// string.Format prints it, then _3_, then t.MyDate().
			if (useCache)
			{
				string cacheKey = string.Format("UK0_{0}_{1}_{2}_{3}", profileId, period, memCode, t.MyDate());
				var cacheFind = _cache.Get(cacheKey);
				if (cacheFind != null)
					return cacheFind;
				var cacheAdd = Select(sql, profileId, period, memCode, t, false);
				_cache.Set(cacheKey, cacheAdd);
				return cacheAdd;
			}
			// Each of the four key values passes through sql.Esc, and the conditions are joined
			// with AND, so a row must match all four. Columns are listed in PopRec's order.
			string sqlText = "SELECT `dcrs3_mem_sum`.`id`, `dcrs3_mem_sum`.`profile_id`, `dcrs3_mem_sum`.`period`, `dcrs3_mem_sum`.`mem_code`, `dcrs3_mem_sum`.`t`, `dcrs3_mem_sum`.`comp_code`, `dcrs3_mem_sum`.`site_no`, `dcrs3_mem_sum`.`employ_day_count`, `dcrs3_mem_sum`.`level_start`, `dcrs3_mem_sum`.`level_end`, `dcrs3_mem_sum`.`level_delta`, `dcrs3_mem_sum`.`infringe_count`, `dcrs3_mem_sum`.`points_gross_start`, `dcrs3_mem_sum`.`points_gross_end`, `dcrs3_mem_sum`.`points_gross_delta`, `dcrs3_mem_sum`.`months_clean_start_since_level`, `dcrs3_mem_sum`.`months_clean_end_since_level`, `dcrs3_mem_sum`.`months_clean_delta_since_level`, `dcrs3_mem_sum`.`weeks_clean_start_since_level`, `dcrs3_mem_sum`.`weeks_clean_end_since_level`, `dcrs3_mem_sum`.`weeks_clean_delta_since_level`, `dcrs3_mem_sum`.`days_clean_start_since_level`, `dcrs3_mem_sum`.`days_clean_end_since_level`, `dcrs3_mem_sum`.`days_clean_delta_since_level`, `dcrs3_mem_sum`.`days_clean_any_start_since_level`, `dcrs3_mem_sum`.`days_clean_any_end_since_level`, `dcrs3_mem_sum`.`days_clean_any_delta_since_level`, `dcrs3_mem_sum`.`months_clean_start_since_inf`, `dcrs3_mem_sum`.`months_clean_end_since_inf`, `dcrs3_mem_sum`.`months_clean_delta_since_inf`, `dcrs3_mem_sum`.`weeks_clean_start_since_inf`, `dcrs3_mem_sum`.`weeks_clean_end_since_inf`, `dcrs3_mem_sum`.`weeks_clean_delta_since_inf`, `dcrs3_mem_sum`.`days_clean_start_since_inf`, `dcrs3_mem_sum`.`days_clean_end_since_inf`, `dcrs3_mem_sum`.`days_clean_delta_since_inf`, `dcrs3_mem_sum`.`days_clean_any_start_since_inf`, `dcrs3_mem_sum`.`days_clean_any_end_since_inf`, `dcrs3_mem_sum`.`days_clean_any_delta_since_inf`, `dcrs3_mem_sum`.`summary_processed`, `dcrs3_mem_sum`.`trendwatcher_processed`, `dcrs3_mem_sum`.`created`, `dcrs3_mem_sum`.`updated` FROM `dcrs3_mem_sum` WHERE `dcrs3_mem_sum`.`profile_id` = " + sql.Esc(profileId) + " AND `dcrs3_mem_sum`.`period` = " + sql.Esc((object)period) + " AND `dcrs3_mem_sum`.`mem_code` = " + sql.Esc(memCode) + " AND `dcrs3_mem_sum`.`t` = " + sql.Esc(t);
			using (var r = sql.Exec(sqlText))
			{
				// Only the first match is returned, and null when nothing matches.
				if (r.Read())
					return PopRec(r);
				return null;
			}
		}

		/// <summary>Select Multiple Records into a List</summary>
		/// <param name="sql">Sql Database Connection</param>
		/// <param name="where">The SQL Where, without 'where'</param>
		/// <param name="addResultToCache">Add the results to the cache</param>
		[DebuggerStepThrough]
		public static List<Dcrs3MemSum> SelectList(ISql sql, string where = null, bool addResultToCache = false)
		{
			// Starts from the shared column list. A null or empty where returns every row in the
			// table.
			string query = SelectFieldList;
			// where is appended after WHERE exactly as given, so it must be a complete condition.
			// SqlFieldNames supplies qualified column names for it.
			if (!string.IsNullOrEmpty(where))
				query += " WHERE " + where;
			return SelectList_Int(sql, query, addResultToCache);
		}

		/// <summary>Select Multiple Records into a List</summary>
		/// <param name="sql">Sql Database Connection</param>
		/// <param name="join">Join with Table Name</param>
		/// <param name="where">The SQL Where, without 'where'</param>
		/// <param name="addResultToCache">Add the results to the cache</param>
		[DebuggerStepThrough]
		public static List<Dcrs3MemSum> SelectList_WithJoin(ISql sql, string join, string where = null, bool addResultToCache = false)
		{
			// join is placed directly after JOIN, so it must hold the other table and its ON
			// condition. Only dcrs3_mem_sum columns are selected, and a join matching several rows
			// yields the same record more than once.
			string query = "SELECT `dcrs3_mem_sum`.`id`, `dcrs3_mem_sum`.`profile_id`, `dcrs3_mem_sum`.`period`, `dcrs3_mem_sum`.`mem_code`, `dcrs3_mem_sum`.`t`, `dcrs3_mem_sum`.`comp_code`, `dcrs3_mem_sum`.`site_no`, `dcrs3_mem_sum`.`employ_day_count`, `dcrs3_mem_sum`.`level_start`, `dcrs3_mem_sum`.`level_end`, `dcrs3_mem_sum`.`level_delta`, `dcrs3_mem_sum`.`infringe_count`, `dcrs3_mem_sum`.`points_gross_start`, `dcrs3_mem_sum`.`points_gross_end`, `dcrs3_mem_sum`.`points_gross_delta`, `dcrs3_mem_sum`.`months_clean_start_since_level`, `dcrs3_mem_sum`.`months_clean_end_since_level`, `dcrs3_mem_sum`.`months_clean_delta_since_level`, `dcrs3_mem_sum`.`weeks_clean_start_since_level`, `dcrs3_mem_sum`.`weeks_clean_end_since_level`, `dcrs3_mem_sum`.`weeks_clean_delta_since_level`, `dcrs3_mem_sum`.`days_clean_start_since_level`, `dcrs3_mem_sum`.`days_clean_end_since_level`, `dcrs3_mem_sum`.`days_clean_delta_since_level`, `dcrs3_mem_sum`.`days_clean_any_start_since_level`, `dcrs3_mem_sum`.`days_clean_any_end_since_level`, `dcrs3_mem_sum`.`days_clean_any_delta_since_level`, `dcrs3_mem_sum`.`months_clean_start_since_inf`, `dcrs3_mem_sum`.`months_clean_end_since_inf`, `dcrs3_mem_sum`.`months_clean_delta_since_inf`, `dcrs3_mem_sum`.`weeks_clean_start_since_inf`, `dcrs3_mem_sum`.`weeks_clean_end_since_inf`, `dcrs3_mem_sum`.`weeks_clean_delta_since_inf`, `dcrs3_mem_sum`.`days_clean_start_since_inf`, `dcrs3_mem_sum`.`days_clean_end_since_inf`, `dcrs3_mem_sum`.`days_clean_delta_since_inf`, `dcrs3_mem_sum`.`days_clean_any_start_since_inf`, `dcrs3_mem_sum`.`days_clean_any_end_since_inf`, `dcrs3_mem_sum`.`days_clean_any_delta_since_inf`, `dcrs3_mem_sum`.`summary_processed`, `dcrs3_mem_sum`.`trendwatcher_processed`, `dcrs3_mem_sum`.`created`, `dcrs3_mem_sum`.`updated` FROM `dcrs3_mem_sum` JOIN " + join;
			if (!string.IsNullOrEmpty(where))
				query += " WHERE " + where;
			return SelectList_Int(sql, query, addResultToCache);
		}

		/// <summary>
		/// Builds one record per row through PopRec and only caches after the reader has been
		/// disposed. Each record goes in under its PK_ key, replacing any older entry, and never
		/// under a UK0_ key.
		/// </summary>
		private static List<Dcrs3MemSum> SelectList_Int(ISql sql, string query, bool addResultToCache)
		{
			var list = new List<Dcrs3MemSum>();
			using (var r = sql.Exec(query))
				while (r.Read())
					list.Add(PopRec(r));
			if (addResultToCache)
				foreach (var rec in list)
				{
					string cacheKeyPK = string.Format("PK_{0}", rec.Id);
					_cache.Set(cacheKeyPK, rec);
				}
			return list;
		}

		/// <summary>
		/// Reads by position, so indices 0 to 42 must line up with the SELECT column order and the
		/// private constructor's parameters. Nullable getters are used only for 15 to 38
		/// (GetInt32N) and 42 (GetDateTimeN).
		/// </summary>
		private static Dcrs3MemSum PopRec(IRtMySqlDataReader r)
		{
			return new Dcrs3MemSum(r.GetInt32(0), r.GetInt32(1), r.GetString(2), r.GetInt32(3), r.GetDateTime(4), r.GetString(5), r.GetInt32(6), r.GetInt32(7), r.GetDecimal(8), r.GetDecimal(9), r.GetDecimal(10), r.GetInt32(11), r.GetDecimal(12), r.GetDecimal(13), r.GetDecimal(14), r.GetInt32N(15), r.GetInt32N(16), r.GetInt32N(17), r.GetInt32N(18), r.GetInt32N(19), r.GetInt32N(20), r.GetInt32N(21), r.GetInt32N(22), r.GetInt32N(23), r.GetInt32N(24), r.GetInt32N(25), r.GetInt32N(26), r.GetInt32N(27), r.GetInt32N(28), r.GetInt32N(29), r.GetInt32N(30), r.GetInt32N(31), r.GetInt32N(32), r.GetInt32N(33), r.GetInt32N(34), r.GetInt32N(35), r.GetInt32N(36), r.GetInt32N(37), r.GetInt32N(38), r.GetBoolean(39), r.GetBoolean(40), r.GetDateTime(41), r.GetDateTimeN(42));
		}

		/// <summary>Bulk Upload Records using External Data Load and Stream</summary>
		/// <param name="sql">Sql Database Connection</param>
		/// <param name="items">The Items to be Inserted</param>
		/// <param name="includePrimaryKey">Should the include the PK in the Sql Insert?</param>
		/// <param name="insertOption">Option for how to create queries</param>
		[DebuggerStepThrough]
		public static void BulkInsert(ISql sql, IEnumerable<Dcrs3MemSum> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.None)
		{
			// Returns without any database call for a null or empty sequence. Count() enumerates
			// items here, and the loop below enumerates it a second time.
			if (items == null || items.Count() == 0)
				return;

			// Holds one INSERT statement at a time: a header followed by comma-separated row
			// values.
			var sqlCmd = new StringBuilder();
			foreach (var item in items)
			{
				// An empty builder means a new statement, either the first one or the one after a
				// flush, so it begins with the header. Later rows only add a separating comma.
				if (sqlCmd.Length == 0)
					sqlCmd.Append(SqlAtt.GetInsertHeader((object)item, includePrimaryKey, insertOption));
				else
					sqlCmd.Append(", ");
				// Row text is appended before the size check, so a statement can pass the
				// threshold by up to one row before it is sent.
				sqlCmd.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

				// Flush if large
				if (sqlCmd.Length > (1024 * 1023))
				{	// 1MB Limit
					// The threshold is 1024 * 1023 = 1,047,552 characters of builder length. With
					// rows of about 500 characters, a statement holds roughly 2,000 rows before it
					// runs.
					sql.ExecNon(sqlCmd);
					// Emptying the builder makes the next item start a fresh header rather than a
					// comma.
					sqlCmd.Length = 0;
				}
			}
			// Sends the last partial batch. If the final item triggered a flush, the builder is
			// empty and nothing more runs.
			if (sqlCmd.Length > 0)
				sql.ExecNon(sqlCmd);
		}

		/// <summary>Read only property for the Sql table name</summary>
		/// <exclude/>
		public static string SqlTableName { get { return "`dcrs3_mem_sum`"; } }

		#endregion AutoGen Methods

		#region AutoGen Fields (2)

		/// <summary>
		/// A single cache shared by all callers and threads of this class, for both PK_ and UK0_
		/// keys. Cache serializes dictionary access with a lock.
		/// </summary>
		private static readonly Cache _cache = new Cache();

		/// <summary>Class to Store Recent Cached Records. Usable for static lookup tables.</summary>
		/// <exclude/>
		private class Cache : IAutoCache
		{
			#region AutoGen Constructors (1)

			public Cache()
			{
				// The age limit is whatever AutoCache.RegisterCache returns when the static field
				// is first initialized, and Get compares every entry's age against it.
				this.MaxCacheAge = AutoCache.RegisterCache(this);
			}

			#endregion AutoGen Constructors

			#region AutoGen Properties (4)

			/// <summary>
			/// Returns a copy built under the lock, so callers can enumerate it while other threads
			/// Get or Set. The copy can include null values for keys that Get has expired.
			/// </summary>
			public IEnumerable<ICacheRec> Items
			{
				get
				{
					lock (_items)
					{
						var list = new List<ICacheRec>(_items.Count);
						foreach (var item in _items.Values)
							list.Add(item);
						return list;
					}
				}
			}

			/// <summary>
			/// Has a public setter, so the limit can change after registration. Get reads it on
			/// every call, so a change applies to existing entries too.
			/// </summary>
			public TimeSpan MaxCacheAge { get; set; }

			/// <summary>Public for Diagnostics, do not use</summary>
			public string CacheTableName { get { return "dcrs3_mem_sum"; } }

			#endregion AutoGen Properties

			#region Instance Fields (1)

			/// <summary>
			/// A key can map to a CacheRec whose Item is null (a cached miss) or to null itself (an
			/// entry Get found too old).
			/// </summary>
			private readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();

			#endregion Instance Fields

			#region AutoGen Methods (5)

			/// <summary>
			/// Removes every key, including null slots, so each later cached lookup queries the
			/// database once before its entry is filled again.
			/// </summary>
			public void Flush()
			{
				lock (_items)
					_items.Clear();
			}

			/// <summary>Counted as CacheSize in Health Check, do not change methodname</summary>
			public int Count()
			{
				// Counts keys, including those whose value Get has set to null after expiry.
				return _items.Count();
			}

			/// <summary>Get from Cache using given Cache Key, also checks aging</summary>
			public Dcrs3MemSum Get(string cacheKey)
			{
				lock (_items)
				{
					// There are three ways to miss: no key, a null slot left by an earlier expiry,
					// or an entry at least MaxCacheAge old.
					if (!_items.ContainsKey(cacheKey))
						return null;
					var rec = _items[cacheKey];
					if (rec == null)
						return null;
					// The comparison is strict. With a limit of 10 minutes, an entry aged 9m59s is
					// returned and one aged exactly 10m is not.
					if (rec.Age < MaxCacheAge)
						return rec.Item;
					// The key is kept with a null value instead of being removed. The next Set
					// under that key replaces the slot.
					_items[cacheKey] = null;
					return null;
				}
			}

			/// <summary>Add to Cache using given Cache Key</summary>
			public void Set(string cacheKey, Dcrs3MemSum rec)
			{
				// The wrapper, and with it the timestamp, is created before the lock is taken.
				// Replacing an existing key therefore restarts that key's age.
				var item = new CacheRec(cacheKey, rec);
				lock (_items)
				{
					if (!_items.ContainsKey(cacheKey))
					{
						_items.Add(cacheKey, item);
						return;
					}
					_items[cacheKey] = item;
				}
			}

			/// <summary>Public for Diagnostics, do not use</summary>
			public override string ToString()
			{
				return string.Format("[Cache tableName='{0}' items='{1}']", CacheTableName, _items.Count);
			}

			#endregion AutoGen Methods
		}

		/// <summary>Internal Item Cached</summary>
		/// <exclude/>
		private class CacheRec : ICacheRec
		{
			#region AutoGen Constructors (1)

			public CacheRec(string cacheKey, Dcrs3MemSum rec)
			{
				this.CacheKey = cacheKey;
				this.Item = rec;
				// Both Created and Age use UtcNow, so aging is not shifted by local time-zone or
				// daylight-saving changes.
				this.Created = DateTime.UtcNow;
			}

			#endregion AutoGen Constructors

			#region AutoGen Properties (5)

			public string CacheKey { get; private set; }

			public Dcrs3MemSum Item { get; private set; }

			public object ItemAsObject { get { return Item; } }

			public DateTime Created { get; private set; }

			/// <summary>
			/// Computed on each read, so the same entry grows older between calls. Get checks it
			/// only when the key is looked up.
			/// </summary>
			public TimeSpan Age { get { return DateTime.UtcNow - Created; } }

			#endregion AutoGen Properties

			#region AutoGen Methods (1)

			/// <summary>Public for Diagnostics, do not use</summary>
			public override string ToString()
			{
				return string.Format("[CacheItem created='{0}' key='{1}']", Created.MyDt(), CacheKey);
			}

			#endregion AutoGen Methods
		}

		#endregion AutoGen Fields

		#region SqlFieldNames Class

		/// <summary>
		/// Each member returns the table-qualified, backquoted column name, such as
		/// `dcrs3_mem_sum`.`site_no` for SiteNo. These are for where and join text passed to
		/// SelectList and SelectList_WithJoin, where the table prefix keeps names unambiguous once
		/// another table is joined.
		/// </summary>
		public static class SqlFieldNames
		{
			public static string Id { get { return "`dcrs3_mem_sum`.`id`"; } }
			public static string ProfileId { get { return "`dcrs3_mem_sum`.`profile_id`"; } }
			public static string Period { get { return "`dcrs3_mem_sum`.`period`"; } }
			public static string MemCode { get { return "`dcrs3_mem_sum`.`mem_code`"; } }
			public static string T { get { return "`dcrs3_mem_sum`.`t`"; } }
			public static string CompCode { get { return "`dcrs3_mem_sum`.`comp_code`"; } }
			public static string SiteNo { get { return "`dcrs3_mem_sum`.`site_no`"; } }
			public static string EmployDayCount { get { return "`dcrs3_mem_sum`.`employ_day_count`"; } }
			public static string LevelStart { get { return "`dcrs3_mem_sum`.`level_start`"; } }
			public static string LevelEnd { get { return "`dcrs3_mem_sum`.`level_end`"; } }
			public static string LevelDelta { get { return "`dcrs3_mem_sum`.`level_delta`"; } }
			public static string InfringeCount { get { return "`dcrs3_mem_sum`.`infringe_count`"; } }
			public static string PointsGrossStart { get { return "`dcrs3_mem_sum`.`points_gross_start`"; } }
			public static string PointsGrossEnd { get { return "`dcrs3_mem_sum`.`points_gross_end`"; } }
			public static string PointsGrossDelta { get { return "`dcrs3_mem_sum`.`points_gross_delta`"; } }
			public static string MonthsCleanStartSinceLevel { get { return "`dcrs3_mem_sum`.`months_clean_start_since_level`"; } }
			public static string MonthsCleanEndSinceLevel { get { return "`dcrs3_mem_sum`.`months_clean_end_since_level`"; } }
			public static string MonthsCleanDeltaSinceLevel { get { return "`dcrs3_mem_sum`.`months_clean_delta_since_level`"; } }
			public static string WeeksCleanStartSinceLevel { get { return "`dcrs3_mem_sum`.`weeks_clean_start_since_level`"; } }
			public static string WeeksCleanEndSinceLevel { get { return "`dcrs3_mem_sum`.`weeks_clean_end_since_level`"; } }
			public static string WeeksCleanDeltaSinceLevel { get { return "`dcrs3_mem_sum`.`weeks_clean_delta_since_level`"; } }
			public static string DaysCleanStartSinceLevel { get { return "`dcrs3_mem_sum`.`days_clean_start_since_level`"; } }
			public static string DaysCleanEndSinceLevel { get { return "`dcrs3_mem_sum`.`days_clean_end_since_level`"; } }
			public static string DaysCleanDeltaSinceLevel { get { return "`dcrs3_mem_sum`.`days_clean_delta_since_level`"; } }
			public static string DaysCleanAnyStartSinceLevel { get { return "`dcrs3_mem_sum`.`days_clean_any_start_since_level`"; } }
			public static string DaysCleanAnyEndSinceLevel { get { return "`dcrs3_mem_sum`.`days_clean_any_end_since_level`"; } }
			public static string DaysCleanAnyDeltaSinceLevel { get { return "`dcrs3_mem_sum`.`days_clean_any_delta_since_level`"; } }
			public static string MonthsCleanStartSinceInf { get { return "`dcrs3_mem_sum`.`months_clean_start_since_inf`"; } }
			public static string MonthsCleanEndSinceInf { get { return "`dcrs3_mem_sum`.`months_clean_end_since_inf`"; } }
			public static string MonthsCleanDeltaSinceInf { get { return "`dcrs3_mem_sum`.`months_clean_delta_since_inf`"; } }
			public static string WeeksCleanStartSinceInf { get { return "`dcrs3_mem_sum`.`weeks_clean_start_since_inf`"; } }
			public static string WeeksCleanEndSinceInf { get { return "`dcrs3_mem_sum`.`weeks_clean_end_since_inf`"; } }
			public static string WeeksCleanDeltaSinceInf { get { return "`dcrs3_mem_sum`.`weeks_clean_delta_since_inf`"; } }
			public static string DaysCleanStartSinceInf { get { return "`dcrs3_mem_sum`.`days_clean_start_since_inf`"; } }
			public static string DaysCleanEndSinceInf { get { return "`dcrs3_mem_sum`.`days_clean_end_since_inf`"; } }
			public static string DaysCleanDeltaSinceInf { get { return "`dcrs3_mem_sum`.`days_clean_delta_since_inf`"; } }
			public static string DaysCleanAnyStartSinceInf { get { return "`dcrs3_mem_sum`.`days_clean_any_start_since_inf`"; } }
			public static string DaysCleanAnyEndSinceInf { get { return "`dcrs3_mem_sum`.`days_clean_any_end_since_inf`"; } }
			public static string DaysCleanAnyDeltaSinceInf { get { return "`dcrs3_mem_sum`.`days_clean_any_delta_since_inf`"; } }
			public static string SummaryProcessed { get { return "`dcrs3_mem_sum`.`summary_processed`"; } }
			public static string TrendwatcherProcessed { get { return "`dcrs3_mem_sum`.`trendwatcher_processed`"; } }
			public static string Created { get { return "`dcrs3_mem_sum`.`created`"; } }
			public static string Updated { get { return "`dcrs3_mem_sum`.`updated`"; } }
		}

		#endregion SqlFieldNames Class
	}
}
