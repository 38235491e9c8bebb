/*
 * A service contract whose only member starts data retention.
 */
namespace TMClientWPF.Service;

public interface IDataRetentionService : IService
{
    void Start();
}
