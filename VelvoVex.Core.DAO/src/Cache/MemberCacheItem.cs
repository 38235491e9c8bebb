/*
 * Holds one cached Member together with the local time it was stored and a hit count. The count
 * starts at one and rises by one on each Inc call, and CompareTo orders items by the member's
 * MemCode, smaller first.
 */
namespace VelvoVex.Core.DAO.Cache;

using System;
using Objects;

public class MemberCacheItem : IComparable<MemberCacheItem>
{
  public DateTime Created { get; private set; }

  public int Hits { get; private set; }

  public Member Member { get; private set; }

  internal MemberCacheItem(Member member)
  {
    Member = member;
    Created = DateTime.Now;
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
