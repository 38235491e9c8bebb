/*
 * Maps a member code to a nullable d_id read from the card tables. Only values that exist are
 * cached, and each entry lives until Clear removes it. The public dictionary also serves as the
 * lock object.
 */
using System.Collections.Generic;
using VelvoVex.Data.DataClients.Interface;


namespace VelvoVex.Core.DAO.Cache;

public static class DriverIdCache
{
    public static readonly Dictionary<int, int> _ht = new Dictionary<int, int>();

    public static void Clear(int memCode)
    {
      lock (DriverIdCache._ht)
      {
        if (!DriverIdCache._ht.ContainsKey(memCode))
          return;
        DriverIdCache._ht.Remove(memCode);
      }
    }

    public static int? Get(ISql sqlMain, int memCode)
    {
      lock (DriverIdCache._ht)
      {
        if (DriverIdCache._ht.ContainsKey(memCode))
          return new int?(DriverIdCache._ht[memCode]);
        int? fromDb = DriverIdCache.Get_FromDb(sqlMain, memCode);
        // A null result is not stored, so a member without a d_id is queried on every call.
        if (fromDb.HasValue)
          DriverIdCache._ht.Add(memCode, fromDb.Value);
        return fromDb;
      }
    }

    private static int? Get_FromDb(ISql sqlMain, int memCode)
    {
      string sql = "SELECT d_id FROM tg_card JOIN tg_card_comp ON tg_card.card_no = tg_card_comp.card_no WHERE mem_code = " + memCode.ToString();
      return sqlMain.ExecScIntN(sql);
    }
}
