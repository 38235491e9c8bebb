using System;
using System.Collections.Generic;

using VelvoVex.Core.DAO.Objects;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Core.DAO.Cache
{
	// we cache company settings so that we do not need to read from SQL all the time
	public static class ErSettingsCache
	{
		/// <summary>
		/// Hits starts at 1 for the read that created the entry.
		/// </summary>
		private class ErSettingsCacheItem
		{
			public DateTime                           Created { get; private set; }
			public ErSettings                         Rec { get; private set; }
			public int                                Hits  { get; private set; }

			public TimeSpan                           Age { get { return DateTime.UtcNow-Created; } }

			internal ErSettingsCacheItem(ErSettings rec)
			{
				Rec=rec;
				Created=DateTime.UtcNow;
				Hits=1;
			}

			internal void Inc()
			{
				Hits++;
			}

			public override string ToString()
			{
				return $"[ErSettingsCacheItem created='{Created.MyDt()}' hist='{Hits}' comp='{Rec.CompCode}' ]";
			}
		}

		private static Dictionary<string, ErSettingsCacheItem> _ht=new Dictionary<string, ErSettingsCacheItem>();

		public static void Clear(string compCode)
		{
			lock (_ht)
			{
				if (_ht.ContainsKey(compCode))
					_ht.Remove(compCode);
			}
		}

		public static ErSettings Get(ISql sqlMain, string compCode)
		{
			// A null or empty compCode returns null without locking or reading the database.
			if (String.IsNullOrEmpty(compCode))
				return null;

			lock (_ht)
			{
				if (_ht.ContainsKey(compCode))
				{
					// every once in a while, we read from the database rather than using the cache
					ErSettingsCacheItem                   item=_ht[compCode];
					if (item.Age>CacheSettings.MaxErCompSettingsAge)
						_ht.Remove(compCode);
					else
					{
						_ht[compCode].Inc();
						return _ht[compCode].Rec;
					}
				}

				// if we get to here then we've read the entry from the database and we want to cache it...
				ErSettings                                rec=ErSettings.Select(sqlMain, compCode);
				// Null results are not cached, so an unknown company is read from the database on
				// every call.
				if (rec!=null)
					_ht.Add(compCode, new ErSettingsCacheItem(rec));
				return rec;
			}
		}

		// work out from compCode whether the company is live
		public static bool IsCompLive(ISql sqlMain, string compCode)
		{
			// get cached settings for company
			ErSettings                                settings=Get(sqlMain, compCode);
			if (settings==null)
				return false;

			// check that at least one operator is set to live
			bool                                      live=false;
			// The company counts as live if any operator is live. An empty OperatorItems gives
			// false.
			settings.OperatorItems.ForEach(x => { if (x.Live) live=true; });

			if (!live)
				return false;

			return true;
		}

		public static void Clear()
		{
			lock (_ht)
			{
				_ht.Clear();
			}
		}

		// add a bunch in one go
		public static void Add(List<ErSettings> items)
		{
			lock (_ht)
			{
				// Entries are keyed by CompCode. Existing entries are kept, and for duplicates the
				// first one wins.
				items.ForEach(x =>
				{
					if (!_ht.ContainsKey(x.CompCode))
						_ht.Add(x.CompCode, new ErSettingsCacheItem(x));
				});
			}
		}

		private static void Add(ErSettings item)
		{
			lock (_ht)
			{
				if (!_ht.ContainsKey(item.CompCode))
					_ht.Add(item.CompCode, new ErSettingsCacheItem(item));
			}
		}
	}
}
