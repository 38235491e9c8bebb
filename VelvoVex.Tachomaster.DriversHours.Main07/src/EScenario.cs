/*
 * Four scenario values: must is 0, the others follow as 1–3.
 */
namespace VelvoVex.Tachomaster.DriversHours.Main07 {
    public enum EScenario {
        must = 0,

        mustNot,

        maxOne,

        ignore
    }
}
