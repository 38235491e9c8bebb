using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using System.Threading;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.Models;
using VelvoVex.Data.DataClients.Models.Exceptions;

namespace VelvoVex.Data.DataClients.Lib
{
    /// <summary>Handles MySQL exceptions encountered during retry-enabled queries.</summary>
    public class MySqlExceptionManager
    {
        /// <summary>
        /// Maps a managed thread id to the rec_id of the last row this thread logged. This lets the
        /// next Handle, MarkRetrySuccess or MarkRetryError call update that row. There is at most
        /// one entry per thread.
        /// </summary>
        private static Dictionary<int, long> _threadExceptionRecordIds = new Dictionary<int, long>();
        private const string LogTableName = "mysql_exceptions";
        private const int DefaultSleepBeforeRetryMs = 10000; // default sleep time is 10 seconds

        private string _callingMethod = string.Empty;
        private string _tableName = string.Empty;
        private string _companyCode = string.Empty;
        private string _additional = string.Empty;

        /// <summary>Constructor.</summary>
        public MySqlExceptionManager()
        {

        }

        /// <summary>Handles logging of MySQL exceptions and sleep between attempts.</summary>
        /// <param name="ex">Type of MySQL exception encountered.</param>
        /// <param name="attempt">Current retry attempt.</param>
        /// <param name="maxAttempts">Max retry attempts.</param>
        /// <param name="sqlLog">SQL connection to the log database.</param>
        /// <param name="furtherAdditional">Additional log information.</param>
        /// <param name="retry">Out value specifying whether to retry or not.</param>
        public static void Handle(MySqlExceptionBase ex, int attempt, int maxAttempts, ISql sqlLog, string furtherAdditional, out bool retry)
        {
            // Uses the 10 second default wait.
            Handle(ex, attempt, maxAttempts, sqlLog, furtherAdditional, DefaultSleepBeforeRetryMs, out retry);
        }

