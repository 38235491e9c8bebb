using TMClientWPF.Models;
using TMClientWPF.Models.Dto;

namespace TMClientWPF.Service;

/// <summary>
/// Merges local kiosk sign-ins with the server register. A local sign-out leaves a tombstone
/// holding the server's LastStatusChange at that moment. Until the server records a newer change,
/// its stale "signed in" cannot bring the visitor back.
/// </summary>
public class KioskVisitorService : IKioskVisitorService
{
    private readonly IDatabaseService _databaseService;

    public KioskVisitorService(IDatabaseService databaseService)
    {
        _databaseService = databaseService;
    }

    /// <summary>
    /// A null visitor is ignored. No check is made for an existing row today, so a second sign-in
    /// adds a second row for the same PeopleId.
    /// </summary>
    public async Task SignInAsync(KioskExpectedVisitor? visitor)
    {
        if (visitor is null)
        {
            return;
        }

        // A fresh sign-in always starts the local state over: any sign-out tombstone is discarded
        // so the server stays the eventual source of truth.
        await ClearSignOutTombstonesAsync(visitor.PeopleId).ConfigureAwait(false);

        var record = new KioskVisitorSignIn
        {
            PeopleId = visitor.PeopleId,
            Name = visitor.Name,
            Company = visitor.Company,
            HostName = visitor.HostName,
            SignInDate = DateTime.Today,
            SignedInAtUtc = DateTime.UtcNow,
        };
        await _databaseService.Database.AddItemAsync(record).ConfigureAwait(false);
    }

    public async Task<List<KioskVisitorSignIn>> GetBookedInVisitorsAsync(IReadOnlyCollection<KioskExpectedVisitor> registerVisitors)
    {
        // A null register counts as empty: only local rows and the clean-up of earlier days apply.
        registerVisitors ??= Array.Empty<KioskExpectedVisitor>();

        var all = (await _databaseService.Database.GetAllAsync<KioskVisitorSignIn>().ConfigureAwait(false)).ToList();

        // A previous day's rows are never shown, so clear them down.
        var stale = all.Where(v => v.SignInDate.Date < DateTime.Today).ToList();
        foreach (var visitor in stale)
        {
            await _databaseService.Database.DeleteItemAsync(visitor).ConfigureAwait(false);
        }
        // Stale rows are gone from the store but still in all, so only today's are carried on. The
        // dictionary below keeps the latest of today's rows per non-zero PeopleId.
        var today = all.Where(v => v.SignInDate.Date == DateTime.Today).ToList();

        // Today's records keyed by PeopleId, so a local sign-in can be matched against the
        // server-supplied SignedIn flag and LastStatusChange timestamp.
        var byPeopleId = today
            .Where(v => v.PeopleId != 0)
            .GroupBy(v => v.PeopleId)
            .ToDictionary(g => g.Key, g => g.OrderByDescending(v => v.SignedInAtUtc).First());

        // Today's sign-out tombstones keyed by PeopleId.
        var allTombstones = await LoadTodaysTombstonesAsync().ConfigureAwait(false);
        // Several tombstones for one person are tolerated; only the first is compared.
        var tombByPeopleId = allTombstones
            .Where(t => t.PeopleId != 0)
            .GroupBy(t => t.PeopleId)
            .ToDictionary(g => g.Key, g => g.First());

        // Rows with PeopleId 0 cannot be matched to the server and are returned as stored.
        foreach (var server in registerVisitors.Where(v => v.PeopleId != 0))
        {
            byPeopleId.TryGetValue(server.PeopleId, out var local);
            tombByPeopleId.TryGetValue(server.PeopleId, out var tomb);

            if (server.SignedIn)
            {
                // Server says signed in: while a local sign-out still matches the server's last
                // change, the visitor stays hidden; otherwise make sure a row is shown.
                if (tomb is not null &&
                    NullableDateEquals(server.LastStatusChange, tomb.ServerChangeAtSignOut))
                {
                    // The row is only left out of the result. It and the tombstone stay in the
                    // database.
                    if (local is not null)
                    {
                        today.Remove(local);
                    }
                    continue;
                }

                // The server has changed since the local sign-out, so the tombstone no longer
                // applies.
                if (tomb is not null)
                {
                    await DeleteTombstoneAsync(tomb).ConfigureAwait(false);
                }

                if (local is null)
                {
                    // A sign-in known only to the server is stored locally, dated by the server's
                    // change time when there is one.
                    var record = new KioskVisitorSignIn
                    {
                        PeopleId = server.PeopleId,
                        Name = server.Name,
                        Company = server.Company,
                        HostName = server.HostName,
                        SignInDate = DateTime.Today,
                        SignedInAtUtc = server.LastStatusChange ?? DateTime.UtcNow,
                    };
                    await _databaseService.Database.AddItemAsync(record).ConfigureAwait(false);
                    today.Add(record);
                }
            }
            else
            {
                // Server sign-out wins when it is not older than the local sign-in.
                if (tomb is not null)
                {
                    await DeleteTombstoneAsync(tomb).ConfigureAwait(false);
                }

                // The tombstone goes in every case. The local row goes only when
                // ServerSignOutSupersedes holds.
                if (local is not null && ServerSignOutSupersedes(local, server))
                {
                    await _databaseService.Database.DeleteItemAsync(local).ConfigureAwait(false);
                    today.Remove(local);
                }
            }
        }

        return today.OrderBy(v => v.Name).ToList();
    }

