/*
 * Builds MySQL-backed ISql connections through the shared factory interface, creating a new Sql
 * object on each call.
 */
namespace VelvoVex.Data.DataClients.MySqlConnector {
	
	
	public class SqlConnectionFactory : VelvoVex.Data.DataClients.Interface.ISqlConnectionFactory
	{
		/// <summary>
		/// A null port falls back to Sql.DefaultPort; every other argument, null or not, is passed
		/// to the Sql constructor as given.
		/// </summary>
		public VelvoVex.Data.DataClients.Interface.ISql GetConnection(string server, string database, string? charset = null, string? user = null, string? pass = null, int? port = null, int? defaultCommandTimeout = null, int? connectionTimeout = null)
				=> new Sql(server, database, charset, user, pass, port ?? Sql.DefaultPort, defaultCommandTimeout, connectionTimeout);
	}
}
