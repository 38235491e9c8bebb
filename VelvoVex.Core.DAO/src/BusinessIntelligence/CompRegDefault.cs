/*
 * Caches the default value of every key in company_reg_dict and serves it when a company has no
 * row of its own. The whole table is reloaded once the cache is older than MaxAge, measured with
 * local DateTime.Now. A key found nowhere raises an exception that lists every known key with its
 * default.
 */
using System;
using System.Collections.Generic;
using System.Text;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Core.DAO.BusinessIntelligence
{
    public static class CompRegDefault
    {
        public static NameVal Get(ISql sqlMain, string key)
        {
            lock (_htNV)
            {
                // _dtLastRead starts at DateTime.MinValue, so the first call always loads.
                if (DateTime.Now - _dtLastRead > MaxAge)
                    LoadCache(sqlMain);

                if (_htNV.ContainsKey(key))
                    return _htNV[key];

                StringBuilder sb = new StringBuilder();
                sb.Append($"No CompReg key '{key}' in company_reg_dict?\r\n  All Values:\r\n");
                foreach (KeyValuePair<string, NameVal> kvp in _htNV)
                    sb.Append($"\r\n{{'{kvp.Key}','{kvp.Value.Value}'}}");
                throw new Exception(sb.ToString());
            } // lock
        } // ()
        private static void LoadCache(ISql sqlMain)
        {
            // If the query fails partway, the cache is left partly filled but _dtLastRead keeps
            // its stale value, so the next call loads again.
            _htNV.Clear();
            string sql = "SELECT key_name, default_value FROM company_reg_dict";
            using (IRtMySqlDataReader reader = sqlMain.Exec(sql))
            {
                while (reader.Read())
                {
                    string key = reader.GetString(0);
                    // Two rows with the same key_name make Dictionary.Add throw ArgumentException.
                    _htNV.Add(key, new NameVal(key, reader.GetString(1), fromDefault:true));
                } // while
            } // using
            _dtLastRead = DateTime.Now;
        } // ()
        public static TimeSpan MaxAge = TimeSpan.FromHours(1);
        private static DateTime _dtLastRead = DateTime.MinValue;
        private static Dictionary<string, NameVal> _htNV = new Dictionary<string, NameVal>();

    }
}
