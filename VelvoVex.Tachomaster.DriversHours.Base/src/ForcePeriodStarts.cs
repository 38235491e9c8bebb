using System;
using System.Collections.Generic;

namespace VelvoVex.Tachomaster.DriversHours.Base.src
{
    /// <summary>
    /// Period start times. They are sorted lazily, on enumeration or search after a change.
    /// </summary>
    public class ForcePeriodStarts : IEnumerable<DateTime>
    {
        bool _sorted = false;

        List<DateTime> _periodStartEvents = new List<DateTime>();

        public ForcePeriodStarts()
        {
        }

        public void Add(DateTime periodStart)
        {
            _periodStartEvents.Add(periodStart);
            _sorted = false;
        }

        /// <summary>
        /// If we want to limit period ends to certain times 
        /// Gets the largest value in this class thats in between supplied dt0 and dt1.
        /// Returns null if there is no values between.
        /// </summary>
        public DateTime? GetLargestBetween(DateTime dt0, DateTime dt1)
        {
            DateTime? val = null;

            // BinarySearch requires ascending order. On a miss, ~ix is the index of the first
            // entry after dt0, so dt0 itself counts when it matches exactly.
            Sort();
            var ix = _periodStartEvents.BinarySearch(dt0);

            if (ix < 0)
                ix = ~ix;

            if (ix == _periodStartEvents.Count)
                return null;

            val = _periodStartEvents[ix];

            if (val > dt1)
                return null;

            // Walks forward while entries are at most dt1. With 06:00, 08:00 and 10:00 and the
            // range 07:00–09:30, the search lands on 08:00 and stops before 10:00, giving 08:00.
            for (int i = ix + 1; i < _periodStartEvents.Count; i++)
            {
                if (_periodStartEvents[i] > dt1)
                    break;

                val = _periodStartEvents[i];
            }

            return val;
        }

        public override string ToString()
        {
            return string.Format("[ForcePeriodStarts count='{0}']", this._periodStartEvents.Count);
        }

        void Sort()
        {
            if (_sorted)
                return;

            _periodStartEvents.Sort();
            _sorted = true;
        }

        public IEnumerator<DateTime> GetEnumerator()
        {
            Sort();
            return _periodStartEvents.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            Sort();
            return _periodStartEvents.GetEnumerator();
        }
    }
}
