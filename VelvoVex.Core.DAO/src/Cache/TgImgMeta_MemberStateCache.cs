/*
 * Keeps member_state bytes from tg_img_meta in memory, keyed by id. Get_AsByte returns a cached
 * byte, or reads the column and caches a non-null result. Get_AsNationCode casts that byte to
 * NationNumericCode. The Set methods write the byte into the cache and, when an ISql is given,
 * also update the row.
 */
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Shared;
using VelvoVex.Data.DataClients.Interface;
using System.Collections.Generic;

namespace VelvoVex.Core.DAO.Cache
{
    /// <summary>
    /// A read through cache for the ten million row tg_img_meta table 
    /// </summary>
    public static class TgImgMeta_MemberStateCache
    {
        private static readonly object oLock = new object();

        /// <summary>
        /// Entries are never evicted, so the dictionary grows with each distinct id that is read or
        /// set.
        /// </summary>
        private static readonly Dictionary<long, byte> _ht = new Dictionary<long, byte>();

        public static NationNumericCode? Get_AsNationCode(ISql sqlMain, long id)
        {
            byte? r = Get_AsByte(sqlMain, id);

            // The cast keeps the raw byte, so a byte with no named NationNumericCode member still
            // converts.
            return r.HasValue ? (NationNumericCode?)r.Value : null;
        }

        public static byte? Get_AsByte(ISql sqlMain, long id)
        {
            byte? GetDb()
            {
                string sql = "SELECT member_state FROM tg_img_meta WHERE id = " + id;

                // A missing row or a NULL column yields null, which is returned without caching,
                // so such ids are queried on every call.
                int? r = sqlMain.ExecScIntN(sql);

                return r.HasValue ? (byte?)r.Value : null;
            }

            // The lock is released while the database is queried, so lookups for other ids are not
            // blocked. Two callers may both query the same id; a value already cached is kept.
            lock (oLock)
            {
                if (_ht.ContainsKey(id))
                    return _ht[id];
            }

            byte? rDb = GetDb();

            if (!rDb.HasValue)
                return null;

            lock (oLock)
            {
                // Another caller may have stored this id during the query; its value is kept and
                // returned instead of this one.
                if (_ht.ContainsKey(id))
                    return _ht[id];
                else
                    _ht.Add(id, rDb.Value);
            }

            return rDb.Value;
        }


        /// <summary>
        /// Cache-only updates leave the table untouched.
        /// </summary>
        public static void Set_Cache(long id, NationNumericCode memberState)
        {
            Set_CacheAndDb(null, id, (byte)memberState);
        }

        public static void Set_Cache(long id, byte memberState)
        {
            Set_CacheAndDb(null, id, memberState);
        }

        public static void Set_CacheAndDb(ISql? sqlMain, long id, NationNumericCode memberState)
        {
            Set_CacheAndDb(sqlMain, id, (byte)memberState);
        }

        public static void Set_CacheAndDb(ISql? sqlMain, long id, byte memberState)
        {
            lock (oLock)
            {
                // The cache changes before the database; if ExecNon throws, the cached value has
                // already been replaced.
                if (_ht.ContainsKey(id))
                    _ht[id] = memberState;
                else
                    _ht.Add(id, memberState);
            }

            if (sqlMain != null)
            {
                // The byte and the long are joined in as numbers, without escaping.
                string sql = "UPDATE tg_img_meta SET member_state = " + memberState + " WHERE id = " + id;

                sqlMain.ExecNon(sql);
            }
        }
    }
}
