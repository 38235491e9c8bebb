/*
 * Points the static host names of SqlConnections at database servers chosen from one server name,
 * and sets thread pooling. The lock makes concurrent callers apply one setting at a time.
 */
using VelvoVex.Data.DataClients.MySqlConnector;
using System;

namespace VelvoVex.Core.DAO.BusinessIntelligence
{
    /// <summary>
    /// This sets up the routing from sql.connect() to the appropriate server with SqlConnections
    /// </summary>
    public class DbSetup
    {
        /// <summary>
        /// Configures VelvoVex.Data.DataClients.MySqlConnector.SqlConnections.HostXyz for different servers
        /// </summary>
        public static void DoSetup(string server, bool threadPooling = true)
        {
            lock (oLock)
            {
                // A repeat call with the same server returns here, so a different threadPooling
                // value is ignored until the server changes. A null server on the first call also
                // returns here, because _server starts null.
                if (_server == server)
                    return;
                _server = server;
                SqlConnections.SqlThreadPooling = threadPooling;
                // Only the text before the first dot decides, e.g. "dbms-04.x" gives "dbms-04"; a
                // name without a dot is used whole.
                string label = server.Split('.')[0];
                // The labels "dbms" and "dbms-04" map each role to its own fixed host; any other
                // server name is used for every role.
                if (label == "dbms" || label == "dbms-04")
                {
                    SqlConnections.HostDbms04 = "dbms-04";
                    SqlConnections.HostDbms05 = "dbms-05";
                    SqlConnections.HostDbmsAna = "dbms-06";
                    SqlConnections.HostDbmsR4R = "dbms-04-r4r";
                    SqlConnections.HostNdb = "dbms-80";
                }
                else
                {
                    SqlConnections.HostDbms04 = server;
                    SqlConnections.HostDbms05 = server;
                    SqlConnections.HostDbmsAna = server;
                    SqlConnections.HostDbmsR4R = server;
                    SqlConnections.HostNdb = server;
                }
            } // lock
        } // ()
        static string _server = null;
        private static readonly object oLock = new object();
    } // class
} // ns
