using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using TMClientWPF.Models;

namespace TMClientWPF.Service;

/// <summary>
/// One retention rule: the table, the property that carries its row age, how that age is stored, and
/// whether its purge is logged as a warning.
/// </summary>
/// <remarks>
/// The age conversion lives in <see cref="CutoffFor(DateTimeOffset, int)"/>, which is testable without a
/// database or a clock.
///   - <see cref="RetentionTimeBasis.UtcTicks"/> — a UTC <see cref="DateTime"/> column.
///   - <see cref="RetentionTimeBasis.LocalTicks"/> — a local wall-clock <see cref="DateTime"/> column.
///   - <see cref="RetentionTimeBasis.UnixMilliseconds"/> — a <see cref="long"/> column holding epoch milliseconds.
/// </remarks>
public sealed class RetentionRule
{
    /// <summary>
    /// The delegate captures TTable, so rules for different tables can share one list.
    /// </summary>
    private readonly Func<TMClientWPF.Data.DatabaseContext, long, Task<int>> _deleteOlderThan;

    /// <summary>
    /// Private: rules are built only through For, which validates the property first.
    /// </summary>
    private RetentionRule(string tableName, RetentionTimeBasis basis, bool warnOnPurge,
        Func<TMClientWPF.Data.DatabaseContext, long, Task<int>> deleteOlderThan)
    {
        TableName = tableName;
        Basis = basis;
        WarnOnPurge = warnOnPurge;
        _deleteOlderThan = deleteOlderThan;
    }

    public string TableName { get; }
    public RetentionTimeBasis Basis { get; }

    /// <summary>
    /// True for a table whose purged rows may not have been uploaded yet, so its purge line is logged at Warning.
    /// </summary>
    public bool WarnOnPurge { get; }

    /// <param name="ageProperty">The property holding each row's age, nullable or not.</param>
    /// <exception cref="ArgumentException">
    /// The property is missing or does not match <paramref name="basis"/>, so a mis-declared rule
    /// fails at construction.
    /// </exception>
    public static RetentionRule For<TTable>(string ageProperty, RetentionTimeBasis basis, bool warnOnPurge = false)
        where TTable : class, new()
    {
        // DefaultRules is a static field. A mis-declared rule there therefore surfaces as a
        // TypeInitializationException the first time DataRetentionService is touched.
        EnsureTypeMatchesBasis(typeof(TTable), ageProperty, basis);
        return new RetentionRule(typeof(TTable).Name, basis, warnOnPurge,
            (database, cutoff) => database.DeleteOlderThanAsync<TTable>(ageProperty, cutoff));
    }

    private static void EnsureTypeMatchesBasis(Type table, string ageProperty, RetentionTimeBasis basis)
    {
        PropertyInfo property = table.GetProperty(ageProperty)
            ?? throw new ArgumentException($"{table.Name} has no property '{ageProperty}'.", nameof(ageProperty));
        // Nullable is stripped, so DateTime? and long? columns pass as well.
        Type actual = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
        Type expected = basis switch
        {
            RetentionTimeBasis.UtcTicks or RetentionTimeBasis.LocalTicks => typeof(DateTime),
            RetentionTimeBasis.UnixMilliseconds => typeof(long),
            _ => throw new ArgumentOutOfRangeException(nameof(basis), basis, "Unknown retention time basis."),
        };
        // Example: a long column declared LocalTicks fails here, rather than later comparing ticks
        // against milliseconds.
        if (actual != expected)
            throw new ArgumentException(
                $"{table.Name}.{ageProperty} is a {property.PropertyType.Name}, but a {basis} retention rule needs a {expected.Name}.",
                nameof(basis));
    }

    /// <summary>The oldest row of this table that should still be kept, in this table's stored form.</summary>
    public long CutoffFor(DateTimeOffset now, int retentionYears)
        => CutoffFor(now, retentionYears, TimeZoneInfo.Local);

    /// <summary>
    /// The zone is a parameter so tests can fix it. For LocalTicks, "now" is moved into localZone
    /// and its wall-clock value is used. Example: now 12:00 UTC in a UTC+2 zone gives a cutoff of
    /// 14:00 local, three years back. AddYears keeps the calendar day, so a leap day maps to the
    /// last day of February.
    /// </summary>
    internal long CutoffFor(DateTimeOffset now, int retentionYears, TimeZoneInfo localZone)
    {
        return Basis switch
        {
            RetentionTimeBasis.UtcTicks => now.UtcDateTime.AddYears(-retentionYears).Ticks,
            RetentionTimeBasis.LocalTicks => TimeZoneInfo.ConvertTime(now, localZone).DateTime.AddYears(-retentionYears).Ticks,
            RetentionTimeBasis.UnixMilliseconds => now.AddYears(-retentionYears).ToUnixTimeMilliseconds(),
            _ => throw new ArgumentOutOfRangeException(nameof(Basis), Basis, "Unknown retention time basis."),
        };
    }

    internal Task<int> DeleteOlderThanAsync(TMClientWPF.Data.DatabaseContext database, long cutoff)
        => _deleteOlderThan(database, cutoff);
}

/// <summary>
/// Kiosk data retention: on a timer, deletes every local row older than three years from the tables
/// listed in <see cref="DefaultRules"/>, each against its own age column.
/// </summary>
public class DataRetentionService : IDataRetentionService
{
    /// <summary>
    /// Whole years rather than a day count, so leap days don't shift the cutoff.
    /// </summary>
    internal const int RetentionYears = 3;

