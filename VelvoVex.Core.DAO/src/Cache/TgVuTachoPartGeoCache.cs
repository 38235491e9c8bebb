/*
 * Caches tachograph part geo rows by part number plus software version, loading a miss with a
 * filtered select and keeping the first match. Entries carry no age of their own; instead the
 * whole dictionary is emptied once the last clear is older than
 * CacheSettings.MaxTgVuTachoPartGeoCacheAge, measured in local time.
 */
using VelvoVex.Core.DAO.Objects;
using VelvoVex.Data.DataClients.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VelvoVex.Core.DAO.Cache
{
    public class TgVuTachoPartGeoCache
    {
        private static Dictionary<string, TgVuTachoPartGeo> _ht = new Dictionary<string, TgVuTachoPartGeo>();
        /// <summary>
        /// MinValue makes the first call clear the still empty cache and start the timer.
        /// </summary>
        private static DateTime _dtLastClearCache = DateTime.MinValue;
        public static TgVuTachoPartGeo Get(ISql sqlMain, string part_no, string software_version)
        {
            lock (_ht)
            {
                DateTime maxAge = DateTime.Now - CacheSettings.MaxTgVuTachoPartGeoCacheAge;
                if (_dtLastClearCache < maxAge)
                {
                    _ht.Clear();
                    _dtLastClearCache = DateTime.Now;
                }

                string key = part_no + software_version;
                if (_ht.ContainsKey(key))
                    return _ht[key];

                string pwhere = $"part_no={sqlMain.Esc(part_no)} AND software_version={sqlMain.Esc(software_version)}";
                TgVuTachoPartGeo? ret = TgVuTachoPartGeo.SelectList(sqlMain, pwhere).FirstOrDefault();
                // A missing row is not cached, so each later call for that key queries again.
                if (ret == null)
                    return ret;

                _ht.Add(key, ret);

                return ret;
            }
        }
    }
}
