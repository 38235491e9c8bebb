/*
 * When a ConfigFetchRequestedMessage arrives, reads the stored instance key, fetches that
 * instance's config from the API service and merges it into the configuration service. It then
 * reapplies branding and the accent and chrome colours, and broadcasts
 * InstanceConfigUpdatedMessage. The subscription is made in the constructor, so the service reacts
 * as soon as it is built. Failures during fetch or apply are logged, not rethrown.
 */
using System;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Logging;
using TMClientWPF.Messages;

namespace TMClientWPF.Service;

/// <summary>
/// Fetches the instance's runtime configuration from Tachomaster and applies it whenever a
/// <see cref="ConfigFetchRequestedMessage"/> is received.
/// </summary>
public class ConfigSyncService : IConfigSyncService
{
    private readonly IConfigurationService _configurationService;
    private readonly ITachomasterApiService _tachomasterApiService;
    private readonly IBrandingService _brandingService;
    private readonly IAccentService _accentService;
    private readonly ILoggingService _logger;

    public ConfigSyncService(IConfigurationService configurationService,
        ITachomasterApiService tachomasterApiService,
        IBrandingService brandingService,
        IAccentService accentService,
        ILoggingService logger)
    {
        _configurationService = configurationService;
        _tachomasterApiService = tachomasterApiService;
        _brandingService = brandingService;
        _accentService = accentService;
        _logger = logger;

        // The handler's task is not awaited, so Send returns before the fetch finishes.
        WeakReferenceMessenger.Default.Register<ConfigFetchRequestedMessage>(this,
            (_, _) => HandleConfigFetchRequestedAsync());
    }

    public void Initialize()
    {
        // Message subscription is registered in the constructor; nothing further to do here.
    }

    /// <summary>Internal (not private) so the test project can await it deterministically.</summary>
    internal async Task HandleConfigFetchRequestedAsync()
    {
        // No instance key → nothing to fetch for.
        int? instanceKey = _configurationService.GetInstanceKey();
        if (instanceKey == null)
        {
            _logger.Log(LogLevel.Warning, "ConfigFetchRequestedMessage received but no instance key is set — skipping.");
            return;
        }

        try
        {
            string rawConfig = await _tachomasterApiService.GetInstanceConfig(instanceKey.Value).ConfigureAwait(false);
            // An empty or whitespace reply leaves the stored config, branding and colours as they
            // are, and no update message is sent.
            if (string.IsNullOrWhiteSpace(rawConfig)) return;

            // If the merge or its file write throws, none of the apply steps below run.
            await _configurationService.UpdateInstanceConfigAsync(rawConfig).ConfigureAwait(false);
            await _brandingService.ApplyBrandingAsync().ConfigureAwait(false);
            _accentService.ApplyAccent();
            _accentService.ApplyChrome();
            _accentService.ApplyChromeText();
            // Sent only after every apply step above has completed without throwing.
            WeakReferenceMessenger.Default.Send(new InstanceConfigUpdatedMessage());
        }
        catch (Exception ex)
        {
            // Only the exception message is logged, not its stack trace.
            _logger.Log(LogLevel.Error, $"Failed to fetch/apply instance config: {ex.Message}");
        }
    }
}
