/*
 * Answers point-in-time questions about links between levels and procedure templates, using audit
 * rows that each carry a time T and a Dml kind. Each public Get method loads every audit row for a
 * level, a procedure template or a pair under one shared lock, newest first, and caches the rows
 * in one of three static maps. Outside the lock it then picks, per link, the newest row at or
 * before the asked time and drops links whose row is a delete. All three maps share one clear
 * time, and an expired entry found by any lookup empties all of them before that lookup reloads.
 */
using VelvoVex.Core.DAO.Objects;
using VelvoVex.Data.DataClients;
using VelvoVex.Data.DataClients.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace VelvoVex.Core.DAO.Cache
{
    public static class Dcrs3LevelProcLnkTemporalCache
    {
        /// <summary>
        /// Keyed by the string built in GetAllData_ByBoth, template id then level id, so template 5
        /// and level 12 give "5_12"; each list holds that pair's rows newest first.
        /// </summary>
        private static Dictionary<string, List<Dcrs3LevelProcLnkAudit>> _htByBoth = new Dictionary<string, List<Dcrs3LevelProcLnkAudit>>();

        /// <summary>
        /// Outer key is a procedure template id, inner key a level id; filled by
        /// GetAllData_ByProedureTemplateId.
        /// </summary>
        private static Dictionary<int, Dictionary<int, List<Dcrs3LevelProcLnkAudit>>> _htByProcedureTemplateId = new Dictionary<int, Dictionary<int, List<Dcrs3LevelProcLnkAudit>>>();
        /// <summary>
        /// Outer key is a level id, inner key a procedure template id; filled by
        /// GetAllData_ByLevelId.
        /// </summary>
        private static Dictionary<int, Dictionary<int, List<Dcrs3LevelProcLnkAudit>>> _htByLevelId = new Dictionary<int, Dictionary<int, List<Dcrs3LevelProcLnkAudit>>>();
        /// <summary>
        /// Shared expiry mark for all three maps; it is compared only when a lookup hits a cached
        /// key, so time alone never clears an idle cache.
        /// </summary>
        private static DateTime _dtLastClearCache = DateTime.UtcNow;
        /// <summary>
        /// Guards all three maps and the clear time, and is held across the database query, so
        /// concurrent loads run one at a time.
        /// </summary>
        private static readonly object oLock = new object();

        /// <summary>
        /// Returns, for one level, the link to each procedure template as it stood at time t.
        /// </summary>
        public static List<Dcrs3LevelProcLnkAudit> Get_ByLevelId(ISql sqlMain, int levelId, DateTime t)
        {
            Dictionary<int, List<Dcrs3LevelProcLnkAudit>> htlevelList = GetAllData_ByLevelId(sqlMain, levelId);
            List<Dcrs3LevelProcLnkAudit> list = new List<Dcrs3LevelProcLnkAudit>();

            if (htlevelList == null || htlevelList.Count == 0)
                return list;

            foreach (var kvp in htlevelList)
            {
                // Each list is newest first, so the first row with T <= t is the state at t: with
                // rows at 10:00 and 09:00 and t = 09:30 the 09:00 row wins, while t = 08:00
                // matches none and the template is left out.
                Dcrs3LevelProcLnkAudit? pl = kvp.Value.Where(x => x.T <= t).FirstOrDefault();
                // When the state at t is a delete, the link did not exist then.
                if (pl != null && pl.Dml != EDml.delete)
                    list.Add(pl);
            }

            return list;
        }

        private static Dictionary<int, List<Dcrs3LevelProcLnkAudit>> GetAllData_ByLevelId(ISql sqlMain, int levelId)
        {
            lock (oLock)
            {
                if (_htByLevelId.ContainsKey(levelId))
                {
                    // Expiry is checked only on a hit; when expired, all three maps are emptied
                    // and control falls through to reload this level.
                    var dtExpire = DateTime.UtcNow - CacheSettings.MaxDcrs3CacheAge;
                    if (_dtLastClearCache < dtExpire)
                    {
                        _htByBoth.Clear();
                        _htByLevelId.Clear();
                        _htByProcedureTemplateId.Clear();
                        _dtLastClearCache = DateTime.UtcNow;
                    }
                    else
                    {
                        return _htByLevelId[levelId];
                    }
                }
                // The DESC ordering is what makes the FirstOrDefault picks in the public methods
                // return the latest row at or before t.
                string sWhere0 = string.Format("level_id={0} ORDER BY t DESC", levelId);
                List<Dcrs3LevelProcLnkAudit> cl = Dcrs3LevelProcLnkAudit.SelectList(sqlMain, sWhere0);
                Dictionary<int, List<Dcrs3LevelProcLnkAudit>> ht2 = new Dictionary<int, List<Dcrs3LevelProcLnkAudit>>();
                foreach (var item in cl)
                {
                    if (!ht2.ContainsKey(item.ProcedureTemplateId))
                    {
                        ht2.Add(item.ProcedureTemplateId, new List<Dcrs3LevelProcLnkAudit>());
                    }
                    ht2[item.ProcedureTemplateId].Add(item);
                }
                // An empty result is returned but not cached, so a level with no rows queries the
                // database on every call.
                if (ht2 != null && ht2.Count > 0)
                {
                    _htByLevelId.Add(levelId, ht2);
                }

                return ht2;
            }
        }

        /// <summary>
        /// Same as Get_ByLevelId with the roles swapped: returns, per level, the link to this
        /// procedure template as it stood at t.
        /// </summary>
        public static List<Dcrs3LevelProcLnkAudit> Get_ByProcedureTemplateId(ISql sqlMain, int profileTemplateId, DateTime t)
        {
            Dictionary<int, List<Dcrs3LevelProcLnkAudit>> htlevelList = GetAllData_ByProedureTemplateId(sqlMain, profileTemplateId);
            List<Dcrs3LevelProcLnkAudit> list = new List<Dcrs3LevelProcLnkAudit>();

            if (htlevelList == null || htlevelList.Count == 0)
                return list;

            foreach (var kvp in htlevelList)
            {
                Dcrs3LevelProcLnkAudit? pl = kvp.Value.Where(x => x.T <= t).FirstOrDefault();
                if (pl != null && pl.Dml != EDml.delete)
                    list.Add(pl);
            }

            return list;
        }

        private static Dictionary<int, List<Dcrs3LevelProcLnkAudit>> GetAllData_ByProedureTemplateId(ISql sqlMain, int procedureTemplateId)
        {
            lock (oLock)
            {
                // Expiry found through this map clears all three maps, as in GetAllData_ByLevelId.
                if (_htByProcedureTemplateId.ContainsKey(procedureTemplateId))
                {
                    var dtExpire = DateTime.UtcNow - CacheSettings.MaxDcrs3CacheAge;
                    if (_dtLastClearCache < dtExpire)
                    {
                        _htByBoth.Clear();
                        _htByProcedureTemplateId.Clear();
                        _htByLevelId.Clear();
                        _dtLastClearCache = DateTime.UtcNow;
                    }
                    else
                    {
                        return _htByProcedureTemplateId[procedureTemplateId];
                    }
                }
                string sWhere0 = string.Format("procedure_template_id={0} ORDER BY t DESC", procedureTemplateId);
                List<Dcrs3LevelProcLnkAudit> cl = Dcrs3LevelProcLnkAudit.SelectList(sqlMain, sWhere0);
                Dictionary<int, List<Dcrs3LevelProcLnkAudit>> ht2 = new Dictionary<int, List<Dcrs3LevelProcLnkAudit>>();
                foreach (var item in cl)
                {
                    if (!ht2.ContainsKey(item.LevelId))
                    {
                        ht2.Add(item.LevelId, new List<Dcrs3LevelProcLnkAudit>());
                    }
                    ht2[item.LevelId].Add(item);
                }
                if (ht2 != null && ht2.Count > 0)
                {
                    _htByProcedureTemplateId.Add(procedureTemplateId, ht2);
                }

                return ht2;
            }
        }

        /// <summary>
        /// Returns the pair's link row as it stood at t, or null when the pair has no rows, none at
        /// or before t, or the row at t is a delete.
        /// </summary>
        public static Dcrs3LevelProcLnkAudit? Get_ByBoth(ISql sqlMain, int profileTemplateId, int levelId, DateTime t)
        {
            List<Dcrs3LevelProcLnkAudit> lst = GetAllData_ByBoth(sqlMain, profileTemplateId, levelId);

            if (lst == null || lst.Count == 0)
                return null;

            Dcrs3LevelProcLnkAudit? result = lst.Where(x => x.T <= t).FirstOrDefault();
            if (result == null || result.Dml == EDml.delete)
                return null;
            return result;
        }

        private static List<Dcrs3LevelProcLnkAudit> GetAllData_ByBoth(ISql sqlMain, int profileTemplateId, int levelId)
        {
            lock (oLock)
            {
                string tempProfileLevelKey = profileTemplateId.ToString() + "_" + levelId.ToString();
                if (_htByBoth.ContainsKey(tempProfileLevelKey))
                {
                    var dtExpire = DateTime.UtcNow - CacheSettings.MaxDcrs3CacheAge;
                    if (_dtLastClearCache < dtExpire)
                    {
                        _htByBoth.Clear();
                        _htByProcedureTemplateId.Clear();
                        _htByLevelId.Clear();
                        _dtLastClearCache = DateTime.UtcNow;
                    }
                    else
                    {
                        return _htByBoth[tempProfileLevelKey];
                    }
                }
                string sWhere0 = string.Format("procedure_template_id={0} AND level_id={1} ORDER BY t DESC", profileTemplateId, levelId);
                List<Dcrs3LevelProcLnkAudit> c2 = Dcrs3LevelProcLnkAudit.SelectList(sqlMain, sWhere0);
                // Only non-empty results are cached; an empty or null result goes back to
                // Get_ByBoth, which turns it into null.
                if (c2 != null && c2.Count > 0)
                {
                    _htByBoth.Add(tempProfileLevelKey, c2);
                }

                return c2;
            }
        }
    }

}
