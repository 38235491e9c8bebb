/*
 * Overlays queued local sign-in events on the server's register list. Server entries keep their
 * order and take the local status when the event is at least as new; with a site number, members
 * absent from the server whose latest event puts them in the office there are appended.
 */
using TMClientWPF.Models;
using TMClientWPF.Models.Dto;

namespace TMClientWPF.Helpers;

// Client-side projection: a queued local event supersedes the server's snapshot until the snapshot
// reflects it, so the screen and the offline roster show the same state the fetched register will carry.
public static class RegisterReconciler
{
    public static List<KioskRegisterEmployee> Project(
        IEnumerable<KioskRegisterEmployee> server,
        IEnumerable<RegisterOutboxEvent> localEvents,
        int? siteNo = null,
        IEnumerable<KioskRegisterEmployee>? directory = null)
    {
        // Failed events are ignored; among a member's remaining events the greatest
        // OccurredAtUtcMs wins, ties going to the higher Seq.
        var latest = LatestPerMember(localEvents);
        var result = new List<KioskRegisterEmployee>();
        var seen = new HashSet<int>();

        foreach (var entry in server ?? [])
        {
            // Recorded so the site pass below never adds a second entry for a member the server
            // already returned.
            seen.Add(entry.MemCode);
            result.Add(latest.TryGetValue(entry.MemCode, out var local) && ShowsLocal(entry.LastStatusChange, local)
                ? WithLocal(entry, local)
                : Copy(entry));
        }

        if (siteNo is null)
        {
            return result;
        }

        // Duplicate directory entries collapse to the first one seen per member code.
        var known = (directory ?? [])
            .GroupBy(e => e.MemCode)
            .ToDictionary(g => g.Key, g => g.First());
        foreach (var local in latest.Values.Where(l =>
                     !seen.Contains(l.MemCode) && l.SiteNo == siteNo.Value && IsInOffice(l.SignInStatusValue)))
        {
            if (known.TryGetValue(local.MemCode, out var knownEntry))
            {
                // If the directory shows a newer change than the event, the member is omitted.
                if (ShowsLocal(knownEntry.LastStatusChange, local))
                {
                    result.Add(WithLocal(knownEntry, local));
                }
            }
            else
            {
                // A member unknown to the directory gets an entry holding only the code and the
                // event's display name.
                result.Add(WithLocal(new KioskRegisterEmployee { MemCode = local.MemCode, FullName = local.SubjectDisplayName }, local));
            }
        }

        return result;
    }

    public static bool ShowsLocal(DateTime? serverChange, RegisterOutboxEvent local)
    {
        if (serverChange is null)
        {
            return true;
        }

        // Unspecified times are read as UTC; Local ones are converted.
        var serverUtc = serverChange.Value.Kind == DateTimeKind.Unspecified
            ? DateTime.SpecifyKind(serverChange.Value, DateTimeKind.Utc)
            : serverChange.Value.ToUniversalTime();
        // Ties go to the local event. Example: server 10:15:00 against an event at 10:15:42.120
        // compares with 10:15:00, so the local status shows; a server time of 10:16:00 keeps the
        // server's.
        return serverUtc <= LocalMinuteUtc(local);
    }

    private static Dictionary<int, RegisterOutboxEvent> LatestPerMember(IEnumerable<RegisterOutboxEvent> localEvents)
        => (localEvents ?? [])
            .Where(e => e.StatusValue != RegisterOutboxStatus.Failed)
            .GroupBy(e => e.MemCode)
            .ToDictionary(g => g.Key, g => g.OrderByDescending(e => e.OccurredAtUtcMs).ThenByDescending(e => e.Seq).First());

    // The local event carries milliseconds; it is compared with the server's change time at minute resolution.
    private static DateTime LocalMinuteUtc(RegisterOutboxEvent local)
    {
        var u = local.OccurredAt.UtcDateTime;
        return new DateTime(u.Year, u.Month, u.Day, u.Hour, u.Minute, 0, DateTimeKind.Utc);
    }

    private static bool IsInOffice(SignInStatus status)
        => status == SignInStatus.WorkingInOffice || status == SignInStatus.OnBreakInOffice;

    // A copy carrying the local status and the local event's minute as its last change.
    private static KioskRegisterEmployee WithLocal(KioskRegisterEmployee entry, RegisterOutboxEvent local)
    {
        var m = Copy(entry);
        m.SignInStatus = local.SignInStatusValue;
        m.LastStatusChange = LocalMinuteUtc(local);
        // Zero is treated as no site.
        if (m.SiteNo == 0)
        {
            m.SiteNo = local.SiteNo; // the site that queued the event
        }

        return m;
    }

    private static KioskRegisterEmployee Copy(KioskRegisterEmployee entry)
        => entry.Clone();
}
