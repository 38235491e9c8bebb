/*
 * Reads and writes key/value rows in the registry table through an in-memory cache. The whole
 * cache is emptied at once when it is older than MaxCacheAge, not per entry. A read with useCache
 * false skips the expiry check and the lookup but still stores the fresh value. SetValue writes to
 * the database first and then updates the cache.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using VelvoVex.Data.DataClients;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Core.DAO.Cache
{
    public static class RegistryCache
    {
        private static readonly Dictionary<string, string> _htRegistry = new Dictionary<string, string>();
        private static readonly Object _lock = new Object();

        /// <summary>
        /// Public and mutable; a new value is used from the next cached GetValue call onwards.
        /// </summary>
        public static TimeSpan MaxCacheAge = TimeSpan.FromHours(1);
        /// <summary>
        /// Starting at MinValue makes the first cached read clear the cache and start the timer.
        /// </summary>
        private static DateTime _dtLastClear = DateTime.MinValue;

        /// <summary>
        /// Clears the cache.
        /// </summary>
        public static void Clear() {
            // Does not reset the timer, so the next expiry still counts from the last automatic
            // clear.
            lock (_lock) {
                _htRegistry.Clear();
            }
        }

        public static string GetValue(ISql sql, string key, bool useCache = true) {
            lock (_lock) {
                //Control the cache
                if (useCache) {
                    // Age counts from the last clear, not from when an entry was stored: with one
                    // hour, a value cached 59 minutes after a clear is dropped about a minute
                    // later.
                    if (DateTime.UtcNow - _dtLastClear > MaxCacheAge) {
                        _htRegistry.Clear();
                        _dtLastClear = DateTime.UtcNow;
                    }

                    if (_htRegistry.ContainsKey(key))
                        return _htRegistry[key];
                }

                string query = "SELECT value FROM registry WHERE key_name = " + sql.Esc(key);
                string val = sql.ExecScString(query);

                // Null or empty results are not cached, so a missing key is queried on every call.
                if (!String.IsNullOrEmpty(val)) {
                    if (_htRegistry.ContainsKey(key))
                        _htRegistry[key] = val;                        
                    else
                        _htRegistry.Add(key, val);
                }
                return val;
            }
        }

        /// <summary>
        /// Sets the val in registry.value 
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="key"></param>
        /// <param name="val"></param>
        public static void SetValue(ISql sql, string key, string val) {
            if (String.IsNullOrEmpty(key))
                throw new Exception("'key' is not defined.");

            // Rejecting empty values means every stored value is one that GetValue would also
            // cache.
            if (String.IsNullOrEmpty(val))
                throw new Exception("'val' is not defined.");

            lock (_lock) {
                string query = String.Format("REPLACE INTO registry (key_name, value) VALUES ({0},{1})", sql.Esc(key), sql.Esc(val));
                // If this write throws, the cache below is left unchanged.
                sql.ExecNon(query);

                //Update cache
                if (_htRegistry.ContainsKey(key))
                    _htRegistry[key] = val;
                else
                    _htRegistry.Add(key, val);
            }
        }
    }
}
