#nullable disable// We use proper DB nullable - check DB specification which fields are mandatory. Compiler is not clever enough to see attribute values.
using MySqlConnector;
using VelvoVex.Data.DataClients.Interface;
namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// Addon to class "VtCompProfile" for readability and 'hide' code generated constructors.
    /// </summary>
    public static class VtCompProfile_Extensions
    {
        /// <summary>
        /// Hello from VtCompProfile
        /// </summary>
        public static string TestHello(this VtCompProfile obj) { return $"Hello from {obj.ToString_PrimaryKey()}"; }
    }
}
