/*
 * Describes one database location: host, database name, and primary and secondary server labels.
 * Load builds these from the main database, either every live tg_valid_db entry or the single
 * entry for one company. Shards sort by host, then name. They open Sql connections directly to
 * DbHost with shared default credentials and timeouts. A process-wide dictionary, guarded by a
 * lock, caches lookups from company code to host.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Data.DataClients.MySqlConnector;

public class Shard : IComparable<Shard>
{
    [DebuggerStepThrough]
    public Shard(string dbHost, string dbName)
    {
        this.DbHost = dbHost;
        this.DbName = dbName;
        this.ServerPrimary = "";
        this.ServerSecondary = "";
    }

    [DebuggerStepThrough]
    public Shard(string dbHost, string dbName, string serverPrimary, string serverSecondary)
    {
        this.DbHost = dbHost;
        this.DbName = dbName;
        this.ServerPrimary = serverPrimary;
        this.ServerSecondary = serverSecondary;
    }

    public string DbHost { get; private set; }

    public string DbName { get; private set; }

    public string ServerPrimary { get; private set; }

    public string ServerSecondary { get; private set; }

    /// <summary>
    /// Static and mutable; OpenSql uses it when no connection timeout is passed, so changing it
    /// affects every later call in the process.
    /// </summary>
    public static int DefaultConnectionTimeout = 60;

    public Shard Clone()
        => new (
            DbHost, 
            DbName, 
            ServerPrimary, 
            ServerSecondary);

    [DebuggerStepThrough]
    public override string ToString()
        => $"[Shard dbHost='{DbHost}' dbName='{DbName}' server='{ServerPrimary}']";

    /// <summary>
    /// For example, host "h1" and database "d1" give "h1.d1".
    /// </summary>
    public string Label
        => $"{DbHost}.{DbName}";

    /// <summary>
    /// Each argument falls back separately: user and pass to SqlConnections, the command timeout to
    /// SqlConnections.DefaultCommandTimeout, and the connection timeout to
    /// DefaultConnectionTimeout. DbHost is used as it is, with no domain suffix.
    /// </summary>
    [DebuggerStepThrough]
    public ISql OpenSql(string user = null, string pass = null, int? connectionTimeout = null,
        int? commandTimeout = null)
        => new Sql(DbHost, DbName, "latin1", user ?? SqlConnections.MySqlUser, 
            pass ?? SqlConnections.MySqlPass, Sql.DefaultPort, 
            commandTimeout ?? SqlConnections.DefaultCommandTimeout, 
            connectionTimeout ?? DefaultConnectionTimeout);

    public static List<Shard> Load(ISql sqlMain, string compCode = null)
    {
        List<Shard> shardList = new ();
        string query;
        // A null or empty compCode loads every live entry in host and name order. Otherwise the
        // company query returns at most one row. Its LEFT OUTER JOIN keeps the company even when
        // tg_valid_db has no matching entry, and IFNULL turns the missing server columns into
        // empty strings.
        if (string.IsNullOrEmpty(compCode))
        {
            query = "SELECT db_host, db_name, server, server_sec " +
                    "FROM tg_valid_db " +
                    "WHERE is_live = TRUE " +
                    "ORDER BY db_host, db_name";
        }
        else
        {
            query = $"SELECT company.db_host, company.db_name, IFNULL(server,''), " +
                    $"IFNULL(server_sec,'') " +
                    $"FROM company " +
                    $"LEFT OUTER JOIN tg_valid_db ON " +
                    $"tg_valid_db.db_host = company.db_host " +
                    $"AND tg_valid_db.db_name = company.db_name " +
                    $"WHERE comp_code = {sqlMain.Esc(compCode)} " +
                    $"LIMIT 1";
        }

        using IRtMySqlDataReader rcr = sqlMain.Exec(query);
        while (rcr.Read())
        {
            Shard s = new (rcr.GetString(0), rcr.GetString(1), rcr.GetString(2), rcr.GetStringN(3));
            shardList.Add(s);
        }
        return shardList;
    }

    /// <summary>
    /// Orders by host, then by name, using string.CompareTo, which compares with the current
    /// culture. A null other throws.
    /// </summary>
    public int CompareTo(Shard other)
    {
        int retVal = DbHost.CompareTo(other.DbHost);
        if (retVal != 0)
            return retVal;

        retVal = DbName.CompareTo(other.DbName);
        return retVal;
    }

    /// <summary>
    /// Returns the comp_code of every company stored on this shard's host and database, or an empty
    /// list when there are none.
    /// </summary>
    public List<string> GetCompanyList(ISql sqlMain)
    {
        string query = $"SELECT comp_code FROM company " +
                       $"WHERE db_host = {sqlMain.Esc(DbHost)} " +
                       $"AND db_name = {sqlMain.Esc(DbName)}";
        List<string> compCodeList = new ();
        using IRtMySqlDataReader rcr = sqlMain.Exec(query);
        while (rcr.Read())
            compCodeList.Add(rcr.GetString(0));

        return compCodeList;
    }

    /// <summary>
    /// An empty compCode returns at once without a query; null is not caught here. The cache check,
    /// the query and the Add all run under one lock, so two threads cannot both insert the same
    /// key, which would make Add throw. Whatever the scalar query returns, including an empty
    /// result, is cached and returned on later calls.
    /// </summary>
    public static string GetDBHost(ISql sqlMain, string compCode)
    {
        if (compCode == string.Empty)
            return string.Empty;

        lock (_htShardLock)
        {
            if (htShard.ContainsKey(compCode))
                return htShard[compCode];

            string dbHost = sqlMain.ExecScString(
                $"SELECT db_host FROM company WHERE comp_code = {sqlMain.Esc(compCode)}");
            htShard.Add(compCode, dbHost);
            return dbHost;
        }
    }

    private static object _htShardLock = new ();
    /// <summary>
    /// Public and writable, so code that uses it directly bypasses _htShardLock.
    /// </summary>
    public static Dictionary<string, string> htShard = new ();
}
