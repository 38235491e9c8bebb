/*
 * Caches Terminal records in one static dictionary, locked on itself, under several key shapes:
 * terminal id, company plus vehicle, company plus vehicle plus sub type, or vehicle id. Each
 * public Get builds its key and a matching SQL where clause from escaped values, then hands both
 * to Get_int. Get_int returns an entry younger than CacheSettings.MaxTerminalCacheAge or reloads
 * it through Get_Db. A lookup caches its result only under the key it used, while Add stores one
 * terminal under every key shape it has. Misses are not cached.
 */
using VelvoVex.Core.DAO.Objects;
using VelvoVex.Data.DataClients.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VelvoVex.Core.DAO.Cache
{
    public class TerminalCache
    {

        private static readonly Dictionary<String, TerminalCacheRec> _ht = new Dictionary<string, TerminalCacheRec>();

        /// <summary>
        /// Removes every entry whose key starts with compCode or whose terminal belongs to compCode,
        /// whatever key shape it has.
        /// </summary>
        public static void Clear(string compCode)
        {
            lock (_ht)
            {
                // Matching on the stored terminal's company also catches keys that do not begin
                // with the company code, such as the numeric vehicle id key.
                List<String> lKeys = _ht.Where(x => x.Key.StartsWith(compCode) || x.Value.Terminal.CompCode == compCode).Select(x => x.Key).ToList();
                foreach (string key in lKeys)
                {
                    _ht.Remove(key);
                }

            }
        }

        public static Terminal? Get(ISql sqlMain, String terminalId)
        {
            String key = terminalId;
            // The terminal id is passed through sqlMain.Esc before it goes into the where clause.
            return Get_int(sqlMain, key, $"terminal_id = {sqlMain.Esc(terminalId)}");
        }

        public static Terminal? Get(ISql sqlMain, String compCode, String vehCode)
        {
            String key = compCode + "_" + vehCode;
            return Get_int(sqlMain, key, $"comp_code = {sqlMain.Esc(compCode)} AND vehicle_code = {sqlMain.Esc(vehCode)}");
        }

        public static Terminal? Get(ISql sqlMain, String compCode, String vehCode, String terminalTypeSub)
        {
            String key = compCode + "_" + vehCode + "_" + terminalTypeSub;
            return Get_int(sqlMain, key, $"comp_code = {sqlMain.Esc(compCode)} AND vehicle_code = {sqlMain.Esc(vehCode)} AND terminal_type_sub = {sqlMain.Esc(terminalTypeSub)}");
        }

        public static Terminal? Get(ISql sqlMain, int vehRtid)
        {
            String key = vehRtid.ToString();
            // The key is the bare number; for example vehicle id 42 gives "42".
            return Get_int(sqlMain, key, $"veh_rtid = {sqlMain.Esc(vehRtid)}");
        }

        public static void Add(Terminal term)
        {
            lock(_ht)
            {

                String key = term.TerminalId;
                // Removing before adding replaces an older entry under the same key, since Add
                // throws on a duplicate key.
                if (_ht.ContainsKey(key))
                {
                    _ht.Remove(key);
                }
                _ht.Add(key, new TerminalCacheRec(key, term));

                key = term.CompCode + "_" + term.VehicleCode;
                if (_ht.ContainsKey(key))
                {
                    _ht.Remove(key);
                }
                _ht.Add(key, new TerminalCacheRec(key, term));

                // The vehicle id key is written only when the terminal has one.
                if (term.VehRtid != null)
                {
                    key = term.VehRtid.ToString();
                    if (_ht.ContainsKey(key))
                    {
                        _ht.Remove(key);
                    }
                    _ht.Add(key, new TerminalCacheRec(key, term));
                }

                key = term.CompCode + "_" + term.VehicleCode + "_" + term.TerminalTypeSub;
                if (_ht.ContainsKey(key))
                {
                    _ht.Remove(key);
                }
                _ht.Add(key, new TerminalCacheRec(key, term));

            }
        }

        private class TerminalCacheRec
        {
            public String   Key         { get; private set; }
            public DateTime TRead       { get; private set; }
            public Terminal Terminal    { get; private set; }

            /// <summary>
            /// Measured in UTC, matching TRead.
            /// </summary>
            public TimeSpan Age => DateTime.UtcNow - this.TRead;


            public TerminalCacheRec(String key, Terminal terminal)
            {
                this.Key = key;
                this.Terminal = terminal;
                this.TRead = DateTime.UtcNow;
            }

            public override string ToString()
            {
                return $"[TCR terminalId='{this.Terminal.TerminalId}' key='{this.Key}' read='{TRead.MyDt()}']";
            }
        }

        private static Terminal? Get_int(ISql sqlMain, string key, string where)
        {

            lock (_ht)
            {
                TerminalCacheRec? rec;

                // Try the cache
                if (_ht.ContainsKey(key))
                {
                    rec = _ht[key];
                    // An expired entry is removed so the Add below does not meet a duplicate key.
                    if (rec.Age > CacheSettings.MaxTerminalCacheAge)
                    {
                        _ht.Remove(key);
                    }
                    else
                    {
                        return rec.Terminal;
                    }

                }

                // Not in cache - or too old
                rec = Get_Db(sqlMain, key, where);
                if (rec == null)
                {
                    return null;
                }

                // The key was either absent or removed above, and the whole method runs under the
                // lock, so Add cannot collide here.
                _ht.Add(key, rec);

                return rec.Terminal;

            }

        }

        private static TerminalCacheRec? Get_Db(ISql sqlMain, String key, String where)
        {
            var terms = Terminal.SelectList(sqlMain, where);
            if (terms.Count == 0)
            {
                return null;
            }

            // When several terminals match, only the first one returned by SelectList is cached
            // and returned.
            return new TerminalCacheRec(key, terms[0]);

        }




    }
}
