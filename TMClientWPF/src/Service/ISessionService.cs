/*
 * Sets, checks and removes the stored session key and hash.
 */
namespace TMClientWPF.Service;

public interface ISessionService : IService
{
    void RemoveAll();
    void SetSession(string sessionKey, string hash);
    bool CheckSession();
}
