using TMClientWPF.Models;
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
    string Name { get; set; }
    string FileID { get; set; }
    List<TachoFilesViewModel> DigiVuTachoFiles { get; set; }
    bool ListenTachosys { get; set; }
    bool ListenVUDevice { get; set; }
    bool ShowList { get; set; }
    bool ShowUpgradeButton { get; set; }
    bool ShowButtons { get; }
    bool ShowConfig { get; set; }
    Task<bool> IsFirmwareUpgradeAvailable(Device device = null);
    Task<string> GetFirmwareFileName(Device device);
    Task<bool> GetFirmwareFile(Device device, string fPath);
    List<Models.TachoFile> LoadTachoFiles();
    List<TachoFilesViewModel> LoadTachoFilesModel();
    int GetPendingUploadCount();
    int UploadAllFiles();
    bool DeleteFiles(int fileId);
    int DeleteAllFiles();
    bool SaveFileToDisk(int fileId);
    bool Upload(int fileId);
    bool Upgrade();
    void Start();
    void Stop();
    void Restart();
    bool ShutdownDigiConnect();
    event EventHandler VUToolDetected;
    event EventHandler VUToolRemoved;
    bool ShutdownDigiAuthenticate();
    DigiVuConfigViewModel GetConfiguration();
    void SaveConfiguration();
    void CancelConfiguration();
    bool ClearActivityHistory();
    void ShowDefaultConfig();
}
