/*
 * Finds which database host and database name hold a company's data by querying a main database,
 * then opens Sql connections to that place. Each constructor first sets CompCode, either directly
 * or by looking it up from a member code. It then calls Populate, which reads db_host and db_name
 * from the company table. Both steps throw when nothing is found, so a constructed instance has
 * its host and name filled. The member code is kept only when one was supplied.
 */
using System;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.Lib;

namespace VelvoVex.Data.DataClients.MySqlConnector;

public class ServerParams
{
    /// <summary>
    /// Suffix appended to DBHost by the OpenSqlPar overloads to form the server name. Shard.OpenSql
    /// connects without it.
    /// </summary>
    private const string domainName = ".db-cluster.example";
    public string DBHost { get; private set; }
    public string DBName { get; private set; }
    public string CompCode { get; private set; }

    private int? _memCode;

    public ServerParams(ISql sqlMain, int memCode)
    {
        DBHost = string.Empty;
        DBName = string.Empty;
        _memCode = memCode;

        // A null or empty scalar result is treated as meaning no such member exists.
        CompCode = sqlMain.ExecScString("SELECT comp_code FROM member WHERE mem_code = " + memCode);
        if (string.IsNullOrEmpty(CompCode))
            throw new Exception($"Member {memCode} is not found.");

        Populate(sqlMain);
    }

    public ServerParams(ISql sqlMain, string compCode)
    {
        DBHost = string.Empty;
        DBName = string.Empty;
        CompCode = compCode;
        _memCode = null;

        Populate(sqlMain);
    }

    public override string ToString()
        => $"[ServerParams dbHost='{this.DBHost}' dbName='{this.DBName}' compCode='{this.CompCode}' ]";

    [Obsolete]
    public ISql getPar()
        => OpenSqlPar();

    public ISql OpenSqlPar()
        => new Sql(DBHost + domainName,
            DBName,
            "latin1",
            SqlConnections.MySqlUser,
            SqlConnections.MySqlPass);

    /// <summary>
    /// A null username or password each falls back on its own to the shared SqlConnections
    /// credentials. A call with no arguments binds to the parameterless overload above.
    /// </summary>
    public ISql OpenSqlPar(string username = null, string password = null)
        => new Sql(DBHost + domainName,
            DBName,
            "latin1",
            username ?? SqlConnections.MySqlUser,
            password ?? SqlConnections.MySqlPass);

    /// <summary>
    /// Looks up the company and opens its connection in one step. It throws, as the constructor
    /// does, when the comp_code is unknown.
    /// </summary>
    public static ISql OpenSqlPar(ISql sqlMain, string compCode)
    {
         ServerParams serverPar = new (sqlMain, compCode);
        return serverPar.OpenSqlPar();
    }

    private void Populate(ISql sqlMain)
    {
        string query = $"SELECT db_host, db_name FROM company WHERE comp_code = {SqlBase.esc(CompCode)}";
        using IRtMySqlDataReader rcr = sqlMain.Exec(query);
        // Only the first matching row is read; any further rows are ignored.
        if (!rcr.Read())
            throw new Exception($"No such comp_code '{CompCode}'.");

        DBHost = rcr.GetString(0);
        DBName = rcr.GetString(1);
    }

    /// <summary>
    /// Throws when the instance was built from a company code, because no member code exists then.
    /// </summary>
    public int MemCode
    {
        get
        {
            if (_memCode == null)
                throw new Exception(
                    "No member code passed to ServerParams, opporation not suppored.");

            return (int)_memCode;
        }
    }
}
