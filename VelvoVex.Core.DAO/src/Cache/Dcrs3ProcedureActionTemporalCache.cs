/*
 * Caches audit rows per profile and action and returns the row valid at a given time, or null when
 * the row at that time is a delete. Entries are invalidated by setting their value to null instead
 * of removing the key, either all at once on expiry or per profile through ClearProfile. A null
 * value counts as a miss, and the pair is then reloaded from the database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelvoVex.Core.DAO.Objects;
using VelvoVex.Data.DataClients;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Core.DAO.Cache
{
    public static class Dcrs3ProcedureActionTemporalCache
    {
        private static Dictionary<string, List<Dcrs3ProcedureActionAudit>> _ht = new Dictionary<string, List<Dcrs3ProcedureActionAudit>>();
        private static DateTime _dtLastClearCache = DateTime.UtcNow;

        public static Dcrs3ProcedureActionAudit? Get(ISql sqlMain, int profileId, int actionId, DateTime t)
        {
            List<Dcrs3ProcedureActionAudit> lst = GetAllData(sqlMain, profileId, actionId);

            if (lst == null || lst.Count == 0)
                return null;

            // Rows are newest first, so the first with T <= t is the action's state at t.
            Dcrs3ProcedureActionAudit? retItem = lst.Where(x => x.T <= t).FirstOrDefault();
            if (retItem == null || retItem.Dml == EDml.delete)
                return null;

            return retItem;
        }

        private static List<Dcrs3ProcedureActionAudit> GetAllData(ISql sqlMain, int profileId, int actionId)
        {
            lock (_ht)
            {
                string tempProfileLevelKey = profileId.ToString() + "_" + actionId.ToString();
                // A key whose value was nulled by expiry or ClearProfile counts as a miss.
                if (_ht.ContainsKey(tempProfileLevelKey) && _ht[tempProfileLevelKey] != null)
                {
                    List<Dcrs3ProcedureActionAudit> al2 = _ht[tempProfileLevelKey];
                    var dtExpire = DateTime.UtcNow - CacheSettings.MaxDcrs3CacheAge;
                    if (_dtLastClearCache < dtExpire)
                    {
                        // Every entry is nulled, including this one, which is then reloaded below.
                        foreach (string key in _ht.Keys)
                        {
                            _ht[key] = null;
                        }
                        _dtLastClearCache = DateTime.UtcNow;
                    }
                    else
                        return al2;
                }
                string sWhere0 = string.Format("profile_id={0} AND action_id={1} ORDER BY t DESC", profileId, actionId);
                List<Dcrs3ProcedureActionAudit> c2 = Dcrs3ProcedureActionAudit.SelectList(sqlMain, sWhere0);
                // An empty result is not stored, so a nulled entry stays null and the pair is
                // queried on each call.
                if (c2 != null && c2.Count > 0)
                {
                    if (_ht.ContainsKey(tempProfileLevelKey))
                        _ht[tempProfileLevelKey] = c2;
                    else
                        _ht.Add(tempProfileLevelKey, c2);
                }

                return c2;
            }
        }

        public static void ClearProfile(int profileId)
        {
            lock (_ht)
            {
                // The trailing underscore keeps profile 1 from matching keys of profile 12, such
                // as "12_7".
                string sProfileId = profileId.ToString() + "_";
                List<string> lst = _ht.Keys.Where(x => x.StartsWith(sProfileId)).ToList();
                foreach (string item in lst)
                {
                    _ht[item] = null;
                }

            }
        }
    }
}
