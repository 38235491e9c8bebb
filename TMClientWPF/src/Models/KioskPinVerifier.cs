using SQLite;

namespace TMClientWPF.Models;

/// <summary>
/// Cached kiosk PIN verifier for a single driver.
/// </summary>
public class KioskPinVerifier
{
    /// <summary>
    /// MemCode is the key, so each driver has at most one cached verifier.
    /// </summary>
    [PrimaryKey]
    public int MemCode  { get; set; }
    public string CompCode { get; set; }

    public byte[] Salt { get; set; }

    public byte[] Hash { get; set; }

    public int Iterations { get; set; }

    /// <summary>
    /// Times here are millisecond counts in UTC, not DateTime values.
    /// </summary>
    public long VerifiedAtUtcMs { get; set; }

    // ---- lockout state ----
    public int FailedLocalAttempts { get; set; }
    public long LockedUntilUtcMs { get; set; }
}
