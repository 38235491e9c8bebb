/*
 * Keeps an in-process cache of Member records in two dictionaries, one keyed by MemCode and one
 * keyed by company code plus short card number. Each dictionary is guarded by locking the
 * dictionary itself. A lookup returns an entry younger than CacheSettings.MaxMemberCacheAge;
 * otherwise it drops the entry, reads the member through Member.Get, and stores a fresh entry. A
 * member that is not found is never stored. SetMemberState edits cached Member objects in place,
 * and GetCache merges both dictionaries into one list.
 */
namespace VelvoVex.Core.DAO.Cache;

using System;
using System.Collections.Generic;
using Objects;
using Data.DataClients.Interface;
using Data.DataClients.MySqlConnector;
using Tachomaster.TachoUtilities.TachoDigital;
using Tachomaster.TachoUtilities.TachoDigital.Shared;

public static class MemberCache
{
  public static void Clear(int memCode)
  {
    lock (_htByMemCode)
    {
      if (_htByMemCode.ContainsKey(memCode))
      {
        _htByMemCode.Remove(memCode);
      }
    }
  }
  /// <summary>
  /// Wraps a cached Member with its UTC creation time and a hit counter. Inside MemberCache, this
  /// nested type is the one both dictionaries hold, not the top-level type of the same name.
  /// </summary>
  public class MemberCacheItem : IComparable<MemberCacheItem>
  {
    public DateTime Created { get; private set; }

    public int Hits { get; private set; }

    public Member Member { get; private set; }

    internal MemberCacheItem(Member member)
    {
      Member = member;
      Created = DateTime.UtcNow;
      Hits = 1;
    }

    public void Inc()
    {
      Hits++;
    }

    #region Overrides of Object

    public override string ToString()
    {
      return string.Format("[MemberCache created='{0}' hits='{1}' mem='{2}' ]", Created.MyDt(), Hits, Member);
    }

    #endregion

    #region Implementation of IComparable<in MemberCacheItem>

    /// <summary>
    /// Orders by MemCode ascending, so List.Sort puts smaller codes first. other must not be null,
    /// because its Member is read directly.
    /// </summary>
    public int CompareTo(MemberCacheItem other)
    {
      if (other.Member.MemCode < Member.MemCode)
      {
        return 1;
      }
      if (other.Member.MemCode > Member.MemCode)
      {
        return -1;
      }
      return 0;
    }

    #endregion
  }

  private static readonly Dictionary<int, MemberCacheItem> _htByMemCode = new();
  private static readonly Dictionary<string, MemberCacheItem> _htByCard = new();

  /// <summary>
  /// Opens its own main connection for the database read; otherwise it follows the same steps as
  /// the overload that takes an ISql. The lock is held across the database call, so concurrent
  /// lookups of any MemCode wait for it.
  /// </summary>
  public static Member? Get(int memCode, bool throwExceptionIfNotFound = true, bool doNotLoadFromCashe = false)
  {
    lock (_htByMemCode)
    {
      // With doNotLoadFromCashe set, the cached entry is skipped but is still replaced below by
      // the fresh record, which resets its age and its hit count to one.
      if (doNotLoadFromCashe == false)
      {
        var member = GetFromMemCodeHash(memCode);
        if (member != null)
        {
          return member;
        }
      }

      using var sqlMain = SqlConnections.OpenMain();
      var memberDb = Member.Get(sqlMain, memCode, throwExceptionIfNotFound);
      if (memberDb == null)
      {
        return null;
      }

      if (_htByMemCode.ContainsKey(memCode))
      {
        _htByMemCode[memCode] = new MemberCacheItem(memberDb);
      }
      else
      {
        _htByMemCode.Add(memCode, new MemberCacheItem(memberDb));
      }

      return memberDb;
    }
  }

  public static Member? Get(ISql sqlMain, int memCode,
    bool throwExceptionIfNotFound = true,
    bool doNotLoadFromCashe = false)
  {
    lock (_htByMemCode)
    {
      if (doNotLoadFromCashe == false)
      {
        var member = GetFromMemCodeHash(memCode);
        if (member != null)
        {
          return member;
        }
      }

      var memberDb = Member.Get(sqlMain, memCode, throwExceptionIfNotFound);
      if (memberDb == null)
      {
        return null;
      }

      if (_htByMemCode.ContainsKey(memCode))
      {
        _htByMemCode[memCode] = new MemberCacheItem(memberDb);
      }
      else
      {
        _htByMemCode.Add(memCode, new MemberCacheItem(memberDb));
      }

      return memberDb;
    }
  }

