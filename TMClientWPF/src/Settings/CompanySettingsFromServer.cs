/*
 * Carries company settings as received from the server and holds data only, with no logic.
 * CompanySettings.SetFromServer copies these properties one to one into its static cache of
 * matching names.
 */
using static VelvoVex.Core.DAO.Objects.Membership;
using static VelvoVex.Core.DAO.Objects.WtdCompany;
using TMClientWPF.Models.Dto;

namespace TMClientWPF.Settings;

/// <summary>
/// The company-settings payload as delivered by the server, applied to the static
/// <see cref="CompanySettings"/> cache on login.
/// </summary>
public class CompanySettingsFromServer
{
    /// <summary>
    /// The cache takes these lists by reference, so altering them after SetFromServer also alters
    /// what CompanySettings exposes.
    /// </summary>
    public List<Site> Sites { get; set; }
    public List<Agency> Agencies { get; set; }
    public List<CustomerContract> CustomerContracts { get; set; }
    public bool LoadedCompInfo { get; set; }
    public string CompCode { get; set; }
    public string CompLetter { get; set; }
    public string CompName { get; set; }
    public bool CompOnStop { get; set; }
    public bool UpdateOptOut { get; set; }
    public int AutoCorrectNightOut { get; set; }
    public uint AutoCorrectActLength { get; set; }
    public EMembershipStatus MembershipState { get; set; }
    public DateTime? MembershipFrom { get; set; }
    public bool MembershipOnStop { get; set; }
    public DateTime? DemoExpiry { get; set; }
    public int DefaultRp { get; set; }
    public DateTime? DefaultRpFixedDate { get; set; }
    public EDefaultVehRule DefaultVehicleRule { get; set; }
    public bool Set_chart_mode_misues_infringe { get; set; }
    public string ServiceCode { get; set; }
    public string ServiceCountry { get; set; }
    public string ServiceName { get; set; }
    public string ServiceProductName { get; set; }
    /// <summary>
    /// Blank support values are passed through unchanged, and CompanySettings substitutes its
    /// defaults when they are read.
    /// </summary>
    public string SupportTel { get; set; }
    public string SupportEmail { get; set; }
    public string SiteUrl { get; set; }
    public EDefaultEmployMap DefaultEmploymentMap { get; set; }
    public bool PromptEmploymentMap { get; set; }
    /// <summary>
    /// SetFromServer does not read this property, so it never reaches
    /// CompanySettings.LoggedInUsername.
    /// </summary>
    public string LoggedInUsername { get; set; }
    public bool CollectPhoneNumbers { get; set; }
    public List<Department> Departments { get; set; }

    /// <summary>
    /// The company's WTD settings.
    /// </summary>
    public CompanyWtdSettings Wtd { get; set; }
}
