#nullable enable

using System;
using System.Collections.Generic;
using System.Linq;

namespace VelvoVex.Tachomaster.WTD;

/// <summary>
/// The infringement code of a typed working-time-directive infringement.
/// </summary>
public enum WtdInfringementCode
{
    /// <summary>
    /// Members take the values 0 to 6 in declaration order, so inserting or reordering one changes
    /// the numbers of those after it. The code itself is not written into the details string.
    /// </summary>
    WPE,
    WRP,
    WRD,
    DLE,
    IB,
    MWW,
    TFE,
}

/// <summary>
/// A detected working-time-directive infringement. <see cref="ToLegacyDetails"/> renders it as a
/// legacy details document: <c>key=value</c> pairs separated by <c>&amp;</c>.
/// </summary>
/// <param name="Code">The infringement code (see <see cref="WtdInfringementCode"/>).</param>
/// <param name="OccurredAtUtc">When the infringement occurred (UTC).</param>
public abstract record WtdInfringement(WtdInfringementCode Code, DateTime OccurredAtUtc)
{
    /// <summary>The legacy details arguments, in order (not pre-formatted).</summary>
    protected abstract IEnumerable<KeyValuePair<string, string>> LegacyDetails();

    /// <summary>
    /// Serializes as a <c>Details</c> document: <c>key=value</c> pairs joined by <c>&amp;</c> in
    /// the order given by <see cref="LegacyDetails"/> (no trailing separator).
    /// </summary>
    public string ToLegacyDetails() => string.Join("&", LegacyDetails().Select(kv => kv.Key + "=" + kv.Value));

    /// <summary>
    /// The overload chosen sets the format. A string goes in verbatim with no escaping, so a value
    /// holding '&amp;' or '=' cannot be split back into the same pairs. An int argument such as
    /// WorkMinutes binds to the long overload, not the decimal one, and is written as invariant
    /// digits: 540 becomes "540".
    /// </summary>
    internal static KeyValuePair<string, string> Kv(string key, string value) => new(key, value);

    /// <summary>An integer value, formatted with the invariant culture.</summary>
    internal static KeyValuePair<string, string> Kv(string key, long value) =>
        new(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture));

    /// <summary>A decimal value, formatted by <see cref="LegacyFormat.Number"/>.</summary>
    internal static KeyValuePair<string, string> Kv(string key, decimal value) => new(key, LegacyFormat.Number(value));

    /// <summary>A date and time, formatted by <see cref="LegacyFormat.DateTime"/>.</summary>
    internal static KeyValuePair<string, string> Kv(string key, DateTime value) => new(key, LegacyFormat.DateTime(value));
}

/// <summary>
/// A work period that expired (code <c>WPE</c>). Its legacy details are
/// <c>length</c>/<c>start</c>/<c>end</c>/<c>act</c>/<c>act_end</c>.
/// </summary>
/// <param name="OccurredAtUtc">When the infringement occurred (UTC).</param>
/// <param name="WorkMinutes">The work period's length in minutes.</param>
/// <param name="PeriodStartUtc">The work period's start.</param>
/// <param name="PeriodEndUtc">The work period's end.</param>
/// <param name="StartActivityId">The id of the activity that starts the period.</param>
/// <param name="EndActivityId">The id of the period's last activity.</param>
public sealed record WorkPeriodExpired(
    DateTime OccurredAtUtc,
    int WorkMinutes,
    DateTime PeriodStartUtc,
    DateTime PeriodEndUtc,
    long StartActivityId,
    long EndActivityId) : WtdInfringement(WtdInfringementCode.WPE, OccurredAtUtc)
{
    /// <inheritdoc/>
    protected override IEnumerable<KeyValuePair<string, string>> LegacyDetails() =>
    [
        WtdInfringement.Kv("length", WorkMinutes),
        WtdInfringement.Kv("start", PeriodStartUtc),
        WtdInfringement.Kv("end", PeriodEndUtc),
        WtdInfringement.Kv("act", StartActivityId),
        WtdInfringement.Kv("act_end", EndActivityId),
    ];
}
