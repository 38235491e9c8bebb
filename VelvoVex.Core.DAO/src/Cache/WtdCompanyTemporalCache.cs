using System;
using System.Collections.Generic;
using System.Linq;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Core.DAO.Objects;

namespace VelvoVex.Core.DAO.Cache
{
    /*
     * 23-jan-2012 Created
     * Why no WtdCompanyCache or WtdCompanyTemporalCache - ??
     * -> Because WtdCompanyCache exists and is in use by the main projects
     * Note:  the WtdCompanyCache only stores the most recent record
     * 
     */ 
    public static class WtdCompanyTemporalCache
    {
        public class WtdCompanyTemporalCacheItem
        {
            public DateTime Created { get; private set; }
            public TimeSpan Age { get { return DateTime.UtcNow - Created; } }
            public int Hits { get; private set; }
            public List<WtdCompanyAudit> Items { get; private set; }
            public string Key { get; private set; }     // comp_code + "_" + comp_letter

            internal WtdCompanyTemporalCacheItem(string key, List<WtdCompanyAudit> items)
            {
                Items = items;
                Created = DateTime.UtcNow;
                Key = key;
                Hits = 1;
            }

            public void Inc()
            {
                Hits++;
            }

            public override string ToString()
            {
                return string.Format("[WtdCompanyTemporalCache created='{0}' key='{1}' hits='{2}' items='{3}' ]", 
                    Created.MyDt(), Key, Hits, Items.Count);
            }
        }

        private static Dictionary<string, WtdCompanyTemporalCacheItem> _ht = new Dictionary<string, WtdCompanyTemporalCacheItem>();

        // ---------------

        /// <summary>
        /// Yields what the company data was at the time noted (ie looks at audit) NOT _current_values.
        /// </summary>
        public static WtdCompanyAudit Get(ISql sqlMain, string compCode, string compLetter, DateTime t)
        {
            // The list is in descending t order: the first item is the newest and the last is the
            // oldest.
            List<WtdCompanyAudit> lst = GetAllData(sqlMain, compCode, compLetter);    
            if (lst == null || lst.Count == 0)
                return null;

            WtdCompanyAudit tail = lst.Last();      // just check it first
            // A t earlier than every audit record returns the oldest record rather than null.
            // Example: records at T=30, 20 and 10 give the T=10 record for t=5, and the T=20
            // record for t=25.
            if (tail.T > t)
                return tail;        // the case wtd_company_audit has not siince been updated / or there is no addit record for that time (use original values)
            // The tail check above guarantees at least one record with T <= t, so this is never
            // null here.
            return lst.Where(x => x.T <= t).FirstOrDefault();    // will stop at first due to sort above       - this is the common path
        }

       
        private static List<WtdCompanyAudit> GetAllData(ISql sqlMain, string compCode, string compLetter)
        {   
            lock (_ht)
            {   
                string key = compCode + "_" + compLetter;
                if (_ht.ContainsKey(key))
                {
                    WtdCompanyTemporalCacheItem wci = _ht[key];
                    // Entries expire individually. An entry exactly at the limit is still served,
                    // unlike WtdCompanyCache, which uses a strict comparison the other way.
                    if (wci.Age > CacheSettings.MaxCompanyCacheAge)
                    {   // it is old - get an updated version
                        _ht.Remove(key);
                    }
                    else
                    {
                        wci.Inc();
                        return wci.Items;
                    }
                }
                List<WtdCompanyAudit> lst = GetAllData_Db(sqlMain, compCode, compLetter);  // sorted desc on t
                // An empty result is not cached, so a company with no audit rows is read again on
                // each call.
                if (lst != null && lst.Count > 0)
                    _ht.Add(key, new WtdCompanyTemporalCacheItem(key, lst));
                return lst;
            }
        }

        private static List<WtdCompanyAudit> GetAllData_Db(ISql sqlMain, string compCode, string compLetter)
        {
            // Get depends on ORDER BY t DESC.
            string sqlCond = "online_code = " + sqlMain.Esc(compCode) + " AND comp_letter = " + sqlMain.Esc(compLetter) + " ORDER BY t DESC";
            return WtdCompanyAudit.SelectList(sqlMain, sqlCond);
        }

        public static void Clear(string compCode)
        {
            lock (_ht)
            {
                // Matches by prefix, so "AB" removes every letter of "AB" and also every key of
                // "ABC".
                foreach (var x in _ht.Keys.Where(x => x.StartsWith(compCode)).ToList())
                {   // note:  using ToList to copy because we are changing the collection as we iterate them
                    _ht.Remove(x);
                }
            }
        }
    }
}
