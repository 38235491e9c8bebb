/*
 * Signed byte severity levels from na (-1) to c2WorkLimit (2), plus alias names sharing those
 * values.
 */
using System.ComponentModel;

namespace VelvoVex.Core.DAO
{
    public enum EMsi : sbyte
    {
        /// <summary>
        /// sbyte backing lets na hold -1, so default(EMsi) is none, not na.
        /// </summary>
        [Description("na")]
        na = -1,
        [Description("none")]
        none = 0,
        [Description("c1_day_limit")]
        c1DayLimit = 1,
        [Description("c2_work_limit")]
        c2WorkLimit = 2,
        // Names DriversHours.Base and DriversHours.Main07 use for the same values.
        [Description("none")]
        None = none,
        [Description("none")]
        NONE = none,
        /// <summary>
        /// Each alias carries the same Description as the member it equals, so a Description lookup
        /// gives the same text whichever name a value resolves to.
        /// </summary>
        [Description("c1_day_limit")]
        Severe = c1DayLimit,
        [Description("c1_day_limit")]
        MSI = c1DayLimit,
        [Description("c1_day_limit")]
        MostSerious = c1DayLimit,
        [Description("c1_day_limit")]
        StartRoadCheck = c1DayLimit,
        [Description("c2_work_limit")]
        Minor = c2WorkLimit
    }
}
