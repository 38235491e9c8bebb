/*
 * Groups one identification record with read-only lists of sensor pairings, calibrations, card
 * records and ItsConsent records.
 */
namespace TachoFile.Model.Vu;

public sealed record VuTechnicalData(
    VuIdentificationRecord Identification,
    IReadOnlyList<VuSensorPairedRecord> SensorPaired,
    IReadOnlyList<VuCalibrationRecord> Calibrations,
    IReadOnlyList<VuCardRecord> CardRecords,
    IReadOnlyList<VuItsConsentRecord> ItsConsentRecords
);
