/*
 * Builds folder paths under the current user's roaming application data folder and makes sure each
 * exists before returning it. Each getter joins a fixed folder name to that base and passes it
 * through CheckDirectory, so callers can write into the returned path at once. The database getter
 * adds the file name on top. Most folders sit inside the app folder, but the firmware-upgrade
 * folder sits directly in the base folder.
 */
using System;
using System.IO;

namespace TMClientWPF.Service
{
    public class DirectoryService : IDirectoryService, IService
    {
        private const string APP_DIRECTORY_NAME = "Tachomaster Client"; 
        private const string DATABASE_NAME = "TMClientDB.db3";
        private const string WEB_CACHE_DIRECTORY_NAME = "Web Cache";
        private const string DATABASE_DIRECTORY_NAME = "Data";
        private const string LOG_DIRECTORY_NAME = "Logs";
        private const string DIGI_VU_FIRMWARE_DIRECTORY_NAME = "DigiVuFirmwareUpgrades";
        private const string LOGO_CACHE_DIRECTORY_NAME = "LogoCache";
        /// <summary>
        /// Resolved once when the service is built; every path below starts from it.
        /// </summary>
        private readonly string _appData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

        public DirectoryService()
        {

        }

        public string GetDigiVuFirmwareUpgradesDirectory()
        {
            string digiVuDir = Path.Combine(_appData, DIGI_VU_FIRMWARE_DIRECTORY_NAME);

            return CheckDirectory(digiVuDir);
        }

        public string GetDatabaseDirectory()
        {
            string dbDir = Path.Combine(_appData, APP_DIRECTORY_NAME, DATABASE_DIRECTORY_NAME);

            return CheckDirectory(dbDir);
        }

        public string GetDatabaseFilePath()
        {
            // Going through GetDatabaseDirectory creates the Data folder if needed, but the
            // database file itself is not created here.
            string dbDir = GetDatabaseDirectory();

            return Path.Combine(dbDir, DATABASE_NAME);
        }

        public string GetWebCacheDirectory()
        {
            string cacheDir = Path.Combine(_appData, APP_DIRECTORY_NAME, WEB_CACHE_DIRECTORY_NAME);

            return CheckDirectory(cacheDir);
        }

        public string GetLogDirectory()
        {
            string logTmpPath = Path.Combine(_appData, APP_DIRECTORY_NAME, LOG_DIRECTORY_NAME);

            return CheckDirectory(logTmpPath);
        }

        public string GetAppDirectory()
        {
            string appPath = Path.Combine(_appData, APP_DIRECTORY_NAME);

            return CheckDirectory(appPath);
        }

        public string GetLogoCacheDirectory()
        {
            string cachedLogos = Path.Combine(_appData, APP_DIRECTORY_NAME, LOGO_CACHE_DIRECTORY_NAME);

            return CheckDirectory(cachedLogos);
        }

        /// <summary>
        /// Directory.CreateDirectory also creates any missing parent folders, so asking for the
        /// Logs folder on a fresh machine creates the app folder too. The path is returned
        /// unchanged whether or not it was created.
        /// </summary>
        private string CheckDirectory(string DirectoryToCheck)
        {
            if (!Directory.Exists(DirectoryToCheck))
            {
                Directory.CreateDirectory(DirectoryToCheck);
            }

            return DirectoryToCheck;
        }
    }
}
