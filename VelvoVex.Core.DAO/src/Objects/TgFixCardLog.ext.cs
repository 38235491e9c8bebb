using VelvoVex.Data.DataClients.Lib;
using VelvoVex.Data.DataClients.Interface;
using System.Linq;
using MySqlConnector;

namespace VelvoVex.Core.DAO.Objects;

/// <summary>
/// Extension methods for the TgFixCardLog class.
/// </summary>
public static class TgFixCardLog_Extensions
{
	/// <summary>
	/// For a row with RecId 5 this gives "Hello from [PK RecId='5' ]".
	/// </summary>
	public static string TestHello(this TgFixCardLog obj) => "Hello from " + obj.ToString_PrimaryKey();
}
