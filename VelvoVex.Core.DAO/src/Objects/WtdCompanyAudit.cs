/*
 * Reads rows of the wtd_company_audit table, each holding the wtd_company columns except
 * last_update and created, together with an id, a time t, the kind of change in dml and a
 * mysql_user value. Every property setter is private, the constructor is private, and the type has
 * no Update or Insert, so objects are created by SelectList, which runs a SELECT with an optional
 * WHERE and maps each row by column position. Select fetches a single row by id. Three columns are
 * stored as text and parsed into enums through paired string properties.
 */
using VelvoVex.Data.DataClients.Interface;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using VelvoVex.Data.DataClients.MySqlConnector;
using System.Diagnostics;

namespace VelvoVex.Core.DAO.Objects
{
	[SqlName("wtd_company_audit", false, true, false, false, false)]
	public class WtdCompanyAudit
	{		
		/// <summary>
		/// id is the key Select matches on and is the only column here whose first flag is true.
		/// </summary>
		[SqlName("id", true, true, false, false, false)]
		public int Id { get; private set; }
		
		/// <summary>
		/// t carries the same fourth flag that last_update and created carry in WtdCompany.
		/// </summary>
		[SqlName("t", false, true, false, true, false)]
		public DateTime T { get; private set; }
		
		/// <summary>
		/// The getter returns Dml's GetEnumDescription text and the setter passes text to
		/// EnumExtension.Parse for EDml; this setter is public, so Dml can be changed through it
		/// even though Dml's own setter is private.
		/// </summary>
		[SqlName("dml", false, true, false, false, false)]
		public string _dml
		{
			get { return Dml.GetEnumDescription(); }
			set { Dml = (EDml)EnumExtension.Parse(typeof(EDml), value); }
		}
		public EDml Dml { get; private set; }
		/// <summary>
		/// Each member's Description matches one dml text value: "insert", "update" or "delete".
		/// </summary>
		public enum EDml
		{
			[Description("insert")]
			insert,
			[Description("update")]
			update,
			[Description("delete")]
			delete,
		}
		
		[SqlName("online_code", false, true, false, false, false)]
		public string OnlineCode { get; private set; }
		
		[SqlName("comp_letter", false, true, false, false, false)]
		public string CompLetter { get; private set; }
		
		[SqlName("signup_service_code", false, true, false, false, false)]
		public string SignupServiceCode { get; private set; }
		
		[SqlName("night_hours_agreement", false, true, false, false, false)]
		public int NightHoursAgreement { get; private set; }
		
		[SqlName("rp", false, true, false, false, false)]
		public short Rp { get; private set; }
		
		[SqlName("rp_fixed_date", false, true, false, false, false)]
		public DateTime? RpFixedDate { get; private set; }
		
		[SqlName("chart_location", false, true, false, false, false)]
		public bool ChartLocation { get; private set; }
		
		[SqlName("default_veh_rule", false, true, false, false, false)]
		public string _defaultVehRule
		{
			get { return DefaultVehRule.GetEnumDescription(); }
			set { DefaultVehRule = (EDefaultVehRule)EnumExtension.Parse(typeof(EDefaultVehRule), value); }
		}
		public EDefaultVehRule DefaultVehRule { get; private set; }
		/// <summary>
		/// Same members and Description texts as WtdCompany.EDefaultVehRule but a separate type, so
		/// a WtdCompany.EDefaultVehRule value cannot be assigned to it directly.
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
		public bool SetChartModeMisuesInfringe { get; private set; }
		
		[SqlName("default_employ_map", false, true, false, false, false)]
		public string _defaultEmployMap
		{
			get { return DefaultEmployMap.GetEnumDescription(); }
			set { DefaultEmployMap = (EDefaultEmployMap)EnumExtension.Parse(typeof(EDefaultEmployMap), value); }
		}
		public EDefaultEmployMap DefaultEmployMap { get; private set; }
		/// <summary>
		/// Likewise a separate copy of WtdCompany.EDefaultEmployMap with the same members and
		/// texts.
		/// </summary>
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
		public bool PromptEmployMap { get; private set; }
		
		[SqlName("probation_days", false, true, false, false, false)]
		public int ProbationDays { get; private set; }
		
		[SqlName("mysql_user", false, true, false, false, false)]
		public string MysqlUser { get; private set; }

