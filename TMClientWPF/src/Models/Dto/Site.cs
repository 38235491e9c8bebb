/*
 * Plain data object holding a site's number and display name.
 */
namespace TMClientWPF.Models.Dto;

public class Site
{
    public int SiteNo { get; set; }
    /// <summary>
    /// Starts as an empty string rather than null until assigned.
    /// </summary>
    public string Name { get; set; } = string.Empty;
}
