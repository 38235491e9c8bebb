/*
 * Adds a greeting extension method that builds its text from the object's primary-key string.
 */
using System.Linq;
using VelvoVex.Core.DAO.Objects;

namespace VelvoVex.Core.DAO.Objects
{
  public static class TgPolicyInfType_Extensions
  {
    public static string TestHello(this TgPolicyInfType obj)
    {
      // The result is the fixed prefix followed directly by the primary-key text.
      return "Hello from " + obj.ToString_PrimaryKey();
    }

  }
}
