/*
 * Holds the kiosk's loaded register for one site, with its people and counts, the employee or
 * visitor chosen on screen and the status they are moving to. It posts staff status changes with a
 * PIN, and visitor sign-ins, sign-outs and walk-ins, each returning an outcome value;
 * RefreshRegister reloads the register and LoadRegister loads it for a given site.
 */
using TMClientWPF.Models;
using TMClientWPF.Models.Dto;

namespace TMClientWPF.Service;

public interface IKioskRegisterService : IService
{
    int CurrentSiteNo { get; }
    string CurrentSiteName { get; }
    KioskRegisterEmployee? SelectedEmployee { get; set; }
    KioskExpectedVisitor? SelectedVisitor { get; set; }
    SignInStatus PendingSignInStatus { get; set; }
    KioskLocationPrompt? PendingLocationPrompt { get; set; }
    bool LastStatusUpdateQueued { get; }
    List<KioskRegisterEmployee> Employees { get; }
    List<KioskRegisterEmployee> AllEmployees { get; }
    List<KioskExpectedVisitor> Visitors { get; }
    List<KioskExpectedCompany> ExpectedCompanies { get; }
    DateTimeOffset? SavedRegisterAsOf { get; }
    int OnSiteCount { get; }
    int StaffInCount { get; }
    int StaffOutCount { get; }
    Task LoadRegister(int siteNo);
    Task RefreshRegister();
    Task<KioskStatusUpdateOutcome> PostStatusUpdate(string pin);
    Task<KioskVisitorSignInOutcome> PostVisitorSignIn(KioskExpectedVisitor visitor);
    Task<KioskVisitorSignInOutcome> PostVisitorSignOut(KioskVisitorSignIn visitor);
    Task<KioskExpectedVisitor?> AddWalkInVisitor(string name, string company);
}
