/*
 * Stores a logger and a database service passed to its constructor and exposes no members of its
 * own.
 */
namespace TMClientWPF.Service;

public class SettingsService : ISettingsService, IService
{
    private readonly ILoggingService _logger;
    private readonly IDatabaseService _databaseService;

    public SettingsService(ILoggingService logger, IDatabaseService databaseService)
    {
        _logger = logger;
        _databaseService = databaseService;
    }
}
