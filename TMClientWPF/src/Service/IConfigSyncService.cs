/*
 * A service contract with one Initialize step for configuration syncing.
 */
namespace TMClientWPF.Service;

public interface IConfigSyncService : IService
{
    void Initialize();
}
