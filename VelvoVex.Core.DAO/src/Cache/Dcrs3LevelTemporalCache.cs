/*
 * Serves a profile's level audit rows as they stood at a given time, either every level of the
 * profile (GetAll) or one level (Get). Each path loads rows from the database on first use and
 * caches them in its own static map, then picks the row valid at t. Rows in the grouped map are
 * ordered oldest first and scanned forward, while rows in the single-level map are newest first
 * and the first one at or before t is taken. An expired entry found by either path empties both
 * maps and resets the shared clear time before reloading.
 */
using VelvoVex.Core.DAO.Objects;
using VelvoVex.Data.DataClients;
using VelvoVex.Data.DataClients.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VelvoVex.Core.DAO.Cache
{
    /// <summary>
    /// Static cache of level audit rows per profile. The grouped map and the single-level map share
    /// one clear time; a method that touches both maps locks the grouped map first.
    /// </summary>
    public static class Dcrs3LevelTemporalCache
    {
        /// <summary>
        /// Keyed by "profileId_level" from GetAllData_Single; decimal.ToString keeps scale, so 1.5
        /// and 1.50 give different keys and separate entries.
        /// </summary>
        private static Dictionary<string, List<Dcrs3LevelAudit>> _htSingleLevel = new Dictionary<string, List<Dcrs3LevelAudit>>();

        /// <summary>
        /// Outer key is a profile id, inner key the row's LevelId as a decimal; each list is
        /// ordered by t ascending.
        /// </summary>
        private static Dictionary<int, Dictionary<decimal, List<Dcrs3LevelAudit>>> _htAllProfileLevelsGrouped = new Dictionary<int, Dictionary<decimal, List<Dcrs3LevelAudit>>>();
        private static DateTime _dtLastClearCache = DateTime.UtcNow;

        /// <summary>
        /// Empties both maps under both locks in the documented order; the clear time is left
        /// unchanged.
        /// </summary>
        public static void Clear()
        {
            lock (_htAllProfileLevelsGrouped)
            lock (_htSingleLevel)
            {
                _htAllProfileLevelsGrouped.Clear();
                _htSingleLevel.Clear();
            }
        }

        /// <summary>
        /// Returns null when the profile has no audit rows at all, and an empty list when rows
        /// exist but no level is live at t.
        /// </summary>
        public static List<Dcrs3LevelAudit>? GetAll(ISql sqlMain, int profileId, DateTime t)
        {
            Dictionary<decimal, List<Dcrs3LevelAudit>> allLevels = GetAllData_Profile(sqlMain, profileId);

            if (allLevels == null)
                return null;

            List<Dcrs3LevelAudit> lst = new List<Dcrs3LevelAudit>();
            foreach (var kvp in allLevels)
            {
                Dcrs3LevelAudit? bestOne = null;
                foreach (Dcrs3LevelAudit item in kvp.Value)
                {
                    // Rows are ascending by t, so the first row after t ends the scan and bestOne
                    // holds the last live row at or before t; for an insert at 09:00, an update at
                    // 10:00 and t = 09:30, the 09:00 row is kept.
                    if (item.T > t)
                        break;

                    // A delete met before passing t leaves this level out of the result unless a
                    // later row at or before t re-creates it.
                    if (item.Dml == EDml.delete)
                    {
                        bestOne = null;
                        continue;
                    }

                    bestOne = item;
                }

                if (bestOne != null)
                    lst.Add(bestOne);

                // Orders the result by LevelDecimalId ascending.
                lst.Sort(CompareByLevelDecimal);
            }

            return lst;
        }

        private static int CompareByLevelDecimal(Dcrs3LevelAudit x, Dcrs3LevelAudit y)
        {
            return x.LevelDecimalId.CompareTo(y.LevelDecimalId);
        }

        private static Dictionary<decimal, List<Dcrs3LevelAudit>> GetAllData_Profile(ISql sqlMain, int profileId)
        {
            lock (_htAllProfileLevelsGrouped)
            {
                // Expiry is checked only on a hit; when expired, the single-level map is cleared
                // under its own lock, taken after this one, and the profile is reloaded below.
                if (_htAllProfileLevelsGrouped.ContainsKey(profileId))
                {
                    Dictionary<decimal, List<Dcrs3LevelAudit>> al2 = _htAllProfileLevelsGrouped[profileId];
                    var dtExpire = DateTime.UtcNow - CacheSettings.MaxDcrs3CacheAge;
                    if (_dtLastClearCache < dtExpire)
                    {
                        lock (_htSingleLevel)
                        {
                            _htSingleLevel.Clear();
                        }
                        _htAllProfileLevelsGrouped.Clear();
                        _dtLastClearCache = DateTime.UtcNow;
                    }
                    else
                        return al2;
                }

                string sWhere0 = string.Format("profile_id={0} ORDER BY t", profileId);
                List<Dcrs3LevelAudit> c2Grouped = Dcrs3LevelAudit.SelectList(sqlMain, sWhere0);

                // A profile with no rows is not cached and yields null, so it is queried again on
                // each call.
                if (c2Grouped == null || c2Grouped.Count == 0)
                    return null;

                Dictionary<decimal, List<Dcrs3LevelAudit>> htLevels = new Dictionary<decimal, List<Dcrs3LevelAudit>>();
                foreach (Dcrs3LevelAudit item in c2Grouped)
                {
                    if (!htLevels.ContainsKey(item.LevelId))
                    {
                        htLevels.Add((decimal)item.LevelId, new List<Dcrs3LevelAudit>());
                    }
                    htLevels[(decimal)item.LevelId].Add(item);
                }

                _htAllProfileLevelsGrouped.Add(profileId, htLevels);

                return htLevels;
            }
        }

        /// <summary>
        /// Returns the row for one level at t, or null when none exists at or before t or the row
        /// at t is a delete.
        /// </summary>
        public static Dcrs3LevelAudit? Get(ISql sqlMain, int profileId, decimal level, DateTime t)
        {
            List<Dcrs3LevelAudit> lst = GetAllData_Single(sqlMain, profileId, level);

            if (lst == null || lst.Count == 0)
                return null;

            // Rows are newest first, so the first with T <= t is the state at t.
            Dcrs3LevelAudit? retItem = lst.Where(x => x.T <= t).FirstOrDefault();
            if (retItem == null || retItem.Dml == EDml.delete)
                return null;

            return retItem;
        }

        private static List<Dcrs3LevelAudit> GetAllData_Single(ISql sqlMain, int profileId, decimal level)
        {
            // Both locks are held because expiry found here clears the grouped map too.
            lock (_htAllProfileLevelsGrouped)
            lock (_htSingleLevel)
            {
                string tempProfileLevelKey = profileId.ToString() + "_" + level.ToString();
                if (_htSingleLevel.ContainsKey(tempProfileLevelKey))
                {
                    List<Dcrs3LevelAudit> al2 = _htSingleLevel[tempProfileLevelKey];
                    var dtExpire = DateTime.UtcNow - CacheSettings.MaxDcrs3CacheAge;
                    if (_dtLastClearCache < dtExpire)
                    {
                        _htSingleLevel.Clear();
                        _htAllProfileLevelsGrouped.Clear();
                        _dtLastClearCache = DateTime.UtcNow;
                    }
                    else
                        return al2;
                }
                string sWhere0 = string.Format("profile_id={0} AND level={1} ORDER BY t DESC", profileId, level);
                List<Dcrs3LevelAudit> c2 = Dcrs3LevelAudit.SelectList(sqlMain, sWhere0);
                if (c2 != null && c2.Count > 0)
                {
                    _htSingleLevel.Add(tempProfileLevelKey, c2);
                }

                return c2;
            }
        }

        /// <summary>
        /// Drops only the profile's grouped entry; its single-level entries stay until expiry or
        /// Clear.
        /// </summary>
        internal static void ClearProfile(int profileId)
        {
            lock (_htAllProfileLevelsGrouped)
            {
                if (_htAllProfileLevelsGrouped.ContainsKey(profileId))
                {
                    _htAllProfileLevelsGrouped.Remove(profileId);
                }
            }
        }
    }
}
