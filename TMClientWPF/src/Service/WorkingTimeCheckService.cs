using TachoFile;
using TMClientWPF.Helpers.Wtd;
using TMClientWPF.Models.Wtd;
using TMClientWPF.Settings;
using VelvoVex.Tachomaster.WTD;

namespace TMClientWPF.Service;

/// <summary>
/// The advisory working-time check of a card: the card's activity is turned into the WTD engine's
/// input (WtdCardInputBuilder), counted in the driver's zone, and the engine's findings become list
/// entries. A card with nothing to check, or any failure, gives NotAvailable or an empty result;
/// the check never throws.
/// </summary>
public class WorkingTimeCheckService : IWorkingTimeCheckService
{
    /// <summary>How far back from now the card's days are checked.</summary>
    private const int WINDOW_DAYS = 28;
    private static readonly TimeSpan SettingsTimeout = TimeSpan.FromSeconds(10);

    private readonly IWtdEvaluator _evaluator;
    private readonly ITachomasterApiService _tachomasterApiService;
    private readonly ILoggingService _logger;

    public WorkingTimeCheckService(IWtdEvaluator evaluator, ITachomasterApiService tachomasterApiService, ILoggingService logger)
    {
        _evaluator = evaluator;
        _tachomasterApiService = tachomasterApiService;
        _logger = logger;
    }

    public WorkingTimeCheckResult Check(CardGenerationData? generation, string? cardNumber, string source)
    {
        if (generation is null)
        {
            return WorkingTimeCheckResult.NotAvailable;
        }

        try
        {
            using var timeout = new CancellationTokenSource(SettingsTimeout);
            // Null settings (no card number, or the lookup failed) count in the PC's zone.
            var settings = _tachomasterApiService.GetDriverWtdSettingsAsync(cardNumber, timeout.Token).GetAwaiter().GetResult();
            var zone = WtdCalculationZone.Resolve(settings, TimeZoneInfo.Local);
            foreach (var rejected in zone.Rejected)
            {
                _logger.Log(LogLevel.Warning, $"{source}: working-time zone '{rejected.ZoneId}' ({rejected.Source}) is unknown here.");
            }

            var asOf = DateTime.UtcNow;
            var dutySettings = DutyDerivationSettings.ForCompany(CompanySettings.LoadedCompInfo, CompanySettings.AutoCorrectNightOut, CompanySettings.AutoCorrectActLength);
            var input = WtdCardInputBuilder.Build(WtdCardInputBuilder.ReadCard(generation), dutySettings, asOf, zone.Zone,
                asOf.Date.AddDays(-WINDOW_DAYS), new WtdWorkerProfile(IsMobileWorker: true, NightHoursLimit: null));
            if (input is null)
            {
                return WorkingTimeCheckResult.Found(Array.Empty<WorkingTimeInfringement>());
            }

            var found = _evaluator.Evaluate(input.Input).Infringements
                .Select(i => WorkingTimeInfringementText.Describe(i, zone.Zone))
                .OfType<WorkingTimeInfringement>()
                .ToList();
            return WorkingTimeCheckResult.Found(found);
        }
        catch (Exception ex)
        {
            _logger.Log(LogLevel.Warning, $"{source}: working-time check not available. Detail: {ex.Message}");
            return WorkingTimeCheckResult.NotAvailable;
        }
    }
}
