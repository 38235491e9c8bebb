namespace TMClientWPF.Models.Dto;

/// <summary>A driver's effective working-time settings (TmClient's driver WTD settings endpoint).</summary>
public class CompanyWtdSettings
{
    /// <summary>The zone the working-time rules are counted in; blank for the PC's zone.</summary>
    public string? TimeZone { get; set; }
}
