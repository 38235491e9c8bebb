/*
 * Maps one row of the wtd_company table, keyed by online_code and comp_letter, to an object and
 * moves it to and from the database through an ISql connection. The SqlName attributes name the
 * table and each column, and SqlAtt reads them from the object to build the UPDATE and INSERT text
 * that Update and Insert execute. SelectList builds a SELECT with an optional WHERE and reads each
 * row by column position into the private constructor, and Select narrows that to one key. Two
 * columns hold enum values as text, converted through paired string properties.
 */
using VelvoVex.Data.DataClients.Interface;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using VelvoVex.Data.DataClients.MySqlConnector;
using System.Diagnostics;

namespace VelvoVex.Core.DAO.Objects
{
	/// <summary>
	/// The first flag is true on online_code and comp_letter, the two columns Select matches on;
	/// the fourth is true on last_update and created, which the public constructor never sets.
	/// </summary>
	[SqlName("wtd_company", false, true, false, false, false)]
	public class WtdCompany
	{		
		[SqlName("online_code", true, true, false, false, false)]
		public string OnlineCode { get; private set; }
		
		[SqlName("comp_letter", true, true, false, false, false)]
		public string CompLetter { get; private set; }
		
		[SqlName("signup_service_code", false, true, false, false, false)]
		public string SignupServiceCode { get; set; }
		
		[SqlName("night_hours_agreement", false, true, false, false, false)]
		public int NightHoursAgreement { get; set; }
		
		[SqlName("rp", false, true, false, false, false)]
		public short Rp { get; set; }
		
		[SqlName("rp_fixed_date", false, true, false, false, false)]
		public DateTime? RpFixedDate { get; set; }
		
		/// <summary>
		/// The setter is private and is used by the private constructor, so an object built with
		/// the public constructor holds default(DateTime) here.
		/// </summary>
		[SqlName("last_update", false, true, false, true, false)]
		public DateTime LastUpdate { get; private set; }
		
		[SqlName("chart_location", false, true, false, false, false)]
		public bool ChartLocation { get; set; }
		
		/// <summary>
		/// Column-facing view of DefaultVehRule: the getter returns the enum's GetEnumDescription
		/// text and the setter hands the text to EnumExtension.Parse, so SqlAtt and SelectList deal
		/// in strings while callers use the enum.
		/// </summary>
		[SqlName("default_veh_rule", false, true, false, false, false)]
		public string _defaultVehRule
		{
			get { return DefaultVehRule.GetEnumDescription(); }
			set { DefaultVehRule = (EDefaultVehRule)EnumExtension.Parse(typeof(EDefaultVehRule), value); }
		}
		public EDefaultVehRule DefaultVehRule { get; set; }
		/// <summary>
		/// Each member's Description gives the text paired with it for the default_veh_rule column,
		/// e.g. ecHgv with "ec_hgv".
		/// </summary>
		public enum EDefaultVehRule
		{
			[Description("none")]
			none,
			[Description("uk_domestic")]
			ukDomestic,
			[Description("ec_hgv")]
			ecHgv,
			[Description("ec_psv")]
			ecPsv,
			[Description("uk_domestic_psv")]
			ukDomesticPsv,
		}
		
		[SqlName("set_chart_mode_misues_infringe", false, true, false, false, false)]
		public bool SetChartModeMisuesInfringe { get; set; }
		
		/// <summary>
		/// Same string-to-enum pairing as _defaultVehRule, here for the default_employ_map column
		/// and EDefaultEmployMap.
		/// </summary>
		[SqlName("default_employ_map", false, true, false, false, false)]
		public string _defaultEmployMap
		{
			get { return DefaultEmployMap.GetEnumDescription(); }
			set { DefaultEmployMap = (EDefaultEmployMap)EnumExtension.Parse(typeof(EDefaultEmployMap), value); }
		}
		public EDefaultEmployMap DefaultEmployMap { get; set; }
		public enum EDefaultEmployMap
		{
			[Description("all")]
			all,
			[Description("vehicle_match")]
			vehicleMatch,
			[Description("last_day")]
			lastDay,
		}
		
