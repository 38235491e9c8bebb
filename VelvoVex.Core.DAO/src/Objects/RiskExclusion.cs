/*
 * Decides which exclusion flags apply to a worker under a risk profile, and caches the answers.
 * The per-member path loads the member through RiskMember and the profile through RkProfile.
 * GetExcluded(profile, mem) then combines the profile's Exclude settings with the member's
 * card-reading state and employee type, and results are kept per profile and member for up to
 * Cache.CacheSettings.MaxRiskCacheAge. The batch path runs every member of the profile's company
 * through that per-member cache and also keeps the resulting list per profile. Whenever both locks
 * are held, _companyMembers is taken before _htMemCache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Core.DAO.Objects
{
	#region RiskException

	class RiskException : Exception
	{
		public RiskException(string format, params object[] args)
			: base(string.Format(format, args))
		{
		}
	}

	#endregion RiskException

	public static class RiskExclusion
	{
		#region cache

		/// <summary>
		/// Keyed by RiskExclusionCashItem.Key, so profile 7 and member 101 give "7_101"; an entry
		/// may hold null between expiring and being rewritten.
		/// </summary>
		private static readonly Dictionary<string, RiskExclusionCashItem> _htMemCache = new Dictionary<string, RiskExclusionCashItem>();

		public static void ClearCache()
		{
			// Same lock order as GetExcluded_AllMembers, which holds _companyMembers while
			// GetExcluded_CacheItem takes _htMemCache; the reverse order here could deadlock
			// against it.
			lock (_companyMembers)
			{
				lock (_htMemCache)
				{
					_htMemCache.Clear();
					_companyMembers.Clear();
					_companyMembersLookupTime.Clear();
				}
			}
		}

		#endregion cache

		#region single member

		public static ERiskExclusion GetExcluded(ISql sqlMain, int profileId, int memCode)
		{
			var mem = RiskMember.Select_ByMember(sqlMain, memCode, true);
			// RiskMember only returns live workers, so an unknown member code is reported as not a
			// worker, while the cache-item overload below returns null in that case.
			if (mem == null)
				return ERiskExclusion.memberExcluded_NotWorker;

			return GetExcluded_CacheItem(sqlMain, profileId, mem).RiskExclusion;
		}

		public static ERiskExclusion GetExcluded(ISql sqlMain, int profileId, RiskMember mem)
		{
			return GetExcluded_CacheItem(sqlMain, profileId, mem).RiskExclusion;
		}

		public static RiskExclusionCashItem GetExcluded_CacheItem(ISql sqlMain, int profileID, int memCode)
		{
			var mem = RiskMember.Select_ByMember(sqlMain, memCode, true);
			if (mem == null)
				return null;

			return GetExcluded_CacheItem(sqlMain, profileID, mem);
		}

		public static RiskExclusionCashItem GetExcluded_CacheItem(ISql sqlMain, int profileID, RiskMember mem)
		{
			var key = RiskExclusionCashItem.Key(profileID, mem.MemCode);

			lock (_htMemCache)
			{
				//if data is in cache, check data age
				if (_htMemCache.ContainsKey(key))
				{
					var tmp = _htMemCache[key];
					if (tmp != null)
					{
						// A fresh entry is returned as is; an expired one is nulled and then
						// replaced by the newly computed item below.
						if( tmp.ItemAge < Cache.CacheSettings.MaxRiskCacheAge )
							return tmp;

						//reset cache because it's too old
						_htMemCache[key] = null;
					}
				}


				var status = GetExcluded_NotCached(sqlMain, profileID, mem);
				var ret = new RiskExclusionCashItem(mem, profileID, status);

				//write to cache
				if (_htMemCache.ContainsKey(key))
					_htMemCache[key] = ret;
				else
					_htMemCache.Add(key, ret);

				return ret;
			}
		}

		public static ERiskExclusion GetExcluded_NotCached(ISql sqlMain, int profileID, RiskMember mem)
		{
			// A missing profile throws RiskException instead of yielding a status.
			var profile = RkProfile.Select(sqlMain, profileID, true);
			if (profile == null)
				throw new RiskException("Profile '{0}' seems not to exist.", profileID);

			return GetExcluded(profile, mem);
		}

		public static ERiskExclusion GetExcluded(RkProfile profile, RiskMember mem)
		{
			// The result starts as memberIncluded and flags are OR-ed in, so one member can carry
			// several reasons. For example, an agency worker in long-term absence, under a profile
			// with ExcludeAgency and ExcludeLongTermAbsence set, gets both memberExcluded_Agency
			// and memberExcluded_LongTermAbsense.
			var exclusion = ERiskExclusion.memberIncluded;

			if (mem == null)
			{
				exclusion |= ERiskExclusion.memberExcluded_NotWorker;
				return exclusion;
			}

			// A null state, which RiskMember leaves when the column is NULL or does not parse,
			// skips these rules; a value not listed below throws.
			if (mem.LastCardReadingState != null)
			{
				switch (mem.LastCardReadingState)
				{
					case ELastCardReadingState.include:
					case ELastCardReadingState.agency_exclude:
						//nothing to mark as excluded
						break;
					case ELastCardReadingState.long_term_absence:
						if (profile.ExcludeLongTermAbsence)
						{
							exclusion |= ERiskExclusion.memberExcluded_LongTermAbsense;
						}
						break;
					case ELastCardReadingState.not_driver:
						if (profile.ExcludeOfficeWorker)
						{
							exclusion |= ERiskExclusion.memberExcluded_OfficeNonDriver;
						}
						break;
					default:
						throw new RiskException("Unhandled enumerator: '{0}' on wtd_worker for mem_code='{1}'.", mem.LastCardReadingState, mem.MemCode);
				}
			}

			// A missing employee type counts as not a worker, whatever the profile settings.
			if (mem.EmployeeType == null)
			{
				exclusion |= ERiskExclusion.memberExcluded_NotWorker;
			}
			else
			{
				switch (mem.EmployeeType)
				{
					case EEmployeeType.permanent:
						//by default a company employes all its workers
						break;
					case EEmployeeType.agency:
						if (profile.ExcludeAgency)
						{
							exclusion |= ERiskExclusion.memberExcluded_Agency;
						}
						break;
					case EEmployeeType.casual:
						if (profile.ExcludeCasual)
						{
							exclusion |= ERiskExclusion.memberExcluded_Casual;
						}
						break;
					default:
						throw new Exception("Unhandeled enum: " + mem.EmployeeType);
				}
			}

			return exclusion;
		}

		public static bool IsExcluded(ISql sqlMain, int profileId, int memCode)
		{
			// Any flag at all makes the member excluded.
			return GetExcluded(sqlMain, profileId, memCode) != ERiskExclusion.memberIncluded;
		}

		public static bool IsExcluded(RkProfile profile, RiskMember mem)
		{
			return GetExcluded(profile, mem) != ERiskExclusion.memberIncluded;
		}

		#endregion single member

		#region batch

		private static readonly Dictionary<int, List<RiskExclusionCashItem>> _companyMembers = new Dictionary<int, List<RiskExclusionCashItem>>();
		private static readonly Dictionary<int, DateTime> _companyMembersLookupTime = new Dictionary<int, DateTime>();

		/// <summary>
		/// Populate the cache with all exclusion items of company related to profile.
		/// </summary>
		/// <param name="SqlMain"></param>
		/// <param name="profileId"></param>
		public static void PopulateCache(ISql sqlMain, int profileId)
		{
			// Drops only the list and its timestamp for this profile, so the call below rebuilds
			// the list; per-member items in _htMemCache are kept and reused while still young
			// enough.
			lock (_companyMembers) {
				if (_companyMembers.ContainsKey(profileId))
					_companyMembers.Remove(profileId);

				if (_companyMembersLookupTime.ContainsKey(profileId))
					_companyMembersLookupTime.Remove(profileId);
			}

			//will populate the cache
			GetExcluded_AllMembers(sqlMain, profileId);
		}

		/// <summary>
		/// Get all members of company (for profile) with their exclusion status according to profile settings.
		/// </summary>
		/// <param name="SqlMain"></param>
		/// <param name="profileId"></param>
		/// <returns></returns>
		public static List<RiskExclusionCashItem> GetExcluded_AllMembers(ISql sqlMain, int profileId)
		{
			lock (_companyMembers) {
				var now = DateTime.UtcNow;
				// The profile is read before the cache check, so an unknown profile throws even
				// when a list is cached.
				var profile = RkProfile.Select(sqlMain, profileId, true);

				if (profile == null)
					throw new RiskException("No such profile: '{0}'", profileId);

				//cache is valid
				if (_companyMembers.ContainsKey(profileId)
						&& _companyMembersLookupTime.ContainsKey(profileId)
						&& ((now - _companyMembersLookupTime[profileId]) < Cache.CacheSettings.MaxRiskCacheAge))
					return _companyMembers[profileId];

				// Each member goes through the per-member cache, so items in a newly built list
				// can already be close to MaxRiskCacheAge old.
				var lstMembers = RiskMember.Select_ByComp(sqlMain, profile.CompCode);

				var lstExclusions = new List<RiskExclusionCashItem>();
				foreach (var mem in lstMembers)
				{
					var status = RiskExclusion.GetExcluded_CacheItem(sqlMain, profileId, mem);
					lstExclusions.Add(status);
				}

				//save to cache
				if (_companyMembersLookupTime.ContainsKey(profileId))
					_companyMembersLookupTime[profileId] = now;
				else
					_companyMembersLookupTime.Add(profileId, now);

				if (_companyMembers.ContainsKey(profileId))
					_companyMembers[profileId] = lstExclusions;
				else
					_companyMembers.Add(profileId, lstExclusions);

				// The cached list instance itself is returned, here and on a cache hit, so callers
				// share it with the cache.
				return lstExclusions;
			}
		}

		/// <summary>
		/// Get result as a SQL where statement e.g. (101,104,109) accepted by most databases.
		/// </summary>
		/// <param name="SqlMain"></param>
		/// <param name="profileId"></param>
		/// <returns></returns>
		public static string GetExcluded_MemListString(ISql SqlMain, int profileId)
		{
			var sb = new StringBuilder();

			var lst = GetExcluded_AllMembers(SqlMain, profileId);
			// Returns null when the company has no members and also when none is excluded; with
			// members 101 and 109 excluded the result is "(101,109)".
			if (lst == null || lst.Count() == 0)
				return null;

			lst = lst.Where(x => x.RiskExclusion != ERiskExclusion.memberIncluded).ToList();
			if (lst.Count == 0)
				return null;

			return "(" + string.Join(",", lst.Select(x => x.Mem.MemCode.ToString()).ToArray()) + ")";
		}

		#region cache class

		/// <summary>
		/// Holds one computed result and its UTC computation time; ItemAge is measured from that
		/// time on every read, and GetExcluded_CacheItem compares it against MaxRiskCacheAge.
		/// </summary>
		public class RiskExclusionCashItem
		{
			public RiskMember Mem { get; private set; }
			public int ProfileId { get; set; }
			public DateTime CheckTime { get; private set; }
			public TimeSpan ItemAge { get { return DateTime.UtcNow - CheckTime; } }
			public ERiskExclusion RiskExclusion { get; private set; }

			public RiskExclusionCashItem(RiskMember mem, int profileId, ERiskExclusion riskExclusion)
			{
				Mem = mem;
				ProfileId = profileId;
				RiskExclusion = riskExclusion;
				CheckTime = DateTime.UtcNow;
			}

			public override string ToString()
			{
				return String.Format("[RiskExclusionItem mem='{0}' valid='{1}' age='{2}']", Mem.MemCode, RiskExclusion, ItemAge.MyTime());
			}

			public static string Key(int profileId, int memCode)
			{
				return profileId + "_" + memCode;
			}

			public string Key()
			{
				return Key(ProfileId, Mem.MemCode);
			}
		}

		#endregion cache class

		#endregion batch
	}
}
