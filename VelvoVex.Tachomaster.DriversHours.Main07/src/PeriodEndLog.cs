/*
 * Keeps PeriodEnd entries in the order they were added. Callers can drop every entry ending at or
 * before a cutoff, or every entry ending inside a closed window. Both removals collect the
 * surviving entries into a new list and swap it in, leaving the old list object unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelvoVex.Tachomaster.DriversHours.Main07.src;

namespace VelvoVex.Tachomaster.DriversHours.Main07
{
    public class PeriodEndLog:IEnumerable<PeriodEnd>
    {
        List<PeriodEnd> _items = new List<PeriodEnd>();
    
        public void Add(EPeriodEndType EPeriodEndType, DateTime dtStart, DateTime dtEnd)
        {
            _items.Add(new PeriodEnd(EPeriodEndType, dtStart, dtEnd));
        }

        /// <summary>
        /// Returns a fresh array copy, so changing the array does not change the log.
        /// </summary>
        public PeriodEnd[] Items { get { return _items.ToArray(); } }

        public void RemoveTo(DateTime dt1)
        {
            var _copy = new List<PeriodEnd>();
            foreach (var item in _items)
            {
                // The cutoff is inclusive: an entry ending exactly at dt1 is dropped too.
                if (item.TEnd <= dt1)
                {
                    //do nothing, remove
                }
                else
                {
                    _copy.Add(item);
                }
            }
            _items = _copy;
        }
        public void RemoveBetween(DateTime dt0, DateTime dt1)
        {
            var _copy = new List<PeriodEnd>();
            foreach (var item in _items)
            {
                // Both bounds count: with dt0 at 10:00 and dt1 at 12:00, entries ending at 10:00
                // or 12:00 go, and one ending at 12:01 stays.
                if (item.TEnd >= dt0 && item.TEnd <= dt1)
                {
                    //do nothing, remove
                }
                else
                {
                    _copy.Add(item);
                }
            }
            _items = _copy;
        }

        #region IEnumerable<PeriodEnd> Members

        IEnumerator<PeriodEnd> IEnumerable<PeriodEnd>.GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        public System.Collections.IEnumerator GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        #endregion

    }
}