    private static bool ServerSignOutSupersedes(KioskVisitorSignIn local, KioskExpectedVisitor server)
    {
        // Only a server change at or after the local sign-in supersedes it; without a change
        // time the local record stands.
        if (server.LastStatusChange.HasValue)
        {
            // Example: with a local sign-in at 09:00, a server change at 09:00 or later removes
            // it, while one at 08:59 keeps it.
            return server.LastStatusChange.Value >= local.SignedInAtUtc;
        }

        return false;
    }

    public async Task SignOutAsync(KioskVisitorSignIn? visitor, IReadOnlyCollection<KioskExpectedVisitor>? registerVisitors)
    {
        if (visitor is null)
        {
            return;
        }

        // The row is deleted even when PeopleId is 0; only identified visitors get a tombstone.
        await _databaseService.Database.DeleteItemAsync(visitor).ConfigureAwait(false);

        if (visitor.PeopleId == 0)
        {
            return;
        }

        var server = registerVisitors?.FirstOrDefault(v => v.PeopleId == visitor.PeopleId);
        await ClearSignOutTombstonesAsync(visitor.PeopleId).ConfigureAwait(false);
        // ServerChangeAtSignOut is null when the visitor is absent from the register or has no
        // change time. It then matches only a server entry that also has no change time.
        await _databaseService.Database.AddItemAsync(new KioskVisitorSignOut
        {
            PeopleId = visitor.PeopleId,
            SignOutDate = DateTime.Today,
            ServerChangeAtSignOut = server?.LastStatusChange,
        }).ConfigureAwait(false);
    }

    private async Task<List<KioskVisitorSignOut>> LoadTodaysTombstonesAsync()
    {
        var all = (await _databaseService.Database.GetAllAsync<KioskVisitorSignOut>().ConfigureAwait(false)).ToList();
        var stale = all.Where(t => t.SignOutDate.Date < DateTime.Today).ToList();
        foreach (var stone in stale)
        {
            await _databaseService.Database.DeleteItemAsync(stone).ConfigureAwait(false);
        }
        return all.Where(t => t.SignOutDate.Date == DateTime.Today).ToList();
    }

    private async Task ClearSignOutTombstonesAsync(int peopleId)
    {
        if (peopleId == 0)
        {
            return;
        }

        // Removes this person's tombstones from every date, not only today's.
        var tombstones = await _databaseService.Database.GetAllAsync<KioskVisitorSignOut>().ConfigureAwait(false);
        foreach (var stone in tombstones.Where(t => t.PeopleId == peopleId).ToList())
        {
            await DeleteTombstoneAsync(stone).ConfigureAwait(false);
        }
    }

    private Task DeleteTombstoneAsync(KioskVisitorSignOut tombstone)
    {
        return _databaseService.Database.DeleteItemAsync(tombstone);
    }

    private static bool NullableDateEquals(DateTime? a, DateTime? b)
    {
        // Two nulls count as equal; a null never equals a value.
        return (!a.HasValue && !b.HasValue) || (a.HasValue && b.HasValue && a.Value == b.Value);
    }
}
