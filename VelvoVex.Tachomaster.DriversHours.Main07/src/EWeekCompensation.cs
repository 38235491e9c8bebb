/*
 * Four week compensation states, 0–3, with na as the default zero.
 */
namespace VelvoVex.Tachomaster.DriversHours.Main07 {
    public enum EWeekCompensation {
        na = 0,

        unmatched,

        matched,

        infringe
    }
}
