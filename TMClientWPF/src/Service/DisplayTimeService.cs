using System.Text.RegularExpressions;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Logging;
using TMClientWPF.Helpers;
using TMClientWPF.Messages;
using TMClientWPF.Models;

namespace TMClientWPF.Service;

/// <summary>Shows times in the chosen time zone, on one number line.</summary>
public sealed class DisplayTimeService : IDisplayTimeService, IService
{
    private const string PcZoneLabelPrefix = "This PC's time zone";

    private readonly IConfigurationService _configuration;
    private readonly TimeProvider _timeProvider;
    private readonly ILogger<DisplayTimeService> _logger;
    private readonly Lazy<IReadOnlyList<KnownZone>> _catalogue;
    private readonly object _gate = new();

    // The cached answer is dropped whenever the saved choice is different from the one it was made
    // from. "Different" is tested on the string as saved, because that is what the saved setting
    // changes - and it sees the change even when nobody announced it.
    private Resolved _resolved;

    // The zone last announced as the one in use - read and written under the same lock as `_resolved`.
    private string? _announcedZoneId;

    /// <param name="configuration">The saved, per-user settings.</param>
    /// <param name="timeProvider">The source of "now" for the running machine.</param>
    /// <param name="logger">Where the time-keeping log lines are created.</param>
    public DisplayTimeService(IConfigurationService configuration, TimeProvider timeProvider, ILogger<DisplayTimeService> logger)
    {
        _configuration = configuration;
        _timeProvider = timeProvider;
        _logger = logger;
        // The catalogue is built on first use of Options, so its warnings are logged once per
        // session.
        _catalogue = new Lazy<IReadOnlyList<KnownZone>>(ResolveCatalogue);
        // Starts from the zone already in use, so the first settings update does not announce a
        // zone that has not changed.
        _announcedZoneId = Current.ZoneId;

        // Settings saved by some other path are also picked up here, and announced only if the
        // zone actually changed.
        WeakReferenceMessenger.Default.Register<InstanceConfigUpdatedMessage>(
            this,
            (_, _) =>
            {
                AnnounceIfChanged();
            }
        );
    }

    /// <inheritdoc />
    public TimeZoneInfo Zone => Current.Zone;

    /// <inheritdoc />
    public string? ZoneId => Current.ZoneId;

    /// <inheritdoc />
    public IReadOnlyList<DisplayTimeZoneOption> Options
    {
        get
        {
            // A single "now" is used for every label, so all the offsets are taken at the same
            // instant.
            var nowUtc = _timeProvider.GetUtcNow().UtcDateTime;

            var options = new List<DisplayTimeZoneOption>
            {
                new(null, $"{PcZoneLabelPrefix}: {Label(PcPlaces(_timeProvider.LocalTimeZone), _timeProvider.LocalTimeZone, nowUtc)}"),
            };
            options.AddRange(_catalogue.Value.Select(known => new DisplayTimeZoneOption(known.Entry.Id, Label(known.Entry.Places, known.Zone, nowUtc))));

            // A time zone that was chosen that this build's list no longer has is kept selected,
            // rather than quietly changing which one is in use.
            var current = Current;
            if (current.ZoneId is not null && options.All(o => o.Id != current.ZoneId))
            {
                // Inserted at index 1, so the PC's own zone stays the first option. The zone id
                // serves as the place text.
                options.Insert(1, new DisplayTimeZoneOption(current.ZoneId, Label(current.ZoneId, current.Zone, nowUtc)));
            }

            return options;
        }
    }

    /// <inheritdoc />
    public DateTime FromUtc(DateTime utc) =>
        DateTime.SpecifyKind(TimeZoneInfo.ConvertTimeFromUtc(AsUtc(utc), Zone), DateTimeKind.Unspecified);

    /// <inheritdoc />
    public DateTime? FromUtc(DateTime? utc) => utc is null ? null : FromUtc(utc.Value);

    /// <inheritdoc />
    public DateTime FromUtc(DateTimeOffset instant) => FromUtc(instant.UtcDateTime);

    /// <inheritdoc />
    public DateTime FromPcLocal(DateTime pcLocal) => FromZoneLocal(pcLocal, _timeProvider.LocalTimeZone);

    /// <inheritdoc />
    public DateTime FromZoneLocal(DateTime local, TimeZoneInfo zone)
    {
        ArgumentNullException.ThrowIfNull(zone);

        if (local.Kind == DateTimeKind.Utc)
        {
            return FromUtc(local); // FromUtc -> AsUtc leaves a Utc value alone.
        }

        // ConvertTimeToUtc throws for a Local-kind value unless the zone is the PC's own, so the
        // kind is cleared and `zone` alone decides the offset.
        var wallClock = DateTime.SpecifyKind(local, DateTimeKind.Unspecified);
        // A wall-clock time inside a spring-forward gap makes ConvertTimeToUtc throw, so it is
        // shifted by the zone's base offset instead. For example, 02:30 in a gap of a zone based
        // at +01:00 becomes 01:30 UTC.
        var utc = zone.IsInvalidTime(wallClock)
            ? DateTime.SpecifyKind(wallClock - zone.BaseUtcOffset, DateTimeKind.Utc)
            : TimeZoneInfo.ConvertTimeToUtc(wallClock, zone);
        return FromUtc(utc); // ...and FromUtc leaves a Utc value alone.
    }

    /// <inheritdoc />
    public DateTime Now => FromUtc(_timeProvider.GetUtcNow());

    /// <inheritdoc />
    public DateTime UtcNow => _timeProvider.GetUtcNow().UtcDateTime;

    /// <inheritdoc />
    public DateTime Today => Now.Date;

