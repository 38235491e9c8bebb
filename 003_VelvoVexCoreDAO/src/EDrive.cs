namespace VelvoVex.Core.DAO
{
    /// <summary>
    /// uint with implicit values from resting 0 to outOfScope 3, in declaration order.
    /// </summary>
    public enum EDrive : uint
    {
        resting,
        driving,
        other,
        outOfScope
    }
}
