/*
 * Keeps the latest TgTmlDds record per terminal id and per driver member code, in two dictionaries
 * with separate locks. A Get returns the cached record only if its MwT is earlier than dtNow.
 * Otherwise it calls TgTmlDds.SelectPrevious with dtNow and caches a non-null result. The Set
 * methods let writers push a record in without a query.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Core.DAO.Objects;
using System;
using System.Collections.Generic;

namespace VelvoVex.Core.DAO.Cache
{
    /// <summary>
    /// Publisher of last data item per terminal
    /// </summary>
    public static class TgTmlDdsLastRecordCache
    {
        private static readonly Dictionary<string, TgTmlDds> _htTerminal = new Dictionary<string, TgTmlDds>();

        public static TgTmlDds GetByTerminal(ISql sqlPar, string terminalId, DateTime dtNow)
        {
            lock (_htTerminal)
            {
                // For example, a cached record with MwT 10:00 serves a request for 10:05, but a
                // request for 09:55 or exactly 10:00 goes to the database.
                if (_htTerminal.ContainsKey(terminalId) && _htTerminal[terminalId].MwT < dtNow)
                    return _htTerminal[terminalId];

                // Whatever SelectPrevious returns replaces the cached record without comparing
                // times; a null result leaves the cached record in place.
                TgTmlDds r = TgTmlDds.SelectPrevious(sqlPar, terminalId, dtNow);

                if (r != null)
                {
                    if (_htTerminal.ContainsKey(terminalId))
                        _htTerminal[terminalId] = r;
                    else
                        _htTerminal.Add(terminalId, r);
                }

                return r;
            }
        }

        public static void SetByTerminal(TgTmlDds rec)
        {
            lock (_htTerminal)
            {
                // The record's own TerminalId is the key, and no comparison with the cached MwT is
                // made.
                if (_htTerminal.ContainsKey(rec.TerminalId))
                    _htTerminal[rec.TerminalId] = rec;
                else
                    _htTerminal.Add(rec.TerminalId, rec);
            }
        }

        private static Dictionary<int, TgTmlDds> _htDriver = new Dictionary<int, TgTmlDds>();

        /// <summary>
        /// proviance is set to "cache" or "db" to tell the caller where the result came from; it is
        /// "db" even when the query returned null.
        /// </summary>
        public static TgTmlDds GetByDriver(ISql sqlPar, int memCode, DateTime dtNow, out string proviance)
        {
            lock (_htDriver)
            {
                if (_htDriver.ContainsKey(memCode) && _htDriver[memCode].MwT < dtNow)
                {
                    proviance = "cache";

                    return _htDriver[memCode];
                }

                TgTmlDds r = TgTmlDds.SelectPrevious(sqlPar, memCode, dtNow);

                if (r != null)
                {
                    if (_htDriver.ContainsKey(memCode))
                        _htDriver[memCode] = r;
                    else
                        _htDriver.Add(memCode, r);
                }

                proviance = "db";

                return r;
            }
        }

        public static void SetByDriver(TgTmlDds rec)
        {
            lock (_htDriver)
            {
                // Keyed by the record's MemCode, overwriting whatever was cached for that driver.
                if (_htDriver.ContainsKey(rec.MemCode))
                    _htDriver[rec.MemCode] = rec;
                else
                    _htDriver.Add(rec.MemCode, rec);
            }
        }
    }
}
