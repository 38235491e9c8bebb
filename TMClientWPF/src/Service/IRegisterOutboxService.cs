/*
 * Submits a register change with its PIN, and prepares the outbox before switching company.
 */
using TMClientWPF.Models.Dto;

namespace TMClientWPF.Service;

public interface IRegisterOutboxService : IService
{
    Task<KioskStatusUpdateOutcome> SubmitAsync(RegisterSubmission submission, string pin);
    Task<CompanySwitchCheck> PrepareForCompanyAsync(string compCode);
}
