using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;

namespace VelvoVex.Core.DAO.Objects
{
	/// <summary>
	/// The parse settings of a company, read from waci_company_settings,
	/// together with its members and stage tables.
	/// </summary>
	public class WaciCompanySettings : IComparable<WaciCompanySettings>
	{
		/// <summary>
		/// One of the few properties of this object. If set to something like "ACME", then the majority of the properties
		/// will be set to relate to that company. To get a general idea of all the company in the database, just do something like
		/// <code>List&lt;WaciCompanySettings&gt; all = WaciCompanySettings.GetCompanyList(sqlMain);</code>
		/// </summary>
		public string CompCode { get; private set; }

		/// <summary>
		/// When someone like The DVLA issues a list of drivers to check to see if they appear in our
		/// database, there is the chance that those drivers do not have VU downloads and therefore will not exist
		/// in our parse tables. To get around that situation, we can choose whether or not to add them here?
		/// </summary>
		public int? NewMemberDefaultStage { get; private set; }

		/// <summary>
		/// Since it can be quite a lengthy process to rebuild manual infringements on every run,
		/// we will configure it on a company by company basis.
		/// </summary>
		public bool RebuildManualInfringements { get; set; }

		/// <summary>
		/// The maximum amount of days that can pass since the GMT time given by the DDD file?
		/// If days between DDD GMT time and the parsing actual time (ie now), exceeds this number of days, then it should get labelled as a data latency error.
		/// </summary>
		public int MaxDataLatency { get; private set; }

		/// <summary>
		/// A list of all the members in our database, belonging to this company.
		/// So normally, if the property CompCode was set to ACME for example, then this list would be all of the drivers belonging
		/// to ACME that are in our system waci_parse, waci_test and waci_real tables.
		/// </summary>
		public List<WaciMember> Members { get; private set; }

		/// <summary>
		/// A list of all the different tables where all the needed info for each driver
		/// is temporarily stored, awaiting insert into the wider waci tables for proper processing.
		/// </summary>
		public List<WaciStage> StageTables { get; private set; }

		/// <summary>
		/// Since historical damages are costly and mainly one spot events as opposed to pure waci,
		/// we will configure it on a company by company basis.
		/// </summary>
		public DateTime MinParseMonth { get; private set; }

		/// <summary>
		/// Used to indicate all clients on this server that have it switched on.
		/// </summary>
		public bool AutoSyncInfringementPoints { get; private set; }

		/// <summary>
		/// The constructor to use if you want to construct your own company information.
		/// You will generally use one of the static class methods to create the 
		/// company, however.
		/// </summary>
		/// <param name="compCode"></param>
		/// <param name="maxDataLatency">The number of days that should be allowed to pass from the DDD record_creatin_date until now.</param>
		/// <param name="newMemberDefaultStage"></param>
		/// <param name="rebuildManualInfringements"></param>
		/// <param name="MinParseMonth"></param>
		/// <param name="autoSyncInfringementPoints"></param>
		public WaciCompanySettings(string compCode, int maxDataLatency, int? newMemberDefaultStage, bool rebuildManualInfringements, DateTime MinParseMonth, bool autoSyncInfringementPoints)
		{
			// StageTables stays null until a loader sets it. GetStageTable and GetStageTables
			// cannot run before then, because foreach over null throws.
			CompCode = compCode;
			MaxDataLatency = maxDataLatency;
			NewMemberDefaultStage = newMemberDefaultStage;
			RebuildManualInfringements = rebuildManualInfringements;
			this.MinParseMonth = MinParseMonth;
			AutoSyncInfringementPoints = autoSyncInfringementPoints;
			Members = new List<WaciMember>();
			StageTables = null;
		}

		public override string ToString()
		{
			return string.Format("[Comp comp='{0}' newMemberStage='{1}' maxDataLatency='{2}' minParseMonth='{3}' ]"
									, CompCode, NewMemberDefaultStage.HasValue ? NewMemberDefaultStage.Value.ToString() : "null", MaxDataLatency, MinParseMonth.MyDate());
		}

		/// <summary>
		/// The stages of parsing a company.
		/// </summary>
		public enum EParseStage
		{
			idle,
			waiting,
			parsing,
			error
		};

		/// <summary>
		/// Implementation of the IComparable interface
		/// </summary>
		public int CompareTo(WaciCompanySettings other)
		{
			// Culture-sensitive string comparison, reduced to -1, 0 or 1. A null CompCode or a
			// null other throws.
			int i = this.CompCode.CompareTo(other.CompCode);
			if (i > 0) return 1;
			if (i < 0) return -1;
			return 0;
		}

