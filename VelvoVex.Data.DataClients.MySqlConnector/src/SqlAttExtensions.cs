/*
 * Exposes SqlAtt's static builders as extension methods on object, so they appear on every value
 * wherever this namespace is imported.
 */
namespace VelvoVex.Data.DataClients.MySqlConnector
{
	/// <summary>
	/// SqlAtt's query builders in the obj.GetInsertQuery() form the table classes call them in.
	/// </summary>
	public static class SqlAttExtensions {
		/// <summary>
		/// These defaults include the primary key and use EInsertOption.Insert.
		/// ErITgMissingOdoAudit.Insert passes includePrimaryKey false so the database assigns its
		/// key.
		/// </summary>
		public static string GetInsertHeader(this object o, bool includePrimaryKey = true, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Insert) => SqlAtt.GetInsertHeader(o, includePrimaryKey, insertOption);

		public static string GetInsertRow(this object o, bool includePrimaryKey = true) => SqlAtt.GetInsertRow(o, includePrimaryKey);

		public static string GetInsertQuery(this object o, bool includePrimaryKey = true, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Insert) => SqlAtt.GetInsertQuery(o, includePrimaryKey, insertOption);

		public static string GetUpdateQuery(this object o) => SqlAtt.GetUpdateQuery(o);
	}
}
