using System;
using System.Collections.Generic;
using System.Linq;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Core.DAO.Cache
{
    /// <summary>
    /// Stores which vehicles have Falcon (Live Mobile) data stored in database, refreshed after MaxAge
    /// Keyed by comp_code, veh_code
    /// </summary>
    public static class VehWithFalconDataCache
    {
        /// <summary>
        /// Unlike the other caches, age is tracked per entry from the moment it was read.
        /// </summary>
        public static readonly TimeSpan MaxAge = TimeSpan.FromHours(2);     // this should be the maximum cache age for tg_vehicle rows  too

        /// <summary>
        /// Keyed by compCode + "_" + vehCode.
        /// </summary>
        private static readonly Dictionary<string, VehWithFalconDataCacheRec>  _htVeh = new Dictionary<string, VehWithFalconDataCacheRec>();

        // ---------------------------------------------------------------------------------------

        private class VehWithFalconDataCacheRec
        {
            public string CompCode   { get; private set; } 
            public string VehCode    { get; private set; } 
            public DateTime DtRecord { get; private set; }  
            public bool DoesExist    { get; private set; }        

            public VehWithFalconDataCacheRec(string compCode, string vehCode, bool doesExist)
            {
                CompCode  = compCode;
                VehCode   = vehCode;
                DoesExist = doesExist;
                DtRecord  = DateTime.UtcNow;
            }

            public TimeSpan Age
            {
                get { return DateTime.UtcNow - DtRecord; }
            }

            public override string ToString()
            {
                return string.Format("[VehWithFalconDataCacheRec comp='{0}' veh='{1}' exists='{2}']", CompCode, VehCode, DoesExist);
            }
        }

        public static void Clear(string compCode, string vehCode)
        {
            string key = Key(compCode, vehCode);
            lock (_htVeh)
            {
                if (_htVeh.ContainsKey(key))
                    _htVeh.Remove(key);     // it was in cache
            }
        }

        public static void Clear(string compCode)
        {
            lock (_htVeh)
            {
                // Matches by prefix, so clearing "AB" also removes entries of a company "ABC".
                foreach (var x in _htVeh.Keys.Where(x => x.StartsWith(compCode)).ToList())
                {   // note:  using ToList to copy because we are changing the collection as we iterate them
                    _htVeh.Remove(x);
                }
            }
        }

        private static string Key(string compCode, string vehCode)
        {
            return compCode + "_" + vehCode;
        }

        // ------------------------------------------------------------------------------------------

        /// <summary>
        /// Does this vehicle have data stored in Falcon?   ie fl_veh_state row where comp_code and veh_code match and veh_rtid non-zero
        /// If changes have been made since cache has expired - those will not be detected by cache.
        /// </summary>
        /// <returns>False indicates NO data.      True indicates there is some data.</returns>
        public static bool Exists(ISql sqlPar, string compCode, string vehCode)
        {
            string key = Key(compCode, vehCode);
            lock (_htVeh)
            {
                if (_htVeh.ContainsKey(key))
                {
                    VehWithFalconDataCacheRec vwfdcr = _htVeh[key];
                    // A false result is cached as well. Falcon data added later still reads as
                    // absent until the entry is older than MaxAge.
                    if (vwfdcr.Age < MaxAge)
                        return vwfdcr.DoesExist;    // cache hit
                    else
                        _htVeh.Remove(key);                     // cache too old - get fresh data
                }
                // The database query runs inside the lock, so all lookups wait on it.
                bool doesExist = Exists_db(sqlPar, compCode, vehCode);
                _htVeh.Add(key, new VehWithFalconDataCacheRec(compCode, vehCode, doesExist));
                return doesExist;
            }
        }

        private static bool Exists_db(ISql sqlPar, string compCode, string vehCode)
        {   // 02-sep-2024 this is what we decided to use as a Exist Condition ie veh_rtid non-zero
            string sqlSel = "SELECT veh_rtid FROM fl_veh_state WHERE comp_code = " + sqlPar.Esc(compCode) + " AND veh_code = " + sqlPar.Esc(vehCode);
            int? vehRtid = sqlPar.ExecScIntN(sqlSel);
            // No row (null) and a veh_rtid of 0 both count as no data.
            if (vehRtid.HasValue && vehRtid.Value != 0)
                return true;
            return false;
        }
    }
}
