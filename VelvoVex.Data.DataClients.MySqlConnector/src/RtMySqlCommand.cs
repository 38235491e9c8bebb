/*
 * Adapts MySqlConnector's MySqlCommand to IRtMySqlCommand. Command text, parameters, execution,
 * preparation and disposal all go to the single command it creates.
 */
using MySqlConnector;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Data.DataClients.MySqlConnector;

/// <summary>
/// Wraps a MySqlCommand on the connection Sql holds; readers come back wrapped as IRtMySqlDataReader.
/// </summary>
public class RtMySqlCommand : IRtMySqlCommand
{
    private readonly MySqlCommand _cmd;

    public RtMySqlCommand(string query, MySqlConnection connection)
    {
        _cmd = new MySqlCommand(query, connection);
        // Parameters is built once, here, over _cmd.Parameters.
        Parameters = new RtMySqlParameterCollection(_cmd.Parameters);
    }

    public string CommandText
    {
        get => _cmd.CommandText;
        set => _cmd.CommandText = value;
    }

    public IRtMySqlParameterCollection Parameters { get; }

    /// <summary>
    /// Each call runs the command again and wraps the new MySqlDataReader. The caller owns the
    /// returned reader.
    /// </summary>
    public IRtMySqlDataReader ExecuteReader()
        => new RtMySqlDataReader(_cmd.ExecuteReader());

    public object ExecuteScalar()
        => _cmd.ExecuteScalar();

    public int ExecuteNonQuery()
        => _cmd.ExecuteNonQuery();

    public void Prepare()
        => _cmd.Prepare();

    /// <summary>
    /// Disposes only the command. The connection passed to the constructor stays with the caller.
    /// </summary>
    public void Dispose()
        => _cmd.Dispose();
}
