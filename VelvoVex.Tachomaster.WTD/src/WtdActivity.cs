namespace VelvoVex.Tachomaster.WTD;

/// <summary>
/// A driver activity as the WTD engine sees it.
/// </summary>
public sealed record WtdActivity(
    long Id,
    System.DateTime StartUtc,
    int LengthMinutes,
    TachoActivity Activity,
    bool OnDuty);

/// <summary>
/// The tachograph activity of a <see cref="WtdActivity"/>. BreakOrRest and Available are the card's names for Rest
/// and Availability; OffDuty stands for any other recorded value.
/// </summary>
public enum TachoActivity
{
    Rest,
    Availability,
    Work,
    Drive,
    OffDuty,
    BreakOrRest = Rest,
    Available = Availability,
}
