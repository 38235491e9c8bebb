using System;

namespace VelvoVex.Core.DAO.EarnedRecognition
{
    /// <summary>
    ///     Earned Recognition Period.  Periods are 4 ISO weeks long.
    ///     The PeriodNo can be given by a System.Datetime.
    ///     A 53rd ISO week is held in period 13.
    /// </summary>
    public class PeriodNoYear
    {
        /// <summary>
        /// Maps a date to its period through the Monday of its week. Early January days that belong
        /// to last year's ISO weeks map to last year.
        /// </summary>
        public PeriodNoYear(DateTime dt)
        {
            Year = dt.Year;

            DateTime iso1St = RTIsoWeek.GetFirstISOWeekOfYear(Year);
            DateTime monday = dt.GetPrevMonday();


            // The Monday is before the start of the year --> magik it into last years ISO
            if (monday < iso1St)
            {
                Year--;
                iso1St = RTIsoWeek.GetFirstISOWeekOfYear(Year);
            }

            // The Monday is on or after the start of next year's ISO week 1 --> it belongs to next year
            DateTime nextIso1St = RTIsoWeek.GetFirstISOWeekOfYear(Year + 1);
            if (monday >= nextIso1St)
            {
                Year++;
                iso1St = nextIso1St;
            }

            TimeSpan sp  = monday - iso1St;
            int      cnt = (int)sp.TotalDays;
            // Integer division by 28; a Monday 60 days after the start of ISO week 1 gives 60 / 28
            // + 1 = 3.
            PeriodNo = (cnt / 28) + 1;

            //----------- 53x week special case

            // ReSharper disable once InvertIf
            if (PeriodNo > 13)
            {
                // Week 53's Monday lies 364 days after the start of week 1, so 364 / 28 + 1 = 14,
                // which is held at 13.
                PeriodNo = 13;
            }
        }

        /// <summary>
        /// No range check; the values are stored as given.
        /// </summary>
        public PeriodNoYear(int periodNo, int year)
        {
            PeriodNo = periodNo;
            Year = year;
        }

        public PeriodNoYear(PeriodNoYear period)
            : this(period.PeriodNo, period.Year) { }

        public int PeriodNo { get; private set; }

        public int Year { get; private set; }

        public override string ToString() => $@"[PeriodNoYear Year='{Year}' No='{PeriodNo}']";

        /// <summary>
        /// For example "p05y2024".
        /// </summary>
        public string GetDvsaSubject() => $"p{PeriodNo:00}y{Year:0000}";

        public override bool Equals(object? obj)
        {
            if (!(obj is PeriodNoYear))
            {
                return false;
            }

            return this == (PeriodNoYear)obj!;
        }

        public static bool operator ==(PeriodNoYear p0, PeriodNoYear p1)
        {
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

            return p0.Year == p1.Year && p0.PeriodNo == p1.PeriodNo;
        }

        public static bool operator !=(PeriodNoYear p0, PeriodNoYear p1)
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


            return p0.Year != p1.Year || p0.PeriodNo != p1.PeriodNo;
        }


        /// <summary>
        /// Unique while PeriodNo stays between 0 and 99. The ErPeriod cache is keyed by this value.
        /// </summary>
        public override int GetHashCode() => Year * 100 + PeriodNo;

        public int CompareTo(PeriodNoYear other)
        {
            if (Year > other.Year) return 1;
            if (Year < other.Year) return -1;
            return PeriodNo.CompareTo(other.PeriodNo);
        }
    }
}
