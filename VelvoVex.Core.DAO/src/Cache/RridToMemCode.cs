/*
 * Maps a company code and rrid to a member code by joining the card tables in the database.
 */
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Core.DAO.Cache; 

public static class RridToMemCode  { 
  public static int? Get(ISql sqlMain, string compCode, int rrid) {
    lock (_ht) {
      string key = compCode + ":" + rrid.ToString();
      if (_ht.ContainsKey(key)) {
        return _ht[key];
      }
      int? memCode = Get_FromDb(sqlMain, compCode, rrid);
      // A null result is not stored, so lookups with no match hit the database on each call. Found
      // mappings are never cleared.
      if (memCode.HasValue) {
        _ht.Add(key, memCode.Value);
      }
      return memCode;
    }
  }

  private static int? Get_FromDb(ISql sqlMain, string compCode, int rrid) {
    string sql = "SELECT mem_code FROM tg_card_comp JOIN tg_card_issue ON tg_card_issue.card_no = tg_card_comp.card_no WHERE rrid = " + rrid.ToString() + " AND comp_code = " + sqlMain.Esc(compCode);
    return sqlMain.ExecScIntN(sql);
  }

  private static Dictionary<string, int> _ht = new();
}
