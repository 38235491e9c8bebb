namespace VelvoVex.Tachomaster.WTD;

/// <summary>
/// Text renderings of dates and numbers.
///
/// Three formats:
/// <list type="bullet">
///   <item><c>yyyy-MM-dd HH:mm:ss</c> — date and time to the second.</item>
///   <item><c>yyyy-MM-dd HH:mm</c> — minute resolution.</item>
///   <item>decimal with invariant culture and no trailing zeros.</item>
/// </list>
/// </summary>
internal static class LegacyFormat
{
    /// <summary>
    /// Date and time to the second; the value is written as given, without conversion.
    /// </summary>
    public static string DateTime(System.DateTime t) => t.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);

    /// <summary>
    /// Date and time to the minute; seconds are not written.
    /// </summary>
    public static string Minute(System.DateTime t) => t.ToString("yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture);

    /// <summary>
    /// A decimal with the invariant culture and trailing zeros stripped.
    /// </summary>
    public static string Number(decimal value) => value.ToString("0.############", System.Globalization.CultureInfo.InvariantCulture);
}
