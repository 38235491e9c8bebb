/*
 * Checks a member's PIN against a cached copy held per company, remembers or forgets it, and drops
 * the entries of other companies.
 */
namespace TMClientWPF.Service;

public interface IPinVerifier : IService
{
    Task<PinGateResult> CheckAsync(string compCode, int memCode, string pin);
    Task<bool> MatchesAsync(string compCode, int memCode, string pin);
    Task RememberAsync(string compCode, int memCode, string pin);
    Task ForgetAsync(int memCode);
    Task<int> ForgetOtherCompaniesAsync(string compCode);
}
