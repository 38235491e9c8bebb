/*
 * Calls the back-office API: session lookup and validation, a driver's assessment, employment
 * type, working-time settings and employment map, posting tacho files, creating members and
 * fetching the instance config. Some calls are synchronous and others return tasks.
 */
using TMClientWPF.Models;
using TMClientWPF.Models.Dto;

namespace TMClientWPF.Service;

public interface ITachomasterApiService : IService
{
    Task<SessionInfo> GetSessionInfo(string sessionId);
    Task<SessionValidationResult> ValidateSessionAsync(string sessionId);
    DriverAssessment GetDriverAssessment(int memCode);
    MemberEmploymentType GetEmployeeType(string cardNo);
    Task<CompanyWtdSettings> GetDriverWtdSettingsAsync(string cardNo, CancellationToken cancellationToken);
    Task<TEmploymentMap> GetEmploymentMapFromServer(int memCode, DateTime dtFrom, DateTime dtTo);
    Task<bool> PostToTGM(string compCode, string fileReference, byte[] tachoImg, int? fileKeyToDelete = null);
    MemberCreationResult CreateMember(MemberModel member);
    Task<string> GetInstanceConfig(int instanceKey);
}
