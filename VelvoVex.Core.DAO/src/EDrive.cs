/*
 * Four uint-backed states, resting 0, driving 1, other 2 and outOfScope 3, plus many alias names
 * that share those values, so an alias compares equal to its target and ToString on a shared value
 * may return any of the names given for it.
 */
namespace VelvoVex.Core.DAO
{
    public enum EDrive : uint
    {
        resting,
        driving,
        other,
        outOfScope,
        // Names the rule engines (DriversHours.Main07, DriversHours.Base) and the client use for the same values.
        Rest = resting,
        REST = resting,
        rest = resting,
        eRest = resting,
        eOff = resting,
        Daily = resting,
        Single = resting,
        /// <summary>
        /// unknown and Any both equal resting (0), so they also equal default(EDrive).
        /// </summary>
        unknown = resting,
        Any = resting,
        Drive = driving,
        DRIVE = driving,
        eDrive = driving,
        eOn = driving,
        Driving = driving,
        Work = other,
        WORK = other,
        Other = other,
        available = other,
        eLoad = other,
        eOther = other,
        Working = other,
        /// <summary>
        /// Availability is the only alias of outOfScope.
        /// </summary>
        Availability = outOfScope
    }
}
