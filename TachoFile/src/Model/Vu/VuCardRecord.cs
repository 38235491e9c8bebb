namespace TachoFile.Model.Vu;

/// <summary>
/// VU card record, including the card number.
/// </summary>
public sealed record VuCardRecord(
    FullCardNumber CardNumberAndGeneration,
    ExtendedSerialNumber ExtendedSerial,
    StructureVersion StructureVersion,
    string CardNumber);