		[SqlName("prompt_employ_map", false, true, false, false, false)]
		public bool PromptEmployMap { get; set; }
		
		[SqlName("probation_days", false, true, false, false, false)]
		public int ProbationDays { get; set; }
		
		/// <summary>
		/// Like LastUpdate, set by the private constructor and left at default(DateTime) by the
		/// public one.
		/// </summary>
		[SqlName("created", false, true, false, true, false)]
		public DateTime Created { get; private set; }

		/// <summary>
		/// Covers every column except last_update and created; enums print by member name, not by
		/// their Description text.
		/// </summary>
		[DebuggerStepThrough]
		public override string ToString()
		{
			return
			        $"[WtdCompany" +
			        $" OnlineCode='{OnlineCode}'" +
			        $" CompLetter='{CompLetter}'" +
			        $" SignupServiceCode='{SignupServiceCode}'" +
			        $" NightHoursAgreement='{NightHoursAgreement}'" +
			        $" Rp='{Rp}'" +
			        $" RpFixedDate='{RpFixedDate.MyDt()}'" +
			        $" ChartLocation='{ChartLocation}'" +
			        $" DefaultVehRule='{DefaultVehRule}'" +
			        $" SetChartModeMisuesInfringe='{SetChartModeMisuesInfringe}'" +
			        $" DefaultEmployMap='{DefaultEmployMap}'" +
			        $" PromptEmployMap='{PromptEmployMap}'" +
			        $" ProbationDays='{ProbationDays}'" +
			        $" ]";
		}
	
		#region " Constructor "
	
		/// <summary>
		/// Builds a new row in memory from typed values; nothing reaches the database until Insert
		/// or Update is called.
		/// </summary>
		[DebuggerStepThrough]
		public WtdCompany(string onlineCode, string compLetter, string signupServiceCode, int nightHoursAgreement, short rp, DateTime? rpFixedDate, bool chartLocation, EDefaultVehRule defaultVehRule, bool setChartModeMisuesInfringe, EDefaultEmployMap defaultEmployMap, bool promptEmployMap, int probationDays)
		{
			this.OnlineCode = onlineCode;
			this.CompLetter = compLetter;
			this.SignupServiceCode = signupServiceCode;
			this.NightHoursAgreement = nightHoursAgreement;
			this.Rp = rp;
			this.RpFixedDate = rpFixedDate;
			this.ChartLocation = chartLocation;
			this.DefaultVehRule = defaultVehRule;
			this.SetChartModeMisuesInfringe = setChartModeMisuesInfringe;
			this.DefaultEmployMap = defaultEmployMap;
			this.PromptEmployMap = promptEmployMap;
			this.ProbationDays = probationDays;
		}
		/// <summary>
		/// Called by SelectList; parameter order follows the SELECT column list, and the two enum
		/// columns arrive as raw text.
		/// </summary>
		[DebuggerStepThrough]
		private WtdCompany(string onlineCode, string compLetter, string signupServiceCode, int nightHoursAgreement, short rp, DateTime? rpFixedDate, DateTime lastUpdate, bool chartLocation, string defaultVehRule, bool setChartModeMisuesInfringe, string defaultEmployMap, bool promptEmployMap, int probationDays, DateTime created)
		{
			this.OnlineCode = onlineCode;
			this.CompLetter = compLetter;
			this.SignupServiceCode = signupServiceCode;
			this.NightHoursAgreement = nightHoursAgreement;
			this.Rp = rp;
			this.RpFixedDate = rpFixedDate;
			this.LastUpdate = lastUpdate;
			this.ChartLocation = chartLocation;
			// Assigning the string property rather than the enum runs EnumExtension.Parse on the
			// stored text.
			this._defaultVehRule = defaultVehRule;
			this.SetChartModeMisuesInfringe = setChartModeMisuesInfringe;
			this._defaultEmployMap = defaultEmployMap;
			this.PromptEmployMap = promptEmployMap;
			this.ProbationDays = probationDays;
			this.Created = created;
		}
	
