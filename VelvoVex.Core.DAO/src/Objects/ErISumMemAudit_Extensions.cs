/*
 * Adds a TestHello extension that prefixes ErISumMemAudit's primary-key text with a greeting.
 */
using System.Linq;

namespace VelvoVex.Core.DAO.Objects
{
    public static class ErISumMemAudit_Extensions
    {
        public static string TestHello(this ErISumMemAudit obj) {
            return "Hello from " + obj.ToString_PrimaryKey();

        }
    }
}
