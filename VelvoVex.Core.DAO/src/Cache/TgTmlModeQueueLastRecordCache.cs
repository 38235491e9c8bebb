/*
 * Keeps the latest TgTmlModeQueue record per terminal id. GetByTerminal returns the cached record
 * when its T is earlier than dtNow. Otherwise it queries TgTmlModeQueue.SelectPrevious with dtNow
 * and caches a non-null result. SetByTerminal overwrites the entry without a query.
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
    public static class TgTmlModeQueueLastRecordCache
    {
        private static readonly Dictionary<string, TgTmlModeQueue> _htTerminal = new Dictionary<string, TgTmlModeQueue>();

        public static TgTmlModeQueue GetByTerminal(ISql sqlPar, string terminalId, DateTime dtNow)
        {
            lock (_htTerminal)
            {
                // A request at or before the cached T bypasses the cache; for example, a record
                // with T 08:30 serves 08:31 but not 08:30.
                if (_htTerminal.ContainsKey(terminalId) && _htTerminal[terminalId].T < dtNow)
                    return _htTerminal[terminalId];

                TgTmlModeQueue r = TgTmlModeQueue.SelectPrevious(sqlPar, terminalId, dtNow);

                if (r != null)
                {
                    if (_htTerminal.ContainsKey(terminalId))
                        _htTerminal[terminalId] = r;
                    else
                        _htTerminal.Add(terminalId, r);
                }

                // A null from the database is returned without touching the cached entry.
                return r;
            }
        }

        public static void SetByTerminal(TgTmlModeQueue rec)
        {
            lock (_htTerminal)
            {
                if (_htTerminal.ContainsKey(rec.TerminalId))
                    _htTerminal[rec.TerminalId] = rec;
                else
                    _htTerminal.Add(rec.TerminalId, rec);
            }
        }
    }
}
