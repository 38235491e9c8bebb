namespace TachoFile.Model.Card;

// Information about the driving licence.
public sealed record DrivingLicenceInfo(
    string IssuingAuthority,
    NationNumeric IssuingNation,
    string LicenceNumber);
