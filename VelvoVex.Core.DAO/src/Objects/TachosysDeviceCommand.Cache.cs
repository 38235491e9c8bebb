/*
 * Keeps TachosysDeviceCommand records in memory under string keys and stamps each entry with its
 * creation time, so that a read older than MaxCacheAge is thrown away. The single Cache instance
 * registers itself with AutoCache when it is built and takes MaxCacheAge from that call's return
 * value. Get and Set lock the dictionary. An expired entry is overwritten with null rather than
 * removed, so its key stays in the dictionary.
 */
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;

using System;
using System.Linq;
using System.Collections.Generic;

namespace VelvoVex.Core.DAO.Objects {
    public partial class TachosysDeviceCommand {

        /// <summary>
        /// One static instance serves the whole class, so every Select and SelectList call shares
        /// these entries.
        /// </summary>
        private static readonly Cache _cache = new Cache();

        private class Cache : IAutoCache {
            private readonly Dictionary<string,CacheRec> _items = new Dictionary<string,CacheRec>();
            public Cache() {
                MaxCacheAge = AutoCache.RegisterCache(this);
            }

            public IEnumerable<ICacheRec> Items {
                get {
                    // The values are copied into a new list while the lock is held, so callers
                    // iterate a snapshot and do not hold the lock.
                    lock(_items) {
                        List<ICacheRec> cs = new List<ICacheRec>(_items.Count);
                        foreach(var i in _items.Values) {
                            if (i != null) cs.Add(i);
                        }
                        return cs;
                    }
                }
            }

            public TimeSpan MaxCacheAge { get; set; }

            public string CacheTableName {
                get {
                    return "tachosys_device_command";
                }
            }

            public void Flush() {
                lock(_items) {
                     _items.Clear();
                }
            }

            public int Count() {
                // The count covers every key, including keys whose entries have expired and been
                // set to null.
                return _items.Count();
            }

            public TachosysDeviceCommand Get(string cacheKey) {
                lock(_items) {
                    if (!_items.ContainsKey(cacheKey)) return null;
                    CacheRec cr = _items[cacheKey];
                    if (cr == null) return null;
                    // Age is measured from UtcNow at each read. For example, with MaxCacheAge at 5
                    // minutes, an entry created 6 minutes ago fails this test and is cleared.
                    if (cr.Age < MaxCacheAge) {
                        return cr.Item;
                    }
                    // The key is kept with a null value; Items skips it and a later Set replaces
                    // it.
                    _items[cacheKey] = null;
                    return null;
                }
            }

            public void Set(string cacheKey, TachosysDeviceCommand rec) {
                // A null rec is stored as a record whose Item is null. Get then returns null for
                // it, exactly as for a miss.
                CacheRec cr = new CacheRec(cacheKey, rec);
                lock(_items) {
                    if (!_items.ContainsKey(cacheKey)) {
                        _items.Add(cacheKey, cr);
                        return;
                    }
                    _items[cacheKey] = cr;
                }
            }

            public override string ToString() {
                return $"[Cache tableName='{CacheTableName}' items='{_items.Count}']";
            }
        }

        private class CacheRec : ICacheRec {
            public string CacheKey { get; private set; }
            public TachosysDeviceCommand Item { get; private set; }
            public object ItemAsObject { get { return Item; } }
            public DateTime Created { get; private set; }
            /// <summary>
            /// Age is computed on every access, so no timer is needed to expire entries.
            /// </summary>
            public TimeSpan Age { get { return DateTime.UtcNow - Created; } }
            public CacheRec(string cacheKey, TachosysDeviceCommand rec) {
                CacheKey = cacheKey;
                Item = rec;
                Created = DateTime.UtcNow;
            }
            public override string ToString() {
                return $"[CacheItem created='{Created.MyDt()}' key='{CacheKey}']";
            }
        }
    }
}
