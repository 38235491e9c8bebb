/*
 * Declares what the table classes need from a database connection. It can run a statement for a
 * reader, a row count or a single value, turn C# values into SQL text with Esc, and group work in
 * a transaction. Each run method accepts a string or a StringBuilder, so text that has been built
 * up can be passed without converting it first.
 */
using System;
using System.Text;

namespace VelvoVex.Data.DataClients.Interface
{
    /// <summary>
    /// A connection to one MySQL database: queries, scalar reads, value escaping and transactions.
    /// SqlBase holds the members; VelvoVex.Data.DataClients.MySqlConnector.Sql implements it.
    /// </summary>
    public interface ISql : IDisposable
    {
        string Server { get; }
        string Database { get; }
        string User { get; }
        /// <summary>
        /// ErITgMissingOdoAudit.Insert reads this straight after ExecNon on the same connection and
        /// casts it to int.
        /// </summary>
        long LastInsertID { get; }

        IRtMySqlCommand GetCommand(string query);

        /// <summary>
        /// The reader returned here is IDisposable. SelectList holds it in a using block while it
        /// reads.
        /// </summary>
        IRtMySqlDataReader Exec(string commandText);
        IRtMySqlDataReader Exec(StringBuilder query);
        IRtMySqlDataReader Exec(IRtMySqlCommand cmd);
        /// <summary>Runs a statement and returns the number of rows it affected.</summary>
        int ExecNon(string commandText);
        int ExecNon(StringBuilder query);

        /// <summary>
        /// Each ExecSc method returns one value as the type in its name. The N forms return a
        /// nullable type.
        /// </summary>
        bool ExecScBool(string query);
        bool ExecScBool(StringBuilder query);
        DateTime ExecScDateTime(string query);
        DateTime ExecScDateTime(StringBuilder query);
        DateTime? ExecScDateTimeN(string query);
        DateTime? ExecScDateTimeN(StringBuilder query);
        decimal ExecScDecimal(string query);
        decimal ExecScDecimal(StringBuilder query);
        int ExecScInt(string query);
        int ExecScInt(StringBuilder query);
        int? ExecScIntN(string query);
        int? ExecScIntN(StringBuilder query);
        long ExecScLong(string query);
        long ExecScLong(StringBuilder query);
        string ExecScString(string query);
        string ExecScString(StringBuilder query);

        /// <summary>
        /// Esc turns a value into text to place in a query, as Select does with id = {sql.Esc(id)}.
        /// Values written into query text by hand go through it.
        /// </summary>
        string Esc(byte i);
        string Esc(DateTime dt);
        string Esc(TimeSpan t);
        string Esc(short i);
        string Esc(ushort i);
        string Esc(int i);
        string Esc(uint i);
        string Esc(long i);
        string Esc(ulong i);
        string Esc(bool b);
        string Esc(object o);
        string Esc(byte[] bytes);
        string Esc(string s);
        string Esc(decimal i);
        string Esc(float i);
        string Esc(double i);
        string Esc(byte? i);
        string Esc(DateTime? dt);
        string Esc(TimeSpan? t);
        string Esc(short? i);
        string Esc(ushort? i);
        string Esc(int? i);
        string Esc(uint? i);
        string Esc(long? i);
        string Esc(ulong? i);
        string Esc(bool? s);
        string Esc(decimal? i);
        string Esc(float? i);
        string Esc(double? i);
        string EscDate(DateTime dt);
        string EscDate(DateTime? dt);
        string EscDate(string s);

        void TransactionStart();
        void TransactionCommit();
        void TransactionRollback();
    }
}
