/*
 * Reads one configuration value over its own main database connection and converts it to the .NET
 * type that RtConfigDict records for the item key.
 */
using System;
using VelvoVex.Core.DAO.Objects;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.BusinessIntelligence
{
    public class RtConfigLogic
    {
        public static object Get(string comp, string levelKey, string levelValue, string itemKey)
        {
            using (var sqlMain = SqlConnections.OpenMain())
            {
                // Will return the comp'y one or the global one.
                RtConfig item = RtConfig.Select(sqlMain, comp, levelKey, levelValue, itemKey);

                // Falls back to the global row, which has an empty company and level value. That
                // global row must exist, and DotnetType must name a type that Type.GetType can
                // resolve.
                if (item == null)
                {
                    item = RtConfig.Select(sqlMain, String.Empty, "global", String.Empty, itemKey);
                }

                Type type = Type.GetType(RtConfigDict.Select(sqlMain, itemKey).DotnetType);

                return Convert.ChangeType(item.ItemValue, type);
            }
        }
    }
}
