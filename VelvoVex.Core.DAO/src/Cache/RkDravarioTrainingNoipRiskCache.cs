using System;
using System.Collections.Generic;
using System.Linq;
using VelvoVex.Core.DAO.Objects;
using VelvoVex.Data.DataClients;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Core.DAO.Cache
{
    public static class RkDravarioTrainingNoipRiskCache
    {
        /// <summary>
        /// Public and mutable. An entry older than this is re-read on its next lookup.
        /// </summary>
        public static TimeSpan MaxCacheAge = TimeSpan.FromHours(2);

        private static readonly Dictionary<string, PyramidNoipRiskCacheItem> _ht = new Dictionary<string, PyramidNoipRiskCacheItem>();
        private class PyramidNoipRiskCacheItem
        {
            public string Key { get; private set; }
            public RkDravarioTrainingNoipRisk Rec { get; private set; }
            public DateTime TRead { get; private set; }
            /// <summary>
            /// Measured on each read from the time the row was loaded.
            /// </summary>
            public TimeSpan Age { get { return DateTime.UtcNow - TRead; } }

            public PyramidNoipRiskCacheItem(RkDravarioTrainingNoipRisk rec) {
                this.Rec = rec;
                this.Key = GetKey(rec.ProfileId, rec.Status, rec.Offence, rec.OfficialOutcome);
                TRead = DateTime.UtcNow;
            }

            public static string GetKey(int profileId, ENoipStatus status, string offence, string officialOutcome) {
                // Example: profile 12 gives "12-" followed by the status name, the offence and the
                // outcome, joined by "-".
                return profileId + "-" + status + "-" + offence + "-" + officialOutcome;
            }
        }

        public static RkDravarioTrainingNoipRisk Get(ISql sqlPar, int profileId, ENoipStatus status, string offence, string officialOutcome) {
            lock (_ht) {
                string key = PyramidNoipRiskCacheItem.GetKey(profileId, status, offence, officialOutcome);

                //Check the cache
                PyramidNoipRiskCacheItem hit;

                //Check the cache
                if (_ht.ContainsKey(key)) {
                    // A fresh hit is returned as is. A stale one is removed and re-read below.
                    hit = _ht[key];

                    //Is the item old in cache?
                    if (hit.Age < MaxCacheAge) //No, return it from cache.
                        return hit.Rec;

                    //Remove from cache because its too old
                    _ht.Remove(key);
                }

                ////At this point, there is no cache record, so try reading from the database.

                hit = Get_Db(sqlPar, profileId, status, offence, officialOutcome);
                //No record found
                if (hit == null)
                    return null;

                //Cache it locally
                _ht.Add(key, hit);

                //Return it
                return hit.Rec;
            }
        }

        //Done without locks because its only called by the one that implements it.
        private static PyramidNoipRiskCacheItem Get_Db(ISql sqlPar, int profileId, ENoipStatus status, string offence, string officialOutcome) {
            // Runs inside the caller's lock. A missing row gives null and is never cached, so it
            // is queried again each time.
            RkDravarioTrainingNoipRisk rec = RkDravarioTrainingNoipRisk.Select(sqlPar, profileId, status, offence, officialOutcome);
            if (rec == null)
                return null;

            return new PyramidNoipRiskCacheItem(rec);
        }

        public static void Flush() {
            lock (_ht) {
                _ht.Clear();
            }
        }
    }
}
