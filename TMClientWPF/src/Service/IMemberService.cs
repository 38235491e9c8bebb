/*
 * Creates a member in one call from a driver's personal details, employment options, driver card
 * details and PIN, and returns a creation result rather than the member itself.
 */
using TMClientWPF.ViewModels;

namespace TMClientWPF.Service;

public interface IMemberService : IService
{
    /// <summary>
    /// The nullable parameters are optional: mobile number, email, employee number, site,
    /// department, finish date and fixed reference-period start. cardIssueDate comes as a string,
    /// while cardValidFrom and cardExpiry are DateTime values, and cardIssueState is unsigned.
    /// </summary>
    MemberCreationResult CreateMember(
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
            );
}
