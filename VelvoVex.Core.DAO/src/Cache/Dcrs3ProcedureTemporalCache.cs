/*
 * Caches procedure audit rows per profile, procedure and member code, keyed
 * "profileId_procId_memCode", and returns the row in force at a given time. Expiry uses one clear
 * time for the whole dictionary, and every access locks on the dictionary itself.
 */
using VelvoVex.Core.DAO.Objects;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Core.DAO.Cache
{
    public static class Dcrs3ProcedureTemporalCache
    {
        static private Dictionary<string, List<Dcrs3ProcedureAudit>?> _ht = new();
        /// <summary>
        /// Starting at DateTime.MinValue puts the clear time past the age limit, so the first cache
        /// hit nulls every entry and reloads from the database; each clear then restarts the clock.
        /// </summary>
        static private DateTime _dtLastClearCache = DateTime.MinValue;

        public static Dcrs3ProcedureAudit? Get(ISql sqlMain, int profileId, int procId, int memCode, DateTime t)
        {
            List<Dcrs3ProcedureAudit>? items = GetAllData(sqlMain, profileId, procId, memCode);
            if (items is null || items.Count == 0)
            {
                return null;
            }

            // Rows are newest first, so this picks the latest row at or before t; rows at 10:00
            // and 09:00 with t at 09:30 give the 09:00 row.
            var temporalRead = items.Where(x => x.T <= t).FirstOrDefault();

            if (temporalRead is null || temporalRead.Dml == EDml.delete)
            {
                return null;
            }
            return temporalRead; //returns null if no item for the date
        }

        private static List<Dcrs3ProcedureAudit>? GetAllData(ISql sqlMain, int profileId, int procId, int memCode)
        {
            lock (_ht)
            {
                var keyString = profileId.ToString() + "_" + procId.ToString() + "_" + memCode.ToString();
                // A null value, set by expiry or ClearProfile, counts as a miss and leads to a
                // database read.
                if (_ht.ContainsKey(keyString) && _ht[keyString] != null)
                {
                    var maxAge = DateTime.UtcNow - CacheSettings.MaxDcrs3CacheAge;
                    var cached = _ht[keyString];

                    //if cache expired
                    if (_dtLastClearCache < maxAge)
                    {
                        foreach (var k in _ht.Keys)
                        {
                            _ht[k] = null;
                        }
                        _dtLastClearCache = DateTime.UtcNow;
                    }
                    else
                    {
                        return cached;
                    }
                }

                //Filter by PROCEDURE, for MEMMCODE order by T DESC
                var sqlWhere = string.Format("profile_id={0} AND proc_id={1} AND mem_code={2} ORDER BY T DESC", profileId, procId, memCode);
                var allItems = Dcrs3ProcedureAudit.SelectList(sqlMain, sqlWhere);

                // The key may exist with a null value, so it is overwritten instead of added;
                // empty results are not cached.
                if (allItems is not null && allItems.Count > 0)
                {
                    if (_ht.ContainsKey(keyString))
                    {
                        _ht[keyString] = allItems;
                    }
                    else
                    {
                        _ht.Add(keyString, allItems);
                    }
                }

                return allItems;
            }
        }

        /// <summary>
        /// Nulls entries whose key starts with the profile id and an underscore, leaving other
        /// profiles and the clear time as they are.
        /// </summary>
        public static void ClearProfile(int profileId)
        {
            lock (_ht)
            {
                var sProfileId = profileId.ToString() + "_";
                var htProcs = _ht.Keys.Where(x => x.StartsWith(sProfileId)).ToList();
                foreach (var memKey in htProcs)
                {
                    _ht[memKey] = null;
                }
            }
        }
    }
}