    private readonly ILoggingService _logger;
    private readonly IDatabaseService _databaseService;
    private readonly IReadOnlyList<RetentionRule> _rules;
    private readonly TimeSpan _sweepInterval;

    private CancellationTokenSource _cts;

    public DataRetentionService(ILoggingService logger, IDatabaseService databaseService)
        : this(logger, databaseService, DefaultRules, DefaultSweepInterval)
    {
    }

    internal DataRetentionService(
        ILoggingService logger,
        IDatabaseService databaseService,
        IReadOnlyList<RetentionRule> rules,
        TimeSpan sweepInterval)
    {
        _logger = logger;
        _databaseService = databaseService;
        _rules = rules;
        _sweepInterval = sweepInterval;
    }

    /// <summary>
    /// Starts the background sweep; does nothing if it is already running.
    /// </summary>
    public void Start()
    {
        // A second Start while running is ignored. Stop clears _cts, so Start works again
        // afterwards.
        if (_cts != null) return;
        _cts = new CancellationTokenSource();
        CancellationToken token = _cts.Token;
        // The loop's Task is not kept, so Stop can only signal the token.
        Task.Run(() => RunAsync(token));
    }

    public void Stop()
    {
        // Cancellation ends the wait between sweeps. A sweep already running finishes, since
        // SweepAsync takes no token.
        _cts?.Cancel();
        _cts = null;
    }

    /// <remarks>Runs a sweep on demand. Returns the rows removed.</remarks>
    public Task<int> SweepAsync() => SweepAsync(DateTimeOffset.Now);

    /// <summary>
    /// "now" is a parameter so tests can fix the clock. Every rule's cutoff comes from the same
    /// instant.
    /// </summary>
    internal async Task<int> SweepAsync(DateTimeOffset now)
    {
        int total = 0;
        foreach (RetentionRule rule in _rules)
        {
            try
            {
                int deleted = await rule.DeleteOlderThanAsync(_databaseService.Database, rule.CutoffFor(now, RetentionYears)).ConfigureAwait(false);
                total += deleted;
                LogPurge(rule, deleted);
            }
            catch (Exception ex)
            {
                // One unreadable table must not stop the others being purged.
                _logger.Log(Microsoft.Extensions.Logging.LogLevel.Warning, $"Retention sweep could not purge {rule.TableName}. {ex.Message}");
            }
        }
        return total;
    }

    private async Task RunAsync(CancellationToken token)
    {
        // First pass straight away.
        await SweepAsync().ConfigureAwait(false);

        using var timer = new PeriodicTimer(_sweepInterval);
        try
        {
            // On cancellation WaitForNextTickAsync throws OperationCanceledException, which is
            // caught below to end the loop quietly. PeriodicTimer does not queue ticks: a sweep
            // longer than the interval leaves at most one tick pending.
            while (await timer.WaitForNextTickAsync(token).ConfigureAwait(false))
                await SweepAsync().ConfigureAwait(false);
        }
        catch (OperationCanceledException)
        {
        }
    }

    private void LogPurge(RetentionRule rule, int deleted)
    {
        // Zero deletions log nothing.
        if (deleted <= 0) return;

        // TableName appears in every line rather than once in a preamble, so "grep Retention" shows what
        // was removed on its own.
        if (rule.WarnOnPurge)
            _logger.Log(Microsoft.Extensions.Logging.LogLevel.Warning,
                $"Retention sweep purged {deleted} {rule.TableName} row(s) older than {RetentionYears} years; any not yet uploaded to Tachomaster are lost.");
        else
            _logger.Log(Microsoft.Extensions.Logging.LogLevel.Information,
                $"Retention sweep purged {deleted} {rule.TableName} row(s) older than {RetentionYears} years.");
    }

    /// <summary>
    /// The first sweep runs at start, then one every six hours.
    /// </summary>
    internal static readonly TimeSpan DefaultSweepInterval = TimeSpan.FromHours(6);

    /// <summary>
    /// Rules are purged in this order; a failing rule is logged and the rest still run. warnOnPurge
    /// marks the tables whose rows may not have been uploaded yet. A new table needs a rule here
    /// whose basis matches how its age column is stored.
    /// </summary>
    internal static readonly IReadOnlyList<RetentionRule> DefaultRules = new[]
    {
        RetentionRule.For<ActivityEntry>(nameof(ActivityEntry.OccurredAtUtc), RetentionTimeBasis.UtcTicks),
        RetentionRule.For<TgCardImg>(nameof(TgCardImg.CreatedDt), RetentionTimeBasis.LocalTicks, warnOnPurge: true),
        RetentionRule.For<TgCardEmployMap>(nameof(TgCardEmployMap.MapDay), RetentionTimeBasis.LocalTicks),
        RetentionRule.For<KioskVisitorSignIn>(nameof(KioskVisitorSignIn.SignInDate), RetentionTimeBasis.LocalTicks),
        RetentionRule.For<KioskVisitorSignOut>(nameof(KioskVisitorSignOut.SignOutDate), RetentionTimeBasis.LocalTicks),
        RetentionRule.For<RegisterOutboxEvent>(nameof(RegisterOutboxEvent.OccurredAtUtcMs), RetentionTimeBasis.UnixMilliseconds, warnOnPurge: true),
        RetentionRule.For<KioskRegisterSnapshot>(nameof(KioskRegisterSnapshot.RequestStartedAtUtcMs), RetentionTimeBasis.UnixMilliseconds),
        RetentionRule.For<KioskPinVerifier>(nameof(KioskPinVerifier.VerifiedAtUtcMs), RetentionTimeBasis.UnixMilliseconds),
    };
}
