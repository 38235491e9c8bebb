/*
 * Loads workers from the member tables, together with the two attributes the exclusion rules
 * depend on: employee type and last card-reading state. Every loaded member is kept in a static
 * dictionary by member code. All public selectors go through the private Select, which appends one
 * of three WHERE variants to SelectBase; Select_ByMember can answer from the dictionary, while the
 * other two only refresh it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Core.DAO.Objects
{
	public class RiskMember
	{
		#region static helpers

		private static readonly Dictionary<int, RiskMember> _ht = new Dictionary<int, RiskMember>();
		/// <summary>
		/// One timestamp covers the whole dictionary: expiry clears all entries at once, and the
		/// company and site selectors refresh entries without moving it.
		/// </summary>
		private static DateTime _cacheAge = DateTime.UtcNow;
		/// <summary>
		/// Returns only non-deleted members linked to type WORKER whose finish date is unset or in
		/// the future. The outer join keeps members without a wtd_worker row, and for those
		/// last_card_reading_state is NULL.
		/// </summary>
		private const string SelectBase =
			  "SELECT member.mem_code"								//0
			+ ", employee_type"											//1
			+ ", last_card_reading_state"						//2
			+ ", member.site_no"										//3
			+ " FROM member"
			+ " JOIN member_type_lnk ON member.mem_code = member_type_lnk.mem_code"
			+ " LEFT OUTER JOIN wtd_worker ON wtd_worker.mem_code = member.mem_code"
			+ " WHERE deleted = FALSE AND (finish_date IS NULL OR finish_date > CURRENT_DATE) AND member_type_lnk.type_code = 'WORKER'";

		#endregion static helpers

		#region properties

		public int MemCode { get; private set; }						//1
		public EEmployeeType? EmployeeType { get; private set; }	//2
		public ELastCardReadingState? LastCardReadingState { get; private set; }
		public int SiteNo { get; private set; }						//4

		#endregion properties

		#region ctor

		private RiskMember(int memCode, EEmployeeType? employeeType, ELastCardReadingState? lastCardReadingState, int siteNo)
		{
			MemCode = memCode;
			EmployeeType = employeeType;
			LastCardReadingState = lastCardReadingState;
			SiteNo = siteNo;
		}

		private RiskMember(int memCode, string employeeType, string lastCardReadingState, int siteNo)
		{
			MemCode = memCode;
			EmployeeType = (EEmployeeType)Enum.Parse(typeof(EEmployeeType), employeeType);
			LastCardReadingState = (ELastCardReadingState)Enum.Parse(typeof(ELastCardReadingState), lastCardReadingState);
			SiteNo = siteNo;
		}

		public override string ToString()
		{
			return string.Format("[RiskMember memCode='{0}' employeeType='{1}' lastCardReadingStatus='{2}' siteNo='{3}']",
				MemCode, EmployeeType, LastCardReadingState, SiteNo);
		}

		#endregion ctor

		#region Data Access

		public static RiskMember Select_ByMember(ISql sqlMain, int memCode, bool fromCache)
		{
			lock (_ht) {
				// Expiry is checked only on a cache hit; an expired hit empties the whole
				// dictionary and falls through to a fresh query.
				if (fromCache && _ht.ContainsKey(memCode)) {
					//if cache is too old, reset cache
					if(DateTime.UtcNow - _cacheAge >  Cache.CacheSettings.MaxRiskCacheAge) {
						_ht.Clear();
						_cacheAge = DateTime.UtcNow;
					} else
						return _ht[memCode];
				}

				//load new data
				var tmp = Select(sqlMain, memCode, null, null).FirstOrDefault();
				if (tmp == null)
					return null;

				if (_ht.ContainsKey(memCode))
					_ht[memCode] = tmp;
				else
					_ht.Add(memCode, tmp);

				return tmp;
			}
		}

		public static List<RiskMember> Select_BySite(ISql sqlMain, string compCode, int siteNo)
		{
			var lst = Select(sqlMain, null, compCode, siteNo);

			lock (_ht) {
				foreach (var mem in lst) {
					if (_ht.ContainsKey(mem.MemCode))
						_ht[mem.MemCode] = mem;
					else
						_ht.Add(mem.MemCode, mem);
				}
			}

			return lst;
		}

		public static List<RiskMember> Select_ByComp(ISql sqlMain, string compCode)
		{
			var lst = Select(sqlMain, null, compCode, null);

			lock (_ht) {
				foreach( var mem in lst) {
					if (_ht.ContainsKey(mem.MemCode))
						_ht[mem.MemCode] = mem;
					else
						_ht.Add(mem.MemCode, mem);
				}
			}

			return lst;
		}

		private static List<RiskMember> Select(ISql sqlMain, int? memCode, string compCode, int? siteNo)
		{
			var ret = new List<RiskMember>();

			//avoid user error and call without single optional parameter
			string query;
			// Only these three parameter combinations are accepted, so passing memCode together
			// with compCode throws. memCode is an int and is appended directly, while compCode
			// goes through Esc.
			if (memCode != null && string.IsNullOrEmpty(compCode) && siteNo == null)
				query = SelectBase + " AND member.mem_code = " + memCode;
			else if (memCode == null && !string.IsNullOrEmpty(compCode) && siteNo == null)
				query = SelectBase + " AND member.comp_code = " + sqlMain.Esc(compCode);
			else if (memCode == null && !string.IsNullOrEmpty(compCode) && siteNo != null)
				query = SelectBase + " AND member.comp_code = " + sqlMain.Esc(compCode) + " AND member.site_no = " + siteNo;
			else
				throw new Exception("Please pass exactly one of: (memCode), (compCode) or (compCode, siteNo).");

			//execute SELECT and populate the list
			using (var rdr = sqlMain.Exec(query)) {
				while (rdr.Read()) {
					EEmployeeType? _employeeType = null;
					// An employee_type that does not parse throws out of Enum.Parse, whereas an
					// unparsable card state below is caught and left null.
					if (!rdr.IsDBNull(1))
						_employeeType = (EEmployeeType)Enum.Parse(typeof(EEmployeeType), rdr.GetString(1));

					ELastCardReadingState? _lastCardReadingState = null;
					if (!rdr.IsDBNull(2)) {
						try {
							_lastCardReadingState = (ELastCardReadingState)Enum.Parse(typeof(ELastCardReadingState), rdr.GetString(2));
						} catch {
							//ignore : the state is left unset
						}
					}

					// Column indexes follow SelectBase: 0 is mem_code and 3 is site_no.
					ret.Add(new RiskMember(rdr.GetInt32(0), _employeeType, _lastCardReadingState, rdr.GetInt32(3)));
				}
			}

			return ret;
		}

		#endregion Data Access
	}
}
