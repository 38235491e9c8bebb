/*
 * Exception type visible only inside this assembly, carrying only a message.
 */
using System;
namespace VelvoVex.Data.DataClients.MySqlConnector {
	internal class SqlException : Exception {
		public SqlException(string message) : base(message) { }
	}
}
