/*
 * Caches stream-device records by integer id, with a UTC creation time and a hit count on each
 * entry. Lookups lock the shared dictionary and serve an entry until it is older than
 * CacheSettings.MaxFalsonCacheAge. After that they read it again through FlStreamDevice.Select.
 * The overloads without a connection open and dispose one, and the enum overloads cast to int
 * first.
 */
using System;
using System.Collections.Generic;

using VelvoVex.Core.DAO.Objects;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Cache
{
	/// <summary>
	/// Helper class to locate falson devices quickly
	/// For falson-events only
	/// </summary>
	public static class FlStreamDeviceCache
	{
		private static readonly Dictionary<int, CacheItem>      _ht=new Dictionary<int, CacheItem>();

		public class CacheItem
		{
			public DateTime                           Created { get; private set; }
			public FlStreamDevice                     Device { get; private set; }
			public int                                Hits { get; private set; }

			public TimeSpan                           Age { get { return DateTime.UtcNow-Created; } }

			internal CacheItem(FlStreamDevice device)
			{
				Device=device;
				Created=DateTime.UtcNow;
				Hits=1;
			}

			internal void Inc()
			{
				Hits++;
			}

			public override string ToString()
			{
				return $"[InttelDeviceCache created='{Created.MyDt()}' hist='{Hits}' device='{Device.Id}' ]";
			}
		}

		public static FlStreamDevice Get(int id)
		{
			using (ISql sqlMain=SqlConnections.OpenMain())
				return Get(sqlMain, id);
		}

		/// <summary>
		/// The enum's underlying integer is used directly as the record id and cache key.
		/// </summary>
		public static FlStreamDevice Get(EFlStreamDevice id)
		{
			using (ISql sqlMain=SqlConnections.OpenMain())
				return Get(sqlMain, (int) id);
		}

		public static FlStreamDevice Get(ISql sqlMain, EFlStreamDevice id)
		{
			return Get(sqlMain, (int) id);
		}

		public static FlStreamDevice Get(ISql sqlMain, int id)
		{
			lock (_ht)
			{
				// first clear if already present
				if (_ht.ContainsKey(id))
				{
					CacheItem                             ci=_ht[id];
					// After removal, control falls through to the database read and a fresh entry.
					if (ci.Age>CacheSettings.MaxFalsonCacheAge)
						_ht.Remove(id);
					else
					{
						_ht[id].Inc();
						return _ht[id].Device;
					}
				}

				FlStreamDevice                            device=null;
                device=FlStreamDevice.Select(sqlMain, id);

				// A null result is returned without caching, so an unknown id is looked up again
				// on every call.
				if (device==null)
					return device;

				_ht.Add(id, new CacheItem(device));
				return device;
			}
		}
	}
}
