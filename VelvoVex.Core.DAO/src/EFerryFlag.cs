namespace VelvoVex.Core.DAO
{
	/// <summary>
	/// none is 0, so it is also the value of an unset field.
	/// </summary>
	public enum EFerryFlag
	{
		none = 0,
		flagged = 1,
        current = 2,
        // Names the ferry/train parser (DriversHours.Base) uses for the same values.
        Idle = none,
        Flag = flagged,
        Interruption = current,
        both = current
    }
}