		/// <summary>
		/// This function is used to indicate we are busy working on things.
		/// It could be:
		/// 1. We are busy getting a list of vehicles from paramount.
		/// 2. We are busy processing the DDD files for a vehicle etc etc.
		/// </summary>
		/// <param name="sqlMain"></param>
		/// <param name="eParseStage"></param>
		/// <param name="sError"></param>
		/// <param name="percent"></param>
		public void SetParseProgress(ISql sqlMain, EParseStage eParseStage, string sError, int? percent = null)
		{
			// The stage is stored as the enum name, e.g. "parsing". sError is escaped, so null
			// goes through as sql.Esc renders it.
			string q = "UPDATE waci_company_settings SET parse_stage = " + sqlMain.Esc(eParseStage.ToString()) + ", parse_error = " + sqlMain.Esc(sError);
			if (percent != null)
			{
				// The percent is written only when one is given. Unlike SetPercentComplete, it is
				// not clamped here.
				q += ", parse_percent_complete = " + percent.Value.ToString();
			}
			q += " WHERE comp_code = " + sqlMain.Esc(CompCode);
			sqlMain.ExecNon(q);
		}

		public void SetPercentComplete(ISql sqlMain, int percentComplete)
		{
			// Clamps to 0..100. For example, 130 is stored as 100 and -5 is stored as 0.
			if (percentComplete > 100)
				percentComplete = 100;
			if (percentComplete < 0)
				percentComplete = 0;
			sqlMain.ExecNon("UPDATE waci_company_settings SET parse_percent_complete = " + percentComplete.ToString() + " WHERE comp_code = " + sqlMain.Esc(CompCode));
		}

		public void SetParseStartTime(ISql sqlMain)
		{
			// NOW() uses the database server's clock, not this machine's.
			sqlMain.ExecNon("UPDATE waci_company_settings SET parse_start = NOW() WHERE comp_code = " + sqlMain.Esc(CompCode));
		}

		public void SetParseEndTime(ISql sqlMain)
		{
			sqlMain.ExecNon("UPDATE waci_company_settings SET parse_end = NOW() WHERE comp_code = " + sqlMain.Esc(CompCode));
		}

		/// <summary>
		/// Gets all the members associated with the company code, then stores the list in
		/// the member property of the company.
		/// </summary>
		public void GetMembers(ISql sqlMain, int? limit = null)
		{
			// Replaces the whole list. limit is passed straight to WaciMember.
			Members = WaciMember.GetMembersOnCompany(sqlMain, CompCode, limit);
		}

		/// <summary>
		/// If NewMemberDefaultStage is not null, that means someone has
		/// given us a list of memberships that may not have corresponding
		/// data in the system parse tables by ddd. 
		/// So to ensure those people can be found in a search, we will add them
		/// to the stage table designated by new_member_default_stage. Then when
		/// we do the routine parse by ddd, they should get updated with 
		/// the correct information.
		/// </summary>
		public void EnsureMembersHaveDefaultStage(ISql sqlMain, Log.LogDelegate log = null)
		{
			//do we need to add any? Only if new member stage is not null
			if (NewMemberDefaultStage == null)
				return;
			WaciMember.SetAllNewDriversToDefault(sqlMain, this.CompCode, NewMemberDefaultStage, log);
		}

		/// <summary>
		/// Gets the member's stage table. Will return null if not an appropriate
		/// stage number was passed in.
		/// </summary>
		public WaciStage GetStageTable(int stageNo)
		{
			// Returns the first stage whose Id equals stageNo.
			foreach (WaciStage stTable in StageTables)
			{
				if (stTable.Id == stageNo)
				{
					return stTable;
				}
			}
			return null;
		}

		/// <summary>
		/// Gets all the stage tables in comma delimited format,
		/// something like "1,2,3,4,5".
		/// </summary>
		public string GetStageTables()
		{
			// Empty string when there are no stage tables. With Ids 1, 2 and 3 the result is
			// "1,2,3".
			string sList = string.Empty;
			foreach (WaciStage waciStage in StageTables)
			{
				if (sList.Length != 0)
				{
					sList = sList + ",";
				}
				sList = sList + waciStage.Id.ToString();
			}
			return sList;
		}

