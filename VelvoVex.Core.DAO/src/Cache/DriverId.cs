/*
 * Maps a member code to the d_id read from the card tables and keeps each value until Clear
 * removes it. The public dictionary also serves as the lock object.
 */
using System.Collections.Generic;
using VelvoVex.Data.DataClients.Interface;


namespace VelvoVex.Core.DAO.Cache;

public static class DriverId
{
    public static readonly Dictionary<int, int> _ht = new Dictionary<int, int>();

    public static void Clear(int memCode)
    {
      lock (DriverId._ht)
      {
        if (!DriverId._ht.ContainsKey(memCode))
          return;
        DriverId._ht.Remove(memCode);
      }
    }

    public static int Get(ISql sqlMain, int memCode)
    {
      lock (DriverId._ht)
      {
        if (DriverId._ht.ContainsKey(memCode))
          return DriverId._ht[memCode];
        int fromDb = DriverId.Get_FromDb(sqlMain, memCode);
        // Whatever ExecScInt returns is stored, so later calls for this member never reach the
        // database again until Clear is called.
        DriverId._ht.Add(memCode, fromDb);
        return fromDb;
      }
    }

    private static int Get_FromDb(ISql sqlMain, int memCode)
    {
      // memCode is an int, so concatenating it into the SQL text cannot add anything other than
      // digits and a sign.
      string sql = "SELECT d_id FROM tg_card JOIN tg_card_comp ON tg_card.card_no = tg_card_comp.card_no WHERE mem_code = " + memCode.ToString();
      return sqlMain.ExecScInt(sql);
    }
}
