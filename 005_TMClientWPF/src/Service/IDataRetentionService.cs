namespace TMClientWPF.Service;

public interface IDataRetentionService : IService
{
    void Start();
    void Stop();
    Task<int> SweepAsync();
}
