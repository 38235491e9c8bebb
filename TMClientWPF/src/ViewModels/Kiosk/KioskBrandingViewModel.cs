using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using TMClientWPF.Messages;
using TMClientWPF.Service;

namespace TMClientWPF.ViewModels.Kiosk;

/// <summary>
/// Edits the Kiosk's branding: logo, slogan and the accent colour. Every value writes to <c>CONFIG</c>
/// as it changes. The logo is re-applied through <see cref="IBrandingService"/> and the colours through
/// <see cref="IAccentService"/>. The chrome has a background colour and a separate header-text
/// colour, saved and applied independently.
/// </summary>
public partial class KioskBrandingViewModel : ObservableObject
{
    private readonly IConfigurationService _configurationService;
    private readonly IBrandingService _brandingService;
    private readonly IAccentService _accentService;

    /// <summary>
    /// True while the branding values are being loaded in — guards the save commands, so populating
    /// the fields isn't mistaken for the user editing them.
    /// </summary>
    private bool _isPopulating;

    [ObservableProperty]
    private string _logoUrl = string.Empty;

    [ObservableProperty]
    private string _slogan = string.Empty;

    [ObservableProperty]
    private string _accentColour = string.Empty;

    [ObservableProperty]
    private string _chromeColour = string.Empty;

    [ObservableProperty]
    private string _chromeTextColour = string.Empty;

    public KioskBrandingViewModel(
        IConfigurationService configurationService,
        IBrandingService brandingService,
        IAccentService accentService)
    {
        _configurationService = configurationService;
        _brandingService = brandingService;
        _accentService = accentService;

        // Every page registers for navigation messages, so this handler sees all of them and must
        // filter on the target. The messenger holds this recipient only weakly.
        WeakReferenceMessenger.Default.Register<KioskNavigationMessage>(this, OnNavigated);
    }

    /// <summary>
    /// Loads the persisted branding into the fields when Branding is navigated to.
    /// </summary>
    private void OnNavigated(object recipient, KioskNavigationMessage message)
    {
        if (message.Target != KioskScreen.Branding)
        {
            return;
        }

        // Setting the generated properties runs the OnXChanged handlers synchronously. Without
        // this flag, loading would write each value straight back to CONFIG and re-apply the
        // branding and colours.
        _isPopulating = true;
        // Missing config values show as empty fields rather than null.
        LogoUrl = _configurationService.LogoUrl ?? string.Empty;
        Slogan = _configurationService.Slogan ?? string.Empty;
        AccentColour = _configurationService.AccentColour ?? string.Empty;
        ChromeColour = _configurationService.ChromeColour ?? string.Empty;
        ChromeTextColour = _configurationService.ChromeTextColour ?? string.Empty;
        _isPopulating = false;
    }

    /// <summary>
    /// Persists the logo URL and re-applies the branding.
    /// </summary>
    private async Task SaveLogoUrlAsync(string value)
    {
        await _configurationService.SetConfigValueAsync(
            "LogoUrl", value);
        // Branding is re-applied only after the new URL has been written.
        await _brandingService.ApplyBrandingAsync();
    }

    /// <summary>
    /// Persists the slogan.
    /// </summary>
    private async Task SaveSloganAsync(string value)
    {
        await _configurationService.SetConfigValueAsync(
            "Slogan", value);
    }

    /// <summary>
    /// Persists the accent colour (normalised, so a "#" or "0x" prefix collapses to one stored form)
    /// and recolours the UI immediately.
    /// </summary>
    private async Task SaveAccentColourAsync(string value)
    {
        // Only the stored value is normalised; the field keeps the text as typed. A null result
        // from normalising is stored as an empty string.
        string normalised = AccentService.NormaliseAccent(value) ?? string.Empty;

        await _configurationService.SetConfigValueAsync(
            "AccentColour", normalised);
        _accentService.ApplyAccent();
    }

    /// <summary>
    /// Persists the chrome background colour (normalised, so a "#" or "0x" prefix collapses to one
    /// stored form) and recolours the window chrome immediately.
    /// </summary>
    private async Task SaveChromeColourAsync(string value)
    {
        string normalised = AccentService.NormaliseAccent(value) ?? string.Empty;

        await _configurationService.SetConfigValueAsync(
            "ChromeColour", normalised);
        _accentService.ApplyChrome();
    }

    /// <summary>
    /// Persists the header-text colour (normalised, so a "#" or "0x" prefix collapses to one stored
    /// form) and recolours the window-chrome header text immediately.
    /// </summary>
    private async Task SaveChromeTextColourAsync(string value)
    {
        string normalised = AccentService.NormaliseAccent(value) ?? string.Empty;

        await _configurationService.SetConfigValueAsync(
            "ChromeTextColour", normalised);
        _accentService.ApplyChromeText();
    }

    /// <summary>
    /// Returns to the Config screen.
    /// </summary>
    [RelayCommand]
    private void GoBack()
    {
        WeakReferenceMessenger.Default.Send(
            new KioskNavigationMessage(KioskScreen.Config, nameof(KioskBrandingViewModel)));
    }

    partial void OnLogoUrlChanged(string value)
    {
        if (_isPopulating)
        {
            return;
        }

        // Each change starts its own save, which is not awaited here. Later edits do not wait for
        // earlier saves to finish.
        _ = SaveLogoUrlAsync(value ?? string.Empty);
    }

    partial void OnSloganChanged(string value)
    {
        if (_isPopulating)
        {
            return;
        }

        _ = SaveSloganAsync(value ?? string.Empty);
    }

    partial void OnAccentColourChanged(string value)
    {
        if (_isPopulating)
        {
            return;
        }

        _ = SaveAccentColourAsync(value ?? string.Empty);
    }

    partial void OnChromeColourChanged(string value)
    {
        if (_isPopulating)
        {
            return;
        }

        _ = SaveChromeColourAsync(value ?? string.Empty);
    }

    partial void OnChromeTextColourChanged(string value)
    {
        if (_isPopulating)
        {
            return;
        }

        _ = SaveChromeTextColourAsync(value ?? string.Empty);
    }
}
