using System.Windows.Media;

namespace TMClientWPF.Helpers;

/// <summary>
/// Canonical RGB values for tacho activity states. This is the single authoritative
/// source for these colours — both the card reader's strip renderer (via
/// DriverDetails.SendToSmartcardDriverCardReader) and the UI legend swatches in
/// helpers.js bind to these values. If you change anything here, update helpers.js
/// to match.
///
/// The colours are vivid so the file is distinguishable at a glance without legend
/// reference. The strip renderer further up-scales lightness (×1.25) to compensate
/// for Gen2 VU reader's grayscale-dither behaviour on artificial colour images.
/// </summary>
public static class ActivityColours
{
    /// <summary>
    /// Static readonly rather than const, because Color is a struct; the values are fixed when the
    /// type initialises.
    /// </summary>
    public static readonly Color Work = Color.FromRgb(35, 176, 62);          // Vibrant green
    public static readonly Color Availability = Color.FromRgb(96, 148, 237); // Cornflower
    /// <summary>
    /// At HSL lightness of about 69% ((232+121)/2 over 255), a ×1.25 boost gives about 86%, the
    /// palest of the four.
    /// </summary>
    public static readonly Color Rest = Color.FromRgb(232, 147, 121);        // Salmon — distinct from Work/Drive/Availability
    public static readonly Color Drive = Color.FromRgb(235, 184, 83);        // Sandy gold — deep enough to survive the strip renderer's ×1.25 lightness boost
}
