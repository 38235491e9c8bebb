/*
 * Declares two enumerations: a five-value daily rest kind (0–4) and a uint-backed activity kind.
 */
namespace VelvoVex.Tachomaster.DriversHours.Main07 {
    public enum EDayRestSimple {
        rNull = 0,
        rShort = 1,
        rSplit = 2,
        rLong = 3,
        rCrew = 4
    }

    public enum EActivity:uint {
        drive = 0,
        restValid = 1,
        restInvalid = 2,
        other = 3,
        outOfScope = 4
    }
}
