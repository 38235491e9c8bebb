/*
 * A service contract whose one call enables session keepalive in standard mode.
 */
namespace TMClientWPF.Service;

public interface ISessionKeepaliveService : IService
{
    void EnableForStandardMode();
}
