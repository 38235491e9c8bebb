/*
 * Adds one extension method that greets with an OptifleetCompany record's primary key.
 */
using System.Linq;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.Lib;

namespace VelvoVex.Core.DAO.Objects {
    public static class OptifleetCompany_Extensions {
        public static string TestHello(this OptifleetCompany obj) {
            // Id reads 0 until Insert sets it.
            return $"Hello from {obj.ToString_PrimaryKey()}";
        }
    }
}
