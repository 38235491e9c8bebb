/*
 * Caches values read from the registry table by key_name in a process-wide Hashtable. The whole
 * cache is dropped once it is older than tsRefresh, one hour by default, or after refreshNow; each
 * key that is then missing is read again with one query.
 */
using System;
using System.Collections;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Data.DataClients.MySqlConnector
{
    public class SqlRegistryCache
    {
        public static TimeSpan tsRefresh = new TimeSpan(1, 0, 0);
        private static DateTime dtLastUpdate = DateTime.MinValue;
        private static Hashtable htRegistry = new Hashtable();
        private static object oLock = new object();

        public static void refreshNow()
        {
            dtLastUpdate = DateTime.MinValue;
        }

        public static string getValue(ISql sql, string sKey)
        {
            string sRet;
            lock (oLock)
            {
                if (dtLastUpdate + tsRefresh < System.DateTime.Now)
                {
                    htRegistry.Clear();
                    dtLastUpdate = System.DateTime.Now;
                }
                if (htRegistry.ContainsKey(sKey))
                {
                    return (string)htRegistry[sKey];
                }
                // The query runs inside the lock, so concurrent callers wait for it; the result is
                // stored even if it is null.
                sRet = sql.ExecScString("SELECT value FROM registry WHERE key_name = " + (sql.Esc(sKey)));
                htRegistry.Add(sKey, sRet);
            }
            return sRet;
        }
    }
}
