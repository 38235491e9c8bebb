using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Data.DataClients.MySqlConnector;

/// <summary>
/// The host and database that hold one card holder's (RRID's) data, as set up in tg_card_issue on
/// the main server. Found shards are kept for the life of the process; a miss is not kept.
/// </summary>
public class RridShard : Shard
{
    private static readonly Dictionary<int, RridShard> _cache = new();

    private RridShard(string dbHost, string dbName) : base(dbHost, dbName) { }

    /// <summary>
    /// Returns null when the RRID has no shard that is set up and in use.
    /// </summary>
    public static RridShard CacheGet(ISql sqlMain, int rrid)
    {
        lock (_cache)
        {
            if (_cache.TryGetValue(rrid, out RridShard cached))
                return cached;

            using IRtMySqlCommand cmd = sqlMain.GetCommand("SELECT db_host, db_name FROM tg_card_issue WHERE rrid = @rrid AND shard_state = 'setup_using'");
            cmd.Parameters.AddWithValue("@rrid", rrid);
            using IRtMySqlDataReader r = sqlMain.Exec(cmd);
            if (!r.Read() || r.IsDBNull(0) || r.IsDBNull(1))
                return null;

            RridShard rs = new(r.GetString(0), r.GetString(1));
            _cache.Add(rrid, rs);
            return rs;
        }
    }
}
