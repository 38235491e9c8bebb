using System;
using System.Collections.Generic;
using System.Linq;
using VelvoVex.Data.DataClients;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Core.DAO.Objects;

namespace VelvoVex.Core.DAO.Cache
{
    public static class RkItemEnumProfileCache
    {
        class CacheItem
        {
            public int ItemId { get; private set; }
            public RkItemEnumProfile[] Data { get; private set; }
            public DateTime ReadTime { get; private set; }
            public CacheItem(int itemId, RkItemEnumProfile[] data) {
                ItemId = itemId;
                Data = data;
                ReadTime = DateTime.UtcNow;
            }

            public override string ToString() {
                return string.Format("[CacheItem profileId='{0}' data.Count='{1}' readTime='{2}']", ItemId, Data.Length, this.ReadTime.MyDt());
            }
        }

        /// <summary>
        /// Entries expire after CacheSettings.MaxRiskCacheAge and are replaced on the next Get.
        /// </summary>
        private static readonly Dictionary<long, CacheItem> _ht = new Dictionary<long, CacheItem>();

        /// <summary>
        /// Gets the profile specific enum items for itemId
        /// </summary>
        /// <param name="sqlMain"></param>
        /// <param name="profileId"></param>
        /// <param name="itemId"></param>
        /// <returns></returns>
        public static RkItemEnumProfile[] Get(ISql sqlMain, int profileId, int itemId) {
            lock (_ht) {
                CacheItem ci;
                // profileId fills the high 32 bits and itemId the low ones. Example: profile 3,
                // item 5 gives 12884901893. Keys stay distinct for non-negative itemId.
                long key = ((long)profileId << 32) + itemId;
                if (_ht.ContainsKey(key)) {
                    ci = _ht[key];

                    //Is the item old in cache?
                    if (DateTime.UtcNow - ci.ReadTime > CacheSettings.MaxRiskCacheAge) {
                        //It is too old, remove from cache
                        _ht.Remove(key);
                    } else {
                        // Returns the cached array itself, shared by every caller.
                        return ci.Data;
                    }
                }

                //If we are here, we need to read the item from the DB
                ci = Get_Db(sqlMain, profileId, itemId);
                _ht.Add(key, ci);
                return ci.Data;
            }
        }

        private static CacheItem Get_Db(ISql sqlMain, int profileId, int itemId) {
            //Load a fresh copy
            string strWhere = "item_id = " + itemId + " AND profile_id = " + profileId;
            // A pair with no rows is cached as an empty array, not null.
            return new CacheItem(itemId, RkItemEnumProfile.SelectList(sqlMain, strWhere).ToArray());
        }
    }
}
