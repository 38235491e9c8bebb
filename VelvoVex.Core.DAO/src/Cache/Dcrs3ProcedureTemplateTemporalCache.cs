/*
 * Caches a procedure template's audit rows per profile and returns the row in force at a given
 * time. It reads from the database when an entry is missing, null or expired. Entries are keyed
 * "profileId_templateId", one clear time governs expiry for all of them, and every access locks on
 * the dictionary itself.
 */
using VelvoVex.Core.DAO.Objects;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Core.DAO.Cache
{
    public static class Dcrs3ProcedureTemplateTemporalCache
    {
        static private Dictionary<string, List<Dcrs3ProcedureTemplateAudit>?> _ht = new();
        static private DateTime _dtLastClearCache = DateTime.UtcNow;

        /// <summary>
        /// Rows are newest first, so the first with T at or before t is the template's state then;
        /// null when none is that old or that row is a delete.
        /// </summary>
        public static Dcrs3ProcedureTemplateAudit? Get(ISql sqlMain, int profileId, int procedureTemplateId, DateTime t)
        {
            List<Dcrs3ProcedureTemplateAudit>? items = GetAllData(sqlMain, profileId, procedureTemplateId);
            if (items is null || items.Count == 0)
            {
                return null;
            }
            var temporalRead = items.Where(x => x.T <= t).FirstOrDefault();

            if (temporalRead is null || temporalRead.Dml == EDml.delete)
            {
                return null;
            }
            return temporalRead; //returns null if no item for the date
        }

        private static List<Dcrs3ProcedureTemplateAudit>? GetAllData(ISql sqlMain, int profileId, int procedureTemplateId)
        {
            lock (_ht)
            {
                var keyString = profileId.ToString() + "_" + procedureTemplateId.ToString();
                // A null value, left by expiry or ClearProfile, is treated as a miss.
                if (_ht.ContainsKey(keyString) && _ht[keyString] != null)
                {
                    var cached = _ht[keyString];
                    var maxAge = DateTime.UtcNow - CacheSettings.MaxDcrs3CacheAge;

                    //if cache expired
                    if (_dtLastClearCache < maxAge)
                    {
                        // Expiry nulls every value instead of removing keys. The key list is
                        // copied first, so the loop does not enumerate the dictionary while
                        // writing to it.
                        foreach (var k in _ht.Keys.ToArray())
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

                var sqlWhere = string.Format("profile_id={0} AND procedure_template_id={1} ORDER BY t DESC", profileId, procedureTemplateId);
                var allItems = Dcrs3ProcedureTemplateAudit.SelectList(sqlMain, sqlWhere, false);

                // Empty results are not stored, so a template with no rows reaches the database on
                // each call.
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
        /// Example: profile 7 gives prefix "7_", which matches "7_15" but not "70_15"; matching
        /// entries are nulled, not removed.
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

        /// <summary>
        /// Returns the cache dictionary itself, not a copy.
        /// </summary>
        public static Dictionary<string, List<Dcrs3ProcedureTemplateAudit>?> GetAll()
        {
            return _ht;
        }
    }
}
