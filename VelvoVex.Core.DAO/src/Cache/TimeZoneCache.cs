/*
 * Maps a company code to its timezone string from the company table and can apply it to the
 * connection's session. Entries never expire, so Clear is the only way to make a company's value
 * reload.
 */
using VelvoVex.Data.DataClients.Interface;
using System;
using System.Collections.Generic;
using System.Text;

namespace VelvoVex.Core.DAO.Cache
{
    public static class TimeZoneCache 
    {
        private static readonly Dictionary<string, string> _ht = new Dictionary<string, string>();

        /// <summary>
        /// Call to flush timezone caching on comp_code daraset has changed.
        /// </summary>
        /// <param name="compCode"></param>
        public static void Clear(string compCode)
        {
            lock (_ht)
            {
                if (_ht.ContainsKey(compCode))
                    _ht.Remove(compCode);
            }
        }

        public static string GetTimeZone(ISql sqlMain, string compCode, bool setTimeSone)
        {
            lock (_ht)
            {
                // Cache lookup and database read run under the same lock, so two callers can't
                // both try to add the same key.
                string ret = GetTimeZone_int(sqlMain, compCode);
                if ( setTimeSone )
                    sqlMain.ExecNon("SET time_zone=" + sqlMain.Esc(ret));
                return ret;
            }
        }

        private static string GetTimeZone_int(ISql sqlMain, string compCode)
        {
            if (_ht.ContainsKey(compCode))
                return _ht[compCode];

            string ret = GetTimeZone_db(sqlMain, compCode);

            _ht.Add(compCode, ret);

            return ret;
        }

        private static string GetTimeZone_db(ISql sqlMain, string compCode)
        {
            string q = "SELECT timezone FROM company WHERE comp_code = " + sqlMain.Esc(compCode);
            using (IRtMySqlDataReader rest = sqlMain.Exec(q))
                if (rest.Read())
                    return rest.GetString(0);

            // A company with no row throws, and nothing is cached for it.
            throw new Exception("No such company: '" + compCode + "'");
        }
    }

}
