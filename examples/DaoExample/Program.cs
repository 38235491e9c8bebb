// VelvoVex.Core.DAO in brief: point the library at a MariaDB/MySQL server through its own setup,
// make a table from a generated table class, store a row, load it, and read it again through the
// class's cache. Server and login come from TM_DB_HOST, TM_DB_USER, TM_DB_PASS.
using VelvoVex.Core.DAO.BusinessIntelligence;
using VelvoVex.Core.DAO.Objects;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

string host = Environment.GetEnvironmentVariable("TM_DB_HOST") ?? "127.0.0.1";
DbSetup.DoSetup(host);
SqlConnections.MySqlUser = Environment.GetEnvironmentVariable("TM_DB_USER") ?? "tmtest";
SqlConnections.MySqlPass = Environment.GetEnvironmentVariable("TM_DB_PASS") ?? "tmtest";

// OpenMain connects to the main database, Web_Members, on the host set above.
using (ISql server = new Sql(host, "mysql", "latin1", SqlConnections.MySqlUser, SqlConnections.MySqlPass))
    server.ExecNon("CREATE DATABASE IF NOT EXISTS Web_Members");
using ISql sql = SqlConnections.OpenMain();

var row = new SamsaraDownloadLog(1, 100, "DEMO", "download-1", DateTime.UtcNow, SamsaraDownloadLog.EDownloadType.vu);
sql.ExecNon(SqlAtt.GetCreateTableQuery(row, IfNotExists: true));
row.Insert(sql);
Console.WriteLine($"Stored:  {row}");

SamsaraDownloadLog loaded = SamsaraDownloadLog.Select(sql, row.Id);
Console.WriteLine($"Loaded:  {loaded}");

SamsaraDownloadLog.Select(sql, row.Id, useCache: true);   // the first cached read fills the cache
using (var update = sql.GetCommand("UPDATE samsara_download_log SET download_id = 'changed' WHERE id = @id"))
{
    update.Parameters.AddWithValue("@id", row.Id);
    update.ExecuteNonQuery();
}
Console.WriteLine($"Cached:  {SamsaraDownloadLog.Select(sql, row.Id, useCache: true).DownloadId} (table now holds '{SamsaraDownloadLog.Select(sql, row.Id).DownloadId}')");
AutoCache.FlushAll();
Console.WriteLine($"Flushed: {SamsaraDownloadLog.Select(sql, row.Id, useCache: true).DownloadId}");
sql.ExecNon(SqlAtt.GetDropTableQuery(row));
