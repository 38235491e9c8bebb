/*
 * Keeps employment days both in a list for ordered enumeration and in a dictionary keyed by
 * midnight date for lookup. Sorting is lazy: each add clears the sorted flag, and the next Clone
 * or enumeration sorts the list once.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace VelvoVex.Core.DAO.EmploymentMap;

public class EmployMapDayCollection : IEnumerable<EmployMapDay>
{
    private readonly List<EmployMapDay> _items = new List<EmployMapDay>();
    private readonly Dictionary<DateTime, EmployMapDay> _ht = new Dictionary<DateTime, EmployMapDay>();
    private bool _sorted = false;

    public void Add(EmployMapDay day)
    {
        _items.Add(day);
        // A second entry for the same day makes Dictionary.Add throw.
        _ht.Add(day.Day, day);
        _sorted = false;
    }

    public int Count => _items.Count;

    public void Add(DateTime day, bool employed) => Add(new EmployMapDay(day, employed));

    public bool contains(DateTime day) => _ht.ContainsKey(day.Date);

    /// <summary>
    /// Throws KeyNotFoundException for an absent day; callers can check contains first.
    /// </summary>
    public bool Get(DateTime day) => _ht[day.Date].Employed;

    public void Set(DateTime day, bool employed)
    {
        DateTime dt = day.Date;
        if (!_ht.ContainsKey(dt))
            throw new Exception("Key not in Hashtable: '" + day.MyDate() + "'");
        _ht[dt].Employed = employed;
    }

    /// <summary>
    /// Deep copy: each day is cloned, and the copy receives them in sorted order.
    /// </summary>
    public EmployMapDayCollection Clone()
    {
        var ret = new EmployMapDayCollection();
        if (!_sorted)
        {
            _items.Sort();
            _sorted = true;
        }

        foreach (var item in _items)
        {
            ret.Add(item.Clone());
        }

        return ret;
    }

    #region iters

    public IEnumerator<EmployMapDay> GetEnumerator()
    {
        if (!_sorted)
        {
            _items.Sort();
            _sorted = true;
        }
        return _items.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        if (!_sorted)
        {
            _items.Sort();
            _sorted = true;
        }
        return _items.GetEnumerator();
    }

    #endregion
}