		#endregion // Constructor
		
		#region " Update "
	
		/// <returns>Update SQL</returns>
		[DebuggerStepThrough]
		public string Update(ISql sql)
		{
			// SqlAtt builds the statement from this object's SqlName attributes and current
			// values; the text is returned after ExecNon, so if ExecNon throws nothing is
			// returned.
			var sqlString = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(sqlString);
			return sqlString;
		}
	
		#endregion // Update
	
		#region " Insert "
	
		/// <returns>Insert SQL</returns>
		[DebuggerStepThrough]
		public string Insert(ISql sql)
		{
			// Same flow as Update, with a plain INSERT built from all mapped columns of this
			// object.
			var sqlString = SqlAtt.GetInsertQuery(this, true, SqlAtt.EInsertOption.INSERT);
			sql.ExecNon(sqlString);
			return sqlString;
		}
	
		#endregion // Insert
	
		#region " Select "
	
		#region " Select(sql, key, ...) "
		
		/// <summary>
		/// Select by object key: WHERE online_code = ? AND comp_letter = ?
		/// </summary>
		/// <returns>WtdCompany or NULL if not found</returns>
		[DebuggerStepThrough]
		public static WtdCompany Select(ISql sql, string onlineCode, string compLetter = "A")
		{
			// Both values go through sql.Esc before being placed in the WHERE text; compLetter
			// defaults to "A", so Select(sql, code) looks up the "A" row of that online code.
			var where = $"online_code = {sql.Esc(onlineCode)} AND comp_letter = {sql.Esc(compLetter)}";
			var list = SelectList(sql, where);
			// No matching row gives null; if several rows matched, the first one read is returned.
			if (list.Count == 0)
				return null;
			return list[0];
		}
		
		#endregion // Select(sql, key, ...)
		
		#region " Select(SELECT ...) "
		
		/// <summary>
		/// SELECT any WtdCompany object
		/// </summary>
		/// <returns>List of WtdCompany</returns>
		[DebuggerStepThrough]
		public static List<WtdCompany> SelectList(ISql sql, string where = null)
		{
			var list = new List<WtdCompany>();
			// The column order here must match the order the reader indexes are consumed and the
			// private constructor's parameter order; adding or moving a column means changing all
			// three together.
			var q = "SELECT online_code, comp_letter, signup_service_code, night_hours_agreement, rp, rp_fixed_date, last_update, chart_location, default_veh_rule, set_chart_mode_misues_infringe, default_employ_map, prompt_employ_map, probation_days, created FROM wtd_company";
			// where is appended as given, so values inside it are expected already escaped with
			// sql.Esc, as Select does; null or empty reads the whole table.
			if (!string.IsNullOrEmpty(where))
				q += $" WHERE {where}";
			int i;
			// The using disposes the reader after the last row, and also if a read or constructor
			// call throws partway.
			using (var reader = sql.Exec(q))
			{
				while (reader.Read())
				{
					// i restarts at 0 for each row and each i++ advances one column, e.g. the
					// fifth read, GetInt16 at index 4, is rp and index 5, read with GetDateTimeN,
					// is rp_fixed_date.
					i = 0;
					var d = new WtdCompany(
                        reader.GetString(i++),
                        reader.GetString(i++),
                        reader.GetString(i++),
                        reader.GetInt32(i++),
                        reader.GetInt16(i++),
                        reader.GetDateTimeN(i++),
                        reader.GetDateTime(i++),
                        reader.GetBoolean(i++),
                        reader.GetString(i++),
                        reader.GetBoolean(i++),
                        reader.GetString(i++),
                        reader.GetBoolean(i++),
                        reader.GetInt32(i++),
                        reader.GetDateTime(i++)
                    );
					list.Add(d);
				}
			}
			// Returns an empty list, not null, when no row matches.
			return list;
		}
		
		#endregion // Select(SELECT ...)
	
		#endregion // Select
	}
}