		/// <summary>
		/// This query will read the list of companies in the system that have a new member default stage,
		/// optionally only those with auto sync of infringement points switched on or a single company,
		/// and optionally load each company's stage tables. Companies whose stage tables fail to load are left out.
		/// </summary>
		/// <param name="sqlMain"></param>
		public static List<WaciCompanySettings> GetCompanyList(ISql sqlMain, bool whereAutoSyncInfPoints = false, bool loadStageTables = true, string compCode = null, bool sendEmailOnNoStageTable = false, Log.LogDelegate log = null)
		{
			List<WaciCompanySettings> lComp = new List<WaciCompanySettings>();
			// Only companies with a non-null new_member_default_stage are listed.
			string sQuery = "SELECT comp_code, max_data_latency, new_member_default_stage, rebuild_manual_infringements, min_parse_month, auto_sync_infringement_points FROM waci_company_settings WHERE new_member_default_stage IS NOT NULL";
			if (whereAutoSyncInfPoints)
				sQuery += " AND auto_sync_infringement_points = TRUE";
			if (!string.IsNullOrEmpty(compCode))
				sQuery += " AND comp_code = " + sqlMain.Esc(compCode);
			using (IRtMySqlDataReader reader = sqlMain.Exec(sQuery))
			{
				while (reader.Read())
				{
					// GetInt32 on column 2 relies on the WHERE clause above, which excludes NULL.
					WaciCompanySettings c = new WaciCompanySettings(reader.GetString(0), reader.GetInt32(1), reader.GetInt32(2), reader.GetBoolean(3), reader.GetDateTime(4), reader.GetBoolean(5));
					lComp.Add(c);
				}
			}

			// Companies whose stage tables fail to load are not copied here, so they are left out
			// of the result.
			List<WaciCompanySettings> lCompLoad = new List<WaciCompanySettings>();

			//get the company stage tables
			if (loadStageTables)
			{
				foreach (WaciCompanySettings c in lComp)
				{
					// Opens one connection per company, built from sqlMain and that company's
					// code, and disposes it after each iteration.
					using (ISql sqlLink = new ServerParams(sqlMain, c.CompCode).OpenSqlPar())
					{
						try
						{
							c.StageTables = WaciStage.GetCompanyStageTables(sqlLink, c.CompCode);
							lCompLoad.Add(c);
						}
						catch (NoStageTableException ndte)
						{
							// A missing stage table is logged only when both
							// sendEmailOnNoStageTable and log are set. In every case the company
							// is dropped.
							if ((sendEmailOnNoStageTable) && (log != null))
								log("{0}", ndte.Message);
						}
						catch (System.Exception ex)
						{
							// Any other failure is logged if log is given. The company is skipped
							// and the loop goes on to the next one.
							if (log != null)
								log("{0}", ex);
						}
					}
				}
			}
			else
			{
				// Without loading, every company is returned with StageTables still null.
				lCompLoad.AddRange(lComp);
			}

			return lCompLoad;
		}

		/// <summary>
		/// Gets one particular company's information.
		/// </summary>
		/// <param name="sqlMain"></param>
		/// <param name="sqlPar"></param>
		/// <param name="compCode"></param>
		/// <returns></returns>
		public static WaciCompanySettings GetCompanySingle(ISql sqlMain, ISql sqlPar, string compCode)
		{
			string q = "SELECT comp_code, max_data_latency, new_member_default_stage, rebuild_manual_infringements, min_parse_month, auto_sync_infringement_points FROM waci_company_settings WHERE comp_code = " + sqlMain.Esc(compCode);
			WaciCompanySettings c = null;
			using (IRtMySqlDataReader reader = sqlMain.Exec(q))
			{
				// No such comp_code gives null. The using block still disposes the reader.
				if (!reader.Read())
				{
					return null; //we failed to load the particular company
				}
				else
				{
					// GetInt32N is used here because this query does not filter out a NULL
					// new_member_default_stage.
					c = new WaciCompanySettings(reader.GetString(0), reader.GetInt32(1), reader.GetInt32N(2), reader.GetBoolean(3), reader.GetDateTime(4), reader.GetBoolean(5));
				}
			}
			// sqlPar must reach this company's stage tables. Exceptions propagate to the caller,
			// unlike in GetCompanyList.
			c.StageTables = WaciStage.GetCompanyStageTables(sqlPar, c.CompCode);
			return c;
		}

		/// <summary>
		/// Calls SetParseProgress for all the companies in the list.
		/// </summary>
		public static void SetParseProgressAll(ISql sqlMain, List<WaciCompanySettings> lComp, EParseStage eParseStage, string sError, int? percent = null)
		{
			// Runs one UPDATE per company. If one fails, the loop stops and the earlier updates
			// stay applied.
			foreach (WaciCompanySettings c in lComp)
			{
				c.SetParseProgress(sqlMain, eParseStage, sError, percent);
			}
		}
	}

}