  /// <summary>
  /// Changes MemberState on cached objects only, without touching the database. The card dictionary
  /// is scanned only when a MemCode entry exists and its member has a card number. Each dictionary
  /// is locked on its own, one after the other.
  /// </summary>
  internal static void SetMemberState(int memCode, byte memberState)
  {
    Member? foundedMember = null;
    lock (_htByMemCode)
    {
      if (_htByMemCode.ContainsKey(memCode))
      {
        foundedMember = _htByMemCode[memCode].Member;
        foundedMember.MemberState = (NationNumericCode)memberState;
      }
    }

    if (foundedMember != null && string.IsNullOrEmpty(foundedMember.CardNoShort) == false)
    {
      lock (_htByCard)
      {
        // Card entries can hold Member objects other than the one in the MemCode dictionary, so
        // every entry with this MemCode is updated.
        foreach (var cardItem in _htByCard.Values)
        {
          if (cardItem.Member.MemCode == memCode)
          {
            cardItem.Member.MemberState = (NationNumericCode)memberState;
          }
        }
      }
    }
  }

  /// <summary>
  /// Must be called with _htByMemCode locked. With a 10-minute age limit, an entry created 11
  /// minutes ago is removed and null is returned. An entry created 9 minutes ago has its hit count
  /// raised and is returned.
  /// </summary>
  private static Member? GetFromMemCodeHash(int memCode)
  {
    if (_htByMemCode.ContainsKey(memCode) == false)
    {
      return null;
    }

    var minTime = DateTime.UtcNow - CacheSettings.MaxMemberCacheAge;
    var memCacheItem = _htByMemCode[memCode];
    if (minTime > memCacheItem.Created)
    {
      _htByMemCode.Remove(memCode);
      return null;
    }

    memCacheItem.Inc();
    return memCacheItem.Member;
  }

  /// <summary>
  /// Key example: "AB" and "123" give "AB-123". An expired entry is removed first, which lets the
  /// Add below succeed for the same key.
  /// </summary>
  public static Member? Get(ISql sqlMain, string compCode, string cardNoShort)
  {
    lock (_htByCard)
    {
      var key = compCode + "-" + cardNoShort;

      if (_htByCard.ContainsKey(key))
      {
        var minTime = DateTime.UtcNow - CacheSettings.MaxMemberCacheAge;
        var memCacheItem = _htByCard[key];
        if (minTime > memCacheItem.Created)
        {
          _htByCard.Remove(key);
        }
        else
        {
          memCacheItem.Inc();
          return memCacheItem.Member;
        }
      }

      var memberDb = Member.Get(sqlMain, compCode, cardNoShort);

      if (memberDb == null)
      {
        return null;
      }

      _htByCard.Add(key, new MemberCacheItem(memberDb));
      return memberDb;
    }
  }


  /// <summary>
  /// Takes the card lock and then the MemCode lock. Card entries are added first, so a member
  /// cached in both dictionaries appears once, as its card entry.
  /// </summary>
  public static List<MemberCacheItem> GetCache()
  {
    lock (_htByCard)
    {
      lock (_htByMemCode)
      {
        var memCodes = new HashSet<int>();
        var members = new List<MemberCacheItem>();
        foreach (var memCacheItem in _htByCard.Values)
        {
          if (memCodes.Contains(memCacheItem.Member.MemCode) == false)
          {
            memCodes.Add(memCacheItem.Member.MemCode);
            members.Add(memCacheItem);
          }
        }

        foreach (var memberMemCodeItem in _htByMemCode.Values)
        {
          if (memCodes.Contains(memberMemCodeItem.Member.MemCode) == false)
          {
            memCodes.Add(memberMemCodeItem.Member.MemCode);
            members.Add(memberMemCodeItem);
          }
        }

        members.Sort();
        return members;
      }
    }
  }

  public static void Clear()
  {
    lock (_htByMemCode)
    {
      _htByMemCode.Clear();
    }

    lock (_htByCard)
    {
      _htByCard.Clear();
    }
  }
}
