/*
 * Checks the process-wide AutoCache registry using a list-backed IAutoCache, and SqlRegistryCache
 * reading from a registry table. Both are static, so the tests restore the shared age afterwards
 * and make the registry key unique by adding the database name.
 */
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Data.DataClients.MySqlConnector.Tests;

public class CacheTests : IClassFixture<TestDb>
{
    private readonly TestDb _db;

    public CacheTests(TestDb db) => _db = db;

    private class ListCache(bool failFlush) : IAutoCache
    {
        public readonly List<ICacheRec> List = new();
        public IEnumerable<ICacheRec> Items => List;
        public TimeSpan MaxCacheAge { get; set; }
        public string CacheTableName => "t";
        public void Flush()
        {
            if (failFlush) throw new InvalidOperationException();
            List.Clear();
        }
        public int Count() => List.Count;
    }

    [Fact]
    public void AutoCacheRegistersAgesAndFlushes()
    {
        var failing = new ListCache(true);
        // The null entry gives Count 1, so the final check shows FlushAll really cleared this
        // cache.
        var cache = new ListCache(false) { List = { null } };
        // RegisterCache returns the current shared age, which each cache stores as its own.
        failing.MaxCacheAge = AutoCache.RegisterCache(failing);
        cache.MaxCacheAge = AutoCache.RegisterCache(cache);
        Assert.Equal(AutoCache.MaxCacheAge, cache.MaxCacheAge);
        Assert.Contains(cache, AutoCache.Items);

        // Setting the shared age pushes it to registered caches and sets what later registrations
        // get.
        AutoCache.MaxCacheAge = TimeSpan.FromMinutes(5);
        Assert.Equal(TimeSpan.FromMinutes(5), cache.MaxCacheAge);
        Assert.Equal(TimeSpan.FromMinutes(5), AutoCache.RegisterCache(new ListCache(false)));
        // The age is restored because the setting is static and outlives this test.
        AutoCache.MaxCacheAge = AutoCache.MaxCacheAgeDefault;

        // The failing cache throws from Flush. FlushAll must not pass that exception on and must
        // still clear the other cache.
        AutoCache.FlushAll();
        Assert.Equal(0, cache.Count());
    }

    [Fact]
    public void RegistryCacheReadsUntilRefreshed()
    {
        using ISql sql = _db.Open();
        string key = "k_" + _db.Name;
        sql.ExecNon("CREATE TABLE registry (key_name VARCHAR(64) PRIMARY KEY, value VARCHAR(255))");
        sql.ExecNon("INSERT INTO registry VALUES (@0, 'one')", key);
        Assert.Equal("one", SqlRegistryCache.getValue(sql, key));
        sql.ExecNon("UPDATE registry SET value = 'two'");
        // The update is not seen before refreshNow, because the value is served from the cache.
        Assert.Equal("one", SqlRegistryCache.getValue(sql, key));
        SqlRegistryCache.refreshNow();
        Assert.Equal("two", SqlRegistryCache.getValue(sql, key));
        // A missing key reads as an empty string.
        Assert.Equal("", SqlRegistryCache.getValue(sql, key + "x"));
    }
}
