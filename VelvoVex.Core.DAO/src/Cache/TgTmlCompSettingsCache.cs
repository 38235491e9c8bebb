/*
 * Keeps tg_tml_comp_settings rows by company code with no expiry. When no row exists, Get creates
 * a default row through TgTmlCompSettings.Factory and inserts it, unless createIfNotExists is
 * false. ClearCache drops one entry so the next Get reads the database again.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Core.DAO.Objects;
using System.Collections.Generic;
using System.Linq;

namespace VelvoVex.Core.DAO.Cache
{
    /// <summary>
    /// Publisher of tg_tml_comp_settings for caching
    /// </summary>
    public class TgTmlCompSettingsCache
    {
        private static Dictionary<string, TgTmlCompSettings> _ht = new Dictionary<string, TgTmlCompSettings>();

        /// <summary>
        /// Remove from the cache by companycode (as cache key)
        /// </summary>
        /// <param name="compCode">key</param>
        public static void ClearCache(string compCode)
        {
            lock (_ht)
            {
                if (_ht.ContainsKey(compCode))
                    _ht.Remove(compCode);
            }
        }

        public static TgTmlCompSettings Get(ISql sqlMain, string compCode, bool createIfNotExists = true)
        {
            lock (_ht)
            {
                if (_ht.ContainsKey(compCode))
                    return _ht[compCode];

                // The select, the optional insert and the store all run under the lock, so two
                // callers for the same company code cannot both insert.
                TgTmlCompSettings x = TgTmlCompSettings.Select(sqlMain, compCode);

                // With createIfNotExists false, a missing row returns null and nothing is cached.
                if(x == null & createIfNotExists)
                {
                    x = TgTmlCompSettings.Factory(compCode);
                    x.Insert(sqlMain);
                }

                if (x != null)
                    _ht.Add(compCode, x);

                return x;
            }
        }
    }
}
