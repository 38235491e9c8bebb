namespace VelvoVex.Tachomaster.WTD;

/// <summary>
/// A period of working time.
/// </summary>
public sealed record WtdDutyPeriod(System.DateTime StartUtc, System.DateTime EndUtc)
{
	/// <summary>
	/// Whole minutes from <see cref="StartUtc"/> to <see cref="EndUtc"/>, truncated.
	/// </summary>
	public int LengthMinutes => (int)System.Math.Truncate((EndUtc - StartUtc).TotalMinutes);
}
