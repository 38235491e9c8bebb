/*
 * Request bodies the kiosk posts to the register: a staff status change checked against a PIN, a
 * walk-in visitor, and a visitor arriving or leaving.
 */
namespace TMClientWPF.Models.Dto;

/// <summary>The body of register/UpdateWTDStatus.</summary>
public class KioskStatusUpdateRequest
{
    /// <summary>
    /// String members default to empty rather than null, so they serialise as present values even
    /// when never set.
    /// </summary>
    public string CompCode { get; set; } = string.Empty;
    public int SiteNo { get; set; }
    public int MemCode { get; set; }
    public SignInStatus SignInStatus { get; set; }
    public string Pin { get; set; } = string.Empty;
    public int ClientId { get; set; }
    /// <summary>
    /// Nullable, so a request may be sent with no time zone while OccurredAt is still required.
    /// </summary>
    public string? TimeZone { get; set; }
    public DateTime OccurredAt { get; set; }
}

/// <summary>The body of register/AddVisitor.</summary>
public class KioskAddVisitorRequest
{
    public string CompCode { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public string? Company { get; set; }
}

/// <summary>The body of register/UpdateVisitorStatus; Direction is "in" or "out".</summary>
public class KioskVisitorStatusUpdateRequest
{
    public string CompCode { get; set; } = string.Empty;
    public int PeopleId { get; set; }
    public string Direction { get; set; } = string.Empty;
}