        /// <summary>Handles logging of MySQL exceptions and sleep between attempts.</summary>
        /// <param name="ex">Type of MySQL exception encountered.</param>
        /// <param name="attempt">Current retry attempt.</param>
        /// <param name="maxAttempts">Max retry attempts.</param>
        /// <param name="sqlLog">SQL connection to the log database.</param>
        /// <param name="furtherAdditional">Additional log information.</param>
        /// <param name="sleepBeforeRetryMs">Millisecond sleep time to wait before retry attempt.</param>
        /// <param name="retry">Out value specifying whether to retry or not.</param>
        public static void Handle(MySqlExceptionBase ex, int attempt, int maxAttempts, ISql sqlLog, string furtherAdditional, int sleepBeforeRetryMs, out bool retry)
        {
            // This must run before the Add below. It removes this thread's previous record id, and
            // Dictionary.Add throws if the key is already present. It also sets the previous
            // attempt's row to 'retry_fail', because that retry has now failed again.
            MarkRetryFail(attempt, sqlLog);
            // Retrying stops once attempt reaches maxAttempts. For example, attempt 3 of 3 gives
            // retry = false and the row is logged as 'fail'.
            retry = attempt < maxAttempts;

            // Logging depends on the mysql_exceptions table existing in the log connection's
            // database. Without it, only LoggingErrorMessage is set.
            if (sqlLog.ExecScInt("SELECT COUNT(*) FROM information_schema.tables WHERE table_schema = " + SqlBase.esc(sqlLog.Database) + " AND table_name = " + SqlBase.esc(LogTableName)) > 0)
            {
                string type = ex.GetType().Name;
                // The ';' separator appears only when both parts are non-empty. For example, "a"
                // and "b" give "a;b", while "" and "b" give "b".
                string additional = ex.Additional + (ex.Additional == string.Empty || furtherAdditional == string.Empty ? "" : ";") + furtherAdditional;

                string sql = "INSERT INTO mysql_exceptions (server, t, attempt, status, calling_method, table_name, comp_code, exception, message, stack_trace, additional) " +
                    "VALUES (" + SqlBase.esc(Environment.MachineName) + ", " + SqlBase.esc(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")) + ", " + attempt.ToString() + ", " +
                    (retry ? "'retry'" : "'fail'") + ", " + SqlBase.esc(ex.CallingMethod) + ", " + (ex.TableName == null ? "NULL" : SqlBase.esc(ex.TableName)) + ", " +
                    SqlBase.esc(ex.CompanyCode) + ", " + SqlBase.esc(type) + ", " + SqlBase.esc(ex.Message) + ", " + SqlBase.esc(ex.StackTrace) + ", " + SqlBase.esc(additional) + ")";

                sqlLog.ExecNon(sql);
                // LastInsertID is the rec_id of the row just inserted. It is kept so that the next
                // attempt's outcome can update this same row.
                lock (_threadExceptionRecordIds)
                {
                    _threadExceptionRecordIds.Add(Thread.CurrentThread.ManagedThreadId, sqlLog.LastInsertID);
                }
                // A successful insert clears any earlier logging error on the exception.
                ex.LoggingErrorMessage = null;
            }
            else
            {
                // When the log table is absent, nothing is written and no record id is stored. The
                // next Mark call then has no row to update.
                string msg = "Could not log - table 'mysql_exceptions' does not exist in database " + SqlBase.esc(sqlLog.Database);
                ex.LoggingErrorMessage = msg;
            }

            // There is no sleep after the last attempt, and a value of zero or less skips the
            // wait.
            if (retry && sleepBeforeRetryMs > 0)
            {
                // sleep before attempting retry
                Thread.Sleep(sleepBeforeRetryMs);
            }
        }

        /// <summary>Creates a MySQL exception based on a passed MySQL exception command message and table name.</summary>
        /// <param name="ex">Originating exception.</param>
        /// <param name="messageToLog">Optional message to use for logging insead of the originating exception's message.</param>
        /// <param name="tableName">Name of the table causing the exception.</param>
        /// <returns>Returns a *MySqlException specifier of MySQL exception encountered.</returns>
        public static MySqlExceptionBase GetExceptionFromMySql(Exception ex, string messageToLog, string tableName)
        {
            // The levelsBack of 1 skips this method, so the "caught by" trace starts at its
            // caller.
            string stackTrace = GetMySqlCommandStackTrace(ex, 1);
            MySqlExceptionBase returnException = GetExceptionInternal(messageToLog ?? ex.Message, stackTrace, GetCallingMethod(), tableName, string.Empty, string.Empty);
            return returnException;
        }

        /// <summary>Creates a MySQL exception from the given exception.</summary>
        /// <param name="ex">Exception to check.</param>
        /// <param name="tableName">Name of the table causing the exception.</param>
        /// <returns>Returns a *MySqlException specifier of MySQL exception encountered. If no matching exception type is found, returns null.</returns>
        public static MySqlExceptionBase GetException(Exception ex, string tableName)
        {
            MySqlExceptionBase returnException = GetExceptionInternal(ex.Message, ex.StackTrace, GetCallingMethod(), tableName, string.Empty, string.Empty);
            return returnException;
        }

        /// <summary>Creates a MySQL exception from the given exception.</summary>
        /// <param name="ex">Exception to check.</param>
        /// <param name="tableName">Name of the table causing the exception.</param>
        /// <param name="companyCode">Company code where the exception occured.</param>
        /// <returns>Returns a *MySqlException specifier of MySQL exception encountered. If no matching exception type is found, returns null.</returns>
        public static MySqlExceptionBase GetException(Exception ex, string tableName, string companyCode)
        {
            MySqlExceptionBase returnException = GetExceptionInternal(ex.Message, ex.StackTrace, GetCallingMethod(), tableName, companyCode, string.Empty);
            return returnException;
        }

        /// <summary>Creates a MySQL exception from the given exception.</summary>
        /// <param name="ex">Exception to check.</param>
        /// <param name="tableName">Name of the table causing the exception.</param>
        /// <param name="companyCode">Company code where the exception occured.</param>
        /// <param name="additional">Additional information</param>
        /// <returns>Returns a *MySqlException specifier of MySQL exception encountered. If no matching exception type is found, returns null.</returns>
        public static MySqlExceptionBase GetException(Exception ex, string tableName, string companyCode, string additional)
        {
            MySqlExceptionBase returnException = GetExceptionInternal(ex.Message, ex.StackTrace, GetCallingMethod(), tableName, companyCode, additional);
            return returnException;
        }

        /// <summary>Creates a MySQL exception based on a passed MySQL exception command message.</summary>
        /// <param name="ex">Originating exception.</param>
        /// <param name="command">RtMySqlCommand command for which an exception was thrown.</param>
        /// <param name="tableName">Name of the table causing the exception.</param>
        /// <returns>Returns a *MySqlException specifier of MySQL exception encountered.</returns>
        public static MySqlExceptionBase GetException(Exception ex, IRtMySqlCommand command, string tableName)
        {
            string commandMessage = GetMySqlCommandMessage(ex, command);
            string commandStackTrace = GetMySqlCommandStackTrace(ex, 1);
            MySqlExceptionBase returnException = GetExceptionInternal(commandMessage, commandStackTrace, GetCallingMethod(), tableName, string.Empty, string.Empty);
            return returnException;
        }

        /// <summary>Creates a MySQL exception based on a passed MySQL exception command message.</summary>
        /// <param name="ex">Originating exception.</param>
        /// <param name="command">RtMySqlCommand command for which an exception was thrown.</param>
        /// <param name="tableName">Name of the table causing the exception.</param>
        /// <param name="companyCode">Company code where the exception occured.</param>
        /// <returns>Returns a *MySqlException specifier of MySQL exception encountered.</returns>
        public static MySqlExceptionBase GetException(Exception ex, IRtMySqlCommand command, string tableName, string companyCode)
        {
            string commandMessage = GetMySqlCommandMessage(ex, command);
            string commandStackTrace = GetMySqlCommandStackTrace(ex, 1);
            MySqlExceptionBase returnException = GetExceptionInternal(commandMessage, commandStackTrace, GetCallingMethod(), tableName, companyCode, string.Empty);
            return returnException;
        }

        /// <summary>Creates a MySQL exception based on a passed MySQL exception command message.</summary>
        /// <param name="ex">Originating exception.</param>
        /// <param name="command">RtMySqlCommand command for which an exception was thrown.</param>
        /// <param name="tableName">Name of the table causing the exception.</param>
        /// <param name="companyCode">Company code where the exception occured.</param>
        /// <param name="additional">Additional information</param>
        /// <returns>Returns a *MySqlException specifier of MySQL exception encountered.</returns>
        public static MySqlExceptionBase GetException(Exception ex, IRtMySqlCommand command, string tableName, string companyCode, string additional)
        {
            string commandMessage = GetMySqlCommandMessage(ex, command);
            string commandStackTrace = GetMySqlCommandStackTrace(ex, 1);
            MySqlExceptionBase returnException = GetExceptionInternal(commandMessage, commandStackTrace, GetCallingMethod(), tableName, companyCode, additional);
            return returnException;
        }

        /// <summary>Updates the mysql_exceptions SQL log.</summary>
        /// <param name="attempt">Total number of retry attempts.</param>
        /// <param name="sqlLog">SQL connection to the log database.</param>
        public static void MarkRetrySuccess(int attempt, ISql sqlLog)
        {
            string log = string.Empty;

            // The row is updated only when attempt > 1, meaning at least one logged failure came
            // before this success.
            if (attempt > 1 && HasRecordId() &&
                    sqlLog.ExecScInt("SELECT COUNT(*) FROM information_schema.tables WHERE table_schema = " + SqlBase.esc(sqlLog.Database) + " AND table_name = " + SqlBase.esc(LogTableName)) > 0)
            {
                // this exception was logged, so mark it as retry_success
                int id = (int)GetRecordId();
                using (IRtMySqlDataReader rdr = sqlLog.Exec("SELECT rec_id, server, t, attempt, status, exception, message, stack_trace, additional " +
                        "FROM mysql_exceptions WHERE rec_id = " + id.ToString()))
                {
                    // Only a row still in 'retry' becomes 'retry_success'. Rows already marked
                    // 'fail' or 'retry_fail' keep their status.
                    if (rdr.Read() && rdr.GetString(4) == "retry")
                    {
                        log = "mysql_exceptions record id: " + rdr.GetString(0) + "\r\n" +
                            "server: " + rdr.GetString(1) + "\r\n" +
                            "exception time: " + rdr.GetMySqlDateTime(2).ToString() + "\r\n" +
                            "failed attempts: " + rdr.GetInt32(3).ToString() + "\r\n" +
                            "exception: " + rdr.GetString(5) + "\r\n\r\n" +
                            "message:" + rdr.GetString(6) + "\r\n\r\n" +
                            "stack trace: " + rdr.GetString(7);
                        if (rdr.GetString(8) != string.Empty)
                        {
                            log += "\r\n\r\nadditional: " + rdr.GetString(8);
                        }

                        // mark as retry_success; the reader is closed first, as its connection runs the update
                        rdr.Close();
                        string sql = "UPDATE mysql_exceptions SET status = 'retry_success' WHERE rec_id = " + id.ToString();
                        sqlLog.ExecNon(sql);
                    }

                    // The entry is removed whether or not the row changed, so the next Handle on
                    // this thread can Add again.
                    RemoveRecordId();
                }
            }
        }

        /// <summary>Updates the mysql_exceptions SQL log.</summary>
        /// <param name="attempt">Total number of retry attempts.</param>
        /// <param name="sqlLog">SQL connection to the log database.</param>
        public static void MarkRetryError(int attempt, ISql sqlLog)
        {
            if (HasRecordId() &&
                    sqlLog.ExecScInt("SELECT COUNT(*) FROM information_schema.tables WHERE table_schema = " + SqlBase.esc(sqlLog.Database) + " AND table_name = " + SqlBase.esc(LogTableName)) > 0)
            {
                int id = (int)GetRecordId();
                // Rows with any status other than 'retry' are left as they are, including a final
                // 'fail'.
                if (attempt > 1 && sqlLog.ExecScString("SELECT status FROM mysql_exceptions WHERE rec_id = " + id.ToString()) == "retry")
                {
                    // mark as retry_error
                    string sql = "UPDATE mysql_exceptions SET status = 'retry_error' WHERE rec_id = " + id.ToString();
                    sqlLog.ExecNon(sql);
                }

                // The entry is removed even when no update happened, so this thread starts with no
                // pending record.
                RemoveRecordId();
            }
        }

        /// <summary>
        /// Settles the row left by the previous attempt before a new failure is logged.
        /// </summary>
        private static void MarkRetryFail(int attempt, ISql sqlLog)
        {
            if (HasRecordId() &&
                    sqlLog.ExecScInt("SELECT COUNT(*) FROM information_schema.tables WHERE table_schema = " + SqlBase.esc(sqlLog.Database) + " AND table_name = " + SqlBase.esc(LogTableName)) > 0)
            {
                int id = (int)GetRecordId();
                // Only a row still in 'retry' is downgraded to 'retry_fail', and only from the
                // second attempt on.
                if (attempt > 1 && sqlLog.ExecScString("SELECT status FROM mysql_exceptions WHERE rec_id = " + id.ToString()) == "retry")
                {
                    // mark as retry_fail
                    string sql = "UPDATE mysql_exceptions SET status = 'retry_fail' WHERE rec_id = " + id.ToString();
                    sqlLog.ExecNon(sql);
                }

                // Removal here leaves the key free for the Add in Handle.
                RemoveRecordId();
            }
        }

        private static bool HasRecordId()
        {
            lock (_threadExceptionRecordIds)
            {
                return _threadExceptionRecordIds.ContainsKey(Thread.CurrentThread.ManagedThreadId);
            }
        }

        private static long GetRecordId()
        {
            lock (_threadExceptionRecordIds)
            {
                return _threadExceptionRecordIds[Thread.CurrentThread.ManagedThreadId];
            }
        }

        private static void RemoveRecordId()
        {
            lock (_threadExceptionRecordIds)
            {
                _threadExceptionRecordIds.Remove(Thread.CurrentThread.ManagedThreadId);
            }
        }

        /// <summary>
        /// Finds the first MySqlExceptionBase subclass in the models assembly whose IdentifyingText
        /// occurs in the message, then copies the context fields onto it.
        /// </summary>
        private static MySqlExceptionBase GetExceptionInternal(string message, string stackTrace, string callingMethod, string tableName, string companyCode, string additional)
        {
            MySqlExceptionBase returnException = null;

            // Occurs in VelvoVex.Data.DataClients.Models
            foreach (Type type in Assembly.GetAssembly(typeof(MySqlExceptionBase)).GetTypes())
            {
                // Every subclass must declare a static field named IdentifyingText holding a
                // non-null string. Otherwise GetField or Contains throws. The first match in
                // GetTypes order wins, so identifying texts should not overlap.
                if (type.IsSubclassOf(typeof(MySqlExceptionBase)) && message.Contains(type.GetField("IdentifyingText").GetValue(null) as string))
                {
                    // Each subclass needs a constructor taking (message, stackTrace), or
                    // Activator.CreateInstance throws.
                    returnException = (MySqlExceptionBase)Activator.CreateInstance(type, message, stackTrace);
                    returnException.CallingMethod = callingMethod;
                    returnException.TableName = tableName;
                    returnException.CompanyCode = companyCode;
                    returnException.Additional = additional;
                    break;
                }
            }

            // This is null when no subclass's IdentifyingText occurs in the message, so callers
            // must handle null.
            return returnException;
        }

        private static string GetCallingMethod()
        {
            // Frame 0 is this method and frame 1 is the public GetException overload, so frame 2
            // is the method that called the overload.
            StackFrame frame = new StackTrace().GetFrame(2);
            return frame.GetMethod().Name;
        }

        /// <summary>
        /// Builds text of the form "Command:", the SQL, "Parameters:", "(a=1, b=2)", then
        /// "Message:" and the exception message, with a blank line between sections.
        /// </summary>
        private static string GetMySqlCommandMessage(Exception ex, IRtMySqlCommand command)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Command:");
            sb.AppendLine(command.CommandText);
            sb.AppendLine();

            sb.AppendLine("Parameters:");
            sb.Append("(");
            for (int i = 0; i < command.Parameters.Count; i++)
            {
                // A separator is added only before the second and later parameters. An empty
                // parameter list gives "()".
                if (i > 0)
                {
                    sb.Append(", ");
                }
                sb.Append(command.Parameters[i].ParameterName + "=" + (command.Parameters[i].Value == null ? "NULL" : command.Parameters[i].Value.ToString()));
            }
            sb.AppendLine(")");
            sb.AppendLine();

            sb.AppendLine("Message:");
            sb.AppendLine(ex.Message);

            return sb.ToString();
        }

        private static string GetMySqlCommandStackTrace(Exception ex, int levelsBack)
        {
            StringBuilder sb = new StringBuilder();

            //Exception thrown by
            StackTrace exceptionTrace = new StackTrace(ex, true);
            // The "thrown by" section is omitted when the exception carries no frames.
            if (exceptionTrace.FrameCount > 0)
            {
                sb.AppendLine("Exception thrown by:");
                sb.Append(exceptionTrace.GetFrame(exceptionTrace.FrameCount - 1).ToString());
                sb.AppendLine();
            }

            //Exception caught by
            StackFrame[] callingFrames = new StackTrace(levelsBack + 1, true).GetFrames();
            if (callingFrames.Length > 0)
            {
                // The blank line separates the two sections only when the first one was written.
                if (sb.Length > 0)
                {
                    sb.AppendLine(); //blank line
                }
                sb.AppendLine("Exception caught by:");

                for (int i = 0; i < callingFrames.Length; i++)
                {
                    sb.AppendLine(callingFrames[i].ToString());
                }
            }

            return sb.ToString();
        }
    }
}
