/*
 * Set of calendar days: times are cut to midnight on add and lookup, so any time on a day matches.
 */
using System;
using System.Collections.Generic;

namespace VelvoVex.Core.DAO.EmploymentMap;

internal class DayHashSet
{
    private readonly HashSet<DateTime> _ht = new HashSet<DateTime>();

    public bool Contains(DateTime dt) => _ht.Contains(dt.Date);

    public void Add(DateTime dt) => _ht.Add(dt.Date);

    public int Count => _ht.Count;
}
