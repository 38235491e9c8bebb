/*
 * Keeps an in-memory store of ErITmpCountMemSumParserCall records keyed by string, along with
 * table-qualified column names for the same table. One static Cache instance serves the whole
 * class. Its constructor registers it with AutoCache, and the value returned becomes the expiry
 * limit. Get hands back a stored record only while the record is younger than that limit.
 * Otherwise Get nulls the slot and reports a miss. Set stamps a fresh creation time on every
 * write. The primary-key Select and the list selects in the other partial use keys of the form
 * "PK_{id}".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    public partial class ErITmpCountMemSumParserCall
    {
        /// <summary>
        /// Shared by every caller in the process. Because it is a static field, it is built, and
        /// registered with AutoCache, on first use of the class.
        /// </summary>
        private static readonly Cache _cache = new Cache();

        /// <summary>Cache implementation</summary>
        private class Cache : IAutoCache
        {
            /// <summary>
            /// Maps a cache key to its record. A key can stay present with a null value after Get
            /// finds it expired, so ContainsKey alone does not mean a usable entry. The dictionary
            /// is also the lock object for Items, Flush, Get and Set.
            /// </summary>
            private readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();

            /// <summary>Constructor</summary>
            public Cache()
            {
                // The expiry limit comes from AutoCache.RegisterCache. Registration also hands
                // this instance to AutoCache.
                this.MaxCacheAge = AutoCache.RegisterCache(this);
            }

            public IEnumerable<ICacheRec> Items
            {
                get
                {
                    lock (_items)
                    {
                        // Copies the values into a new list while holding the lock, so callers
                        // enumerate a snapshot without holding it. Slots nulled by expiry are
                        // copied as null entries.
                        var res = new List<ICacheRec>(_items.Count);
                        foreach (CacheRec cur in _items.Values)
                        {
                            res.Add(cur);
                        }
                        return res;
                    }
                }
            }

            public TimeSpan MaxCacheAge { get; set; }

            public string CacheTableName { get { return "er_i_tmp_count_mem_sum_parser_call"; } }

            public void Flush()
            {
                lock (_items)
                {
                    // Removes every key, including expired null slots. The next Select with
                    // caching enabled reads from the database again.
                    _items.Clear();
                }
            }

            public int Count()
            {
                // Counts keys, so expired slots that hold null are included in the total.
                return _items.Count();
            }

            public ErITmpCountMemSumParserCall Get(string cacheKey)
            {
                lock (_items)
                {
                    // An unknown key and a nulled slot both give null, which Select treats as a
                    // miss.
                    if (!_items.ContainsKey(cacheKey))
                    {
                        return null;
                    }

                    CacheRec cacheRec = _items[cacheKey];
                    if (cacheRec == null)
                    {
                        return null;
                    }

                    // Example: with MaxCacheAge of 10 minutes, an entry set 9 minutes ago is
                    // returned. One set 11 minutes ago has its slot set to null, and the caller
                    // then reloads it from the database.
                    if (cacheRec.Age < this.MaxCacheAge)
                    {
                        return cacheRec.Item;
                    }

                    //too old - delete it
                    _items[cacheKey] = null;
                    return null;
                }
            }

            public void Set(string cacheKey, ErITmpCountMemSumParserCall rec)
            {
                // The entry's age starts when this wrapper is built. A null rec still produces a
                // wrapper, and Get later returns its null Item, which callers treat as a miss.
                CacheRec cacheRec = new CacheRec(cacheKey, rec);

                lock (_items)
                {
                    // New keys are added and existing keys are overwritten, including slots nulled
                    // by expiry. Either way the creation time is reset.
                    if (!_items.ContainsKey(cacheKey))
                    {
                        _items.Add(cacheKey, cacheRec);
                        return;
                    }

                    _items[cacheKey] = cacheRec;
                }
            }

            public override string ToString()
            {
                return $"[Cache tableName='{CacheTableName}' items='{_items.Count}']";
            }
        }

        /// <summary>
        /// Immutable wrapper that pairs the key and record with the UTC time the wrapper was
        /// created.
        /// </summary>
        private class CacheRec : ICacheRec
        {
            public string CacheKey { get; private set; }

            public ErITmpCountMemSumParserCall Item { get; private set; }

            public object ItemAsObject { get { return this.Item; } }

            public DateTime Created { get; private set; }

            public TimeSpan Age
            {
                get
                {
                    // Example: created at 12:00:00 UTC and read at 12:05:30 UTC gives an age of 5
                    // minutes 30 seconds. UTC keeps the result independent of the local time zone.
                    return DateTime.UtcNow - this.Created;
                }
            }


            public CacheRec(string cacheKey, ErITmpCountMemSumParserCall rec)
            {
                this.CacheKey = cacheKey;
                this.Item = rec;
                this.Created = DateTime.UtcNow;
            }

            public override string ToString()
            {
                return $"[CacheItem created='{Created.MyDt()}' key='{CacheKey}']";
            }
        }

        /// <summary>
        /// Column names quoted with backticks and qualified with the table name. They suit text
        /// passed as the where argument of SelectList and SelectList_WithJoin, where the table
        /// prefix keeps a name unambiguous next to joined tables.
        /// </summary>
        public static class SqlFieldNames
        {
            /// <summary>Render sql field name</summary>
            public static string Id { get { return "`er_i_tmp_count_mem_sum_parser_call`.`id`"; } }

            /// <summary>Render sql field name</summary>
            public static string T { get { return "`er_i_tmp_count_mem_sum_parser_call`.`t`"; } }

            /// <summary>Render sql field name</summary>
            public static string MemCode { get { return "`er_i_tmp_count_mem_sum_parser_call`.`mem_code`"; } }

            /// <summary>Render sql field name</summary>
            public static string CompCode { get { return "`er_i_tmp_count_mem_sum_parser_call`.`comp_code`"; } }

            /// <summary>Render sql field name</summary>
            public static string OpIdList { get { return "`er_i_tmp_count_mem_sum_parser_call`.`op_id_list`"; } }

            /// <summary>Render sql field name</summary>
            public static string StartPassed { get { return "`er_i_tmp_count_mem_sum_parser_call`.`start_passed`"; } }

            /// <summary>Render sql field name</summary>
            public static string StartUsed { get { return "`er_i_tmp_count_mem_sum_parser_call`.`start_used`"; } }

            /// <summary>Render sql field name</summary>
            public static string RecordsRead { get { return "`er_i_tmp_count_mem_sum_parser_call`.`records_read`"; } }

            /// <summary>Render sql field name</summary>
            public static string RecordsTDayStart { get { return "`er_i_tmp_count_mem_sum_parser_call`.`records_t_day_start`"; } }

            /// <summary>Render sql field name</summary>
            public static string RecordsTDayEnd { get { return "`er_i_tmp_count_mem_sum_parser_call`.`records_t_day_end`"; } }

            /// <summary>Render sql field name</summary>
            public static string CountWeekDeleted { get { return "`er_i_tmp_count_mem_sum_parser_call`.`count_week_deleted`"; } }

            /// <summary>Render sql field name</summary>
            public static string CountPeriodDeleted { get { return "`er_i_tmp_count_mem_sum_parser_call`.`count_period_deleted`"; } }

            /// <summary>Render sql field name</summary>
            public static string CountWeekAdded { get { return "`er_i_tmp_count_mem_sum_parser_call`.`count_week_added`"; } }

            /// <summary>Render sql field name</summary>
            public static string CountPeriodAdded { get { return "`er_i_tmp_count_mem_sum_parser_call`.`count_period_added`"; } }

            /// <summary>Render sql field name</summary>
            public static string DataWeeksCharged { get { return "`er_i_tmp_count_mem_sum_parser_call`.`data_weeks_charged`"; } }

            /// <summary>Render sql field name</summary>
            public static string ParseTSeconds { get { return "`er_i_tmp_count_mem_sum_parser_call`.`parse_t_seconds`"; } }

            /// <summary>Render sql field name</summary>
            public static string ErrorMessage { get { return "`er_i_tmp_count_mem_sum_parser_call`.`error_message`"; } }
        }
    }
}
