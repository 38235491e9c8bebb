using System.Globalization;
using System.Windows;
using System.Windows.Media;
using Microsoft.Extensions.DependencyInjection;

namespace TMClientWPF.Service;

/// <summary>
/// Applies the instance's configured brand colours to the running WPF resources, so they can be
/// changed at runtime without a restart. Three independently sourced colour groups:
/// - <see cref="IConfigurationService.AccentColour"/>: the accent keys plus a derived hover colour.
/// - <see cref="IConfigurationService.ChromeColour"/>: the navigation chrome keys, including
///   heritage key names still referenced by existing markup.
/// - <see cref="IConfigurationService.ChromeTextColour"/>: the text/icon colour on the chrome,
///   plus a derived dimmed colour.
/// A missing or invalid colour removes the group's keys so the theme defaults apply again.
/// </summary>
public class AccentService : IAccentService
{
    /// <summary>Hover derivation: blend factor towards white.</summary>
    internal const double HoverLightenFactor = 0.15;
    /// <summary>
    /// These key strings are what markup looks up. A changed name leaves that markup on its theme
    /// value.
    /// </summary>
    internal const string HoverColourKey = "ThemeAccentHover";
    internal const string HoverBrushKey = "ThemeAccentHoverBrush";

    /// <summary>Rail-dim derivation: blend factor towards black from the rail text colour.</summary>
    internal const string RailDimColourKey = "ThemeRailDim";
    internal const string RailDimBrushKey = "ThemeRailDimBrush";
    /// <summary>
    /// A rail text channel of 200 becomes round(200 × 0.9) = 180.
    /// </summary>
    internal const double RailDimDarkenFactor = 0.10;

    /// <summary>
    /// The resource keys owned by the accent group.
    /// </summary>
    internal static readonly string[] AccentColourKeys =
        { "ThemeAccent" };
    /// <summary>
    /// Both brush keys receive separate brush instances of the same colour.
    /// </summary>
    internal static readonly string[] AccentBrushKeys =
        { "ThemeAccentBrush", "BrandRedBrush" };

    private readonly IConfigurationService _configurationService;
    private readonly ILoggingService _logger;

    public AccentService(IConfigurationService configurationService, ILoggingService logger)
    {
        _configurationService = configurationService;
        _logger = logger;
    }

    /// <summary>
    /// Applies the configured accent colour. A valid hex sets the accent keys and the derived
    /// hover keys; absent/invalid removes them (resets to theme default) without throwing.
    /// </summary>
    public void ApplyAccent()
    {
        var accentHex = _configurationService.AccentColour;
        RunOnDispatcher(resources => ApplyAccentTo(resources, accentHex));
    }

    /// <summary>
    /// Applies only the chrome group.
    /// </summary>
    public void ApplyChrome()
    {
        var chromeHex = _configurationService.ChromeColour;
        RunOnDispatcher(resources => ApplyChromeTo(resources, chromeHex));
    }

    /// <summary>
    /// Applies only the chrome-text group.
    /// </summary>
    public void ApplyChromeText()
    {
        var chromeTextHex = _configurationService.ChromeTextColour;
        RunOnDispatcher(resources => ApplyChromeTextTo(resources, chromeTextHex));
    }

    private static void RunOnDispatcher(Action<ResourceDictionary> apply)
    {
        // With no running application, nothing is applied and nothing is reported.
        if (Application.Current == null) return; // design-time/test context
        // Resources are changed only on the UI thread. Invoke blocks the calling thread until the
        // change is done.
        if (Application.Current.Dispatcher.CheckAccess())
            apply(Application.Current.Resources);
        else
            Application.Current.Dispatcher.Invoke(() => apply(Application.Current.Resources));
    }

    /// <summary>
    /// The resource keys owned by the chrome group.
    /// </summary>
    internal static readonly string[] ChromeColourKeys =
        { "ThemeRail", "ThemeRailActiveText", "RTTachoMasterRedBar", "RTTachoMasterRed" };
    internal static readonly string[] ChromeBrushKeys =
        { "ThemeRailBrush", "ThemeRailActiveTextBrush", "RTTachoMasterRedBarBrush", "RTTachoMasterRedBrush" };

    /// <summary>
    /// The resource keys owned by the chrome-text group.
    /// </summary>
    internal static readonly string[] ChromeTextColourKeys =
        { "ThemeRailText" };
    internal static readonly string[] ChromeTextBrushKeys =
        { "ThemeRailTextBrush" };

    internal void ApplyAccentTo(ResourceDictionary target, string accentHex)
    {
        ApplyGroup(
            target, accentHex, AccentColourKeys, AccentBrushKeys,
            // Hover colour + brush are a pure function of the accent colour, so clearing the
            // accent removes the derived keys along with the rest.
            derived: (HoverColourKey, HoverBrushKey, c => Lighten(c, HoverLightenFactor)));
    }