    /// <inheritdoc />
    public async Task SetZoneAsync(string? zoneId)
    {
        var id = string.IsNullOrWhiteSpace(zoneId) ? null : zoneId.Trim();

        // The id is checked before saving, so an id this PC does not know never reaches the
        // settings.
        if (id is not null && !TimeZoneIds.TryFind(id, out _))
        {
            _logger.LogWarning("Display time zone {ZoneId} was chosen but is not known on this PC; nothing was saved", id);
            throw new ArgumentException($"'{id}' is not a time zone this PC knows.", nameof(zoneId));
        }

        try
        {
            await _configuration.SetConfigValueAsync("DisplayTimeZone", id).ConfigureAwait(false);
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Display time zone {ZoneId} could not be saved; the zone in use is unchanged", id ?? "the PC's own zone");
            // Rethrown before any announcement, so screens are not told about a zone that was
            // never saved.
            throw;
        }

        _logger.LogInformation("Display time zone set to {ZoneId}", id ?? "the PC's own zone");
        AnnounceIfChanged();
    }

    // ----------------------------------------------------------------------
    // Resolving the zone
    // ----------------------------------------------------------------------

    private Resolved Current
    {
        get
        {
            // Read at the moment of use, not cached once for the session, so a saved setting
            // takes effect without restarting the app.
            var configured = _configuration.DisplayTimeZone;
            lock (_gate)
            {
                // The saved string is compared as it stands, so a change in spacing alone also
                // rebuilds the answer and logs again.
                if (_resolved is null || _resolved.Configured != configured)
                {
                    _resolved = Resolve(configured);
                }

                return _resolved;
            }
        }
    }

    private Resolved Resolve(string? configured)
    {
        var id = string.IsNullOrWhiteSpace(configured) ? null : configured.Trim();
        if (id is not null)
        {
            if (TimeZoneIds.TryFind(id, out var zone))
            {
                return new Resolved(configured, id, zone!);
            }

            _logger.LogWarning("Display time zone {ZoneId} is not known on this PC; showing the PC's own time zone", id);
        }

        // A blank or unknown setting falls back to the PC's own zone, with ZoneId null.
        return new Resolved(configured, null, _timeProvider.LocalTimeZone);
    }

    private IReadOnlyList<KnownZone> ResolveCatalogue()
    {
        // One TimeZoneInfo per zone, made once for the session. A catalogue zone that this
        // PC's list does not have is left out, with the fault in the log.
        var known = new List<KnownZone>();
        foreach (var entry in DisplayTimeZoneCatalogue.Entries)
        {
            if (TimeZoneIds.TryFind(entry.Id, out var zone))
            {
                known.Add(new KnownZone(entry, zone!));
            }
            else
            {
                _logger.LogWarning("Time zone {ZoneId} is not known on this PC, so it is left out of the list", entry.Id);
            }
        }

        return known;
    }

    // ----------------------------------------------------------------------
    // Telling the screens
    // ----------------------------------------------------------------------

    private void AnnounceIfChanged()
    {
        // The zone is read before the lock is taken. The compare and set run under the lock so
        // that two callers seeing the same change announce it once.
        var zoneId = Current.ZoneId;
        lock (_gate)
        {
            if (zoneId == _announcedZoneId)
            {
                return;
            }

            _announcedZoneId = zoneId;
        }

        _logger.LogInformation("Times are now shown in {ZoneId}", zoneId ?? "the PC's own zone");

        // Only a zone that is different from the one last announced.
        WeakReferenceMessenger.Default.Send(new DisplayTimeZoneChangedMessage(zoneId));
    }

    // ----------------------------------------------------------------------
    // Conversion and labels
    // ----------------------------------------------------------------------

    private static DateTime AsUtc(DateTime value) =>
        value.Kind switch
        {
            DateTimeKind.Utc => value,

            // `Local` is converted to UTC...
            DateTimeKind.Local => value.ToUniversalTime(),

            // ...and an unstated one is taken to be UTC.
            _ => DateTime.SpecifyKind(value, DateTimeKind.Utc),
        };

    private static string Label(string? places, TimeZoneInfo zone, DateTime nowUtc)
    {
        if (zone.Id == TimeZoneInfo.Utc.Id || places == "UTC")
        {
            return "UTC";
        }

        // The offset is taken at `nowUtc`, so a label follows daylight saving. An offset of -05:00
        // gives "(GMT-05:00) places", because Duration keeps the hours unsigned.
        var offset = zone.GetUtcOffset(nowUtc);
        if (offset == TimeSpan.Zero)
        {
            return $"(GMT) {places}";
        }

        var sign = offset < TimeSpan.Zero ? "-" : "+";
        return $"(GMT{sign}{offset.Duration().ToString(@"hh\:mm", System.Globalization.CultureInfo.InvariantCulture)}) {places}";
    }

    private static string? PcPlaces(TimeZoneInfo zone)
    {
        var display = zone.DisplayName ?? string.Empty;
        // Strips a leading "(UTC…)" part, so "(UTC+01:00) Amsterdam" becomes "Amsterdam". Label
        // then adds its own current offset.
        var places = Regex.Replace(display, @"^\(UTC[^)]*\)\s*", string.Empty);
        // Falls back to the zone id when nothing is left after stripping.
        return string.IsNullOrWhiteSpace(places) ? zone.Id : places;
    }

    /// <summary>What the configured value resolves to at the moment it is asked for.</summary>
    private sealed record Resolved(string? Configured, string? ZoneId, TimeZoneInfo Zone);

    /// <summary>A catalogued zone paired with this PC's own record of it.</summary>
    private sealed record KnownZone(DisplayTimeZoneCatalogueEntry Entry, TimeZoneInfo Zone);
}
