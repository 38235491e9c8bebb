namespace VelvoVex.Tachomaster.WTD;

/// <summary>
/// Program configuration that shapes how a WTD evaluation resolves.
/// </summary>
public sealed class WtdOptions
{
    /// <summary>
    /// Whether the reference-period average is loaded for the whole horizon. Off by default.
    /// </summary>
    public bool LoadReferencePeriodForAverage { get; set; }

    /// <summary>
    /// Whether results are restricted to the requested <c>[from, to]</c> range. Off by default.
    /// </summary>
    public bool RestrictToRequestedRange { get; set; }

    /// <summary>
    /// Whether infringements that fall more than a minute after the latest shift end are dropped. On by default.
    /// </summary>
    public bool ApplyLatestShiftEndGuard { get; set; } = true;

    /// <summary>
    /// Companies all of whose leave days count toward the Maximum Average Weekly Working Time (matched
    /// case-insensitively); seeded with <see cref="DefaultAnyLeaveDayCompanies"/>.
    /// </summary>
    public ISet<string> AnyLeaveDayCompanies { get; set; } =
        new HashSet<string>(DefaultAnyLeaveDayCompanies, StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Whether a company is one all of whose leave days count toward the Maximum Average Weekly Working Time (see
    /// <see cref="AnyLeaveDayCompanies"/>).
    /// </summary>
    public bool IsAnyLeaveDayCompany(string? compCode)
        => compCode is not null && AnyLeaveDayCompanies.Any(c => string.Equals(c, compCode, StringComparison.OrdinalIgnoreCase));

    /// <summary>The default set of any-leave-day companies.</summary>
    public static readonly IReadOnlyList<string> DefaultAnyLeaveDayCompanies =
    [
        "DALBEZA", "DALDATRO", "NORTAVEX", "RALRANIX", "BELSAREL", "JALNETIX",
    ];

    /// <summary>Options with the defaults: the extras off and the latest-shift-end guard on.</summary>
    public static WtdOptions Default => new();
}
