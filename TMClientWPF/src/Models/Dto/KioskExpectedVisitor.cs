namespace TMClientWPF.Models.Dto;

/// <summary>A visitor expected at the site, as the register sends it.</summary>
public class KioskExpectedVisitor
{
    public int PeopleId { get; set; }
    public string Name { get; set; } = string.Empty;
    public string Company { get; set; } = string.Empty;
    public int CompsId { get; set; }
    public string HostName { get; set; } = string.Empty;
    public bool SignedIn { get; set; }
    /// <summary>When the visitor last signed in or out, in UTC; null while still expected.</summary>
    public DateTime? LastStatusChange { get; set; }
}
