/*
 * Gives the paths of the folders and the database file that the app uses.
 */
namespace TMClientWPF.Service;

public interface IDirectoryService : IService
{
    string GetDigiVuFirmwareUpgradesDirectory();
    string GetDatabaseFilePath();
    string GetWebCacheDirectory();
    string GetLogDirectory();
    string GetAppDirectory();
    string GetLogoCacheDirectory();
}
