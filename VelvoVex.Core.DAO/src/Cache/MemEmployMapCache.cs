/*
 * Holds one member's per-day employment entries together with the UTC time they were read.
 */
using System;
using System.Collections.Generic;

namespace VelvoVex.Core.DAO.Cache;

internal class MemEmployMapCache
{
    internal Dictionary<DateTime, EmploymentMapCacheRec> Collection;

    public DateTime TRead { get; private set; }

    public TimeSpan Age => DateTime.UtcNow - this.TRead;
}
