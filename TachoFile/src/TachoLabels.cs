/*
 * Turns decoded model values into English display strings and picks text encodings for tachograph
 * strings. NationName maps each listed NationNumeric to a fixed name, and any value not in the
 * table becomes "Unknown". This includes codes that TachoSpanReader.ReadNation casts straight
 * through. EventFaultLabel switches on the raw byte of the code, so gaps in the defined ranges
 * still get a label. For example, 117 gives "Manufacturer specific (0x75)" and 15 gives "Reserved
 * (0x0f)", with lowercase two-digit hex. EncodingForCodePage is what TachoSpanReader.DecodeString
 * calls. ReadName passes the field's own code-page byte, while ReadIa5 passes 0, which always
 * lands on Latin-1.
 */
using TachoFile.Model;
using System.Text;

namespace TachoFile;

/// <summary>
/// Conversions from the type-safe decoded model to human-readable English label strings.
/// </summary>
public static class TachoLabels
{
    /// <summary>
    /// The English name of a tachograph <c>NationNumeric</c> code. Values absent from the table render
    /// as <c>"Unknown"</c>.
    /// </summary>
    /// <param name="nation">The decoded <see cref="NationNumeric"/> value.</param>
    public static string NationName(NationNumeric nation) => nation switch
    {
        NationNumeric.NoInformation => "No information",
        NationNumeric.Austria => "Austria",
        NationNumeric.Albania => "Albania",
        NationNumeric.Andorra => "Andorra",
        NationNumeric.Armenia => "Armenia",
        NationNumeric.Azerbaijan => "Azerbaijan",
        NationNumeric.Belgium => "Belgium",
        NationNumeric.Bulgaria => "Bulgaria",
        NationNumeric.BosniaAndHerzegovina => "Bosnia and Herzegovina",
        NationNumeric.Belarus => "Belarus",
        NationNumeric.Switzerland => "Switzerland",
        NationNumeric.Cyprus => "Cyprus",
        NationNumeric.CzechRepublic => "Czech Republic",
        NationNumeric.Germany => "Germany",
        NationNumeric.Denmark => "Denmark",
        NationNumeric.Spain => "Spain",
        NationNumeric.Estonia => "Estonia",
        NationNumeric.France => "France",
        NationNumeric.Finland => "Finland",
        NationNumeric.Liechtenstein => "Liechtenstein",
        NationNumeric.FaeroeIslands => "Faeroe Islands",
        NationNumeric.UnitedKingdom => "United Kingdom",
        NationNumeric.Georgia => "Georgia",
        NationNumeric.Greece => "Greece",
        NationNumeric.Hungary => "Hungary",
        NationNumeric.Croatia => "Croatia",
        NationNumeric.Italy => "Italy",
        NationNumeric.Ireland => "Ireland",
        NationNumeric.Iceland => "Iceland",
        NationNumeric.Kazakhstan => "Kazakhstan",
        NationNumeric.Luxembourg => "Luxembourg",
        NationNumeric.Lithuania => "Lithuania",
        NationNumeric.Latvia => "Latvia",
        NationNumeric.Malta => "Malta",
        NationNumeric.Monaco => "Monaco",
        NationNumeric.RepublicOfMoldova => "Republic of Moldova",
        NationNumeric.NorthMacedonia => "North Macedonia",
        NationNumeric.Norway => "Norway",
        NationNumeric.Netherlands => "Netherlands",
        NationNumeric.Portugal => "Portugal",
        NationNumeric.Poland => "Poland",
        NationNumeric.Romania => "Romania",
        NationNumeric.SanMarino => "San Marino",
        NationNumeric.RussianFederation => "Russian Federation",
        NationNumeric.Sweden => "Sweden",
        NationNumeric.Slovakia => "Slovakia",
        NationNumeric.Slovenia => "Slovenia",
        NationNumeric.Turkmenistan => "Turkmenistan",
        NationNumeric.Turkey => "Turkey",
        NationNumeric.Ukraine => "Ukraine",
        NationNumeric.VaticanCity => "Vatican City",
        NationNumeric.SerbiaAndMontenegro => "Serbia and Montenegro",
        NationNumeric.Montenegro => "Montenegro",
        NationNumeric.Serbia => "Serbia",
        NationNumeric.Uzbekistan => "Uzbekistan",
        NationNumeric.Tajikistan => "Tajikistan",
        NationNumeric.EuropeanCommunity => "European Community",
        NationNumeric.EuropeRestOf => "Europe (rest of)",
        NationNumeric.World => "World",
        _ => "Unknown",
    };

