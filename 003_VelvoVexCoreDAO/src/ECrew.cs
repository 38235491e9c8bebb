namespace VelvoVex.Core.DAO
{
    /// <summary>
    /// uint with implicit values: single 0, duel 1, unknown 2.
    /// </summary>
    public enum ECrew : uint
    {
        single,
        duel,
        unknown
    }
}
