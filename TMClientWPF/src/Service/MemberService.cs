/*
 * Builds a MemberModel from the field values collected for a new driver, hands it to the API
 * service and returns the creation result unchanged. The company code is not passed in: it is read
 * from CompanySettings.CompCode at the time of the call, so it has to be set before any member is
 * created.
 */
using TMClientWPF.Models;
using TMClientWPF.Models.Dto;
using TMClientWPF.Settings;
using TMClientWPF.ViewModels;

namespace TMClientWPF.Service;

public class MemberService : IMemberService, IService
{
    /// <summary>
    /// Department id that is sent when no department is chosen.
    /// </summary>
    internal const int NoDepartment = 0;

    private readonly ITachomasterApiService _tachomasterApiService;

    public MemberService(ITachomasterApiService tachomasterApiService)
    {
        _tachomasterApiService = tachomasterApiService;
    }

    /// <summary>
    /// The arguments map one-to-one and in order onto the MemberModel constructor. Only site and
    /// department are turned from view models into ids, and nothing is validated here.
    /// </summary>
    public MemberCreationResult CreateMember(
                                string driverForename,
                                string driverSurname,
                                DateTime driverDob,
                                string? mobileNumber,
                                string? email,
                                string? employeeNumber,
                                SiteViewModel? site,
                                DepartmentViewModel? department,
                                string employeeType,
                                string preferredLanguage,
                                bool isMobile,
                                bool isNightWorker,
                                bool isHazardousHandler,
                                bool isPSVDriver,
                                DateTime startDate,
                                DateTime? finishDate,
                                string driverCardNumber,
                                DateTime cardValidFrom,
                                DateTime cardExpiry,
                                string driverCardAuthority,
                                string cardIssueDate,
                                uint cardIssueState,
                                int referencePeriod,
                                DateTime? fixedRpStart,
                                string nightHoursAgreement,
                                int pin
            )
    {

        // A null department gives NoDepartment (0), while the site passes its Id value directly.
        var member = new MemberModel(
            driverForename,
            driverSurname,
            driverDob,
            mobileNumber,
            email,
            employeeNumber,
            site.Id.Value,
            department?.Id ?? NoDepartment,
            employeeType,
            preferredLanguage,
            isMobile,
            isNightWorker,
            isHazardousHandler,
            isPSVDriver,
            startDate,
            finishDate,
            driverCardNumber,
            cardValidFrom,
            cardExpiry,
            driverCardAuthority,
            cardIssueDate,
            cardIssueState,
            referencePeriod,
            fixedRpStart,
            nightHoursAgreement,
            pin,
            CompanySettings.CompCode
        );

        // The call is synchronous, and whatever the API service reports is returned as it is.
        return _tachomasterApiService.CreateMember(member);
    }
}
