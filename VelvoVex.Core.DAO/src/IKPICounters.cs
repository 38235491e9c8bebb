/*
 * Declares IKPICounters: read-only band, overall, Wtd, Msi and employment counts for the period
 * PStart to PEnd, with OpId nullable and only PeriodHasVehInEr settable.
 */
namespace VelvoVex.Core.DAO;

public interface IKPICounters
{
    int? OpId { get; }
    DateTime PStart { get; }
    DateTime PEnd { get; }
    int Band1 { get; }
    int Band2 { get; }
    int Band3 { get; }
    int Band4 { get; }
    int Overall { get; }
    int Wtd { get; }
    int Msi { get; }
    int EmployedCount { get; }
    int EmployedCountAllSites { get; }
    string CompCodeSiteNo { get; }
    int SiteNo { get; }
    bool? PeriodHasVehInEr { get; set; }
}
