using System;
using System.Collections.Generic;
using TMClientWPF.Models.Dto;

namespace TMClientWPF.Helpers.Wtd;

// A configured zone id that could not be resolved, with the source that gave it.
public sealed record WtdZoneRejection(WtdZoneSource Source, string ZoneId);

// What the calculation resolved to, with every rejected candidate that was skipped on the way.
// Source says which candidate answered.
public sealed record WtdCalculationZoneChoice(TimeZoneInfo Zone, WtdZoneSource Source, string ZoneId, IReadOnlyList<WtdZoneRejection> Rejected);

// The worker's calculation zone from the stored settings, with the PC zone as the fallback when no
// candidate resolves. null settings resolve like an empty company zone: the PC zone.
public static class WtdCalculationZone
{
    public static WtdCalculationZoneChoice Resolve(CompanyWtdSettings? settings, TimeZoneInfo pcZone)
    {
        ArgumentNullException.ThrowIfNull(pcZone);
        var rejected = new List<WtdZoneRejection>();
        foreach (var (source, id) in Candidates(settings))
        {
            // A blank id is skipped without a rejection entry.
            if (string.IsNullOrWhiteSpace(id))
            {
                continue;
            }
            // The first candidate that resolves wins, carrying the rejections met before it.
            if (TimeZoneIds.TryFind(id, out var zone))
            {
                return new WtdCalculationZoneChoice(zone, source, id, rejected);
            }
            rejected.Add(new WtdZoneRejection(source, id));
        }
        // When nothing resolves, the PC zone answers with its own id and every rejected candidate.
        return new WtdCalculationZoneChoice(pcZone, WtdZoneSource.Pc, pcZone.Id, rejected);
    }

    // The candidate zones, in order of precedence.
    private static IEnumerable<(WtdZoneSource, string?)> Candidates(CompanyWtdSettings? settings)
    {
        // The company setting is the only candidate. Null settings yield a null id, which is
        // skipped.
        yield return (WtdZoneSource.Company, settings?.TimeZone);
    }
}
