/*
 * Adds one extension method that returns "Hello from " followed by the OptifleetDownloadLog's
 * primary-key string.
 */
using System.Linq;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.Lib;

namespace VelvoVex.Core.DAO.Objects {
    public static class OptifleetDownloadLog_Extensions {
        public static string TestHello(this OptifleetDownloadLog obj) {
            return $"Hello from {obj.ToString_PrimaryKey()}";
        }
    }
}
