/*
 * Keeps TgVehicle rows in memory under two indexes, one keyed by company code plus vehicle code
 * and one by vehicle id, so lookups by either key avoid repeated database selects. A miss in
 * either Get loads the row, wraps it in one item and stores that same item in the other index too
 * when that index has no entry yet. Entries expire lazily: a lookup that finds an item older than
 * CacheSettings.MaxTgVehicleCacheAge drops it from the index it searched and reloads. Both
 * dictionaries share one lock, and the database select runs while it is held, so concurrent
 * lookups wait on each other.
 */
using VelvoVex.Core.DAO.Objects;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VelvoVex.Core.DAO.Cache
{
    /// <summary>
    /// Holds a vehicle with a local-time creation stamp and a hit count that starts at 1; inside
    /// TgVehicleCache the name resolves to the nested class below, whose stamp is UTC.
    /// </summary>
    public class TgVehicleCacheItem
    {
        public DateTime Created { get; private set; }
        public TgVehicle Veh { get; private set; }
        public int Hits { get; private set; }

        internal TgVehicleCacheItem(TgVehicle veh)
        {
            Veh = veh;
            Created = DateTime.Now;
            Hits = 1;
        }

        internal void Inc()
        {
            Hits++;
        }

        public override string ToString()
        {
            return $"[TgVehicleCache created='{Created.MyDt()}' hist='{Hits}' veh='{Veh}' ]";
        }
    }

    /// <summary>
    /// Caches vehicles by company and vehicle code and by vehicle id
    /// </summary>
    public static class TgVehicleCache
    {
        /// <summary>
        /// Entry that both indexes can share; Created is UTC so it can be compared with
        /// DateTime.UtcNow minus the maximum age, and Hits counts the load plus each later cache
        /// hit.
        /// </summary>
        public class TgVehicleCacheItem
        {
            public DateTime Created { get; private set; }
            public TgVehicle Veh { get; private set; }
            public int Hits { get; private set; }

            internal TgVehicleCacheItem(TgVehicle veh)
            {
                Veh = veh;
                Created = DateTime.UtcNow;
                Hits = 1;
            }

            internal void Inc()
            {
                Hits++;
            }

            public override string ToString()
            {
                return $"[TgVehicleCache created='{Created.MyDt()}' hist='{Hits}' veh='{Veh}' ]";
            }
        }

        /// <summary>
        /// Keyed by the string that Key builds, e.g. company A1 and vehicle 77 give "A1_77".
        /// </summary>
        private static readonly Dictionary<string, TgVehicleCacheItem> _htVehCode = new Dictionary<string, TgVehicleCacheItem>();
        /// <summary>
        /// Keyed by VehRtid; it may hold the same item object as the code index.
        /// </summary>
        private static readonly Dictionary<int, TgVehicleCacheItem> _htVehRtid = new Dictionary<int, TgVehicleCacheItem>();
        private static readonly object _lock = new object();

        /// <summary>
        /// Both keys are needed because either index can hold an entry for the vehicle on its own.
        /// </summary>
        public static void Clear(string compCode, string vehCode, int vehRtid)
        {
            string ht1Key = Key(compCode, vehCode);
            lock (_lock)
            {
                if (_htVehCode.ContainsKey(ht1Key))
                    _htVehCode.Remove(ht1Key);
                if (_htVehRtid.ContainsKey(vehRtid))
                    _htVehRtid.Remove(vehRtid);
            }
        }

        /// <summary>
        /// Removes code-index entries whose key starts with compCode, matched as a plain string
        /// prefix.
        /// </summary>
        public static void Clear(string compCode)
        {
            lock (_lock)
                foreach (string k in _htVehCode.Keys.Where(x => x.StartsWith(compCode)).ToList())
                    _htVehCode.Remove(k);
        }

        public static void Clear()
        {
            lock (_lock)
            {
                _htVehCode.Clear();
                _htVehRtid.Clear();
            }
        }

        public static TgVehicle Get(string compCode, string vehCode)
        {
            using (var sqlMain = SqlConnections.OpenMain())
                return Get(sqlMain, compCode, vehCode);
        }
        public static TgVehicle Get(int vehRtid)
        {
            using (var sqlMain = SqlConnections.OpenMain())
                return Get(sqlMain, vehRtid);
        }

        private static string Key(string compCode, string vehCode) => $"{compCode}_{vehCode}";


        /// <summary>
        /// A null vehicle code returns null without touching the cache or the database.
        /// </summary>
        public static TgVehicle Get(ISql sqlMain, string compCode, string vehCode)
        {
            if (vehCode == null)
                return null;

            lock (_lock)
            {
                string ht1Key = Key(compCode, vehCode);
                if (_htVehCode.ContainsKey(ht1Key))
                {
                    TgVehicleCacheItem val1 = _htVehCode[ht1Key];
                    // With a 10-minute limit, an item created at 12:00 UTC and read at 12:11 gives
                    // maxAge 12:01, so Created is older and the item is dropped and reloaded.
                    DateTime maxAge = DateTime.UtcNow - CacheSettings.MaxTgVehicleCacheAge;
                    if (val1.Created < maxAge)
                        _htVehCode.Remove(ht1Key);
                    else
                    {
                        _htVehCode[ht1Key].Inc();
                        return _htVehCode[ht1Key].Veh;
                    }
                }

                // This is reached only on a miss or after the expired key was removed, so the Add
                // below never meets an existing key.
                TgVehicle veh = TgVehicle.Select(sqlMain, compCode, vehCode);
                if (veh == null)
                    return veh;

                var item = new TgVehicleCacheItem(veh);
                _htVehCode.Add(ht1Key, item);
                // If the id index already holds an item, that item stays there and the new one is
                // stored under the code key only.
                if (!_htVehRtid.ContainsKey(veh.VehRtid))
                    _htVehRtid.Add(veh.VehRtid, item);

                return veh;

            }
        }

        /// <summary>
        /// Mirrors the code lookup: search by id, expire or count a hit, otherwise reload and link
        /// the code key.
        /// </summary>
        public static TgVehicle Get(ISql sqlMain, int vehRtid)
        {
            lock (_lock)
            {
                if (_htVehRtid.ContainsKey(vehRtid))
                {
                    TgVehicleCacheItem val1 = _htVehRtid[vehRtid];
                    DateTime maxAge = DateTime.UtcNow - CacheSettings.MaxTgVehicleCacheAge;
                    if (val1.Created < maxAge)
                        _htVehRtid.Remove(vehRtid);
                    else
                    {
                        _htVehRtid[vehRtid].Inc();
                        return _htVehRtid[vehRtid].Veh;
                    }
                }

                TgVehicle? veh = null;
                veh = TgVehicle.Select(sqlMain, vehRtid);
                if (veh == null)
                    return veh;

                string ht1Key = Key(veh.CompCode, veh.VehCode);
                TgVehicleCacheItem item = new TgVehicleCacheItem(veh);
                _htVehRtid.Add(vehRtid, item);
                if (!_htVehCode.ContainsKey(ht1Key))
                    _htVehCode.Add(ht1Key, item);

                return veh;
            }
        }

        /// <summary>
        /// Copies the items of the code index into a new list, so changing the list leaves the
        /// dictionary as it is.
        /// </summary>
        public static List<TgVehicleCacheItem> GetCache()
        {
            List<TgVehicleCacheItem> ret = new List<TgVehicleCacheItem>();
            ret.AddRange(_htVehCode.Values);
            return ret;
        }
    }
}
