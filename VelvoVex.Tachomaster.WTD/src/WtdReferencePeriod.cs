namespace VelvoVex.Tachomaster.WTD;

/// <summary>
/// The worker's reference period.
///
/// Default 119 days.
/// </summary>
public sealed record WtdReferencePeriod(int LengthDays = WtdReferencePeriod.DefaultLengthDays, System.DateOnly? FixedStart = null)
{
	/// <summary>
	/// Default reference period length in days.
	/// </summary>
	public const int DefaultLengthDays = 119;
}
