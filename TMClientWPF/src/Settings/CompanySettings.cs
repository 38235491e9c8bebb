/*
 * Holds company, membership, service and support settings in static properties shared across the
 * whole process. SetFromServer copies a server payload into them field by field, then broadcasts
 * CompanySettingsChangedMessage so listeners can re-read the new values. Readers elsewhere see
 * whatever was last applied, or type defaults before any payload arrives. The support contact
 * getters substitute built-in constants when the server leaves a value blank.
 */
using CommunityToolkit.Mvvm.Messaging;
using static VelvoVex.Core.DAO.Objects.Membership;
using static VelvoVex.Core.DAO.Objects.WtdCompany;
using TMClientWPF.Messages;
using TMClientWPF.Models.Dto;

namespace TMClientWPF.Settings;

/// <summary>
/// Process-wide cache of the company licence and preference values, refreshed on login from the
/// server's company-settings payload.
/// </summary>
public class CompanySettings
{
    /// <summary>
    /// Until a payload is applied, these hold type defaults: null lists and strings, false flags,
    /// zero numbers.
    /// </summary>
    public static List<Site> Sites { get; set; }
    public static List<Agency> Agencies { get; set; }
    public static bool LoadedCompInfo { get; set; }
    public static string CompCode { get; set; }
    public static string CompLetter { get; set; }
    public static string CompName { get; set; }
    public static bool CompOnStop { get; set; }
    public static bool UpdateOptOut { get; set; }
    public static int AutoCorrectNightOut { get; set; }
    public static uint AutoCorrectActLength { get; set; }
    public static List<CustomerContract> CustomerContracts { get; set; }
    /// <summary>
    /// Membership and demo state are taken from the payload as they stand, with no checks or
    /// derivation here.
    /// </summary>
    public static EMembershipStatus MembershipState { get; set; }
    public static DateTime? MembershipFrom { get; set; }
    public static bool MembershipOnStop { get; set; }
    public static DateTime? DemoExpiry { get; set; }
    public static int DefaultRp { get; set; }
    public static DateTime? DefaultRpFixedDate { get; set; }
    public static EDefaultVehRule DefaultVehicleRule { get; set; }
    public static bool Set_chart_mode_misues_infringe { get; set; }

    /// <summary>
    /// The company's WTD settings block.
    /// </summary>
    public static CompanyWtdSettings Wtd { get; set; }

    public const string RegCompanyCode = "CompanyCode";
    public static string ServiceCode { get; set; }
    public static string ServiceCountry { get; set; }
    public static string ServiceName { get; set; }
    public static string ServiceProductName { get; set; }
    public static string SupportTel { get; set; }
    public static string SupportEmail { get; set; }

    /// <summary>
    /// Support contact: the server-supplied values when set, otherwise the built-in defaults.
    /// </summary>
    public static string SupportTelOrDefault =>
        string.IsNullOrWhiteSpace(SupportTel) ? DefaultSupportTel : SupportTel;

    /// <summary>
    /// As with the phone number, a null, empty or whitespace-only value counts as unset and yields
    /// the default.
    /// </summary>
    public static string SupportEmailOrDefault =>
        string.IsNullOrWhiteSpace(SupportEmail) ? DefaultSupportEmail : SupportEmail;

    /// <summary>
    /// Fallbacks returned by SupportTelOrDefault and SupportEmailOrDefault when the server's value
    /// is blank.
    /// </summary>
    public const string DefaultSupportTel = "01632 960000";
    public const string DefaultSupportEmail = "feedback@support.example";
    public static string SiteUrl { get; set; }
    public static EDefaultEmployMap DefaultEmploymentMap { get; set; }
    public static bool PromptEmploymentMap { get; set; }
    /// <summary>
    /// SetFromServer leaves these three unchanged, so a new payload keeps whatever values they
    /// already hold.
    /// </summary>
    public static string LoggedInUsername { get; set; }
    public static int LoggedInMemCode { get; set; }
    public static int? LoggedInSiteNo { get; set; }
    public static bool CollectPhoneNumbers { get; set; }
    public static List<Department> Departments { get; set; }

    /// <summary>
    /// Applies a server payload to the static cache. Null payload = no-op.
    /// </summary>
    internal static void SetFromServer(CompanySettingsFromServer server)
    {
        // A null payload keeps every previous value and sends no change message.
        if (server == null) return;

        // Lists are assigned by reference, so the cache and the payload object share the same list
        // instances.
        Sites = server.Sites;
        Agencies = server.Agencies;
        CustomerContracts = server.CustomerContracts;
        Departments = server.Departments;
        // LoadedCompInfo is copied from the payload rather than set to true here, so a payload
        // reporting false clears it.
        LoadedCompInfo = server.LoadedCompInfo;
        CompCode = server.CompCode;
        CompLetter = server.CompLetter;
        CompName = server.CompName;
        CompOnStop = server.CompOnStop;
        UpdateOptOut = server.UpdateOptOut;
        AutoCorrectNightOut = server.AutoCorrectNightOut;
        AutoCorrectActLength = server.AutoCorrectActLength;
        MembershipState = server.MembershipState;
        MembershipFrom = server.MembershipFrom;
        MembershipOnStop = server.MembershipOnStop;
        DemoExpiry = server.DemoExpiry;
        DefaultRp = server.DefaultRp;
        DefaultRpFixedDate = server.DefaultRpFixedDate;
        DefaultVehicleRule = server.DefaultVehicleRule;
        Set_chart_mode_misues_infringe = server.Set_chart_mode_misues_infringe;
        ServiceCode = server.ServiceCode;
        ServiceCountry = server.ServiceCountry;
        ServiceName = server.ServiceName;
        ServiceProductName = server.ServiceProductName;
        // Blank support values are stored as they are. The OrDefault getters apply the fallback
        // only when the values are read.
        SupportTel = server.SupportTel;
        SupportEmail = server.SupportEmail;
        SiteUrl = server.SiteUrl;
        DefaultEmploymentMap = server.DefaultEmploymentMap;
        PromptEmploymentMap = server.PromptEmploymentMap;
        CollectPhoneNumbers = server.CollectPhoneNumbers;
        // Every field is assigned before the send below, and WeakReferenceMessenger delivers
        // synchronously, so handlers see the complete new payload.
        Wtd = server.Wtd;

        // Lets listeners refresh against the newly applied values.
        WeakReferenceMessenger.Default.Send(new CompanySettingsChangedMessage());
    }
}