    /// <summary>
    /// The English label of an <see cref="EventFaultType"/> code. Codes 112-127 render as manufacturer
    /// specific; other codes outside the defined ranges render as "Reserved".
    /// </summary>
    public static string EventFaultLabel(EventFaultType type) => (byte)type switch
    {
        0 => "No further details",
        1 => "Insertion of a non-valid card",
        2 => "Card conflict",
        3 => "Time overlap",
        4 => "Driving without an appropriate card",
        5 => "Card insertion while driving",
        6 => "Last card session not correctly closed",
        7 => "Over speeding",
        8 => "Power supply interruption",
        9 => "Motion data error",
        10 => "Vehicle motion conflict",
        11 => "Time conflict (GNSS vs VU clock)",
        12 => "Communication error with remote comm. facility",
        13 => "Absence of position info from GNSS receiver",
        14 => "Communication error with external GNSS facility",
        16 => "Security breach: no further details",
        17 => "Security breach: motion sensor authentication failure",
        18 => "Security breach: tachograph card authentication failure",
        19 => "Security breach: unauthorised change of motion sensor",
        20 => "Security breach: card data input integrity error",
        21 => "Security breach: stored user data integrity error",
        22 => "Security breach: internal data transfer error",
        23 => "Security breach: unauthorised case opening",
        24 => "Security breach: hardware sabotage",
        32 => "Sensor security breach: no further details",
        33 => "Sensor security breach: authentication failure",
        34 => "Sensor security breach: stored data integrity error",
        35 => "Sensor security breach: internal data transfer error",
        36 => "Sensor security breach: unauthorised case opening",
        37 => "Sensor security breach: hardware sabotage",
        48 => "Equipment fault: no further details",
        49 => "Equipment fault: VU internal fault",
        50 => "Equipment fault: printer fault",
        51 => "Equipment fault: display fault",
        52 => "Equipment fault: downloading fault",
        53 => "Equipment fault: sensor fault",
        54 => "Equipment fault: internal GNSS receiver",
        55 => "Equipment fault: external GNSS facility",
        56 => "Equipment fault: remote communication facility",
        64 => "Card fault: no further details",
        65 => "Card fault",
        var b when b >= 112 && b <= 127 => $"Manufacturer specific (0x{b:x2})",
        var b => $"Reserved (0x{b:x2})",
    };

    /// <summary>
    /// The .NET <see cref="Encoding"/> for a tachograph "code page" string byte: <c>1</c>-<c>16</c>
    /// (except 12) select ISO 8859-x, resolved through the code-pages provider registered at module load.
    /// Any other value, and code pages that cannot be resolved, fall back to Latin-1.
    /// </summary>
    public static Encoding EncodingForCodePage(byte codePage)
    {
        // Only 1 to 16 without 12 form an ISO 8859 name here. For example, byte 2 asks for
        // "iso-8859-2", while 0, 12 and 17 to 255 skip straight to Latin-1.
        if (codePage >= 1 && codePage <= 16 && codePage != 12)
        {
            // Encoding.GetEncoding throws ArgumentException for a name the runtime cannot resolve.
            // Catching it keeps an odd code page from failing the whole string read. The
            // code-pages provider is registered by the module initializer before this can run,
            // which is what lets these names resolve on .NET Core.
            try
            {
                // The name is built from the decimal byte value, so 15 becomes "iso-8859-15";
                // GetEncoding matches encoding names without regard to case.
                return Encoding.GetEncoding($"iso-8859-{codePage}");
            }
            catch (ArgumentException)
            {
                // Code page not resolvable on this runtime -> fall through to Latin-1.
            }
        }

        // Latin-1 maps every byte 0 to 255 to one character, so this fallback can decode any input
        // bytes without throwing.
        return Encoding.Latin1;
    }
}
