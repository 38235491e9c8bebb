namespace TMClientWPF.Models.Dto;

/// <summary>A company whose visitors are expected at the site.</summary>
public class KioskExpectedCompany
{
    public int CompsId { get; set; }
    public string Name { get; set; } = string.Empty;
}
