/*
 * Provides a fixed, ordered list of time zones for display, each pairing a zone identifier with a
 * free-text description of places. The record carries the pair, and the static class builds one
 * list of these records in its field initialiser, so the list exists from the class's first use.
 * Nothing here looks up, validates or converts the identifiers; callers just read Entries and show
 * it as listed.
 */
namespace TMClientWPF.Helpers;

/// <summary>
/// Id is the zone identifier. Places is display text only and is never parsed. Record equality
/// compares both fields.
/// </summary>
internal sealed record DisplayTimeZoneCatalogueEntry(string Id, string Places);

/// <summary>
/// Only the Entries field lives here. It is readonly and typed as IReadOnlyList, so callers cannot
/// swap the list or add to it through that type. Each Id currently appears once, but nothing
/// enforces this. A repeated Id with different Places text would show as two separate rows, because
/// record equality also compares Places. A repeated Id with identical text would show twice as
/// well. The collection expression keeps the written order, so removing an entry moves every later
/// entry up one position.
/// </summary>
internal static class DisplayTimeZoneCatalogue
{
    /// <summary>
    /// Callers receive the entries in declaration order, because nothing here sorts or deduplicates
    /// them. Where an entry sits in this list is where it appears. Add new zones in the position
    /// they should be shown.
    /// </summary>
    public static readonly IReadOnlyList<DisplayTimeZoneCatalogueEntry> Entries =
    [
        new("UTC", "UTC"),
        new("Pacific/Kwajalein", "Eniwetok, Kwajalein"),
        new("Pacific/Midway", "Midway Is, Samoa"),
        new("Pacific/Honolulu", "Hawaii"),
        new("America/Anchorage", "Alaska"),
        new("America/Tijuana", "Pacific Time (US & Canada); Tijuana"),
        new("America/Mazatlan", "Chihuahua, La Paz, Mazatlan, Mountain Time (US & Canada)"),
        new("America/Phoenix", "Arizona"),
        new("America/Winnipeg", "Central Time (US & Canada)"),
        new("America/Mexico_City", "Mexico City, Tegucigalpa"),
        new("America/Regina", "Saskatchewan"),
        new("America/Swift_Current", "Central America"),
        new("America/Thunder_Bay", "Eastern Time (US & Canada)"),
        new("America/Indiana/Marengo", "Indiana (East)"),
        new("America/Lima", "Bogota, Lima, Quito"),
        new("America/Halifax", "Atlantic Time (Canada)"),
        new("America/Caracas", "Caracas, La Paz"),
        new("America/Santiago", "Santiago"),
        new("America/St_Johns", "Newfoundland"),
        new("America/Buenos_Aires", "Buenos Aires, Georgetown"),
        new("America/Sao_Paulo", "Brasilia"),
        new("America/Scoresbysund", "Greenland"),
        new("Atlantic/South_Georgia", "Mid-Atlantic"),
        new("Atlantic/Azores", "Azores"),
        new("Atlantic/Cape_Verde", "Cape Verde Is"),
        new("Africa/Casablanca", "Casablanca, Monrovia"),
        new("Europe/London", "Greenwich Mean Time: Dublin, Edinburgh, Lisbon, London"),
        new("Europe/Amsterdam", "Amsterdam, CopenHagen, Madrid, Paris, Vilnius"),
        new("Africa/Kinshasa", "West Central Africa"),
        new("Europe/Belgrade", "Belgrade, Sarajevo, Skopje, Sofija, Zagreb"),
        new("Europe/Budapest", "Bratislava, Budapest, Ljubljana, Prague, Warsaw"),
        new("Europe/Brussels", "Brussels, Berlin, Bern, Rome, Stockholm, Vienna"),
        new("Africa/Cairo", "Cairo"),
        new("Africa/Harare", "Harare, Pretoria"),
        new("Asia/Jerusalem", "Israel"),
        new("Europe/Bucharest", "Bucharest"),
        new("Europe/Helsinki", "Helsinki, Riga, Tallinn"),
        new("Europe/Athens", "Athens, Istanbul, Minsk"),
        new("Asia/Kuwait", "Kuwait, Riyadh"),
        new("Africa/Nairobi", "Nairobi"),
        new("Asia/Baghdad", "Baghdad"),
        new("Europe/Moscow", "Moscow, St. Petersburg, Volgograd"),
        new("Asia/Tehran", "Tehran"),
        new("Asia/Muscat", "Abu Dhabi, Muscat"),
        new("Asia/Tbilisi", "Baku, Tbilisi"),
        new("Asia/Kabul", "Kabul"),
        new("Asia/Karachi", "Islamabad, Karachi, Tashkent"),
        new("Asia/Yekaterinburg", "Ekaterinburg"),
        new("Asia/Calcutta", "Bombay, Calcutta, Madras, New Delhi"),
        new("Asia/Almaty", "Almaty, Dhaka, Novosibirsk"),
        new("Asia/Rangoon", "Rangoon"),
        new("Asia/Jakarta", "Bangkok, Hanoi, Jakarta"),
        new("Asia/Krasnoyarsk", "Krasnoyarsk"),
        new("Asia/Hong_Kong", "Beijing, Chongqing, Hong Kong, Urumqi"),
        new("Australia/Perth", "Perth"),
        new("Asia/Singapore", "Singapore"),
        new("Asia/Taipei", "Taipei"),
        new("Asia/Irkutsk", "Irkutsk, Ulaan Bataar"),
        new("Asia/Tokyo", "Osako, Sapporo, Tokyo"),
        new("Asia/Seoul", "Seoul"),
        new("Asia/Yakutsk", "Yakutsk"),
        new("Australia/Darwin", "Darwin"),
        new("Australia/Adelaide", "Adelaide"),
        new("Australia/Sydney", "Canberra, Melbourne, Sydney"),
        new("Australia/Brisbane", "Brisbane"),
        new("Pacific/Guam", "Guam, Port Moresby"),
        new("Australia/Hobart", "Hobart"),
        new("Asia/Vladivostok", "Vladivostok"),
        new("Asia/Magadan", "Magadan, Solomon Is, New Caledonia"),
        new("Pacific/Fiji", "Fiji, Kamchatka, Marshall Is"),
        new("Pacific/Auckland", "Auckland, Wellington"),
    ];
}
