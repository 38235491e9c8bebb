/*
 * Answers point-in-time questions over procedure item audit rows. Each lookup loads the matching
 * rows from the database newest first and keeps them in a static dictionary. It then takes, per
 * item, the first row with T at or before the requested time, and drops items whose row at that
 * time is a delete. Four dictionaries cache rows by member, by procedure, by template and by
 * procedure and template pair, all under one lock that is also held during database reads. Member
 * records expire one by one by age; the other three are emptied together once the shared clear
 * time is too old, which is checked only on a cache hit.
 */
using VelvoVex.Core.DAO.Objects;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Core.DAO.Cache
{
    public static class Dcrs3ProcedureItemTemporalCache
    {
        /// <summary>
        /// Returns each procedure and template pair's state for the member at time t.
        /// Get_ByMemberCode gives rows newest first, so the first row of a pair with T at or before
        /// t is its version at t. Example: pair (5,2) has rows at 10:00 (update) and 09:00
        /// (insert); with t at 09:30 the 09:00 row is kept, and with t at 08:00 no row qualifies
        /// and the pair is absent. A pair whose version at t is a delete is absent too.
        /// </summary>
        public static Dictionary<ProcedureTemplate, Dcrs3ProcedureItemAudit?> Get_ByMemberCode_Grouped(
            ISql sqlPar, int profileId, int memCode, DateTime t)
        {
            var items = Get_ByMemberCode(sqlPar, profileId, memCode, t);

            var htResult = new Dictionary<ProcedureTemplate, Dcrs3ProcedureItemAudit?>();
            foreach (var item in items)
            {
                // ProcedureTemplate compares by value, so rows of the same pair share one key, and
                // once a pair is added its later rows are skipped.
                var key = new ProcedureTemplate(item);
                if (!htResult.ContainsKey(key))
                {
                    var temporalRead = items.Where(x => x.ProcedureId == item.ProcedureId && x.ProcedureTemplateId == item.ProcedureTemplateId && x.T <= t).FirstOrDefault();

                    if (temporalRead is not null && temporalRead.Dml != EDml.delete)
                    {
                        htResult.Add(key, temporalRead);
                    }
                }
            }
            return htResult;
        }

        /// <summary>
        /// Rows per procedure and template pair, keyed "procId_templateId"; only non-empty lists
        /// are stored.
        /// </summary>
        private static readonly Dictionary<string, List<Dcrs3ProcedureItemAudit>?> _htByBoth = new();
        /// <summary>
        /// Member records keyed "profileId_memCode"; ClearProfile sets entries to null, and a null
        /// entry is reloaded on the next read.
        /// </summary>
        private static readonly Dictionary<string, MemRec?> _htByMember = new();
        /// <summary>
        /// Rows by procedure id, then grouped by template id, each inner list newest first.
        /// </summary>
        private static readonly Dictionary<int, Dictionary<int, List<Dcrs3ProcedureItemAudit>?>?> _htByProcedureId = new();
        /// <summary>
        /// Rows by template id, then grouped by procedure id, each inner list newest first.
        /// </summary>
        private static readonly Dictionary<int, Dictionary<int, List<Dcrs3ProcedureItemAudit>?>?> _htByTemplateId = new();
        /// <summary>
        /// Clear time shared by the three dictionaries above; member records use their own read
        /// time instead.
        /// </summary>
        private static DateTime _dtLastClearCache = DateTime.UtcNow;
        private static readonly object oLock = new();

        /// <summary>
        /// Dictionary key for a procedure and template pair; Equals and GetHashCode both use the
        /// two ids, so equal pairs find the same entry.
        /// </summary>
        public class ProcedureTemplate : IComparable<ProcedureTemplate>
        {
            public int ProcedureId { get; private set; }
            public int TemplateId { get; private set; }

            public ProcedureTemplate(Dcrs3ProcedureItemAudit item)
            {
                ProcedureId = item.ProcedureId;
                TemplateId = item.ProcedureTemplateId;
            }

            public override int GetHashCode()
            {
                // Example: procedure 12 and template 3 hash the text "12_3".
                return (ProcedureId.ToString() + "_" + TemplateId.ToString()).GetHashCode();
            }

            public override string ToString()
            {
                return string.Format("[ProfileTemplate procedure='{0}' template='{1}']", ProcedureId, TemplateId);
            }

            public override bool Equals(object? obj)
            {
                if (obj is not ProcedureTemplate)
                {
                    return false;
                }

                ProcedureTemplate other = (ProcedureTemplate)obj;
                if (other.ProcedureId != ProcedureId)
                {
                    return false;
                }
                if (other.TemplateId != TemplateId)
                {
                    return false;
                }
                return true;
            }

            public int CompareTo(ProcedureTemplate? other)
            {
                var result = ProcedureId.CompareTo(other.ProcedureId);
                if (result != 0)
                {
                    return result;
                }
                return TemplateId.CompareTo(other.TemplateId);
            }
        }

        /// <summary>
        /// One member's rows, newest first, stamped with the UTC time of the read so each record's
        /// age is checked on its own.
        /// </summary>
        private class MemRec
        {
            public int ProfileId { get; private set; }
            public int MemCode { get; private set; }
            public DateTime TRead { get; private set; }
            public List<Dcrs3ProcedureItemAudit> Items { get; private set; }

            public TimeSpan Age
            {
                get => DateTime.UtcNow - TRead;
            }

            public MemRec(int profileId, int memCode, List<Dcrs3ProcedureItemAudit> items)
            {
                ProfileId = profileId;
                MemCode = memCode;
                TRead = DateTime.UtcNow;
                Items = items;
            }
        }

        /// <summary>
        /// Returns all of a member's rows newest first: from the cache if the record is younger
        /// than CacheSettings.MaxDcrs3CacheAge, otherwise from the database. The list returned is
        /// the instance held in the cache.
        /// </summary>
        public static List<Dcrs3ProcedureItemAudit> Get_ByMemberCode(ISql sqlPar, int profileId, int memCode, DateTime t)
        {
            MemRec? memRec = null;

            // Example: profile 7 and member 42 give "7_42", the form ClearProfile matches by
            // prefix.
            var cacheKey = profileId.ToString() + "_" + memCode.ToString();
            lock (oLock)
            {
                if (_htByMember.ContainsKey(cacheKey))
                {
                    memRec = _htByMember[cacheKey];
                    // An expired record is removed so the reload below replaces it; a null entry
                    // left by ClearProfile also falls through to the reload.
                    if (memRec is not null && memRec.Age > CacheSettings.MaxDcrs3CacheAge)
                    {
                        _htByMember.Remove(cacheKey);
                        memRec = null;
                    }
                }
                if (memRec is null)
                {
                    //this a cohort read
                    memRec = Get_ByMemberCode_Db(sqlPar, profileId, memCode);
                    // The key can still exist with a null value, so the indexer is used there
                    // instead of Add, which would throw on a duplicate key.
                    if (!_htByMember.ContainsKey(cacheKey))
                    {
                        _htByMember.Add(cacheKey, memRec);
                    }
                    else
                    {
                        _htByMember[cacheKey] = memRec;
                    }
                }
            }
            return memRec.Items;
        }

        private static MemRec Get_ByMemberCode_Db(ISql sqlPar, int profileId, int memCode)
        {   
            // Newest-first order is what every later FirstOrDefault relies on to pick the latest
            // row at or before a time.
            var sqlWhere = "profile_id = " + profileId.ToString() + " AND mem_code = " + memCode.ToString() + " ORDER BY t DESC";
            var list = Dcrs3ProcedureItemAudit.SelectList(sqlPar, sqlWhere, false);
            return new MemRec(profileId, memCode, list);
        }

        /// <summary>
        /// Returns each procedure's latest row under the template at or before t, skipping deletes.
        /// Null means the template has no rows at all; an empty list means rows exist but none is
        /// in force at t.
        /// </summary>
        public static List<Dcrs3ProcedureItemAudit>? Get_ByTemplateId(ISql sqlMain, int templateId, DateTime t)
        {
            Dictionary<int, List<Dcrs3ProcedureItemAudit>?>? htProcedureIdItems = GetAllData_ByTemplateId(sqlMain, templateId);
            if (htProcedureIdItems is null || htProcedureIdItems.Count == 0)
            {
                return null;
            }

            var list = new List<Dcrs3ProcedureItemAudit>();
            foreach (var kvp in htProcedureIdItems)
            {
                var temporalRead = kvp.Value.Where(x => x.T <= t).FirstOrDefault();

                if (temporalRead is not null && temporalRead.Dml != EDml.delete)
                {
                    list.Add(temporalRead);
                }
            }
            return list;
        }

        /// <summary>
        /// Returns the template's rows grouped by procedure id, from the cache or the database. A
        /// hit found after the shared clear time has expired empties all three shared dictionaries
        /// and reloads.
        /// </summary>
        private static Dictionary<int, List<Dcrs3ProcedureItemAudit>?>? GetAllData_ByTemplateId(ISql sqlMain, int templateId)
        {
            lock (oLock)
            {
                if (_htByTemplateId.ContainsKey(templateId))
                {
                    // Example: with a 10 minute limit at 12:00, maxAge is 11:50, so a clear time
                    // of 11:45 counts as expired.
                    var maxAge = DateTime.UtcNow - CacheSettings.MaxDcrs3CacheAge;

                    //if cache expired
                    if (_dtLastClearCache < maxAge)
                    {
                        _htByBoth.Clear();
                        _htByProcedureId.Clear();
                        _htByTemplateId.Clear();
                        _dtLastClearCache = DateTime.UtcNow;
                    }
                    else
                    {
                        return _htByTemplateId[templateId];
                    }
                }

                var sqlWhere = string.Format("procedure_template_id={0} ORDER BY t DESC", templateId);
                var list = Dcrs3ProcedureItemAudit.SelectList(sqlMain, sqlWhere, false);

                var htResult = new Dictionary<int, List<Dcrs3ProcedureItemAudit>?>();
                foreach (var item in list)
                {
                    if (!htResult.ContainsKey(item.ProcedureId))
                    {
                        htResult.Add(item.ProcedureId, new List<Dcrs3ProcedureItemAudit>());
                    }
                    htResult[item.ProcedureId]!.Add(item);
                }

                // Empty results are not cached, so a template with no rows reaches the database on
                // each call. Add cannot clash here: the key was either absent or the dictionary
                // was just cleared.
                if (htResult is not null && htResult.Count > 0)
                {
                    _htByTemplateId.Add(templateId, htResult);
                }

                return htResult;
            }
        }

        /// <summary>
        /// Like Get_ByTemplateId with the roles swapped: the latest row per template under the
        /// procedure at or before t, deletes skipped, null when no rows exist.
        /// </summary>
        public static List<Dcrs3ProcedureItemAudit>? Get_ByProcedureId(ISql sqlMain, int procedureId, DateTime t)
        {
            Dictionary<int, List<Dcrs3ProcedureItemAudit>?>? htResult = GetAllData_ByProcedureId(sqlMain, procedureId);
            if (htResult is null || htResult.Count == 0)
            {
                return null;
            }

            var list = new List<Dcrs3ProcedureItemAudit>();
            foreach (var kvp in htResult)
            {
                var temporalRead = kvp.Value.Where(x => x.T <= t).FirstOrDefault();

                if (temporalRead is not null && temporalRead.Dml != EDml.delete)
                {
                    list.Add(temporalRead);
                }
            }
            return list;
        }

        private static Dictionary<int, List<Dcrs3ProcedureItemAudit>?>? GetAllData_ByProcedureId(ISql sqlMain, int procedureId)
        {
            lock (oLock)
            {
                if (_htByProcedureId.ContainsKey(procedureId))
                {
                    var maxAge = DateTime.UtcNow - CacheSettings.MaxDcrs3CacheAge;

                    //if cache expired
                    if (_dtLastClearCache < maxAge)
                    {
                        _htByBoth.Clear();
                        _htByProcedureId.Clear();
                        _htByTemplateId.Clear();
                        _dtLastClearCache = DateTime.UtcNow;
                    }
                    else
                    {
                        return _htByProcedureId[procedureId];
                    }
                }

                var sqlWhere = string.Format("procedure_id={0} ORDER BY t DESC", procedureId);
                var list = Dcrs3ProcedureItemAudit.SelectList(sqlMain, sqlWhere, false);

                var htResult = new Dictionary<int, List<Dcrs3ProcedureItemAudit>?>();
                foreach (var item in list)
                {
                    if (!htResult.ContainsKey(item.ProcedureTemplateId))
                    {
                        htResult.Add(item.ProcedureTemplateId, new List<Dcrs3ProcedureItemAudit>());
                    }
                    htResult[item.ProcedureTemplateId]!.Add(item);
                }

                if (htResult is not null && htResult.Count > 0)
                {
                    _htByProcedureId.Add(procedureId, htResult);
                }

                return htResult;
            }
        }

        /// <summary>
        /// Returns the pair's latest row at or before t, or null when it has no rows, none is that
        /// old, or that row is a delete.
        /// </summary>
        public static Dcrs3ProcedureItemAudit? Get(ISql sqlPar, int procId, int procTemplateId, DateTime t)
        {
            List<Dcrs3ProcedureItemAudit>? allItems = GetAllData(sqlPar, procId, procTemplateId);
            if (allItems is null || allItems.Count == 0)
            {
                return null;
            }

            var temporalRead = allItems.Where(x => x.T <= t).FirstOrDefault();

            if (temporalRead is null || temporalRead.Dml == EDml.delete)
            {
                return null;
            }
            return temporalRead; //returns null if no item for the date
        }

        private static List<Dcrs3ProcedureItemAudit>? GetAllData(ISql sqlPar, int procId, int procTemplateId)
        {
            lock (oLock)
            {
                var cacheKey = procId.ToString() + "_" + procTemplateId.ToString();

                if (_htByBoth.ContainsKey(cacheKey))
                {
                    var cached = _htByBoth[cacheKey];
                    var maxAge = DateTime.UtcNow - CacheSettings.MaxDcrs3CacheAge;

                    //if cache expired
                    if (_dtLastClearCache < maxAge)
                    {
                        _htByBoth.Clear();
                        _htByTemplateId.Clear();
                        _htByProcedureId.Clear();
                        _dtLastClearCache = DateTime.UtcNow;
                    }
                    else
                    {
                        return cached;
                    }
                }

                var sqlWhere = string.Format("procedure_id={0} AND procedure_template_id={1} ORDER BY t DESC", procId, procTemplateId);
                var allItems = Dcrs3ProcedureItemAudit.SelectList(sqlPar, sqlWhere, false);

                if (allItems is not null && allItems.Count > 0)
                {
                    _htByBoth.Add(cacheKey, allItems);
                }

                return allItems;
            }
        }

        /// <summary>
        /// Nulls the profile's member records by key prefix: "7_" matches "7_42" but not "70_1",
        /// because the underscore ends the prefix. The other three caches are not keyed by profile,
        /// so they are emptied completely.
        /// </summary>
        public static void ClearProfile(int profileId)
        {
            lock (oLock)
            {
                var sProfileId = profileId.ToString() + "_";
                var htProcs = _htByMember.Keys.Where(x => x.StartsWith(sProfileId)).ToList();
                foreach (var memKey in htProcs)
                {
                    _htByMember[memKey] = null;
                }
                _htByTemplateId.Clear();
                _htByProcedureId.Clear();
                _htByBoth.Clear();
            }
        }
    }
}
