using VelvoVex.Core.DAO.Objects;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Core.DAO.Cache
{
    public static class Dcrs3ProcudreTemplateTemporalCache
    {
        //Cache definitions
        static private Dictionary<string, List<Dcrs3ProcedureTemplateAudit>?> _ht = new();
        /// <summary>
        /// This is the time of the last full clear, and it is shared by all keys.
        /// </summary>
        static private DateTime _dtLastClearCache = DateTime.UtcNow;

        /// <summary>
        /// Gets the most appropriated dcrs procedure template item to given date.
        /// </summary>
        /// <param name="sqlMain">
        /// The Sql client to be used in reads.
        /// </param>
        /// <param name="profileId">
        /// The current profile Id.
        /// </param>
        /// <param name="procedureId">
        /// The procedure template Id.
        /// </param>
        /// <param name="t">
        /// The current date, wich will be used to find the correct item.
        /// </param>
        /// <returns></returns>
        public static Dcrs3ProcedureTemplateAudit? Get(ISql sqlMain, int profileId, int procedureId, DateTime t)
        {
            List<Dcrs3ProcedureTemplateAudit>? items = null;
            if (items is null || items.Count == 0)
            {
                return null;
            }
            var temporalRead = items.Last();

            return temporalRead;
        }

        //Gets all the items, first check cache, then Database.
        private static List<Dcrs3ProcedureTemplateAudit>? GetAllData(ISql sqlMain, int profileId, int procedureId, DateTime t)
        {
            lock (_ht)
            {
                // The key includes the text of t, so each distinct date gets its own entry holding
                // the same rows.
                var keyString = profileId.ToString() + "_" + procedureId.ToString() + t.ToString();
                if (_ht.ContainsKey(keyString))
                {
                    var cached = _ht[keyString];
                    // The age here is measured back from t rather than from the current time.
                    var maxAge = t - CacheSettings.MaxDcrs3CacheAge;

                    //if cache expired
                    if (_dtLastClearCache < maxAge)
                    {
                        // Expiry drops every key at once, not only this one.
                        _ht.Clear();
                        _dtLastClearCache = DateTime.Now;
                    }
                    else
                    {
                        return cached;
                    }
                }

                //Filter by PROCEDURE> order by T DESC
                var sqlWhere = string.Format("profile_id={0} AND procedure_id={1} ORDER BY T DESC", profileId, procedureId);
                var allItems = Dcrs3ProcedureTemplateAudit.SelectList(sqlMain, sqlWhere, false);

                // Empty results are not stored, so a procedure with no rows is queried on every
                // call.
                if (allItems is not null && allItems.Count > 0)
                {
                    // Add is reached only when the key is absent or the map was just cleared.
                    _ht.Add(keyString, allItems);
                }

                return allItems;
            }
        }
    }
}
