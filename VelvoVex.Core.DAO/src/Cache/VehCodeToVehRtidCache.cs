/*
 * Maps company code plus vehicle code to the vehicle id, caching the result of a direct select on
 * tg_vehicle. Entries share the vehicle cache's maximum age and are reloaded on the first lookup
 * after they expire, while Clear drops one pair when a vehicle changes. Every access holds the
 * lock on the dictionary, including the database read.
 */
using VelvoVex.Core.DAO.Objects;
using VelvoVex.Data.DataClients.Interface;
using System;
using System.Collections.Generic;

namespace VelvoVex.Core.DAO.Cache
{
    public static class VehCodeToVehRtidCache 
    {
        private class CacheData
        {
            public string Key { get; private set; }
            public int VehRtid { get; private set; }
            public DateTime ReadTime { get; private set; }
            /// <summary>
            /// Measured against UtcNow, matching how ReadTime is stamped.
            /// </summary>
            public TimeSpan Age => DateTime.UtcNow - ReadTime;

            public CacheData(string key, int vehRtid)
            {
                Key = key;
                VehRtid = vehRtid;
                ReadTime = DateTime.UtcNow;
            }

            public override string ToString()
            {
                return $"[CacheData key='{Key}' vehRtid='{VehRtid}' readTime='{ReadTime.MyDt()}']";
            }
        }
        private static readonly Dictionary<string, CacheData> _ht = new Dictionary<string, CacheData>();

        /// <summary>
        /// Call to flush cache on a vehicle change
        /// </summary>
        /// <param name="compCode"></param>
        /// <param name="vehCode"></param>
        public static void Clear(string compCode, string vehCode)
        {
            lock (_ht)
            {
                string key = Key(compCode, vehCode);
                // Dictionary.Remove returns false for a missing key, so clearing a vehicle that
                // isn't cached does nothing.
                _ht.Remove(key);
            }
        }

        /// <summary>
        /// Same format as TgVehicleCache's key, e.g. "A1_77".
        /// </summary>
        private static string Key(string compCode, string vehCode) => $"{compCode}_{vehCode}";

        public static int Get(ISql sqlMain, string compCode, string vehCode)
        {
            lock (_ht)
            {
                string key = Key(compCode, vehCode);
                CacheData cache;
                if (_ht.ContainsKey(key))
                {
                    cache = _ht[key];
                    // Only an age strictly above the limit expires, e.g. with a 10-minute limit an
                    // entry read exactly 10 minutes ago is still returned.
                    if (cache.Age > CacheSettings.MaxTgVehicleCacheAge)
                        _ht.Remove(key);
                    else
                    {
                        return cache.VehRtid;
                    }
                }

                // Whatever Get_Db returns is cached and returned as it is.
                cache = new CacheData(key, Get_Db(sqlMain, compCode, vehCode));
                if (cache != null)
                    _ht.Add(key, cache);

                return cache.VehRtid;
            }
        }

        private static int Get_Db(ISql sqlMain, string compCode, string vehCode)
        {
            // Both codes are escaped by the connection before they are joined into the query.
            string q = "SELECT veh_rtid FROM tg_vehicle WHERE comp_code = " + sqlMain.Esc(compCode) + " AND veh_code = " + sqlMain.Esc(vehCode);
            return sqlMain.ExecScInt(q);
        }
    }
}
