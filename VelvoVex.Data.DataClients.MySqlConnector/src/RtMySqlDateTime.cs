using MySqlConnector;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Data.DataClients.MySqlConnector;

/// <summary>
/// Wraps a MySqlDateTime; ToString gives the driver's text of the value.
/// </summary>
public class RtMySqlDateTime(MySqlDateTime value) : IRtMySqlDateTime
{
    public bool IsValidDateTime => value.IsValidDateTime;
    public DateTime GetDateTime() => value.GetDateTime();
    public override string ToString() => value.ToString();
}
