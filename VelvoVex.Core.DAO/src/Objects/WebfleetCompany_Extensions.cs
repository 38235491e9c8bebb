/*
 * Adds TestHello, which returns "Hello from " followed by the object's ToString_PrimaryKey text.
 */
namespace VelvoVex.Core.DAO.Objects
{
    public static class WebfleetCompany_Extensions
    {
        public static string TestHello( this WebfleetCompany obj )
        {
            return $"Hello from {obj.ToString_PrimaryKey()}";
        }
    }
}
