using VelvoVex.Core.DAO.Objects;
using VelvoVex.Data.DataClients.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VelvoVex.Core.DAO.Cache
{
    /// <summary>
    /// Cache of company cards
    /// </summary>
    public static class TgRemoteDownloadCompanyCardCache
    {
        /// <summary>
        /// Last request was served from cache
        /// </summary>
        public static bool LastRequestFromCache = false;

        /// <summary>
        /// Retrieve list of company cards
        /// </summary>
        /// <param name="sqlMain"></param>
        /// <param name="rdSystem"></param>
        /// <param name="tsMinAge">minimum age of card</param>
        /// <param name="compCode">specific first 7 digits of card for filtering</param>
        /// <param name="locked">is locked true or false</param>
        /// <param name="deleted"></param>
        /// <param name="expired"></param>
        public static List<TgRemoteDownloadCompanyCard> Get(ISql sqlMain, ERDSystem rdSystem, TimeSpan? tsMinAge = null,
            string compCode = null, bool? locked = null,
            bool? deleted = null, bool? expired = null)
        {
            // Get_int takes no lock of its own and relies on this one. A new list is returned, so
            // callers may change it without altering the cached list, though the card objects are
            // shared.
            lock (_htCompSettingsCache)
            {
                return new List<TgRemoteDownloadCompanyCard>(Get_int(sqlMain, rdSystem, tsMinAge, compCode, locked, deleted, expired));
            }
        }

        /// <summary>
        /// Keyed by request parameters and cleared as a whole rather than entry by entry.
        /// </summary>
        private static readonly Dictionary<string, List<TgRemoteDownloadCompanyCard>> _htCompSettingsCache =
            new Dictionary<string, List<TgRemoteDownloadCompanyCard>>();

        /// <summary>
        /// MinValue makes the first call clear the empty cache and start the age timer.
        /// </summary>
        private static DateTime _dtLastClearCache = DateTime.MinValue;

        /// <summary>
        /// Retrieve list of company cards for this remote download system
        /// </summary>
        /// <param name="sqlMain"></param>
        /// <param name="rdSystem"></param>
        /// <param name="tsMinAge">minimum age of card</param>
        /// <param name="compCode">specific first 7 digits of card for filtering</param>
        /// <param name="locked">locked</param>
        private static List<TgRemoteDownloadCompanyCard> Get_int(ISql sqlMain, ERDSystem rdSystem, TimeSpan? tsMinAge,
            string compCode, bool? locked, bool? deleted = null, bool? expired = null)
        {
            DateTime dtUtcNow = DateTime.UtcNow;

            // Every entry is dropped once MaxCompCardCacheAge has passed since the last clear,
            // however recently it was added.
            if (_dtLastClearCache < dtUtcNow - CacheSettings.MaxCompCardCacheAge)
            {
                _htCompSettingsCache.Clear();
                _dtLastClearCache = DateTime.UtcNow;
            }

            // For example, a one-day minimum age, no company code, locked true and no deleted or
            // expired filter give "<rdSystem>-1.00:00:00-null-True-null-null".
            string key = string.Format("{0}-{1}-{2}-{3}-{4}-{5}",
                rdSystem,
                !tsMinAge.HasValue ? "null" : tsMinAge.Value.ToString(),
                compCode == null ? "null" : compCode,
                !locked.HasValue ? "null" : locked.Value.ToString(),
                !deleted.HasValue ? "null" : deleted.Value.ToString(),
                !expired.HasValue ? "null" : expired.Value.ToString()
                );

            if (_htCompSettingsCache.ContainsKey(key))
            {
                // Shared by all callers, so it describes only the most recent call made by any of
                // them.
                LastRequestFromCache = true;
                return _htCompSettingsCache[key];
            }

            LastRequestFromCache = false;

            List<TgRemoteDownloadCompanyCard> compCards = TgRemoteDownloadCompanyCard.Get(sqlMain, rdSystem, tsMinAge, compCode, locked, deleted, expired);

            // Empty results are not cached, so such requests always reach the database.
            if(compCards.Count > 0)
                _htCompSettingsCache.Add(key, compCards);

            return compCards;
        }
    }
}
