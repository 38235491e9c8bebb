/*
 * Caches, per company and vehicle, whether tg_vehicle's veh_rule is anything other than "none".
 * Answers come from memory where possible, and the whole cache is cleared once it is older than
 * two hours.
 */
using System;
using System.Collections.Generic;
using VelvoVex.Data.DataClients.Lib;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Core.DAO.EarnedRecognition
{
    internal static class VehRuleSetCache
    {
        private static readonly Dictionary<string, bool> _htVehCodeValid = new();

        private static readonly TimeSpan _MaxCacheAge = TimeSpan.FromHours(2);
        private static          DateTime _lastCacheWipe = DateTime.UtcNow;


        public static bool IsVehicleRuleSet(ISql sql, string compCode, string vehCode)
        {
            string Key() => compCode + "_" + vehCode;


            bool IsVehicleRuleSet_Db()
            {
                string
                    query =
                        @"SELECT veh_rule FROM tg_vehicle WHERE veh_code = "
                        + SqlBase.esc(vehCode)
                        + " AND comp_code = "
                        + SqlBase.esc(compCode);

                return sql.ExecScString(query) != "none";
            }


            string key = Key();

            lock (_htVehCodeValid)
            {
                if (_htVehCodeValid.ContainsKey(key))
                {
                    // Expiry is checked only on a cache hit. Once two hours have passed since the
                    // last wipe, the whole cache is cleared and this key is re-read from the
                    // database; a miss never triggers a wipe.
                    if (DateTime.UtcNow - _lastCacheWipe > _MaxCacheAge)
                    {
                        _htVehCodeValid.Clear();
                        _lastCacheWipe = DateTime.UtcNow;
                    }
                    else
                        return _htVehCodeValid[key];
                }


                bool ret = IsVehicleRuleSet_Db();

                // Add never meets a duplicate here, because the key was either absent or the cache
                // was just cleared, all under the same lock.
                _htVehCodeValid.Add(key, ret);

                return ret;
            }
        }
    }
}
