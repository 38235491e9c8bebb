/*
 * Caches geofence records by id in a shared dictionary and counts hits on each entry. An entry is
 * served until it is older than CacheSettings.MaxFlGeofenceAge; after that it is read again from
 * the database. The overload without a connection opens and disposes its own main connection.
 */
using System;
using System.Collections.Generic;

using VelvoVex.Core.DAO.Objects;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Cache
{
  public class FlGeofenceCache
  {
    private static Dictionary<int, FlGeofenceCacheItem> _ht = new Dictionary<int, FlGeofenceCacheItem>();
    private static DateTime _dtLastClearCache = DateTime.MinValue;

    public static FlGeofence Get(int recId)
    {
      using (ISql sqlMain = SqlConnections.OpenMain())
        return Get(sqlMain, recId);
    }

    public static FlGeofence Get(ISql sqlMain, int recId)
    {
      lock (_ht)
      {
        if (_ht.ContainsKey(recId))
        {
          // Uses local time, both here and in Created. An entry expires once it was created before
          // this cutoff.
          DateTime dtExpire = DateTime.Now - CacheSettings.MaxFlGeofenceAge;
          FlGeofenceCacheItem ci = _ht[recId];
          if (dtExpire > ci.Created)
            _ht.Remove(recId);
          else
          {
            ci.Inc();
            return ci.GeoFence;
          }
        }
        FlGeofence geofence = FlGeofence.Select(sqlMain, recId);
        // Missing ids are not cached, so each request for one reaches the database.
        if (geofence == null)
          return null;

        _ht.Add(recId, new FlGeofenceCacheItem(geofence));
        return geofence;
      }
    }
  }

  internal class FlGeofenceCacheItem // for caching only... does not exactly have the same fields...
  {
    public DateTime Created { get; private set; }
    public int Hits { get; private set; }
    public FlGeofence GeoFence { get; private set; }

    internal FlGeofenceCacheItem(FlGeofence geofence)
    {
      GeoFence = geofence;
      this.Created = DateTime.Now;
      this.Hits = 1;
    }

    public void Inc()
    {
      this.Hits++;
    }

    public override string ToString()
    {
      return $"[FlGeofenceCache created='{Created.MyDt()}' hits='{Hits}' Geofence='{GeoFence}' ]";
    }
  }
}