    internal void ApplyChromeTo(ResourceDictionary target, string chromeHex)
    {
        ApplyGroup(target, chromeHex, ChromeColourKeys, ChromeBrushKeys);
    }

    internal void ApplyChromeTextTo(ResourceDictionary target, string chromeTextHex)
    {
        ApplyGroup(target, chromeTextHex, ChromeTextColourKeys, ChromeTextBrushKeys,
            // Rail-dim: derived darker from the rail text colour.
            derived: (RailDimColourKey, RailDimBrushKey, c => Darken(c, RailDimDarkenFactor)));
    }

    private static void ApplyGroup(ResourceDictionary target, string hex,
        string[] colourKeys, string[] brushKeys,
        (string colourKey, string brushKey, Func<Color, Color> derive)? derived = null)
    {
        // Removing the keys from the application dictionary lets lookups fall back to the theme's
        // own definitions. Removing an absent key is harmless.
        if (!TryParseAccent(hex, out var color))
        {
            foreach (var key in colourKeys) target.Remove(key);
            foreach (var key in brushKeys) target.Remove(key);
            if (derived is { } d) {
                target.Remove(d.colourKey);
                target.Remove(d.brushKey);
            }
            return;
        }

        // Colour keys get the Color value itself, for resources consumed as Color rather than as a
        // brush.
        foreach (var key in colourKeys)
            target[key] = color;

        // Each brush key gets its own frozen brush.
        foreach (var key in brushKeys)
            target[key] = CreateFrozenBrush(color);

        // Derived keys are recomputed from the new colour on every apply, never kept from an
        // earlier one.
        if (derived is { } d2) {
            var derivedColour = d2.derive(color);
            target[d2.colourKey] = derivedColour;
            target[d2.brushKey] = CreateFrozenBrush(derivedColour);
        }
    }

    /// <summary>
    /// Parses a "#RRGGBB" or "RRGGBB" string into an opaque Color.
    /// </summary>
    internal static bool TryParseAccent(string accentHex, out Color color)
    {
        color = default;
        if (string.IsNullOrWhiteSpace(accentHex)) return false;

        // Surrounding whitespace and one leading '#' are accepted. "##RRGGBB" is still seven
        // characters after stripping, so it is rejected.
        var hex = accentHex.Trim();
        if (hex.StartsWith("#", StringComparison.Ordinal)) hex = hex[1..];
        // Three-digit shorthand and eight-digit forms with alpha are rejected.
        if (hex.Length != 6) return false;

        if (!uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var argb)) return false;

        // Alpha is always 255. "#1A2B3C" gives R 0x1A, G 0x2B, B 0x3C.
        color = Color.FromRgb((byte)((argb >> 16) & 0xFF), (byte)((argb >> 8) & 0xFF), (byte)(argb & 0xFF));
        return true;
    }

    /// <summary>
    /// Returns the canonical uppercase #RRGGBB form for any input <see cref="TryParseAccent"/>
    /// accepts, or null when the text isn't a valid colour.
    /// </summary>
    internal static string NormaliseAccent(string accentHex)
    {
        if (!TryParseAccent(accentHex, out var color)) return null;
        // For example, " #a1b2c3 " becomes "#A1B2C3".
        return $"#{color.R:X2}{color.G:X2}{color.B:X2}";
    }

    /// <summary>
    /// Blends each RGB channel towards 255 by <paramref name="factor"/> (0 = unchanged,
    /// 1 = white). Alpha stays opaque.
    /// </summary>
    internal static Color Lighten(Color color, double factor)
    {
        // With factor 0.15, channel 0 becomes round(38.25) = 38 and channel 200 becomes
        // round(208.25) = 208.
        static byte Channel(byte c, double f) =>
            (byte)Math.Round(c + (255 - c) * f);
        // Clamping keeps the result within 0..255 before the byte cast. Factor 2 would otherwise
        // push channel 200 to 310.
        factor = Math.Clamp(factor, 0.0, 1.0);
        return Color.FromRgb(Channel(color.R, factor), Channel(color.G, factor), Channel(color.B, factor));
    }

    /// <summary>
    /// Blends each RGB channel down towards 0 by <paramref name="factor"/> (0 = unchanged,
    /// 1 = black). Alpha stays opaque.
    /// </summary>
    internal static Color Darken(Color color, double factor)
    {
        static byte Channel(byte c, double f) =>
            (byte)Math.Round(c * (1.0 - f));
        // Clamping keeps 1 − f non-negative, so no channel goes below 0 before the byte cast.
        factor = Math.Clamp(factor, 0.0, 1.0);
        return Color.FromRgb(Channel(color.R, factor), Channel(color.G, factor), Channel(color.B, factor));
    }

    private static SolidColorBrush CreateFrozenBrush(Color color)
    {
        SolidColorBrush brush = new SolidColorBrush(color);
        // A frozen brush is read-only and usable from any thread. Changing the colour means
        // storing a new brush, not editing this one.
        brush.Freeze();
        return brush;
    }
}
