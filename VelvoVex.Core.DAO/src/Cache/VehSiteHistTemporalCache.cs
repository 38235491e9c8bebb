using System;
using System.Collections.Generic;
using System.Linq;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Core.DAO.Objects;

namespace VelvoVex.Core.DAO.Cache
{
    /// <summary>
    /// When the historical site for a vehicle is required (ie tg_vehicle_audit), 
    /// then use this cache  to avoid re-reading the database constantly
    /// IE between runs of a rolling server - it could be reset every 24 hours or so.
    /// Because it is quite unlikely that the site assignment times path would change from eg yesterday
    /// </summary>
    public static class VehSiteHistTemporalCache
    {
        /// <summary>
        /// Fallback records from tg_vehicle are stamped with this time, so they read as older than
        /// any real history entry.
        /// </summary>
        private static readonly DateTime               DtDefault  = new DateTime(2000, 01, 01);      // no site audits before this date
        private static readonly Dictionary<int, List<VehSiteHist>>  _htVehHist = new Dictionary<int, List<VehSiteHist>> ();
        private static readonly Dictionary<int,    VehSiteHist>     _htVehDefault = new Dictionary<int, VehSiteHist>();
        /// <summary>
        /// The two caches expire on their own clocks. Expiry is measured from the last whole-cache
        /// clear, not per entry.
        /// </summary>
        private static          DateTime                           _dtLastClearHistCache = DateTime.UtcNow;
        private static          DateTime                           _dtLastClearDefaultCache = DateTime.UtcNow;

        // ----------------------------------------------------------------------------------------------------

        public static void Clear()
        {
            lock (_htVehDefault)
            {
                _htVehDefault.Clear();
                // Restarts both expiry windows, so a manual clear also delays the next timed clear.
                _dtLastClearDefaultCache = DateTime.UtcNow;
            }
            lock (_htVehHist)
            {
                _htVehHist   .Clear();
                _dtLastClearHistCache = DateTime.UtcNow;
            }
        }

        public static void ClearVeh(ISql sqlMain, string compCode, string vehCode)
        {
            // The vehicle code is first turned into a veh_rtid through its own cache. Removal is
            // by veh_rtid only.
            ClearVeh(VehCodeToVehRtidCache.Get(sqlMain, compCode, vehCode));
        }

        public static void ClearVeh(int vehRtid)
        {
            lock (_htVehDefault)    // it should be threadsafe, however
            {
                _htVehDefault.Remove(vehRtid);
            }
            lock (_htVehHist)    // it should be threadsafe, however
            {
                _htVehHist.Remove(vehRtid);
            }
        }

        /// <summary>
        /// For when you want the historical site a vehicle was at, at time t
        /// </summary>
        public static VehSiteHist Get(ISql sqlMain, string compCode, string vehCode, DateTime t)
        {
            return Get(sqlMain, VehCodeToVehRtidCache.Get(sqlMain, compCode, vehCode), t);
        }

        /// <summary>
        /// For when you want the historical site a vehicle was at, at time t
        /// </summary>
        public static VehSiteHist Get(ISql sqlMain, int vehRtid, DateTime t)
        {
            // The list must be in descending T order for the first match to be the latest entry at
            // or before t. Example: entries at 10:00 and 08:00 with t = 09:00 give the 08:00
            // entry.
            List<VehSiteHist> x = GetFullHistory(sqlMain, vehRtid);        // sorted desc oon date
            if (x == null || x.Count == 0)
                return GetDefaultVehSite(sqlMain, vehRtid);     // if tg_vehicle_site_hist doesn't contain data for this vehicle, then use tg_vehicle.site_no
            VehSiteHist v  = x.Where(x0 => x0.T <= t).FirstOrDefault();    // will stop at first due to sort above 
            if (v != null)
                return v;   // normal lookup (this is the common path)
            // Reached when t is earlier than every history entry.
            return GetDefaultVehSite(sqlMain, vehRtid);   // if we are asking for a date before (earliest) available in histories:  then use tg_vehicle.site_no
        }

        public static VehSiteHist GetDefaultVehSite(ISql sqlMain, string compCode, string vehCode)
        {
            return GetDefaultVehSite(sqlMain, VehCodeToVehRtidCache.Get(sqlMain, compCode, vehCode));
        }

        public static VehSiteHist GetDefaultVehSite(ISql sqlMain, int vehRtid)
        {
            lock (_htVehDefault)
            {
                if (_htVehDefault.ContainsKey(vehRtid))
                {   // consider expiry
                    DateTime dtMin = DateTime.UtcNow - CacheSettings.MaxTgVehicleCacheAge;
                    // Expiry is only checked on a hit. Once the window has passed, the whole
                    // dictionary is dropped, not just this vehicle.
                    if (_dtLastClearDefaultCache < dtMin)
                    {   // it is older than Min:  clear all and fall through to re-add the latest
                        _htVehDefault.Clear();
                        _dtLastClearDefaultCache = DateTime.UtcNow;
                    }
                    else
                        return _htVehDefault[vehRtid];
                }
                // -------------------------------------------
                string sqlSel = "SELECT comp_code, veh_code, site_no FROM tg_vehicle WHERE veh_rtid = " + vehRtid.ToString();
                VehSiteHist vsh = null;
                using (var rdr = sqlMain.Exec(sqlSel))
                {
                    if (rdr.Read())
                        vsh = new VehSiteHist(
                            rdr.GetString(0), rdr.GetString(1), 
                            DtDefault, vehRtid,
                            rdr.GetInt32(2), VehSiteHist.EProvenance.defaultFromVehicle);
                }
                // An unknown veh_rtid throws here, and so does Get when the vehicle has no
                // history.
                if (vsh == null)
                    throw new Exception(string.Format("Vehicle VehRtid='{0}' does not exist.", vehRtid));

                if (_htVehDefault.ContainsKey(vehRtid))
                    _htVehDefault[vehRtid] = vsh;
                else
                    _htVehDefault.Add(vehRtid, vsh);
                return vsh;
            }
        }

        private static List<VehSiteHist> GetFullHistory(ISql sqlMain, int vehRtid)
        {
            lock (_htVehHist)
            {
                if (_htVehHist.ContainsKey(vehRtid))
                {   // consider expiry
                    DateTime dtMin = DateTime.UtcNow - CacheSettings.MaxTgVehicleCacheAge;
                    if (_dtLastClearHistCache < dtMin)
                    {   // it is older than Min:  clear all and fall through to re-add the latest
                        _htVehHist.Clear();
                        _dtLastClearHistCache = DateTime.UtcNow;
                    }
                    else
                        return _htVehHist[vehRtid];
                }
                // -------------------------------------------
                string sqlSel = string.Format("veh_rtid = '{0}' ORDER BY t DESC", vehRtid);
                var x = VehSiteHist.SelectList(sqlMain, sqlSel, false);                  // x may be null
                // No history or an empty history is not cached. Such vehicles query the history
                // table on every call and then use the cached default.
                if (x != null && x.Count > 0)
                    _htVehHist.Add(vehRtid, x);
                return x;
            }
        }
    }
}
