namespace VelvoVex.Data.DataClients.MySqlConnector;

using System.Collections.Generic;

/// <summary>
/// Provides API for registering and clearing caches across the entire library.
/// </summary>
public static class AutoCache
{
    public static readonly TimeSpan MaxCacheAgeDefault = TimeSpan.FromHours(2);
    
    // Private vars
    private static readonly List<IAutoCache> _cacheItems = new List<IAutoCache>();
    /// <summary>
    /// Caches registered later receive this value as the return value of RegisterCache.
    /// </summary>
    private static TimeSpan _maxCacheAge = MaxCacheAgeDefault;

    // Methods
    /// <summary>
    /// Sets the Max Cache Age of all cache items, including those
    /// registered in the future.
    /// NOTE: This overrides any values set in cache items.
    /// </summary>
    public static TimeSpan MaxCacheAge
    {
        get { return _maxCacheAge; }
        set
        {
            // The value is stored before being pushed, so later registrations also receive it. A
            // cache whose setter throws is skipped so the rest are still updated.
            _maxCacheAge = value;
            foreach (var item in _cacheItems)
            {
                try
                {
                    item.MaxCacheAge = value;
                }
                catch
                {
                }
            }
        }
    }

    /// <summary>
    /// Adds in DB Cache List object to AutoCache
    /// </summary>
    public static TimeSpan RegisterCache(IAutoCache cache)
    {
        lock (_cacheItems)
        {
            _cacheItems.Add(cache);

            // Returned so the new cache can adopt the current library-wide maximum age.
            return _maxCacheAge;
        }
    }

    /// <summary>
    /// Clear all cache items.
    /// NOTE: Everything has to hit the database again after this for a TTL
    /// </summary>
    public static void FlushAll()
    {
        foreach (var item in _cacheItems)
        {
            // A failing Flush is ignored so one cache cannot stop the others from being cleared.
            try
            {
                item.Flush();
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Reports all items
    /// </summary>
    public static IEnumerable<IAutoCache> Items
    {
        get { return _cacheItems; }
    }
}
