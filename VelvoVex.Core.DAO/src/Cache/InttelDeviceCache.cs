/*
 * Caches intelligent-device records by serial string, stamping each entry with a UTC creation time
 * and counting hits. Get serves an entry until it was created more than
 * CacheSettings.MaxTgVehicleCacheAge ago, then reads it again with InttelDevice.Select. Set lets
 * callers put a record in directly, and GetCache exposes the current entries. Every access locks
 * the shared dictionary.
 */
using MySqlConnector;
using System;
using System.Collections.Generic;

using VelvoVex.Core.DAO.Objects;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Cache
{
	/// <summary>
	/// Helper class to locate intelligent devices quickly
	/// </summary>
	public static class InttelDeviceCache
	{
		/// <summary>
		/// Default string keys compare ordinally, so serials differing only in case are separate
		/// entries.
		/// </summary>
		private static Dictionary<String, InttelDeviceCacheItem>       _ht=new Dictionary<string,InttelDeviceCacheItem>();

		public class InttelDeviceCacheItem
		{
			public DateTime                           Created { get; private set; }
			public InttelDevice                       Device { get; private set; }
			public int                                Hits  { get; private set; }

			internal InttelDeviceCacheItem(InttelDevice device)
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
				return $"[InttelDeviceCache created='{Created.MyDt()}' hist='{Hits}' device='{Device.serial}' ]";
			}
		}

		public static InttelDevice Get(String serial)
		{
			using (ISql sqlMain=SqlConnections.OpenMain())
				return Get(sqlMain, serial);
		}

		public static InttelDevice Get(ISql sqlMain, String serial)
		{
			// Null or empty serials return null without touching the cache or database.
			if (String.IsNullOrEmpty(serial))
				return null;

			lock (_ht)
			{
				// first clear if already present
				if (_ht.ContainsKey(serial))
				{
					InttelDeviceCacheItem                 ci=_ht[serial];
					// Despite its name, now holds the expiry cutoff; entries created before it are
					// dropped.
					DateTime                              now=DateTime.UtcNow-CacheSettings.MaxTgVehicleCacheAge;
					if (ci.Created<now)
						_ht.Remove(serial);
					else
					{
						_ht[serial].Inc();
						return _ht[serial].Device;
					}
				}

				InttelDevice                              device=null;
				device=InttelDevice.Select(sqlMain, serial);

				// Unknown serials are not cached and are looked up again each time.
				if (device==null)
					return device;

				_ht.Add(serial, new InttelDeviceCacheItem(device));
				return device;
			}
		}

		public static void Set(InttelDevice device)
		{
			lock (_ht)
			{
				if (_ht.ContainsKey(device.serial))
					_ht.Remove(device.serial);

				// Replacing the entry resets Created and Hits, so a device passed to Set gets a
				// fresh lifetime.
				_ht.Add(device.serial, new InttelDeviceCacheItem(device));
			}
		}

		public static List<InttelDeviceCacheItem> GetCache()
		{
			List<InttelDeviceCacheItem>               lOut=new List<InttelDeviceCacheItem>();
			lock (_ht)
			{
				// Returns a snapshot list of the entries; the entry objects themselves are shared
				// with the cache.
				lOut.AddRange(_ht.Values);
			}
			return lOut;
		}

		public static void Clear()
		{
			lock(_ht)
			{
				_ht.Clear();
			}
		}
	}
}
