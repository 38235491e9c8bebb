using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Extensions.Logging;
using TMClientWPF.Models;
using TMClientWPF.ViewModels.ViewModelResources;

namespace TMClientWPF.Service;

/// <summary>
/// Swaps the Light or Dark token dictionary in Application.Resources. The System preference is
/// resolved against the Windows apps theme.
/// </summary>
public class ThemeService : IThemeService, IService
{
    private readonly ILoggingService _logger;
    private readonly IAppPreferencesService _appPreferencesService;
    private readonly ISystemThemeService _systemThemeService;

    private const string DarkThemeSource = "pack://application:,,,/TMClientWPF;component/Resources/Themes/Tokens.Dark.xaml";
    private const string LightThemeSource = "pack://application:,,,/TMClientWPF;component/Resources/Themes/Tokens.Light.xaml";

    // Matches whichever token dictionary is currently loaded.
    private const string TokenDictionaryMarker = "Themes/Tokens.";

    /// <summary>
    /// CurrentTheme is the user's preference, which may be System. EffectiveTheme is the resolved
    /// theme that was last applied.
    /// </summary>
    public AppTheme CurrentTheme { get; private set; }

    public AppTheme EffectiveTheme { get; private set; }

    public event System.EventHandler EffectiveThemeChanged;

    public ThemeService(ILoggingService logger, IAppPreferencesService appPreferencesService, ISystemThemeService systemThemeService)
    {
        _logger = logger;
        _appPreferencesService = appPreferencesService;
        _systemThemeService = systemThemeService;

        // Observe Windows theme changes.
        if (_systemThemeService != null)
        {
            _systemThemeService.WindowsThemeChanged += OnWindowsThemeChanged;
        }
    }

    public void SetTheme(AppTheme theme)
    {
        // A repeated call with the same preference does nothing, and nothing is saved either.
        if (CurrentTheme == theme)
        {
            return;
        }

        CurrentTheme = theme;
        ApplyCurrentTheme();
        // The save is not awaited, so the theme is applied before the preference is persisted.
        SaveThemeAsync(theme);
    }

    public void InitialiseTheme()
    {
        try
        {
            // A missing or unparseable saved value leaves CurrentTheme unchanged.
            if (System.Enum.TryParse(_appPreferencesService.Load().Theme, out AppTheme appTheme))
            {
                CurrentTheme = appTheme;
            }
        }
        catch (System.Exception e)
        {
            _logger.Log(LogLevel.Warning, "Could not load saved theme, defaulting to Dark. " + e.Message);
        }

        // The theme is applied even when loading failed, so a theme is always resolved at
        // start-up.
        ApplyCurrentTheme();
    }

    /// <summary>
    /// Listens for Windows theme changes only while the System preference is
    /// active, resolves the current preference and applies the matching token
    /// dictionary if the result has changed.
    /// </summary>
    private void ApplyCurrentTheme()
    {
        if (CurrentTheme == AppTheme.System)
        {
            _systemThemeService?.StartListening();
        }
        else
        {
            _systemThemeService?.StopListening();
        }

        AppTheme resolved = Resolve(CurrentTheme);

        // Skip the swap only if the resolved theme has not changed AND the
        // expected token dictionary is still loaded, so a replaced Resources
        // collection does not leave EffectiveTheme stale.
        if (resolved == EffectiveTheme && IsTokenDictionaryLoaded(resolved))
        {
            return;
        }

        EffectiveTheme = resolved;
        ApplyTheme(resolved);
        EffectiveThemeChanged?.Invoke(this, System.EventArgs.Empty);
    }

    /// <summary>
    /// Maps AppTheme.System onto the current Windows apps-theme. Without a
    /// Windows theme the result is Dark.
    /// </summary>
    internal AppTheme Resolve(AppTheme preference)
    {
        if (preference != AppTheme.System)
        {
            return preference;
        }

        return _systemThemeService?.GetWindowsTheme() ?? AppTheme.Dark;
    }

    private void OnWindowsThemeChanged(object sender, System.EventArgs e)
    {
        // Windows changes are ignored unless the preference is System. This also filters events
        // that arrive after StopListening.
        if (CurrentTheme != AppTheme.System)
        {
            return;
        }

        ApplyCurrentTheme();
    }

    /// <summary>
    /// True if the token dictionary for the requested theme is already merged
    /// into Application.Resources, matched by the "Tokens.{Theme}" substring
    /// of each merged dictionary's Source URI.
    /// </summary>
    private static bool IsTokenDictionaryLoaded(AppTheme theme)
    {
        // Every theme other than Dark maps to Light, matching ApplyTheme.
        string expected = theme == AppTheme.Dark ? "Tokens.Dark" : "Tokens.Light";
        Application app = Application.Current;
        // Without an Application, nothing counts as loaded.
        if (app == null)
        {
            return false;
        }

        return app.Resources.MergedDictionaries.Any(d =>
            d.Source?.OriginalString?.Contains(expected) ?? false);
    }

    private void ApplyTheme(AppTheme theme)
    {
        var source = theme == AppTheme.Dark ? DarkThemeSource : LightThemeSource;
        var uri = new System.Uri(source);

        // Replace, don't accumulate: remove the currently-applied token
        // dictionary in place and insert the new one at the same index, so the
        // theme dictionary keeps its position in the merged order.
        var merged = System.Windows.Application.Current.Resources.MergedDictionaries;
        var existing = merged.FirstOrDefault(d =>
            d.Source?.OriginalString?.Contains(TokenDictionaryMarker) ?? false);

        // A token dictionary must already be merged into Application.Resources. Otherwise nothing
        // is swapped, although EffectiveTheme has already changed and the event is still raised.
        if (existing == null)
        {
            _logger.Log(LogLevel.Error, $"No token dictionary matching '{TokenDictionaryMarker}' is merged into Application.Resources; cannot apply the {theme} theme.");
            return;
        }

        var index = merged.IndexOf(existing);
        merged.Remove(existing);
        merged.Insert(index, new ResourceDictionary { Source = uri });

        _logger.Log(LogLevel.Information, $"Theme applied: {theme}");
    }

    private Task SaveThemeAsync(AppTheme theme)
    {
        return _appPreferencesService.UpdateAsync(prefs =>
        {
            prefs.Theme = theme.ToString();
        });
    }
}
