using Microsoft.Win32;
using Microsoft.Extensions.Logging;
using TMClientWPF.ViewModels.ViewModelResources;

namespace TMClientWPF.Service;

/// <summary>
/// Reads the Windows app theme and raises an event when it may have changed, while listening.
/// </summary>
/// <remarks>
/// Only general user preference changes from <see cref="SystemEvents.UserPreferenceChanged"/> are forwarded.
/// </remarks>
public class SystemThemeService : ISystemThemeService, IService, IDisposable
{
    // The app theme is read from the per-user personalisation key.
    private const string PersonalizeKey = @"Software\Microsoft\Windows\CurrentVersion\Themes\Personalize";
    private const string AppsUseLightThemeValue = "AppsUseLightTheme";

    private readonly ILoggingService _logger;
    private bool _isListening;

    public event EventHandler WindowsThemeChanged;

    public SystemThemeService(ILoggingService logger)
    {
        _logger = logger;
    }

    public AppTheme GetWindowsTheme()
    {
        try
        {
            using RegistryKey key = Registry.CurrentUser.OpenSubKey(PersonalizeKey);
            // The value is a DWORD: 0 means dark, any other number light. A missing key, a missing
            // value or a non-integer value falls through to Dark.
            if (key?.GetValue(AppsUseLightThemeValue) is int value)
                return value == 0 ? AppTheme.Dark : AppTheme.Light;
        }
        catch (Exception ex)
        {
            // Null-conditional, so a missing logger cannot throw from inside the catch.
            _logger?.Log(LogLevel.Warning, $"Could not read the Windows app theme, assuming dark. {ex.Message}");
        }

        return AppTheme.Dark;
    }

    public void StartListening()
    {
        if (_isListening)
            return;

        // The static event keeps a strong reference to this handler until StopListening. The flag
        // stops a second subscription, which would raise WindowsThemeChanged twice.
        SystemEvents.UserPreferenceChanged += OnUserPreferenceChanged;
        _isListening = true;
    }

    public void StopListening()
    {
        if (!_isListening)
            return;

        SystemEvents.UserPreferenceChanged -= OnUserPreferenceChanged;
        _isListening = false;
    }

    private void OnUserPreferenceChanged(object sender, UserPreferenceChangedEventArgs e)
    {
        // The theme switch arrives as General, but so do other changes. Subscribers get no theme
        // and must call GetWindowsTheme again.
        if (e.Category != UserPreferenceCategory.General)
            return;

        WindowsThemeChanged?.Invoke(this, EventArgs.Empty);
    }

    public void Dispose()
    {
        StopListening();
        GC.SuppressFinalize(this);
    }
}
