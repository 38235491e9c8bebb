/*
 * Gives two ISO 8601 week facts: whether a year has 53 weeks, taken from a fixed list, and the
 * Monday that starts ISO week 1.
 */
using System;
using System.Collections.Generic;

namespace VelvoVex.Core.DAO.EarnedRecognition
{
    public static class RTIsoWeek
    {
        //------------------
        #region "Long year"

        public static readonly HashSet<int> LongYears =
            new()
            {
                2004, 2009, 2015,
                2020, 2026, 2032, 2037,
                2043, 2048, 2054, 2060,
                2065, 2071, 2076, 2082,
                2088, 2093, 2099, 2105,
                2111, 2116, 2122, 2128,
                2133, 2139, 2144, 2150,
                2156, 2161, 2167, 2172,
                2178, 2184, 2189, 2195,
                2201, 2207, 2212, 2218,
                2224, 2229, 2235, 2240,
                2246, 2252, 2257, 2263,
                2268, 2274, 2280, 2285,
                2291, 2296, 2303, 2308,
                2314, 2320, 2325, 2331,
                2336, 2342, 2348, 2353,
                2359, 2364, 2370, 2376,
                2381, 2387, 2392, 2398
            };

        /// <summary>
        ///     Does 'year' have 53 weeks?
        /// </summary>
        public static bool IsLongYear(int year) => LongYears.Contains(year);

        //------------------------
        #endregion
        //-------------------------------------------
        public static DateTime GetFirstISOWeekOfYear(int year)
        {
            var d                 = new DateTime(year, 1, 1);
            // Offset from 1 January to a day that always lies in the week containing 4 January.
            // Example: for a Thursday 1 January, 4+5 gives 9, minus 7 gives 2, landing on Saturday
            // 3 January. GetPrevMonday of that Saturday yields 29 December.
            int daysUntilStartDay = (int)d.DayOfWeek + 5;

            if (daysUntilStartDay > 6)
                daysUntilStartDay -= 7;

            return d.AddDays(daysUntilStartDay).GetPrevMonday();
        }
    }
}
