namespace VelvoVex.Data.DataClients.MySqlConnector;

/// <summary>
/// A table cache that registers itself with AutoCache, which sets its maximum age and flushes it.
/// </summary>
public interface IAutoCache
{
    IEnumerable<ICacheRec> Items { get; }
    TimeSpan MaxCacheAge { get; set; }
    string CacheTableName { get; }
    void Flush();
    int Count();
}

/// <summary>
/// One cached record and when it was stored.
/// </summary>
public interface ICacheRec
{
    string CacheKey { get; }
}
