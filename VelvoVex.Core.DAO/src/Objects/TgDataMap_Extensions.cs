/*
 * Adds a TestHello extension to TgDataMap that returns its primary-key text prefixed by "Hello
 * from".
 */
namespace VelvoVex.Core.DAO.Objects {
    public static class TgDataMap_Extensions {
        public static string TestHello(this TgDataMap obj) {
            return "Hello from " + obj.ToString_PrimaryKey();
        }
    }
}
