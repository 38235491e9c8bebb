namespace TachoFile.Raw;

/// <summary>
/// Block type codes for driver card files: data or signature block,
/// per card generation.
/// </summary>
public enum CardBlockType : byte
{
    /// <summary>
    /// Bit 0 separates data (even) from signature (odd), and bit 1 marks the generation. For
    /// example, 3 is a Gen2 signature.
    /// </summary>
    Gen1Data = 0,
    Gen1Signature = 1,
    Gen2Data = 2,
    Gen2Signature = 3,
}

/// <summary>
/// Identifies a section of a VU data file.
/// </summary>
public enum VuG1SectionKind
{
    /// <summary>
    /// Members have implicit values, so inserting one renumbers every member after it.
    /// </summary>
    MemberStateCertificate,
    VuCertificate,
    VinAndRegistration,
    CurrentDateTime,
    DownloadablePeriod,
    CardSlotsStatus,
    DownloadActivity,
    CompanyLocks,
    ControlActivity,
    DateOfDay,
    OdometerMidnight,
    CardIw,
    ActivityChanges,
    Places,
    SpecificConditions,
    Faults,
    Events,
    OverSpeedingControl,
    OverSpeedingEvents,
    TimeAdjustments,
    SpeedBlocks,

    /// <summary>
    /// Addendum §3.17 <c>VuIdentificationData</c>.
    /// </summary>
    VuIdentification,

    /// <summary>
    /// Addendum §3.26 <c>VuSensorPairedRecord</c>.
    /// </summary>
    SensorPaired,

    Calibrations,
    Signature,
}
