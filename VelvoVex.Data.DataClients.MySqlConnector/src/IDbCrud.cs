using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Data.DataClients.MySqlConnector;

/// <summary>
/// A table record that writes itself. Insert and Update return the statement they ran.
/// </summary>
public interface IDbCrud
{
    string Insert(ISql sql);
    string Update(ISql sql);
    string ToString_PrimaryKey();
}
