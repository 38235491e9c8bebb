/*
 * Holds one cached employment flag for a member and day, together with the UTC time it was read.
 * Age counts from that time, and Set both changes the flag and restarts the age.
 */
using System;

namespace VelvoVex.Core.DAO.Cache;

internal class EmploymentMapCacheRec
{
    public int MemCode { get; private set; }

    public DateTime T { get; private set; }

    public bool Employed { get; private set; }

    public DateTime TRead { get; private set; }

    public TimeSpan Age => DateTime.UtcNow - this.TRead;

    /// <summary>
    /// Updating the read time makes a refreshed entry count as newly read.
    /// </summary>
    public void Set(bool employed)
    {
      this.Employed = employed;
      this.TRead = DateTime.UtcNow;
    }

    public EmploymentMapCacheRec(int memCode, DateTime t, bool employed)
    {
      this.MemCode = memCode;
      this.T = t;
      this.Employed = employed;
      this.TRead = DateTime.UtcNow;
    }

    public override string ToString()
    {
      return string.Format("[EmploymentMapCache mem='{0}' t='{1}' employed='{2}' read='{3}']", this.MemCode, this.T.MyDate(), this.Employed, this.TRead.MyDt());
    }
}
