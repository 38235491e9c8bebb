/*
 * Caches RkMember rows keyed by profile, period and member code. PreCache loads every row of one
 * profile in a single query and resets the clear timestamp. Get empties the whole table once that
 * timestamp is older than the risk cache age, then serves a hit or reads one row. Put inserts or
 * replaces a record directly.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Core.DAO.Objects;

namespace VelvoVex.Core.DAO.Cache;

public static class RkMemberCache {

  public static void PreCache(ISql sqlMain, int profileId) {
    List<RkMember> lst = RkMember.SelectList(sqlMain, "profile_id = " + profileId.ToString());
    lock (_ht) {
      foreach (RkMember rec in lst) {
        string key = Key(rec.ProfileId, rec.Period, rec.MemCode);
        if (_ht.ContainsKey(key)) {
          _ht[key] = rec;
        }
        else {
          _ht.Add(key, rec);
        }
      }
    }
    // Resetting the timestamp keeps the preloaded rows until a full cache age has passed.
    _dtLastClearCache = DateTime.UtcNow;
  }

  public static RkMember? Get(ISql sqlMain, int profileId, EPeriod period, int memCode) {
    lock (_ht) {
      DateTime dtLimit = DateTime.UtcNow - CacheSettings.MaxRiskCacheAge;
      // _dtLastClearCache starts at MinValue, so the first Get clears the table and starts a fresh
      // window.
      if (_dtLastClearCache < dtLimit) {
        _ht.Clear();
        _dtLastClearCache = DateTime.UtcNow;
      }

      string key = Key(profileId, period, memCode);
      if (_ht.ContainsKey(key)) {
        return _ht[key];
      }

      RkMember? rec = RkMember.Select(sqlMain, profileId, period, memCode);
      // Missing members are not cached, so each lookup of an absent key goes to the database
      // again.
      if (rec == null) return null;

      _ht.Add(key, rec);
      return rec;
    }
  }

  public static void Put(RkMember rec) {
    string key = Key(rec.ProfileId, rec.Period, rec.MemCode);
    lock (_ht) {
      if (_ht.ContainsKey(key)) {
        _ht[key] = rec;
      }
      else {
        _ht.Add(key, rec);
      }
    }
  }

  /// <summary>
  /// For example, profile 5 and code 42 give "5_&lt;period name&gt;_42".
  /// </summary>
  private static string Key(int profileId, EPeriod period, int memCode) => profileId.ToString() + "_" + period.ToString() + "_" + memCode.ToString();

  private static readonly Dictionary<string, RkMember> _ht = new ();
  private static DateTime _dtLastClearCache = DateTime.MinValue;
} // cls
