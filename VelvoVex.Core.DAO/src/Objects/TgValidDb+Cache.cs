/*
 * Keeps a process-wide, string-keyed store of TgValidDb records, registered with AutoCache on
 * construction, which supplies the maximum age. Entries expire lazily: Get checks the age and
 * blanks stale slots, and Set replaces them. Every access to the dictionary except Count happens
 * under a lock on the dictionary itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    partial class TgValidDb
    {
        #region AutoCache

        /// <summary>
        /// A single static instance, so registration with AutoCache happens once, and every Select
        /// and SelectList call shares the same entries.
        /// </summary>
        private static readonly Cache _cache = new Cache();

        private class Cache : IAutoCache
        {
            private readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();

            public Cache()
            {
                // The age limit comes from the registration call rather than being fixed here.
                MaxCacheAge = AutoCache.RegisterCache(this);
            }

            public IEnumerable<ICacheRec> Items
            {
                get
                {
                    lock (_items)
                    {
                        // Returns a snapshot so callers can enumerate outside the lock; keys that
                        // Get has expired hold null, so the snapshot can include null entries.
                        List<ICacheRec> rtList = new List<ICacheRec>(_items.Count);

                        foreach (var item in _items.Values)
                            rtList.Add(item);

                        return (rtList);
                    }
                }
            }

            public TimeSpan MaxCacheAge { get; set; }

            public string CacheTableName => "tg_valid_db";

            public void Flush()
            {
                lock (_items)
                {
                    _items.Clear();
                }
            }

            public int Count() => _items.Count();

            public TgValidDb Get(string cacheKey)
            {
                lock (_items)
                {
                    // A missing key, a blanked slot and an expired record all give null, and
                    // callers treat every one of them as a miss.
                    if (!_items.ContainsKey(cacheKey))
                        return null;

                    var cacheRec = _items[cacheKey];
                    if (cacheRec == null)
                        return null;

                    // For example, with a 10-minute limit, a record stored 11 minutes ago fails
                    // this check and its slot is blanked.
                    if (cacheRec.Age < MaxCacheAge)
                        return cacheRec.Item;

                    // The key stays in the dictionary with a null value, and the next Set for it
                    // replaces the value.
                    _items[cacheKey] = null;
                    return null;
                }
            }

            public void Set(string cacheKey, TgValidDb rec)
            {
                // A null rec is stored as a record with a null Item; Get then returns null, so the
                // next lookup queries again. Replacing an entry resets its age.
                var cacheRec = new CacheRec(cacheKey, rec);
                lock (_items)
                {
                    if (!_items.ContainsKey(cacheKey))
                        _items.Add(cacheKey, cacheRec);
                    else
                        _items[cacheKey] = cacheRec;
                }
            }

            public override string ToString() =>
                $"[Cache tableName='{CacheTableName}' items='{_items.Count}']";
        }

        private class CacheRec : ICacheRec
        {
            public string CacheKey { get; private set; }

            public TgValidDb Item { get; private set; }

            public object ItemAsObject => Item;

            public DateTime Created { get; private set; }

            /// <summary>
            /// Both sides use UTC, so changes to the local clock or time zone don't shift the age.
            /// </summary>
            public TimeSpan Age => DateTime.UtcNow - Created;

            public CacheRec(string cacheKey, TgValidDb rec)
            {
                CacheKey = cacheKey;

                Item = rec;
                Created = DateTime.UtcNow;
            }

            public override string ToString() =>
                $"[CacheItem created='{Created.MyDt()}' key='{CacheKey}']";
        }

        #endregion
    }
}
