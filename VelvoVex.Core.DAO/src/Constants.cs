namespace VelvoVex.Core.DAO;

public static class Constants
{
    /// <summary>
    /// One mebibyte: the size the bulk inserts batch their statements to.
    /// </summary>
    public const int _1MB = VelvoVex.Data.DataClients.MySqlConnector.SqlAtt.maxPacketSize;
}
