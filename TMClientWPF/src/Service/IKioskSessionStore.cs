/*
 * Saves, loads and clears the kiosk's session key and hash.
 */
namespace TMClientWPF.Service;

public interface IKioskSessionStore : IService
{
    void Save(string sessionKey, string hash);
    KioskSessionCredential? Load();
    void Clear();
}
