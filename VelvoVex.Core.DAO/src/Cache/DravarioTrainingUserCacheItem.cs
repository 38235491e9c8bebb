/*
 * Wraps one or more training-user records together with the UTC time they were read, so a cache
 * can compare Age against a limit. UserId and MemCode are copied from the first record.
 */
using System;
using VelvoVex.Core.DAO.Objects;

namespace VelvoVex.Core.DAO.Cache;

internal class DravarioTrainingUserCacheItem
{
    public int UserId { get; private set; }

    public int? MemCode { get; private set; }

    public DravarioTrainingUser[] Rec { get; private set; }

    public DateTime TRead { get; private set; }

    public TimeSpan Age => DateTime.UtcNow - this.TRead;

    public DravarioTrainingUserCacheItem(DravarioTrainingUser rec)
    {
      this.Rec = new DravarioTrainingUser[1];
      this.Rec[0] = rec;
      this.TRead = DateTime.UtcNow;
      this.UserId = rec.UserId;
      this.MemCode = rec.MemCode;
    }

    /// <summary>
    /// The array must hold at least one record, because its first element supplies UserId and
    /// MemCode.
    /// </summary>
    public DravarioTrainingUserCacheItem(DravarioTrainingUser[] rec)
    {
      this.Rec = rec;
      this.TRead = DateTime.UtcNow;
      this.UserId = rec[0].UserId;
      this.MemCode = rec[0].MemCode;
    }
}
