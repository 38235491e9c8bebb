/*
 * Wraps an attached DigiVu device: its identity and firmware upgrade state, the tacho files it
 * holds with per-file upload, save and delete, and its configuration, which is edited and then
 * saved or cancelled.
 */
using TMClientWPF.ViewModels;
using Tachosys.digiDevice;

namespace TMClientWPF.Service;

public interface IDigiVuReaderService : IService
{
    Device? Device { get; set; }
    string DeviceSerialNumber { get; }
    string DeviceType { get; }
    string DeviceVersion { get; }
    string UpgradeMsg { get; }
    bool DigiVuReaderAttached { get; }
    List<TachoFilesViewModel> DigiVuTachoFiles { get; set; }
    bool ShowList { get; set; }
    bool ShowUpgradeButton { get; set; }
    bool ShowButtons { get; }
    bool ShowConfig { get; set; }
    Task<bool> IsFirmwareUpgradeAvailable(Device device = null);
    List<TachoFilesViewModel> LoadTachoFilesModel();
    int GetPendingUploadCount();
    /// <summary>
    /// Bulk operations return a count, while per-file operations return a bool; each per-file call
    /// is keyed by a file id.
    /// </summary>
    int UploadAllFiles();
    bool DeleteFiles(int fileId);
    int DeleteAllFiles();
    bool SaveFileToDisk(int fileId);
    bool Upload(int fileId);
    bool Upgrade();
    DigiVuConfigViewModel GetConfiguration();
    void SaveConfiguration();
    void CancelConfiguration();
    bool ClearActivityHistory();
    void ShowDefaultConfig();
}
