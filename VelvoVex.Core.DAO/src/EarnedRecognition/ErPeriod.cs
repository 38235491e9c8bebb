/*
 * Models a reporting period of four ISO weeks (five for period 13 in a long year), with its start,
 * end and submission dates. Periods can be found by number, by exact start date or by any day
 * inside them. Each period number and year is built once and kept in a shared static cache, so
 * lookups, the + and - operators and the date searches all hand back cached instances.
 * GetErPeriod_ContaingDate is the base for the submitting and preparing helpers, which then step
 * from there with + and -. Period numbers run 1 to 13 per year, and the arithmetic wraps on that
 * range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelvoVex.Core.DAO.Cache;
using VelvoVex.Core.DAO.Objects;

namespace VelvoVex.Core.DAO.EarnedRecognition
{
    public class ErPeriod : IComparable<ErPeriod>
    {
        /// <summary>
        /// Keyed by PeriodNoYear.GetHashCode, which is Year*100+PeriodNo, so 2024 period 3 is
        /// stored under 202403. Access is guarded by locking the dictionary itself.
        /// </summary>
        private static readonly Dictionary<int, ErPeriod> _htCache = new();

        //--------------'Statics'--------------
        public static int GetWeekCountInPeriod(PeriodNoYear period)
        {
            // Only period 13 can hold a fifth week, and only when the year is in RTIsoWeek's
            // long-year list; every other period has four weeks.
            if (period.PeriodNo >= 13)
            {
                return RTIsoWeek.IsLongYear(period.Year) ? 5 : 4;
            }

            return 4;
        }

        public static ErPeriod GetErPeriod(PeriodNoYear periodYear)
        {
            lock (_htCache)
            {
                int hash = periodYear.GetHashCode();

                lock (_htCache)
                {
                    // Repeated lookups for the same period number and year return the same cached
                    // object.
                    if (_htCache.ContainsKey(hash))
                    {
                        return _htCache[hash];
                    }

                    // Construction and insertion happen under the lock, so two threads asking for
                    // the same new period cannot both add it.
                    ErPeriod newP = new(periodYear);
                    _htCache.Add(hash, newP);
                    return newP;
                }
            }
        }

        /// <summary>
        /// The argument order here is year then period, while the PeriodNoYear constructor takes
        /// the period number first.
        /// </summary>
        public static ErPeriod GetErPeriod(int year, int period) => GetErPeriod(new PeriodNoYear(period, year));

        public static ErPeriod GetErPeriod(DateTime dt)
        {
            // Only a date that is exactly some period's PStart is accepted; any other day throws
            // instead of being mapped to the period that contains it.
            if (!IsPStartValid(dt))
            {
                throw new Exception($@"The date '{dt.MyDate()}' is not a valid start period.");
            }

            return GetErPeriod(new PeriodNoYear(dt));
        }

        public static bool IsPStartValid(DateTime pStartTest)
        {
            int year = pStartTest.Year;

            // The Monday starting next year's ISO week 1 can fall in late December, so a December
            // date is also checked against next year's period 1.
            if (pStartTest.Month == 12 && GetErPeriod(year + 1, 1).PStart == pStartTest)
            {
                return true;
            }

            for (int i = 1; i <= 13; i++)
            {
                if (GetErPeriod(year, i).PStart == pStartTest)
                {
                    return true;
                }
            }

            return false;
        }

        public static ErPeriod GetErPeriod_ContaingDate(DateTime day, Log.LogDelegate log = null)
        {
            // Dropping the time of day lets a PStart at midnight count as on or before the given
            // day.
            day = day.Date;
            // The three loops walk periods in start order, from last year's period 11 to next
            // year's period 2, and return the last one whose PStart is on or before the day.
            // Example: if this year's period 1 starts on 5 January, then 2 January returns last
            // year's period 13.
            ErPeriod? epPrev = null;

            //------'Last year'------
            for (int iPeriod = 11; iPeriod <= 13; iPeriod++)
            {
                ErPeriod ep = GetErPeriod(day.Year - 1, iPeriod);
                // ReSharper disable once PossiblyMistakenUseOfParamsMethod
                log?.Invoke("y{0}p{1:00} -> {2}", day.Year - 1, iPeriod, ep);

                // At period 11 there is no earlier candidate yet, so its start is only recorded.
                if (epPrev != null && ep.PStart > day)
                {
                    return epPrev;
                }

                epPrev = ep;
            }


            //------'This year'------
            for (int iPeriod = 1; iPeriod <= 13; iPeriod++)
            {
                ErPeriod ep = GetErPeriod(day.Year, iPeriod);
                // ReSharper disable once PossiblyMistakenUseOfParamsMethod
                log?.Invoke("y{0}p{1:00} -> {2}", day.Year, iPeriod, ep);

                if (ep.PStart > day)
                {
                    return epPrev!;
                }

                epPrev = ep;
            }

            //------'Next year'------
            for (int iPeriod = 1; iPeriod <= 2; iPeriod++)
            {
                ErPeriod ep = GetErPeriod(day.Year + 1, iPeriod);
                // ReSharper disable once PossiblyMistakenUseOfParamsMethod
                log?.Invoke("y{0}p{1:00} -> {2}", day.Year + 1, iPeriod, ep);

                if (ep.PStart > day)
                {
                    return epPrev!;
                }

                epPrev = ep;
            }


            // Reached only when next year's period 2 starts on or before the day.
            throw new Exception($"Cannot determine PStart for date '{day.MyDate()}'");
        }

        public static ErPeriod GetSubmittingPeriod_Now() =>
            GetSubmittingPeriod(DateTime.UtcNow.Date);

        public static ErPeriod GetSubmittingPeriod(DateTime d)
        {
            ErPeriod ep = GetErPeriod_ContaingDate(d);

            // Starts at the period containing d and moves forward until a period's submission date
            // is more than two months after d. It then moves back until the submission date is on
            // or before d. The result is the latest period whose DvsaSubmission is not after d.
            while (ep.DvsaSubmission.AddMonths(-2) < d)
            {
                ep += 1;
            }

            while (ep.DvsaSubmission > d)
            {
                ep -= 1;
            }

            return ep;
        }

        public static ErPeriod GetPreparingPeriod_Now() =>
            GetPreparingPeriod(DateTime.UtcNow.Date);

        /// <summary>
        /// Returns the period before the one containing the date; period 1 wraps to period 13 of
        /// the previous year through operator -.
        /// </summary>
        public static ErPeriod GetPreparingPeriod(DateTime dateItemCreated) =>
            GetErPeriod_ContaingDate(dateItemCreated) - 1;

        public static bool IsItemCreatedInPreparingPeriod(DateTime dateItemModified, DateTime dateItemT)
        {
            // True when dateItemModified is no later than the last second of the period that
            // follows the one containing dateItemT.
            ErPeriod ep = GetErPeriod_ContaingDate(dateItemT) + 1;

            return dateItemModified <= ep.PEnd_DateTime;
        }


        //-------------------------------
        #region operator

        public override bool Equals(object? obj)
        {
            if (!(obj is ErPeriod))
            {
                return false;
            }

            return this == (ErPeriod)obj!;
        }

        public static bool operator ==(ErPeriod p0, ErPeriod p1)
        {
            // Two nulls are equal, and null against non-null is unequal.
            if (p0 is null && p1 is null)
            {
                return true;
            }

            if (p0 is not null && p1 is null)
            {
                return false;
            }

            if (p0 is null)
            {
                return false;
            }

            // Equality is by PeriodNoYear value, not by reference.
            return p0.PeriodYear == p1.PeriodYear;
        }

        public static bool operator !=(ErPeriod p0, ErPeriod p1)
        {
            if (p0 is null && p1 is null)
            {
                return false;
            }

            if (p0 is not null && p1 is null)
            {
                return true;
            }

            if (p0 is null)
            {
                return true;
            }

            return p0.PeriodYear != p1.PeriodYear;
        }

        public static ErPeriod operator +(ErPeriod ep, int i)
        {
            int year = ep.PeriodYear.Year;
            int period = ep.PeriodYear.PeriodNo;
            period += i;

            // Assumes 13 periods per year. For example, period 12 plus 3 gives 15, which becomes
            // period 2 of the next year.
            while (period > 13)
            {
                year++;
                period -= 13;
            }

            return GetErPeriod(year, period);
        }

        public static ErPeriod operator -(ErPeriod ep, int i)
        {
            int year = ep.PeriodYear.Year;
            int period = ep.PeriodYear.PeriodNo;
            period -= i;

            // Period 1 minus 1 gives 0, which becomes period 13 of the previous year.
            while (period < 1)
            {
                year--;
                period += 13;
            }

            return GetErPeriod(year, period);
        }

        #endregion

        //-----------------------------------------

        public PeriodNoYear PeriodYear { get; }

        public int[] IsoWeeks { get; }

        public int WeekCount
        {
            get
            {
                if (PeriodYear.PeriodNo >= 13)
                {
                    return RTIsoWeek.IsLongYear(PeriodYear.Year) ? 5 : 4;
                }

                return 4;
            }
        }

        public int Year => PeriodYear.Year;

        public int PeriodNo => PeriodYear.PeriodNo;

        public DateTime PStart { get; }

        public DateTime PEnd_Date { get; }

        public DateTime PEnd_DateTime { get; }

        public DateTime DvsaSubmission { get; }

        public bool LongYear => RTIsoWeek.LongYears.Contains(PeriodYear.Year);

        public string DvsaSubject => PeriodYear.GetDvsaSubject();

        public string FormatPulldownList => $@"{DvsaSubject} {PStart.MyDate()} -> {PEnd_Date.MyDate()}";

        public override string ToString()
        {
            return
                $@"[ErPeriod Year='{Year}' Period='{PeriodNo}' PStart='{PStart.MyDate()}' PEnd='{PEnd_Date.MyDate()}' Submit='{DvsaSubmission.MyDate()}' Weeks='{string.Join(',', IsoWeeks.Select(x => x.ToString()).ToArray())}']";
        }

        public string ToString_Short()
        {
            return $@"[ErPeriod Year='{Year}' Period='{PeriodNo}' PStart='{PStart.MyDate()}']";
        }

        private ErPeriod(PeriodNoYear pStart)
        {
            PeriodYear = new PeriodNoYear(pStart);

            // This is the ISO week number of the period's first week. Period 3 gives 9, so weeks 9
            // to 12; period 13 in a long year gives 49, so weeks 49 to 53.
            int iBase = ((PeriodYear.PeriodNo * 4) - 3);

            switch (WeekCount)
            {
                case 4:
                    IsoWeeks
                        = new[]
                        {
                            iBase,
                            iBase + 1,
                            iBase + 2,
                            iBase + 3
                        };
                    break;

                case 5:
                    IsoWeeks
                        = new[]
                        {
                            iBase,
                            iBase + 1,
                            iBase + 2,
                            iBase + 3,
                            iBase + 4
                        };
                    break;

                default:
                    throw new Exception($"Bad week count in period.  Should be 4 or 5.  We have: {WeekCount}");
            }


            DateTime dtYearFirstIso = RTIsoWeek.GetFirstISOWeekOfYear(PeriodYear.Year);

            // Periods step in 28-day blocks from the Monday of ISO week 1, so period 13 starts 336
            // days after it.
            PStart = dtYearFirstIso + TimeSpan.FromDays(28 * (PeriodYear.PeriodNo - 1));
            // The end day is the last day of the final week: 27 days after PStart for four weeks,
            // 34 days for five.
            PEnd_Date = PStart + TimeSpan.FromDays((7 * WeekCount) - 1);
            // Last second of the end day, for inclusive comparisons against timestamps.
            PEnd_DateTime = PEnd_Date.AddDays(1).AddSeconds(-1);
            // The submission date is 29 days after the end day.
            DvsaSubmission = PEnd_Date + TimeSpan.FromDays(29);
        }

        /// <summary>
        /// Gives the same value as the cache key, so equal periods hash alike.
        /// </summary>
        public override int GetHashCode() => PeriodYear.GetHashCode();

        public int CompareTo(ErPeriod other)
        {
            return PeriodYear.CompareTo(other.PeriodYear);
        }


        /// <summary>
        /// Flattens the period into a lookup record. Year is narrowed to short, period number and
        /// week count to sbyte, and the ISO weeks are stored as a comma-separated list.
        /// </summary>
        public VelvoVex.Core.DAO.Objects.ErPeriodLookup GetDbRecord()
        {
            return new(
                (short)Year,
                (sbyte)PeriodNo,
                PStart,
                PEnd_Date,
                DvsaSubmission,
                (sbyte)WeekCount,
                string.Join(',', IsoWeeks.Select(x => x.ToString()).ToArray()),
                DvsaSubject,
                LongYear
            );
        }
    }
}
