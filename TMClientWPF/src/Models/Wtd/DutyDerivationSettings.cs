/*
 * Holds duty-derivation settings, built either as fixed defaults or by overlaying company values
 * onto them.
 */
namespace TMClientWPF.Models.Wtd;

/// <summary>
/// Enthält die Einstellungen für die Erkennung von Dienstblöcken aus Kartenereignissen.
/// </summary>
public sealed record DutyDerivationSettings(
    bool NightOutCorrection,
    int NightOutMinutes,
    bool NightOutRestOnly,
    bool FixManualEntries,
    int ShiftGapMinutes)
{
    public const int ShortOffDutyMinutes = 60;

    public static DutyDerivationSettings Default { get; } = new(
        NightOutCorrection: true,
        NightOutMinutes: 480,
        NightOutRestOnly: true,
        FixManualEntries: true,
        ShiftGapMinutes: 240);

    public static DutyDerivationSettings ForCompany(
        bool loaded,
        int autoCorrectNightOut,
        uint autoCorrectActLength)
    {
        // Unloaded company data ignores both other arguments.
        if (!loaded)
        {
            return Default;
        }

        // Only the night-out fields change, and the other fields keep their defaults. Any nonzero
        // flag enables correction, and a length of 0 keeps 480 minutes while 300 gives 300.
        return Default with
        {
            NightOutCorrection = autoCorrectNightOut != 0,
            NightOutMinutes = autoCorrectActLength > 0 ? (int)autoCorrectActLength : Default.NightOutMinutes
        };
    }
}