		/// <summary>
		/// Includes Id, Dml and MysqlUser but leaves out T; enums print by member name.
		/// </summary>
		[DebuggerStepThrough]
		public override string ToString()
		{
			return
			        $"[WtdCompanyAudit" +
			        $" Id='{Id}'" +
			        $" Dml='{Dml}'" +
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
			        $" MysqlUser='{MysqlUser}'" +
			        $" ]";
		}
	
		#region " Constructor "
	
		/// <summary>
		/// Called by SelectList; parameter order follows the SELECT column list, with dml,
		/// default_veh_rule and default_employ_map arriving as raw text.
		/// </summary>
		[DebuggerStepThrough]
		private WtdCompanyAudit(int id, DateTime t, string dml, string onlineCode, string compLetter, string signupServiceCode, int nightHoursAgreement, short rp, DateTime? rpFixedDate, bool chartLocation, string defaultVehRule, bool setChartModeMisuesInfringe, string defaultEmployMap, bool promptEmployMap, int probationDays, string mysqlUser)
		{
			this.Id = id;
			this.T = t;
			// Assigning through _dml, _defaultVehRule and _defaultEmployMap runs
			// EnumExtension.Parse on the text columns.
			this._dml = dml;
			this.OnlineCode = onlineCode;
			this.CompLetter = compLetter;
			this.SignupServiceCode = signupServiceCode;
			this.NightHoursAgreement = nightHoursAgreement;
			this.Rp = rp;
			this.RpFixedDate = rpFixedDate;
			this.ChartLocation = chartLocation;
			this._defaultVehRule = defaultVehRule;
			this.SetChartModeMisuesInfringe = setChartModeMisuesInfringe;
			this._defaultEmployMap = defaultEmployMap;
			this.PromptEmployMap = promptEmployMap;
			this.ProbationDays = probationDays;
			this.MysqlUser = mysqlUser;
		}
	
		#endregion // Constructor
		
		#region " Select "
	
		#region " Select(sql, key, ...) "
		
		/// <summary>
		/// Select by object key: WHERE id = ?
		/// </summary>
		/// <returns>WtdCompanyAudit or NULL if not found</returns>
		[DebuggerStepThrough]
		public static WtdCompanyAudit Select(ISql sql, int id)
		{
			// The int id still goes through sql.Esc before being put into the WHERE text.
			var where = $"id = {sql.Esc(id)}";
			var list = SelectList(sql, where);
			// No matching row gives null; otherwise the first row read is returned.
			if (list.Count == 0)
				return null;
			return list[0];
		}
		
		#endregion // Select(sql, key, ...)
		
		#region " Select(SELECT ...) "
		
		/// <summary>
		/// SELECT any WtdCompanyAudit object
		/// </summary>
		/// <returns>List of WtdCompanyAudit</returns>
		[DebuggerStepThrough]
		public static List<WtdCompanyAudit> SelectList(ISql sql, string where = null)
		{
			var list = new List<WtdCompanyAudit>();
			// Column order must match the index reads below and the private constructor's
			// parameters; changing one means changing all three.
			var q = "SELECT id, t, dml, online_code, comp_letter, signup_service_code, night_hours_agreement, rp, rp_fixed_date, chart_location, default_veh_rule, set_chart_mode_misues_infringe, default_employ_map, prompt_employ_map, probation_days, mysql_user FROM wtd_company_audit";
			// where is appended unchanged, so values in it are expected already escaped with
			// sql.Esc; null or empty reads every audit row.
			if (!string.IsNullOrEmpty(where))
				q += $" WHERE {where}";
			int i;
			using (var reader = sql.Exec(q))
			{
				while (reader.Read())
				{
					// i restarts at 0 per row; e.g. index 2 is dml read as text, and index 8, read
					// with GetDateTimeN, is rp_fixed_date.
					i = 0;
					var d = new WtdCompanyAudit(
                        reader.GetInt32(i++),
                        reader.GetDateTime(i++),
                        reader.GetString(i++),
                        reader.GetString(i++),
                        reader.GetString(i++),
                        reader.GetString(i++),
                        reader.GetInt32(i++),
                        reader.GetInt16(i++),
                        reader.GetDateTimeN(i++),
                        reader.GetBoolean(i++),
                        reader.GetString(i++),
                        reader.GetBoolean(i++),
                        reader.GetString(i++),
                        reader.GetBoolean(i++),
                        reader.GetInt32(i++),
                        reader.GetString(i++)
                    );
					list.Add(d);
				}
			}
			// Empty list, not null, when nothing matches.
			return list;
		}
		
		#endregion // Select(SELECT ...)
	
		#endregion // Select
	}
}
