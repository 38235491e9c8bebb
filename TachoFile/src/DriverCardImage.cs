using TachoFile.Model.Card;
using TachoFile.Raw;

namespace TachoFile;

/// <summary>
/// The decoded shape of a driver card image: the card-level identification records followed by up to
/// two data generations — generation 1 (<see cref="Gen1"/>) and generation 2 (<see cref="Gen2"/>).
/// </summary>
public sealed class DriverCardImage : TachoImage
{
    /// <summary>
    /// Internal, so outside code never constructs this type; it only receives instances. Every
    /// value is stored exactly as given. A null passed for an identity record surfaces as null on
    /// the matching nullable property, and neither generation is required.
    /// </summary>
    internal DriverCardImage(
        RawTachoFile raw,
        IReadOnlyList<TachoDiagnostic> diagnostics,
        CardIcc icc,
        CardChipIdentification chipIdentification,
        CardIdentification identification,
        DrivingLicenceInfo drivingLicenceInfo,
        DateTime? lastCardDownload,
        CardApplicationIdentification? applicationIdentificationGen1,
        CardApplicationIdentification? applicationIdentificationGen2,
        CardApplicationIdentificationV2? applicationIdentificationV2,
        CardGenerationData? gen1,
        CardGenerationData? gen2)
        : base(TachoFileKind.DriverCard, raw, diagnostics)
    {
        Icc = icc;
        ChipIdentification = chipIdentification;
        Identification = identification;
        DrivingLicenceInfo = drivingLicenceInfo;
        LastCardDownload = lastCardDownload;
        ApplicationIdentificationGen1 = applicationIdentificationGen1;
        ApplicationIdentificationGen2 = applicationIdentificationGen2;
        ApplicationIdentificationV2 = applicationIdentificationV2;
        // Both generations may be set at once. Primary then returns Gen2, and Gen1 stays reachable
        // only through this property.
        Gen1 = gen1;
        Gen2 = gen2;
    }

    /// <summary>The card ICC identification; <c>null</c> when that record is absent.</summary>
    public CardIcc? Icc { get; }

    /// <summary>The chip identification; <c>null</c> when absent.</summary>
    public CardChipIdentification? ChipIdentification { get; }

    /// <summary>The card identification; <c>null</c> when absent or unreadable.</summary>
    public CardIdentification? Identification { get; }

    /// <summary>The driving licence information; <c>null</c> when absent.</summary>
    public DrivingLicenceInfo? DrivingLicenceInfo { get; }

    /// <summary>The last card download as a UTC instant; <c>null</c> when the record is absent or
    /// never downloaded.</summary>
    public DateTime? LastCardDownload { get; }

    /// <summary>Generation-1 <c>ApplicationIdentification</c>; <c>null</c> when absent.</summary>
    public CardApplicationIdentification? ApplicationIdentificationGen1 { get; }

    /// <summary>Generation-2 <c>ApplicationIdentification</c>; <c>null</c> when absent.</summary>
    public CardApplicationIdentification? ApplicationIdentificationGen2 { get; }

    /// <summary>The Gen2 v2 <c>ApplicationIdentification</c>; <c>null</c> on v1 cards and when absent.</summary>
    public CardApplicationIdentificationV2? ApplicationIdentificationV2 { get; }

    /// <summary>Data generation 1; <c>null</c> when the card carries no generation-1 data.</summary>
    public CardGenerationData? Gen1 { get; }

    /// <summary>Data generation 2; <c>null</c> when the card carries no generation-2 data.</summary>
    public CardGenerationData? Gen2 { get; }

    /// <summary>
    /// Prefers generation 2, falling back to generation 1. Pick explicitly via
    /// <see cref="Gen2"/>/<see cref="Gen1"/> when that is not the intent.
    /// </summary>
    public CardGenerationData? Primary => Gen2 ?? Gen1;

    /// <summary>
    /// Decodes the card data out of an already-read raw header/record structure.
    /// </summary>
    internal static DriverCardImage Decode(RawTachoFile raw) => TachoFile.Decoding.CardEfDecoder.Decode(raw);
}
