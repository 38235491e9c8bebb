namespace VelvoVex.Data.DataClients.Interface
{
    /// <summary>
    /// Opens connections without naming the driver.
    /// </summary>
    public interface ISqlConnectionFactory
    {
        ISql GetConnection(string server, string database, string? charset = null, string? user = null, string? pass = null, int? port = null, int? defaultCommandTimeout = null, int? connectionTimeout = null);
    }
}
