/*
 * Caches the image storage location read from a registry key and rereads it once it is older than
 * CacheLife. A missing or empty value is written back as the default and used.
 */
using VelvoVex.Data.DataClients.Interface;
using System;
using System.Linq;

namespace VelvoVex.Core.DAO.BI
{
	public static class WriteImgLocationCache
	{
		public static TimeSpan CacheLife = TimeSpan.FromMinutes(5);

		public static readonly string RegistryKey = "/tgm/img_storage_location";
		private static readonly EImgLocation DefaultValue = EImgLocation.dbms05;

		private static EImgLocation? _imgLocation = null;
		private static DateTime? _lastRead = null;
		private static readonly object _lock = new object();
		public static EImgLocation GetImgLocation(ISql sqlMain)
		{
			lock (_lock)
			{
				// Age is measured in UTC, so local clock shifts do not lengthen or shorten the
				// cache life.
				if (_imgLocation == null || _lastRead == null)
				{
					GetDb(sqlMain);
				}
				else if ((DateTime.UtcNow - _lastRead.Value) > CacheLife)
				{
					// Cache timeout, get new value:
					GetDb(sqlMain);
					// Other processes will keep accessing the old one: Not a problem
				}

				// Return the value in memory:
				return _imgLocation.Value;
			}
		}

		private static void GetDb(ISql sqlMain)
		{
			string v = Cache.RegistryCache.GetValue(sqlMain, RegistryKey, false);
			if (string.IsNullOrEmpty(v))
			{
				// Not setup.  
				Cache.RegistryCache.SetValue(sqlMain, RegistryKey, DefaultValue.ToString());
				_imgLocation = DefaultValue;
			}
			else
			{
				try
				{
					// A value that does not parse throws out of GetImgLocation and leaves
					// _lastRead unchanged. Every later call then rereads the registry and throws
					// again until the stored value parses.
					_imgLocation = (EImgLocation)Enum.Parse(typeof(EImgLocation), v);
				}
				catch
				{
					throw new Exception(string.Format(
						"Registry Cache error.  Value found from key '{0}' is '{1}'.  This should be '{2}' or '{3}'.",
						RegistryKey, v, EImgLocation.dbms04, EImgLocation.dbms05));
				}
			}
			_lastRead = DateTime.UtcNow;
		}

		public static void Clear()
		{
			// Resetting both fields makes the next GetImgLocation read the registry again.
			lock (_lock)
			{
				_imgLocation = null;
				_lastRead = null;
			}
		}
	}
}
