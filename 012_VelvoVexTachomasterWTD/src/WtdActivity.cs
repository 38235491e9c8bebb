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
