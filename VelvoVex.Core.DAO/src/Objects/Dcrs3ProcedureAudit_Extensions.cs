/*
 * Adds a TestHello extension that puts a greeting before the record's primary-key text.
 */
using VelvoVex.Data.DataClients.Interface;
using System.Linq;
namespace VelvoVex.Core.DAO.Objects
{
    public static class Dcrs3ProcedureAudit_Extensions
    {
        public static string TestHello(this Dcrs3ProcedureAudit obj)
        {
            return "Hello from " + obj.ToString_PrimaryKey();
        }
    }
}
