/*
 * Gives the tests one call for parameterised statements: value i is added under the name "@" + i
 * to a command from GetCommand, and ExecuteNonQuery's count is returned.
 */
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Data.DataClients.MySqlConnector.Tests;

public static class SqlParameters
{
    /// <summary>Runs a statement whose @0, @1, … take the values as parameters.</summary>
    public static int ExecNon(this ISql sql, string statement, params object[] values)
    {
        using IRtMySqlCommand cmd = sql.GetCommand(statement);
        for (int i = 0; i < values.Length; i++)
            cmd.Parameters.AddWithValue("@" + i, values[i]);
        return cmd.ExecuteNonQuery();
    }
}
