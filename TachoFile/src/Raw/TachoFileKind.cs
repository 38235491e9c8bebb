namespace TachoFile.Raw;

/// <summary>
/// Identifies which structural layout was detected.
/// </summary>
public enum TachoFileKind
{
    /// <summary>
    /// Only VU files are split by generation; driver cards have a single kind.
    /// </summary>
    DriverCard,

    /// <summary>First-generation VU data file.</summary>
    VuGen1,

    /// <summary>Second-generation VU data file.</summary>
    VuGen2,

    /// <summary>Second-generation, version 2 VU data file.</summary>
    VuGen2V2,
}
