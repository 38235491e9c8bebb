namespace TachoFile.Model;

/// <summary>
/// Raw activity value per Annex 1B table at [3.2.2].
/// </summary>
public enum DriverActivityValue : byte
{
    /// <summary>
    /// The four values cover 0 to 3; other raw values have no member.
    /// </summary>
    Rest = 0,
    Availability = 1,
    Work = 2,
    Driving = 3,
}
