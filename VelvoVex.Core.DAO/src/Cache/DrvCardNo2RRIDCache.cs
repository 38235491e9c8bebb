/*
 * Resolves a driver card number string to the rrid of its card issue and caches every answer,
 * including 0, in a dictionary that also serves as the lock. Hit and miss counters are kept, and
 * console tracing is switched on by a private flag. HetRRID_SQL turns the result into an SQL
 * literal.
 */
using System;
using System.Collections.Generic;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Core.DAO.Cache;

public static class DrvCardNo2RRIDCache
{
    private static readonly Dictionary<string, int> _rrids = new Dictionary<string, int>();
    private static int _hits = 0;
    private static int _misses = 0;
    private static bool WriteToConsole = false;

    public static int GetRRID(ISql sqlMain, string cardNo)
    {
      lock (DrvCardNo2RRIDCache._rrids)
      {
        // Empty input, or input starting with '?', returns 0 without querying or caching.
        if (cardNo == string.Empty || cardNo[0] == '?')
          return 0;
        if (DrvCardNo2RRIDCache._rrids.ContainsKey(cardNo))
        {
          ++DrvCardNo2RRIDCache._hits;
          int rrid = DrvCardNo2RRIDCache._rrids[cardNo];
          if (DrvCardNo2RRIDCache.WriteToConsole)
            Console.WriteLine("Return rrid = " + rrid.ToString() + " (Cached)");
          return rrid;
        }
        ++DrvCardNo2RRIDCache._misses;
        string card = string.Empty;
        string cardRep = string.Empty;
        string cardRen = string.Empty;
        try
        {
          // The first 14 characters are the card number, the 15th the replacement index and the
          // 16th the renewal index. If the string is shorter, Substring throws and the catch
          // leaves the later parts empty; for example, a 15-character input gives card and cardRep
          // but an empty cardRen. Characters past the 16th are ignored, but the full string is
          // still the cache key.
          card = cardNo.Substring(0, 14);
          cardRep = cardNo.Substring(14, 1);
          cardRen = cardNo.Substring(15, 1);
        }
        catch (Exception)
        {
        }
        if (DrvCardNo2RRIDCache.WriteToConsole)
          Console.WriteLine("CardNo = '" + cardNo + "' card = '" + card + "' cardRep = '" + cardRep + "' cardRen = '" + cardRen + "'");
        string sql = "SELECT rrid FROM tg_card_issue WHERE card_no = " + sqlMain.Esc(card) + " AND card_consecutive = 0 AND card_replacement = " + sqlMain.Esc(cardRep) + " AND card_renewal = " + sqlMain.Esc(cardRen);
        int rrid1 = sqlMain.ExecScInt(sql);
        // The result is cached even when it is 0, so an unmatched card is not queried again.
        DrvCardNo2RRIDCache._rrids.Add(cardNo, rrid1);
        if (DrvCardNo2RRIDCache.WriteToConsole)
          Console.WriteLine("Return rrid = " + rrid1.ToString());
        return rrid1;
      }
    }

    public static string HetRRID_SQL(ISql sqlMain, string cardNo)
    {
      int rrid = DrvCardNo2RRIDCache.GetRRID(sqlMain, cardNo);
      // 0 becomes the literal NULL so the value can be placed directly into SQL text.
      return rrid == 0 ? "NULL" : rrid.ToString();
    }
}
