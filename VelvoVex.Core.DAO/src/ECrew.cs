namespace VelvoVex.Core.DAO
{
    /// <summary>
    /// uint with implicit values: single 0, duel 1, unknown 2.
    /// </summary>
    public enum ECrew : uint
    {
        single,
        duel,
        unknown,
        // Names the rule engines (DriversHours.Main07) and the client use for the same values.
        SINGLE = single,
        Single = single,
        Alone = single,
        CREW = duel,
        CoDrive = duel,
        Crew = duel,
        NoCrew = unknown
    }
}
