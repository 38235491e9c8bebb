/*
 * Carries one driver's assessment and any prohibition recorded against that driver; every member
 * is nullable, so a field missing from the body stays null instead of becoming zero, an empty
 * string or a default date.
 */
namespace TMClientWPF.Models.Dto;

/// <summary>The body of Member/GetDriverAssessment.</summary>
public class DriverAssessment
{
    public int? MemCode { get; set; }
    public uint? SiteNumber { get; set; }
    public string? Name { get; set; }
    public DateTime? Date { get; set; }
    public DateTime? Expiry { get; set; }
    public int? Pass { get; set; }
    public string? Category { get; set; }
    public string? Grade { get; set; }
    public string? DataSource { get; set; }
    public DateTime? CpcExpiry { get; set; }
    public int? Prohibited { get; set; }
    public uint? ProhibitedSiteNumber { get; set; }
    public int? ProhibitedMemCode { get; set; }
    public DateTime? ProhibitedDate { get; set; }
    public string? ProhibitedReason { get; set; }
    public string? ProhibitedComment { get; set; }
}
