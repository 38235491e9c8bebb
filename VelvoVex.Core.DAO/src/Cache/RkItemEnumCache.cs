using System;
using System.Collections.Generic;
using System.Linq;
using VelvoVex.Data.DataClients;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Core.DAO.Objects;

namespace VelvoVex.Core.DAO.Cache
{
    public static class RkItemEnumCache
    {
        class CacheItem
        {
            public int ItemId { get; private set; }
            public RkItemEnum[] Data { get; private set; }
            public DateTime ReadTime { get; private set; }
            public CacheItem(int itemId, RkItemEnum[] data) {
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
        private static readonly Dictionary<int, CacheItem> _ht = new Dictionary<int, CacheItem>();

        //Select all the enum items for itemId    
        public static RkItemEnum[] Get(ISql sqlMain, int itemId) {
            lock (_ht) {
                CacheItem ci;
                if (_ht.ContainsKey(itemId)) {
                    ci = _ht[itemId];

                    //Is the item old in cache?
                    if (DateTime.UtcNow - ci.ReadTime > CacheSettings.MaxRiskCacheAge) {
                        //It is too old, remove from cache
                        _ht.Remove(itemId);
                    } else {
                        // Returns the cached array itself, shared by every caller.
                        return ci.Data;
                    }
                }

                //If we are here, we need to read the item from the DB
                ci = Get_Db(sqlMain, itemId);
                // Add cannot clash, because the key is absent or was just removed.
                _ht.Add(itemId, ci);
                return ci.Data;
            }
        }

        private static CacheItem Get_Db(ISql sqlMain, int itemId) {
            //Load a fresh copy
            string strWhere = "item_id = " + itemId;
            // An item with no rows is cached as an empty array, not null.
            return new CacheItem(itemId, RkItemEnum.SelectList(sqlMain, strWhere).ToArray());
        }
    }
}
