using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text.Encodings.Web;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using TMClientWPF.Helpers;
using TMClientWPF.Messages;
using TMClientWPF.Models;
using TMClientWPF.Models.VU;
using TMClientWPF.ViewModels;
using TMClientWPF.ViewModels.ViewModelResources;
using TMClientWPF.Views;
using Tachosys.digiDevice;
using Tachosys.digiDevice.Files;
using Tachosys.System;
using Tachosys.Files;

namespace TMClientWPF.Service
{
    using TachoFile = TMClientWPF.Models.TachoFile;

    /// <summary>
    /// One instance holds the connected reader's handle, its file list and the image cache. Device
    /// events, the poll thread and UI commands all read and replace this shared state.
    /// </summary>
    public class DigiVuReaderService : IDigiVuReaderService, IService
    {
        const string tachosysUrl = "https://dcweb.tachosys.com/upgrades/service.asmx";


        /// <summary>
        /// Replaced on every Start. Stop cancels whichever source is current, and it is null until
        /// Start first runs, which is why Stop uses a null-conditional call.
        /// </summary>
        CancellationTokenSource _listenerCancelTokenSource;
        /// <summary>
        /// The task running CheckDigVuReader. Once it is non-null, a later Start cancels the
        /// previous token before creating a new one.
        /// </summary>
        Task DigiVuPoll;
        /// <summary>
        /// Set by Upgrade to the name the server returns for the firmware file. An empty value
        /// there means no upgrade file is offered.
        /// </summary>
        public string? Filename;

        /// <summary>
        /// Captured on connect and read by Upgrade for status messages and the IsUpgradeAllowed
        /// check. OnTachosysToolRemoved does not reset it.
        /// </summary>
        DeviceIdentity deviceIdentity;

        public Device? Device { get; set; }
        /// <summary>
        /// Holds the reader's serial number while one is attached, and the text "No device
        /// detected" after removal.
        /// </summary>
        public virtual string DeviceSerialNumber { get; private set; }
        public virtual string DeviceType { get; private set; }
        public virtual string DeviceVersion { get; private set; }
        public virtual string UpgradeMsg { get; private set; }
        public virtual bool DigiVuReaderAttached { get; private set; }
        public virtual string Name { get; set; }
        public virtual string FileID { get; set; }
        /// <summary>
        /// Rebuilt as a new list, newest download first, on each connect and after each upload,
        /// because DoUpload calls OnTachosysToolDetected. It is cleared in place on removal. Items
        /// with Status Success are the ones still new on the device.
        /// </summary>
        public List<TachoFilesViewModel> DigiVuTachoFiles { get; set; }
        public bool ListenTachosys { get; set; }

        public bool ListenVUDevice { get; set; }
        public virtual bool ShowList { get; set; }
        public virtual bool ShowUpgradeButton { get; set; }
        public virtual bool ShowButtons { get; private set; }
        public virtual bool ShowConfig { get; set; }
        private bool _closed;

        // Images the device handed back since we last emptied it, keyed by FileID.
        // LinkedList gives O(1) recency updates and LRU eviction without copying
        // the cache on every access.
        private readonly Dictionary<int, DownloadedFile> _downloadedFiles = new();
        /// <summary>
        /// Mirrors the dictionary's keys in the order they were cached, oldest at First. Every key
        /// appears exactly once, so the two collections must always be changed together.
        /// </summary>
        private readonly LinkedList<int> _downloadedOrder = new();
        /// <summary>
        /// FileName is the name worked out at download time. TryGetDownloadedImage turns it into a
        /// .ddd name only when it is read back.
        /// </summary>
        private sealed record DownloadedFile(string FileName, byte[] Bytes);

        // Bounds memory if a whole fleet is downloaded in one sitting; the oldest
        // cached image is discarded once this many files have been held.
        private const int MaxCachedFiles = 64;

        /// <summary>
        /// Milliseconds between VU checks, so 50000 is 50 seconds. The wait is on the token's
        /// handle, so Stop ends it early.
        /// </summary>
        private readonly int PollInterval = 50000;

        private readonly ILoggingService _logger;
        private readonly IRestService _restService;
        private readonly ITachomasterApiService _tachomasterApiService;
        private readonly IDatabaseService _databaseService;
        private readonly IAlertService _alertService;
        /// <summary>
        /// Used only to read the "CompCode" preference that is sent with each upload.
        /// </summary>
        private readonly IPreferencesService _prefrencesService;
        private readonly IDirectoryService _directoryService;
        private readonly IActivityLogService? _activityLogService;
        /// <summary>
        /// Null until a reader connects and set back to null when it leaves. Many methods below
        /// dereference it, and a null value there ends up in their catch blocks.
        /// </summary>
        private TachosysDevice ? tachosysTool;
        private readonly VUDevice vuDevice;
        /// <summary>
        /// Filled only by GetConfiguration. DeviceConfigurationGet and DeviceConfigurationSet read
        /// and write named settings on this object.
        /// </summary>
        private Tachosys.digiDevice.DeviceConfiguration? config;
        /// <summary>
        /// Created fresh by each GetConfiguration call, then read by SaveConfiguration and reset by
        /// ShowDefaultConfig.
        /// </summary>
        private DigiVuConfigViewModel digiVuConfigVM;

        /// <summary>
        /// The activity log service may be null, so every use of it goes through a null-conditional
        /// call. Subscribing to device events here means a reader plugged in later is picked up
        /// without any further call.
        /// </summary>
        public DigiVuReaderService(ILoggingService logger, IAlertService alertService, IRestService restService, ITachomasterApiService tachomasterApiService, IDatabaseService databaseService, IPreferencesService preferencesService,IDirectoryService directoryService, IActivityLogService? activityLogService)
        {
            _logger = logger;
            _activityLogService = activityLogService;
            _prefrencesService = preferencesService;
            _alertService = alertService;
            _restService = restService;
            _tachomasterApiService = tachomasterApiService;
            _databaseService = databaseService;
            _directoryService = directoryService;
            // The VU probe that CheckDigVuReader polls. It is created once and kept for the
            // lifetime of the service.
            vuDevice = new VUDevice();

            // DigiVuTachoFiles is assigned an empty list after this call, further down in the
            // constructor.
            SetupDeviceReader();

            ShowConfig = false;
            // With this flag already true, the poll loop starts checking the VU device as soon as
            // Start is called.
            ListenVUDevice = true;
            DigiVuTachoFiles = new List<TachoFilesViewModel>();
        }

      
        /// <summary>
        /// Cancels the poll loop's token if the instance is finalized. Stop tolerates a source that
        /// was never created.
        /// </summary>
        ~DigiVuReaderService()
        {
            Stop();
        }

        /// <summary>
        /// A failure to subscribe is only logged. In that case no connect or disconnect events
        /// arrive, and the service stays in its detached state.
        /// </summary>
        private void SetupDeviceReader()
        {
            try
            {
                // Disconnection clears all reader state through OnTachosysToolRemoved, and
                // connection rebuilds it through OnTachosysToolDetected.
                DeviceManager.Devices.DeviceDisconnected += DigiDevices_DeviceDisconnected;
                DeviceManager.Devices.DeviceConnected += DigiDevices_DeviceConnected;

            }
            catch (Exception ex)
            {
                _logger.Log(LogLevel.Error, $"Exception thrown in {GetType().Name}.{MethodBase.GetCurrentMethod().Name}. Message: {ex.Message}");
            }
        }

        /// <summary>
        /// Forwards the library's connection event to the shared detection routine, which DoUpload
        /// and SetFileAcrhived also call to refresh after changing file status.
        /// </summary>
        private void DigiDevices_DeviceConnected(object sender, DeviceConnectionEventArgs e)
        {
            OnTachosysToolDetected(e.Device);
        }

        /// <summary>
        /// Re-reads everything about the given reader: a new wrapper, its identity and version
        /// strings, and a freshly sorted file list. Messages go out only after the properties are
        /// updated, so receivers see the current values.
        /// </summary>
        protected void OnTachosysToolDetected(Device device)
        {
            _logger.Log(LogLevel.Information, "Tachosys Tool - Inserted");
            // The wrapper has to be replaced before LoadTachoFilesModel runs below, because
            // LoadTachoFiles reads tachosysTool. It is also replaced when device is null.
            tachosysTool = new TachosysDevice(device);
            

            // With a null device only the attached flag changes; serial number, type and version
            // keep their previous values.
            if (device == null)
            {
                DigiVuReaderAttached = false;
                return;
            }
            else
            {
                DigiVuReaderAttached = true;
                Device = device;
                deviceIdentity = device.Identity;
                DeviceSerialNumber = deviceIdentity.SerialNumber.ToString();             

                DeviceType = deviceIdentity.DeviceType.ToString();
                DeviceVersion = device.FirmwareVersion.ToString();
                // LoadTachoFilesModel sets ShowList to true even when it returns no files.
                DigiVuTachoFiles = LoadTachoFilesModel();

                // ShowButtons is only switched on here. An empty list leaves it as it was, and
                // only removal turns it off.
                if (DigiVuTachoFiles.Count > 0)
                {
                    //order the files by downloaded date descending and rebind the collection
                    DigiVuTachoFiles = DigiVuTachoFiles.OrderByDescending(x => x.DownloadDate).ToList();
                    ShowButtons = true;
                    ShowList = true;
                }

                // The plain attached message is sent first, then a status message carrying the
                // serial number and device type just read.
                WeakReferenceMessenger.Default.Send<DigiVuAttachedMessage>(new DigiVuAttachedMessage());
                WeakReferenceMessenger.Default.Send<DigiVuReaderStatusMessage>(new DigiVuReaderStatusMessage(DigiVuReadStatus.DigiVuInserted, "Tachosys Device Detected", DeviceSerialNumber, DeviceType));

                
            }
        }

        /// <summary>
        /// Posts the reader's serial number, firmware version and language version to the
        /// authenticated endpoint. It returns false without any request when device is null. A
        /// non-OK response is logged with a ProblemDetailsReader description and also yields false.
        /// </summary>
        public async Task<bool> IsFirmwareUpgradeAvailable(Device device = null)
        {
            bool bRet = false;
            string urlTail = "TMClient/IsFirmwareUpgradeAvailable";
            if (device != null)
            {

                // The same payload is built in all three firmware methods. Newtonsoft turns each
                // anonymous property into a JSON field of the same name.
                var data = new
                {
                    SerialNumber = device.Identity.SerialNumber.ToString(),
                    FirmwareMajor = device.FirmwareVersion.Major,
                    FirmwareMinor = device.FirmwareVersion.Minor,
                    FirmwareEdition = device.FirmwareVersion.Edition,
                    LanguagesMajor = device.LanguagesVersion.Major,
                    LanguagesMinor = device.LanguagesVersion.Minor
                };

                var json = Newtonsoft.Json.JsonConvert.SerializeObject(data);
                var content = new StringContent(json, Encoding.UTF8, "application/json");

                var response = await _restService.GetRequest(urlTail, "POST", content, useAuth: true).ConfigureAwait(false);
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    // The body is read synchronously through Result, after the awaited request has
                    // already completed.
                    string? data1 = response.Content.ReadAsStringAsync().Result;

                    if (null != data1)
                    {
                        // bool.Parse accepts only "true" or "false", ignoring case and surrounding
                        // spaces. A body such as "\"true\"" with quotes throws FormatException to
                        // the caller.
                        bRet = bool.Parse(data1.ToString());
                    }
                }
                else
                {
                    _logger.Log(LogLevel.Warning,
                        await Helpers.ProblemDetailsReader.DescribeFailureAsync(response, urlTail).ConfigureAwait(false));
                }
            }
            return bRet;
        }

        /// <summary>
        /// Sends the same request as IsFirmwareUpgradeAvailable and returns the body text. It
        /// returns an empty string for a null device or a non-OK response, and Upgrade reads that
        /// empty string as "already upgraded".
        /// </summary>
        public async Task<string> GetFirmwareFileName(Device device)
        {
            string sRet = string.Empty;
            string urlTail = "TMClient/GetFirmwareFileName";
            if (device != null)
            {
                var data = new
                {
                    SerialNumber = device.Identity.SerialNumber.ToString(),
                    FirmwareMajor = device.FirmwareVersion.Major,
                    FirmwareMinor = device.FirmwareVersion.Minor,
                    FirmwareEdition = device.FirmwareVersion.Edition,
                    LanguagesMajor = device.LanguagesVersion.Major,
                    LanguagesMinor = device.LanguagesVersion.Minor
                };

                var json = Newtonsoft.Json.JsonConvert.SerializeObject(data);
                var content = new StringContent(json, Encoding.UTF8, "application/json");

                var response = await _restService.GetRequest(urlTail, "POST", content, useAuth: true).ConfigureAwait(false);
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    string? data1 = response.Content.ReadAsStringAsync().Result;

                    if (null != data1)
                    {
                        // Strips every double quote, so a JSON string body "\"fw.bin\"" becomes
                        // fw.bin.
                        sRet = data1.ToString().Replace("\"","");                        
                    }
                }
                else
                {
                    _logger.Log(LogLevel.Warning,
                        await Helpers.ProblemDetailsReader.DescribeFailureAsync(response, urlTail).ConfigureAwait(false));
                }
            }
            return sRet;
        }

        /// <summary>
        /// Expects a JSON string holding base64 data and writes the decoded bytes to fPath,
        /// replacing any existing file. It returns true only after the write. Bad base64 or file
        /// errors throw to the caller, and Upgrade catches them around its call.
        /// </summary>
        public async Task<bool> GetFirmwareFile(Device device, string fPath)
        {
            string urlTail = "TMClient/GetFirmwareFile";
            bool bRet = false;

            if (device != null)
            {
                var data = new
                {
                    SerialNumber = device.Identity.SerialNumber.ToString(),
                    FirmwareMajor = device.FirmwareVersion.Major,
                    FirmwareMinor = device.FirmwareVersion.Minor,
                    FirmwareEdition = device.FirmwareVersion.Edition,
                    LanguagesMajor = device.LanguagesVersion.Major,
                    LanguagesMinor = device.LanguagesVersion.Minor
                };
                var json = Newtonsoft.Json.JsonConvert.SerializeObject(data);
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                var response = await _restService.GetRequest(urlTail, "POST", content, useAuth: true)
                    .ConfigureAwait(false);
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var fileDataReceived = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    // System.Text.Json unwraps the quoted JSON string, so the base64 text reaches
                    // Convert without its quotes.
                    var base64String = JsonSerializer.Deserialize<string>(fileDataReceived);
                    byte[] fileBytes = Convert.FromBase64String(base64String);
                    File.WriteAllBytes(fPath, fileBytes);
                    bRet = true;
                }
                else
                {
                    _logger.Log(LogLevel.Warning,
                        await Helpers.ProblemDetailsReader.DescribeFailureAsync(response, urlTail).ConfigureAwait(false));
                }
            }

            return bRet;
        }

     

        /// <summary>
        /// Builds the raw file list from the reader's current directory. Only Card and Vu entries
        /// are kept, and the result is an empty list when no reader or directory is available.
        /// </summary>
        public List<TachoFile> LoadTachoFiles()
        {
            List<TachoFile> fileList = new List<TachoFile>();
            // Re-reading the device details first makes the directory reflect status changes made
            // by uploads and deletes.
            tachosysTool?.ReloadDigiDeviceDetails();
          

            if (tachosysTool != null && tachosysTool.DeviceDirectoryList != null)
            {
                List<Tachosys.digiDevice.DirectoryListItem> directoryItemList = tachosysTool.DeviceDirectoryList.ToList();
                foreach (Tachosys.digiDevice.DirectoryListItem directoryItem in directoryItemList)
                {
                    if (directoryItem.Type == Tachosys.digiDevice.Files.Types.Card || directoryItem.Type == Tachosys.digiDevice.Files.Types.Vu)
                    {
                        // DownloadDate is not assigned below, yet LoadTachoFilesModel reads
                        // DownloadDate.Value from each item.
                        TachoFile tachoFile = new TachoFile(directoryItem);

                        tachoFile.FileId = directoryItem.FileID;
                        tachoFile.Name = directoryItem.Name;
                        tachoFile.Blocks = directoryItem.Blocks;
                        tachoFile.Status = directoryItem.Status;
                        tachoFile.DaysOfActivity = directoryItem.DaysOfActivity;
                        // Stored as the enum's name, for example "Vu" or "Card".
                        tachoFile.Type = directoryItem.Type.ToString();
                        tachoFile.Length = directoryItem.Length;

                        fileList.Add(tachoFile);
                    }
                }
            }

            return fileList;
        }

        /// <summary>
        /// New maps to Success, which GetPendingUploadCount and UploadAllFiles treat as "still to
        /// upload". Archived, remote and analysed files map to Warning, and any other value maps to
        /// Error.
        /// </summary>
        private RtStatus GetRtStatusFromFileStatus(Tachosys.digiDevice.Files.Status statusIn)
        {
            switch (statusIn)
            {
                case Tachosys.digiDevice.Files.Status.New:
                    return RtStatus.Success;
                case Tachosys.digiDevice.Files.Status.Archived:
                    return RtStatus.Warning;
                case Tachosys.digiDevice.Files.Status.RemoteArchived:
                    return RtStatus.Warning;
                case Tachosys.digiDevice.Files.Status.Remote:
                    return RtStatus.Warning;
                case Tachosys.digiDevice.Files.Status.Analysed:
                    return RtStatus.Warning;
                default:
                    return RtStatus.Error;
            }

        }

        /// <summary>
        /// Supplies the label shown beside each file. Both Remote and RemoteArchived read "Remote
        /// Archived", and any unmatched value reads "Error", to pair with RtStatus.Error above.
        /// </summary>
        private string GetTextFromFileStatus(Tachosys.digiDevice.Files.Status statusIn)
        {
            switch (statusIn)
            {
                case Tachosys.digiDevice.Files.Status.New:
                    return "New";
                case Tachosys.digiDevice.Files.Status.Archived:
                    return "Archived";
                case Tachosys.digiDevice.Files.Status.RemoteArchived:
                    return "Remote Archived";
                case Tachosys.digiDevice.Files.Status.Remote:
                    return "Remote Archived";
                case Tachosys.digiDevice.Files.Status.Analysed:
                    return "Analysed";
                default:
                    return "Error";
            }

        }

        /// <summary>
        /// Wraps each TachoFile in a view model that is given this service, so per-file actions
        /// call back into Upload, SaveFileToDisk and the delete methods here. DownloadDate.Value
        /// throws InvalidOperationException for a file without a date, and nothing here catches it.
        /// </summary>
        public List<TachoFilesViewModel> LoadTachoFilesModel()
        {
            List<TachoFilesViewModel> tachoFilesList = new List<TachoFilesViewModel>();

            var file = LoadTachoFiles();

            foreach (var item in file)
            {
                tachoFilesList.Add(new TachoFilesViewModel
                    (
                        this,
                        _logger,
                        item.FileId,
                        item.Name,
                        item.Blocks,
                        item.DaysOfActivity,
                        item.DownloadDate.Value,
                        item.Length,
                        GetRtStatusFromFileStatus(item.Status),
                        GetTextFromFileStatus(item.Status),
                        item.Type, 
                        item.Overview,
                        activity: item.DaysOfActivity > 0 ,
                        eventsandfaults: item.EventsFaults,
                        speed: item.speed,
                        technical: item.Technical,
                        vdo: item.VDOAdditional,
                        false
                    ));

            }

            // Set even for an empty result, which is why OnTachosysToolDetected can leave the list
            // visible with no rows.
            ShowList = true;


            return tachoFilesList;
        }
        /// <summary>
        /// Counts list entries still marked Success, that is, New on the device. For example, 5
        /// listed files with 2 New give 2. Any exception is logged and the count stays 0.
        /// </summary>
        public int GetPendingUploadCount()
        {
            int cnt = 0;
            try
            {
                if (DigiVuTachoFiles != null && DigiVuTachoFiles.Count > 0)
                {
                    //get count of new files
                    cnt = DigiVuTachoFiles.Count(f => f.Status.Equals(RtStatus.Success));
                }

            }
            catch (Exception ex)
            {
                _logger.Log(LogLevel.Error, $"Exception thrown in {GetType().Name}.{MethodBase.GetCurrentMethod().Name}. Message: {ex.Message}");
            }

            return cnt;
        }

        /// <summary>
        /// Uploads every file still marked Success and returns how many were confirmed as sent.
        /// Images kept locally are not counted. Each DoUpload replaces DigiVuTachoFiles with a new
        /// list, so the loop keeps walking the list that existed when it began.
        /// </summary>
        public int UploadAllFiles()
        {
            // A DigiVu drop-off is a user-initiated batch: bracket it as one user job.
            using var _job = UserJob.Begin("DigiVu upload all");

            int count = 0;
            foreach (TachoFilesViewModel currentItem in DigiVuTachoFiles.Where(x => x.Status == RtStatus.Success))
            {
                if (DoUpload(currentItem))
                {
                    count = count + 1;
                }
            }
            return count;
        }
        /// <summary>
        /// Deletes one file by id on the device. It returns false without any device call for an id
        /// of 0 or less, or when no reader is attached. The list is not refreshed here.
        /// </summary>
        public bool DeleteFiles(int fileId)
        {
            bool bRet = false;
            try
            {
                if (fileId > 0)
                {
                    if (tachosysTool != null)
                    {
                        // The cast keeps only the low 16 bits of the id, so 65537 would become 1.
                        tachosysTool.DigiDevice.DeleteFile((ushort)fileId);
                        bRet = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure the user is told to press delete again, and false is returned.
                _logger.Log(LogLevel.Error, "Error while deleting files:" + ex.ToString());
                WeakReferenceMessenger.Default.Send(new GenericAlertMessage(RtStatus.Info, "Error while deleting files, please click the delete button again", 3000));
            }

            return bRet;
        }
        /// <summary>
        /// Deletes the file behind a list entry when both the entry and a reader exist. Device
        /// errors are logged and shown as an alert, the same way DeleteFiles handles them.
        /// </summary>
        private bool DoDelete(TachoFilesViewModel currentItem)
        {
            bool bRet = false;
            try
            {
                if (currentItem != null)
                {
                    if (tachosysTool != null)
                    {
                        tachosysTool.DigiDevice.DeleteFile(currentItem.FileId);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Log(LogLevel.Error, "Error while deleting files:" + ex.ToString());
                WeakReferenceMessenger.Default.Send(new GenericAlertMessage(RtStatus.Info, "Error while deleting files, please click the delete button again", 3000));
            }
            return bRet;
        }

        /// <summary>
        /// The returned count is taken from the displayed list before the device call, so it is the
        /// number of files listed, not a figure reported by the device. If the device call throws,
        /// that count is still returned.
        /// </summary>
        public int DeleteAllFiles()
        {
            int count = 0;
            try
            {
                if (tachosysTool != null)
                {
                    count = DigiVuTachoFiles.Count();
                    tachosysTool.DigiDevice.DeleteAllFiles();
                    WeakReferenceMessenger.Default.Send(new GenericAlertMessage(RtStatus.Info, "All files deleted from the digivu", 3000));
                }
            }
            catch (Exception ex)
            {
                _logger.Log(LogLevel.Error, "Error while deleting files:" + ex.ToString());
                WeakReferenceMessenger.Default.Send(new GenericAlertMessage(RtStatus.Info, "Error while deleting files, please click the delete button again", 3000));
            }

            return count;
        }

        /// <summary>
        /// Downloads one file, caches it, sends or stores it, records the activity and then
        /// refreshes the reader state. A missing entry makes First throw InvalidOperationException,
        /// and a null item or reader causes a NullReferenceException. Both end in the catch below,
        /// which alerts and returns false.
        /// </summary>
        private bool DoUpload(TachoFilesViewModel currentItem)
        {
            bool bRet = false;

            // An empty company code is sent when the preference is missing.
            string compCode = _prefrencesService.Get("CompCode", ""); 
            try
            {
               
                    var directoryListing = tachosysTool.DeviceDirectoryList.Where(x => x.FileID == currentItem.FileId).First();
                    if (directoryListing != null)
                    {
                        if (tachosysTool != null)
                        {
                            var data = tachosysTool.DigiDevice.DownloadFile(directoryListing);
                            // The file name comes from the parsed image and the directory's
                            // download date. A null DownloadDate makes the cast throw.
                            var fileName = new TachographFile(data).GetFileName((DateTime)directoryListing.DownloadDate);

                            _logger.Log(LogLevel.Information, "Filename:" + fileName);
                            if (fileName == null)
                                fileName = directoryListing.Name;

                            // Remember the image independently of Saved/Retained so "Save File"
                            // can still write what the user clicked even after a download.
                            CacheDownloadedFile(directoryListing.FileID, fileName, data);

                            string fileType;
                            string cardOrRegNo;
                            // VU images are identified by the directory Name and cards by their
                            // Identification. Any other type returns false before sending,
                            // although the image has already been cached above.
                            if (directoryListing.Type == Tachosys.digiDevice.Files.Types.Vu)
                            {
                                fileType = "VU";
                                cardOrRegNo = directoryListing.Name;
                            }
                            else if (directoryListing.Type == Tachosys.digiDevice.Files.Types.Card)
                            {
                                fileType = "Card";
                                cardOrRegNo = directoryListing.Identification.ToString();
                            }
                            else
                            {
                                return false;
                            }

                            // Archive on the device only once the image is safe: confirmed by
                            // the fleet, or stored locally when the fleet is unreachable.
                            var outcome = SendArchiveOrPersist(compCode, cardOrRegNo, fileName, data, fileType,
                                archiveOnDevice: () => tachosysTool.DigiDevice.FileStatus(
                                    directoryListing.FileID, Status.Archived));

                            // Recorded for both the Sent and the Retained outcome, since it runs
                            // after every send attempt.
                            _activityLogService?.Record(directoryListing.Type == Tachosys.digiDevice.Files.Types.Vu
                                    ? TMClientWPF.Models.ActivityLogKind.VuDownload
                                    : TMClientWPF.Models.ActivityLogKind.Card,
                                directoryListing.Type == Tachosys.digiDevice.Files.Types.Vu
                                    ? "VU download — " + cardOrRegNo
                                    : "Read card — " + cardOrRegNo,
                                "via DigiVu");

                            // Re-reading the reader makes a newly archived file show as Warning.
                            // It also resends the attached messages and replaces DigiVuTachoFiles.
                            OnTachosysToolDetected(tachosysTool.DigiDevice);

                            // Only Sent counts as success. An image kept in the local database
                            // returns false here.
                            bRet = outcome == DigiVuReadOutcome.Sent;
                       
                        return bRet;
                    }


                }
            }
            catch (Exception ex)
            {
                // The alert asks for a retry of Upload All, even when this was a single-file
                // upload.
                _logger.Log(LogLevel.Error, "Error while uploading files:" + ex.ToString());
                WeakReferenceMessenger.Default.Send(new GenericAlertMessage(RtStatus.Info, "Error while uploading files, please click the Upload All button again", 3000));
            }
            return bRet;
        }
        
        /// <summary>
        /// Ship one downloaded image and, only once it is safe, archive it on the device.
        /// If the fleet confirms the image it is archived on the device; otherwise it is
        /// stored locally and nothing is archived.
        /// </summary>
        internal DigiVuReadOutcome SendArchiveOrPersist(
            string compCode, string cardOrRegNo, string fileName, byte[] fileData,
            string fileType, Action archiveOnDevice)
        {
            // An exception here means "the fleet was unreachable", and the image must
            // still be kept on the machine.
            bool sent;
            // Result blocks until the post finishes. A faulted task surfaces as an exception,
            // which the catch turns into a failed send.
            try
            {
                sent = _tachomasterApiService.PostToTGM(compCode, fileName, fileData).Result;
            }
            catch (Exception ex)
            {
                _logger.Log(LogLevel.Warning,
                    $"DigiVu: sending '{fileName}' to TGM raised; treating it as a failed send and keeping it locally. {ex.Message}");
                sent = false;
            }

            if (sent)
            {
                // Sent means safe. A failure to mark it archived on the device is only
                // tidying — the image is already with the fleet, so log it and move on;
                // the file simply shows as new again next time the reader is opened.
                try
                {
                    archiveOnDevice();
                }
                catch (Exception ex)
                {
                    _logger.Log(LogLevel.Error,
                        $"DigiVu: '{fileName}' was sent to TGM but archiving it on the device failed; " +
                        $"it will stay visible as new (a benign re-read/duplicate risk). {ex.Message}");
                }

                return DigiVuReadOutcome.Sent;
            }

            // Reached when the post returned false or threw. For example, when PostToTGM returns
            // false, archiveOnDevice never runs and the outcome is Retained.
            PersistUnsentImage(compCode, cardOrRegNo, fileName, fileData, fileType);
            return DigiVuReadOutcome.Retained;
        }

        // Store the unsent image locally. No-ops when the same image is already
        // held unsent, so re-opening the reader does not store another copy.
        private void PersistUnsentImage(string compCode, string cardOrRegNo, string fileName, byte[] fileData, string fileType)
        {
            // The check is given company code, file name and file type, not the bytes, so any
            // image matching all three is treated as already stored.
            if (_databaseService.UnsentImageExists(compCode, fileName, fileType))
            {
                _logger.Log(LogLevel.Information,
                    $"DigiVu: '{fileName}' already has an unsent local copy; not storing a duplicate.");
                return;
            }

            // The source is labelled "DigiVu". The registration or card text goes in as the first
            // argument.
            _databaseService.TrySaveToLocalDb(cardOrRegNo, fileData, fileName, fileType, "DigiVu", null, false);
        }

        // Remember a downloaded image independently of whether it was sent or kept,
        // so "Save File" works after a successful download too. Emptied when the
        // device leaves.
        //
        // Keyed by FileID. The cache is bounded (MaxCachedFiles) and the current file
        // is never evicted, so it cannot be pushed out by the files downloaded alongside it.
        internal void CacheDownloadedFile(int fileId, string fileName, byte[] fileData)
        {
            // For example, with 64 ids held, re-caching id 7 only moves 7 to the end, while
            // caching a new id 99 first evicts the oldest id, so the count stays at 64. Reads
            // through TryGetDownloadedImage do not change the order.
            if (_downloadedFiles.ContainsKey(fileId))
            {
                // LinkedList.Remove with a value searches the list, which holds at most 64 nodes.
                _downloadedOrder.Remove(fileId);
            }
            else if (_downloadedFiles.Count >= MaxCachedFiles && _downloadedOrder.First != null)
            {
                int evict = _downloadedOrder.First.Value;
                _downloadedOrder.RemoveFirst();
                _downloadedFiles.Remove(evict);
            }

            // A reused FileID replaces the earlier name and bytes.
            _downloadedFiles[fileId] = new DownloadedFile(fileName, fileData);
            _downloadedOrder.AddLast(fileId);
        }

        // Called when the device is removed so stale bytes for a reused FileID
        // can never leak into a different drive's tachograph file.
        internal void ClearDownloadedFileCache()
        {
            // Both collections are emptied together to keep their key sets identical.
            _downloadedFiles.Clear();
            _downloadedOrder.Clear();
        }

        // Looks up a cached image and its .ddd file name.
        internal bool TryGetDownloadedImage(int fileId, out string? defaultFileName, out byte[]? fileData)
        {
            // The returned name is converted to .ddd, while the bytes are returned exactly as
            // cached.
            if (_downloadedFiles.TryGetValue(fileId, out var cached) && cached.Bytes != null)
            {
                defaultFileName = ToDddFileName(cached.FileName);
                fileData = cached.Bytes;
                return true;
            }

            defaultFileName = null;
            fileData = null;
            return false;
        }

        /// <summary>
        /// Writes only an image that is already cached and never contacts the device. It overwrites
        /// any file at path, and IO exceptions reach the caller, which SaveFileToDisk catches.
        /// </summary>
        internal bool WriteImageToPath(int fileId, string path)
        {
            if (!TryGetDownloadedImage(fileId, out _, out var fileData) || fileData == null)
            {
                return false;
            }

            File.WriteAllBytes(path, fileData);
            return true;
        }

        // Always save as .ddd
        private static string ToDddFileName(string? fileName)
        {
            // A blank name becomes tachograph.ddd. Otherwise the extension is replaced or added,
            // so "abc.V1B" becomes "abc.ddd" and "abc" becomes "abc.ddd".
            if (string.IsNullOrWhiteSpace(fileName))
                return "tachograph.ddd";
            return Path.ChangeExtension(fileName, ".ddd");
        }

        /// <summary>
        /// Always downloads the file from the reader again, even if it is cached. The dialog is
        /// offered the raw image name and defaults to the .ddd extension. Errors from the lookup or
        /// download occur before the try and go to the caller.
        /// </summary>
        public bool SaveFileToDisk(int fileId)
        {
            var dirInfo = tachosysTool.DeviceDirectoryList.Where(x => x.FileID == fileId).First();


            var data = tachosysTool.DigiDevice.DownloadFile(dirInfo);

            var filename = new TachographFile(data).GetFileName((DateTime)dirInfo.DownloadDate);
            if (filename == null)
                filename = dirInfo.Name;

            SaveFileDialog sfd = new()
            {
                FileName = filename,
                DefaultExt = ".ddd",
                Filter = "Tacho file (*.ddd)|*.ddd|All files (*.*)|*.*"
            };

            // Remember the just-downloaded image before prompting, so the write
            // below works without a second device round-trip.
            CacheDownloadedFile(dirInfo.FileID, filename, data);

            // ShowDialog returns a nullable bool, so both false and null count as cancel. The
            // image stays cached in that case.
            if (sfd.ShowDialog() != true)
            {
                return false;
            }

            try
            {
                // Writes the bytes cached just above under whatever path the user chose.
                return WriteImageToPath(fileId, sfd.FileName);
            }
            catch (Exception ex)
            {
                _logger.Log(LogLevel.Error, $"Exception thrown in {GetType().Name}.{MethodBase.GetCurrentMethod().Name}. Message: {ex.Message}");
                WeakReferenceMessenger.Default.Send(new GenericAlertMessage(RtStatus.Error, "Could not save the file. Please try again.", 3000));
                return false;
            }
        }

        /// <summary>
        /// Sets the Remote status first, then the combined RemoteArchived and Remote flags, and
        /// finally re-reads the reader so the list shows the new status.
        /// </summary>
        private void SetFileAcrhived(DirectoryListItem item)
        {
            var status = Status.RemoteArchived | Status.Remote;
            tachosysTool.DigiDevice.FileStatus(item.FileID, Status.Remote);
            tachosysTool.DigiDevice.FileStatus(item.FileID, status);
            OnTachosysToolDetected(tachosysTool.DigiDevice);
        }

        /// <summary>
        /// FirstOrDefault gives null for an unknown id. DoUpload then fails inside its try and
        /// returns false after showing an alert.
        /// </summary>
        public bool Upload(int fileId)
        {
            var currentItem = DigiVuTachoFiles.Where(x => x.FileId == fileId).FirstOrDefault();

            return DoUpload(currentItem);

        }
        /// <summary>
        /// Runs the whole upgrade synchronously: get the file name, download the file, check its
        /// version and validity, back up, upload, restore, wait for the reboot, delete the uploaded
        /// file and reload. It returns true only when every step completes. UpgradeMsg stays
        /// unchanged when the checksum, the serial check or the version comparison stops the flow.
        /// </summary>
        public bool Upgrade()
        {
            // Bracketed as a user job so an upgrade failure names the action.
            using var _job = UserJob.Begin("DigiVu firmware upgrade");

            bool bRet = false;
            try
            {
                // A null reader throws here. The outer catch then puts the exception message and
                // stack trace into UpgradeMsg.
                Filename = GetFirmwareFileName(tachosysTool.DigiDevice).Result;
                if (string.IsNullOrEmpty(Filename))
                {
                    _logger.Log(LogLevel.Information, "Firmware already upgraded");
                    UpgradeMsg = "Firmware already upgraded";
                    return bRet;
                }
                
                string upgradeFile = Path.Combine(_directoryService.GetDigiVuFirmwareUpgradesDirectory(), Filename);

                _logger.Log(LogLevel.Information, "Filename and location from  GetAppDataDirectoryFilePath" + upgradeFile);


                if (string.IsNullOrEmpty(upgradeFile))
                {
                    _logger.Log(LogLevel.Error, "Firmware upgrade file not available, upgrade not possible for now");
                    UpgradeMsg = "Firmware upgrade file not available, upgrade not possible for now";
                    return bRet;
                }

                try
                {
                    // Download errors end the upgrade with false, and UpgradeMsg keeps its
                    // previous text. A false result from GetFirmwareFile does not stop the flow,
                    // which goes on to read whatever is at upgradeFile.
                    if (GetFirmwareFile(tachosysTool.DigiDevice,upgradeFile).Result)
                    {
                        _logger.Log(LogLevel.Information, "Digivu firmware file saved at " + upgradeFile);
                    }
                }
               
                catch (Exception ex)
                {
                    _logger.Log(LogLevel.Error, "Error while writing file");
                    _logger.Log(LogLevel.Error, ex.Message);
                    return bRet;
                }

                // Parses the file just written so its version, checksum and allowance can be
                // checked before anything is sent to the device.
                Tachosys.digiDevice.Files.Firmware firmware = new Tachosys.digiDevice.Files.DeviceFile(upgradeFile).Firmware;

                _logger.Log(LogLevel.Information, "Start upgrade");
                WeakReferenceMessenger.Default.Send(new Messages.DigiVuFirmwareUpgradingMessage());
                //Device is Attached
                WeakReferenceMessenger.Default.Send(new DigiVuReaderStatusMessage(DigiVuReadStatus.DigiVuFirmwareUpgrading, "Started firmware upgrade", deviceIdentity.SerialNumber, DeviceType));

                // An equal version is reported as already upgraded before the checksum is even
                // examined.
                if (tachosysTool != null && tachosysTool.DigiDevice.FirmwareVersion == firmware.FirmwareVersion)
                {
                    UpgradeMsg = "Firmware is already upgraded to:" + firmware.FirmwareVersion.ToString();
                    WeakReferenceMessenger.Default.Send(new DigiVuReaderStatusMessage(DigiVuReadStatus.DigiVuFirmwareUpgrading, "Firmware is already upgraded to: " + firmware.FirmwareVersion.ToString(), deviceIdentity.SerialNumber, DeviceType));
                    _logger.Log(LogLevel.Warning, "Firmware is already upgraded to:" + firmware.FirmwareVersion.ToString());
                    return bRet;
                }


                // The checksum and the serial-specific allowance must both pass.
                if (firmware.IsChecksumCorrect() == true && firmware.IsUpgradeAllowed(deviceIdentity.SerialNumber) == true)
                {
                    // Only a strictly newer version proceeds. An older file falls through silently
                    // and returns false.
                    if (tachosysTool != null && firmware.FirmwareVersion > tachosysTool.DigiDevice.FirmwareVersion)
                    {
                        _logger.Log(LogLevel.Information, "Backup");

                        WeakReferenceMessenger.Default.Send(new DigiVuReaderStatusMessage(DigiVuReadStatus.DigiVuFirmwareUpgrading, "DigiVu back-up started", deviceIdentity.SerialNumber, DeviceType));
                        // The back-up runs before the upload, and Restore below is given the
                        // number that the upload returns.
                        tachosysTool.DigiDevice.Backup();
                        WeakReferenceMessenger.Default.Send(new DigiVuReaderStatusMessage(DigiVuReadStatus.DigiVuFirmwareUpgrading, "DigiVu back-up completed", deviceIdentity.SerialNumber, DeviceType));

                        _logger.Log(LogLevel.Information, "Upload new firmware");
                        WeakReferenceMessenger.Default.Send(new DigiVuReaderStatusMessage(DigiVuReadStatus.DigiVuFirmwareUpgrading, "DigiVu new firmware upload - started", DeviceSerialNumber, DeviceType));
                        // The handle returned by the upload is narrowed to a byte and reused by
                        // both Restore and DeleteFile below.
                        byte uploadNumber = (byte)tachosysTool.DigiDevice.UploadFile(upgradeFile);
                        WeakReferenceMessenger.Default.Send(new DigiVuReaderStatusMessage(DigiVuReadStatus.DigiVuFirmwareUpgrading, "DigiVu new firmware upload - completed", DeviceSerialNumber, DeviceType));

                        _logger.Log(LogLevel.Information, "Restore");
                        WeakReferenceMessenger.Default.Send(new DigiVuReaderStatusMessage(DigiVuReadStatus.DigiVuFirmwareUpgrading, "DigiVu restore - started", DeviceSerialNumber, DeviceType));
                        tachosysTool.DigiDevice.Restore(uploadNumber);
                        WeakReferenceMessenger.Default.Send(new DigiVuReaderStatusMessage(DigiVuReadStatus.DigiVuFirmwareUpgrading, "DigiVu restore - completed", DeviceSerialNumber, DeviceType));

                        _logger.Log(LogLevel.Information, "Wait for reboot");
                        WeakReferenceMessenger.Default.Send(new DigiVuReaderStatusMessage(DigiVuReadStatus.DigiVuFirmwareUpgrading, "DigiVu - reboot - started", DeviceSerialNumber, DeviceType));
                        // Blocks this thread until the reader comes back or the 120 limit passes.
                        tachosysTool.WaitForReboot(120);
                        WeakReferenceMessenger.Default.Send(new DigiVuReaderStatusMessage(DigiVuReadStatus.DigiVuFirmwareUpgrading, "DigiVu - reboot - completed", DeviceSerialNumber, DeviceType));

                        _logger.Log(LogLevel.Information, "Remove upgrade file");
                        WeakReferenceMessenger.Default.Send(new DigiVuReaderStatusMessage(DigiVuReadStatus.DigiVuFirmwareUpgrading, "DigiVu remove upgrade file - started", DeviceSerialNumber, DeviceType));
                        tachosysTool.DigiDevice.DeleteFile(uploadNumber);
                        WeakReferenceMessenger.Default.Send(new DigiVuReaderStatusMessage(DigiVuReadStatus.DigiVuFirmwareUpgrading, "DigiVu remove upgrade file - completed", DeviceSerialNumber, DeviceType));

                        _logger.Log(LogLevel.Information, "Reload device details");
                        WeakReferenceMessenger.Default.Send(new DigiVuReaderStatusMessage(DigiVuReadStatus.DigiVuFirmwareUpgrading, "DigiVu reload device details - started", DeviceSerialNumber, DeviceType));
                        // Re-reading the details here updates the wrapper only. The version
                        // properties of this service are not refreshed.
                        tachosysTool.ReloadDigiDeviceDetails();
                        WeakReferenceMessenger.Default.Send(new DigiVuReaderStatusMessage(DigiVuReadStatus.DigiVuFirmwareUpgrading, "DigiVu reload device details - completed", DeviceSerialNumber, DeviceType));

                        _logger.Log(LogLevel.Information, "Complete");
                        WeakReferenceMessenger.Default.Send(new DigiVuReaderStatusMessage(DigiVuReadStatus.DigiVuFirmwareUpgrading, "DigiVu - firmware - completed", DeviceSerialNumber, DeviceType));
                        UpgradeMsg = "Firmware upgrade completed";
                        bRet = true;
                    }
                }



            }
            catch (Exception ex)
            {
                _logger.Log(LogLevel.Error, "ERROR");
                _logger.Log(LogLevel.Error, ex.Message);

                // The message includes the stack trace along with the exception message.
                UpgradeMsg = string.Format("Error: DigiVU Upgrade \n {0} : {1}", ex.Message, ex.StackTrace);
                bRet = false;
            }
            return bRet;
        }

        #region digivu polling
        /// <summary>
        /// Start the Poll events to Listen for USB device attached
        /// </summary>
        public void Start()
        {
            // Returns immediately once _closed is true, so no poller is started.
            if (_closed)
                return;

            // Cancel-and-replace (rather than an "already running" guard) so a
            // restart after Stop() still gets a live, cancellable poller.
            if (DigiVuPoll != null)
            {
                // The old loop sees the cancellation at its next check, because its WaitOne
                // returns as soon as the token is cancelled.
                _listenerCancelTokenSource.Cancel();
                Task.Delay(1000);
            }

            // Each start gets its own source, so a Stop issued later cancels only the newest loop.
            _listenerCancelTokenSource = new CancellationTokenSource();

            var ct = _listenerCancelTokenSource.Token;

            // The loop holds a thread-pool thread for its whole lifetime. If the token is already
            // cancelled, StartNew does not run the delegate at all.
            DigiVuPoll = Task.Factory.StartNew(() =>
            {
                CheckDigVuReader(ct);

            }, ct);
        }

        /// <summary>
        /// Only signals cancellation and returns without waiting for the loop to finish.
        /// </summary>
        public void Stop()
        {
            _listenerCancelTokenSource?.Cancel();
        }

        /// <summary>
        /// Because Stop has already cancelled the token, Start then simply replaces the source and
        /// the task.
        /// </summary>
        public void Restart()
        {
            Stop();
            Start();
        }


        /// <summary>
        /// Fires an event only on a change of state. If the previous state was false and the check
        /// now returns true, VUToolDetected is raised; true then false raises VUToolRemoved, and an
        /// unchanged state raises nothing. Handlers run on this background thread. When
        /// ListenVUDevice is false, each pass only waits.
        /// </summary>
        private void CheckDigVuReader(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                try
                {

                    
                        if (ListenVUDevice)
                        {
                            // The previous state is read before CheckVUDeviceConnected runs, so
                            // the two values can be compared.
                            bool connected = vuDevice.DeviceConnected;

                            if (vuDevice.CheckVUDeviceConnected())
                            {
                                if (!connected)
                                    OnVUToolDetected();
                            }
                            else
                            {
                                if (connected)
                                    OnVUToolRemoved();
                            }
                        }
                    

                }
                catch (Exception ex)
                {
                    _logger.Log(LogLevel.Error, $"Exception thrown in {GetType().Name}.{MethodBase.GetCurrentMethod().Name}. Message: {ex.Message}");
                }
                finally
                {
                    // Waits the full interval unless the token is cancelled, in which case the
                    // while condition then ends the loop.
                    token.WaitHandle.WaitOne(PollInterval);
                }

            }
        }
       
        /// <summary>
        /// Kills every process with that name and returns true if at least one was killed. An
        /// exception, for example access denied, is logged and gives false even when earlier
        /// processes were already killed.
        /// </summary>
        public bool ShutdownDigiConnect()
        {
            try
            {//Check if process exists  
                var num = 0;
                // GetProcessesByName takes the name without the .exe extension.
                Process[] processes = Process.GetProcessesByName("digiconnect");
                foreach (var p in processes)
                {
                    p.Kill();
                    num++;
                }

                return num > 0;
            }
            catch (Exception ex)
            {
                _logger.Log(LogLevel.Error, $"Exception thrown in {GetType().Name}.{MethodBase.GetCurrentMethod().Name}. Message: {ex.Message}");
            }

            return false;
        }

        #endregion
        #region VU Device monitor
        /// <summary>
        /// Raised from the poll thread on each change of the VU state.
        /// </summary>
        public event EventHandler VUToolDetected;
        public event EventHandler VUToolRemoved;

        protected void OnVUToolDetected()
        {
            _logger.Log(LogLevel.Information, "VU Tool - Detected");
            VUToolDetected?.Invoke(this, new EventArgs());
        }
        protected void OnVUToolRemoved()
        {
            _logger.Log(LogLevel.Information, "VU Tool - Removed");
            VUToolRemoved?.Invoke(this, new EventArgs());
        }

        private void DigiDevices_DeviceDisconnected(object sender, DeviceConnectionEventArgs e)
        {
            OnTachosysToolRemoved();
        }
        /// <summary>
        /// Drops the reader and resets all shown state. The file list is cleared in place rather
        /// than replaced, and the image cache is emptied. Messages go out last, so receivers see
        /// the cleared values.
        /// </summary>
        protected void OnTachosysToolRemoved()
        {
            _logger.Log(LogLevel.Information, "Tachosys Tool - Removed");
           
            // Drop the last reader's handle.
            tachosysTool = null;
            Device = null;

            DeviceSerialNumber = "No device detected";
            DeviceType = string.Empty;
            DigiVuReaderAttached = false;
            DigiVuTachoFiles.Clear();            
            // Images kept for "Save File" refer to the device that just left.
            ClearDownloadedFileCache();
            ShowButtons = false;
            ShowList = false;
            ShowConfig = false;


            WeakReferenceMessenger.Default.Send(new DigiVuReaderStatusMessage(DigiVuReadStatus.DigiVuNotInserted, "No device detected", DeviceSerialNumber, DeviceType));
            WeakReferenceMessenger.Default.Send(new DigiVuRemovedMessage());
        }

        /// <summary>
        /// Works like ShutdownDigiConnect for a different process name, which contains a space.
        /// </summary>
        public bool ShutdownDigiAuthenticate()
        {
            try
            {//Check if process exists  
                var num = 0;
                Process[] processes = Process.GetProcessesByName("digiCentral Authenticate");
                foreach (var p in processes)
                {
                    p.Kill();
                    num++;
                }

                return num > 0;
            }
            catch (Exception ex)
            {
                _logger.Log(LogLevel.Error, $"Exception thrown in {GetType().Name}.{MethodBase.GetCurrentMethod().Name}. Message: {ex.Message}");
            }

            return false;
        }
        #endregion


        /// <summary>
        /// Switches the view to configuration, creates a new view model and fills it from the
        /// reader's settings. Without a reader the NullReferenceException is logged and the view
        /// model is returned with its initial values. It also caches config, which
        /// SaveConfiguration needs.
        /// </summary>
        public DigiVuConfigViewModel GetConfiguration()
        {

            ShowConfig = true;
            ShowList = false;
            digiVuConfigVM = new DigiVuConfigViewModel(this, _alertService, _logger);


            try
            {
                // config must be set before DeviceConfigurationGet, which reads properties from
                // this object.
                config = tachosysTool.DigiDevice.DeviceConfiguration;

                if (tachosysTool.DigiDevice != null)
                {

                    DownloadControl downloadControl = tachosysTool.DeviceConfigurationGet<DownloadControl>("DownloadControl");
                    if (downloadControl != null)
                    {
                        // When DownloadControl is missing, nothing below runs and the view model
                        // keeps its initial values.
                        StandardDownloadProfile stndDwnld = tachosysTool.DeviceConfigurationGet<StandardDownloadProfile>("StandardDownloadProfile");

                        // The library's Bit values are cast to bool for the view model.
                        digiVuConfigVM.VehicleUnitSelected = (bool)downloadControl.Standard;
                        digiVuConfigVM.OverviewSelected = true;


                        //Activity
                        digiVuConfigVM.ActivitiesSelected = stndDwnld.Trep02 != VUDownloadOptions.TREP02.NO;
                        // Named TREP02 values select one activity mode, and any other value is
                        // treated as a number of days. For example, a raw value of 28 selects the
                        // last-days option with ActLastDays set to 28. SaveConfiguration reverses
                        // this by casting the day count back.
                        switch (stndDwnld.Trep02) //This is the date range area
                        {
                            case VUDownloadOptions.TREP02.NO:
                                digiVuConfigVM.ActAllSelected = false;
                                digiVuConfigVM.ActSinceLastSelected = false;
                                digiVuConfigVM.ActLastDaysSelected = false;
                                break;

                            case VUDownloadOptions.TREP02.CR_SINCE_LAST_DOWNLOAD:
                                digiVuConfigVM.ActSinceLastSelected = true;
                                break;

                            case VUDownloadOptions.TREP02.VDO_SINCE_LAST_DOWNLOAD:
                                digiVuConfigVM.ActVULastSelected = true;
                                break;
                            case VUDownloadOptions.TREP02.DATE_RANGE:
                                digiVuConfigVM.ActRangeSelected = true;
                                break;
                            case VUDownloadOptions.TREP02.ALL:
                                digiVuConfigVM.ActAllSelected = true;
                                break;
                            default:
                                digiVuConfigVM.ActLastDaysSelected = true;
                                digiVuConfigVM.ActLastDays = (int)stndDwnld.Trep02;
                                break;
                        }
                        DateRange dateRange = tachosysTool.DeviceConfigurationGet<DateRange>("DateRange");


                        if (dateRange != null)
                        {
                            TimeReal dtSt = dateRange.Start;
                            TimeReal dtEd = dateRange.End;

                            // A start or end at MinValue or MaxValue is shown as today's date.
                            if (dtSt == TimeReal.MinValue || dtSt == TimeReal.MaxValue)
                            {
                                dtSt = (TimeReal)DateTime.Now.Date;
                            }

                            if (dtEd == TimeReal.MinValue || dtEd == TimeReal.MaxValue)
                            {
                                dtEd = (TimeReal)DateTime.Now.Date;
                            }
                            digiVuConfigVM.StartRange = (DateTime)dtSt;
                            digiVuConfigVM.EndRange = (DateTime)dtEd;

                        }
                        // Each option is on when its code appears anywhere in TREPs.
                        // SaveConfiguration packs the chosen codes into a 4-byte array.
                        digiVuConfigVM.EventsFaultsSelected = Array.IndexOf(stndDwnld.TREPs, (byte)VUDownloadOptions.TREP.EVENTSANDFAULTS) >= 0;
                        digiVuConfigVM.SpeedSelected = Array.IndexOf(stndDwnld.TREPs, (byte)VUDownloadOptions.TREP.SPECIFICCONDITIONS) >= 0;
                        digiVuConfigVM.TechnicalDataSelected = Array.IndexOf(stndDwnld.TREPs, (byte)VUDownloadOptions.TREP.TECHNICALDATA) >= 0;
                        digiVuConfigVM.DriverCardSelected = (bool)downloadControl.DriverCard;
                        digiVuConfigVM.VdoDataSelected = (bool)downloadControl.Special;


                    }
                }

            }
            catch (Exception ex)
            {
                _logger.Log(LogLevel.Error, $"Exception thrown in {GetType().Name}.{MethodBase.GetCurrentMethod().Name}. Message: {ex.Message}");
            }

            return digiVuConfigVM;
        }
        /// <summary>
        /// Writes the view model back using one of two layouts, depending on whether the cached
        /// configuration has DownloadControl. It needs GetConfiguration to have run, since it reads
        /// config and digiVuConfigVM. Nothing here catches exceptions, so a null DateRange or a
        /// missing reader throws to the caller.
        /// </summary>
        public void SaveConfiguration()
        {
            if (tachosysTool.DigiDevice != null)
            {
                DownloadControl downloadControl = tachosysTool.DeviceConfigurationGet<DownloadControl>("DownloadControl");
                if (downloadControl != null)
                {
                    downloadControl.Standard = (Tachosys.System.Bit)digiVuConfigVM.VehicleUnitSelected;
                    downloadControl.DriverCard = (Tachosys.System.Bit)digiVuConfigVM.DriverCardSelected;
                    downloadControl.Special = (Tachosys.System.Bit)digiVuConfigVM.VdoDataSelected;


                    StandardDownloadProfile stndDwnld = tachosysTool.DeviceConfigurationGet<StandardDownloadProfile>("StandardDownloadProfile");

                    DateRange dateRange = tachosysTool.DeviceConfigurationGet<DateRange>("DateRange");
                    // The date range is stored whatever activity mode is chosen.
                    dateRange.Start = (TimeReal)digiVuConfigVM.StartRange;
                    dateRange.End = (TimeReal)digiVuConfigVM.EndRange;

                    // When several options are true, the first match wins, in this order: since
                    // last download, VU last, range, all, then last days. For example, since-last
                    // and all both true store CR_SINCE_LAST_DOWNLOAD.
                    if (digiVuConfigVM.ActivitiesSelected)
                    {
                        if (digiVuConfigVM.ActSinceLastSelected)
                        {
                            stndDwnld.Trep02 = VUDownloadOptions.TREP02.CR_SINCE_LAST_DOWNLOAD;
                        }
                        else if (digiVuConfigVM.ActVULastSelected)
                        {
                            stndDwnld.Trep02 = VUDownloadOptions.TREP02.VDO_SINCE_LAST_DOWNLOAD;
                        }
                        else if (digiVuConfigVM.ActRangeSelected)
                        {
                            stndDwnld.Trep02 = VUDownloadOptions.TREP02.DATE_RANGE;
                        }
                        else if (digiVuConfigVM.ActAllSelected)
                        {
                            stndDwnld.Trep02 = VUDownloadOptions.TREP02.ALL;
                        }
                        else
                        {
                            stndDwnld.Trep02 = (VUDownloadOptions.TREP02)digiVuConfigVM.ActLastDays;
                        }
                    }
                    else
                    {
                        stndDwnld.Trep02 = VUDownloadOptions.TREP02.NO;
                    }

                    // Chosen codes are packed from index 0 and unused slots stay 0. For example,
                    // speed and technical selected give SPECIFICCONDITIONS, TECHNICALDATA, 0, 0.
                    int i = 0;
                    byte[] trep =  new byte[4];
                    if (digiVuConfigVM.EventsFaultsSelected)
                    {
                        trep[i] = (byte)VUDownloadOptions.TREP.EVENTSANDFAULTS;
                        i++;
                    }
                    if (digiVuConfigVM.SpeedSelected)
                    {
                        trep[i] = (byte)VUDownloadOptions.TREP.SPECIFICCONDITIONS;
                        i++;
                    }
                    if (digiVuConfigVM.TechnicalDataSelected)
                    {
                        trep[i] = (byte)VUDownloadOptions.TREP.TECHNICALDATA;
                        i++;
                    }
                    stndDwnld.TREPs = trep;


                    if (tachosysTool != null)
                    {

                        // These setters change only the cached config. The reader is updated when
                        // config is assigned to DeviceConfiguration below.
                        DeviceConfigurationSet("DownloadControl", downloadControl);
                        DeviceConfigurationSet("DateRange", dateRange);
                        DeviceConfigurationSet("StandardDownloadProfile", stndDwnld);

                    }
                    tachosysTool.DigiDevice.DeviceConfiguration = config;
                }
                else
                {

                    // This branch uses the custom VU download options instead of a download
                    // profile.
                    VUDownloadOptions? vuDwnldOpts = null;
                    vuDwnldOpts = tachosysTool.DigiDevice.VUDownloadOptions;
                    vuDwnldOpts.Custom.TREP03 = (Tachosys.System.Bit)digiVuConfigVM.EventsFaultsSelected;
                    vuDwnldOpts.Custom.TREP04 = (Tachosys.System.Bit)digiVuConfigVM.SpeedSelected;
                    // TREP05 is always set, whatever TechnicalDataSelected holds.
                    vuDwnldOpts.Custom.TREP05 = (Tachosys.System.Bit)true;
                    if (digiVuConfigVM.ActivitiesSelected)
                    {
                        if (digiVuConfigVM.ActSinceLastSelected)
                        {
                            vuDwnldOpts.Custom.TREP02 = VUDownloadOptions.TREP02.CR_SINCE_LAST_DOWNLOAD;
                        }
                        else if (digiVuConfigVM.ActVULastSelected)
                        {
                            vuDwnldOpts.Custom.TREP02 = VUDownloadOptions.TREP02.VDO_SINCE_LAST_DOWNLOAD;
                        }
                        else if (digiVuConfigVM.ActRangeSelected)
                        {
                            vuDwnldOpts.Custom.TREP02 = VUDownloadOptions.TREP02.DATE_RANGE;
                        }
                        else if (digiVuConfigVM.ActAllSelected)
                        {
                            vuDwnldOpts.Custom.TREP02 = VUDownloadOptions.TREP02.ALL;
                        }
                        else
                        {
                            vuDwnldOpts.Custom.TREP02 = (VUDownloadOptions.TREP02)digiVuConfigVM.ActLastDays;
                        }
                    }
                    else
                    {
                        vuDwnldOpts.Custom.TREP02 = VUDownloadOptions.TREP02.NO;
                    }

                    // The date range is written only for the date-range mode, and directly through
                    // the device's VUDownloadOptions property.
                    if (vuDwnldOpts.Custom.TREP02 == VUDownloadOptions.TREP02.DATE_RANGE)
                    {
                        tachosysTool.DigiDevice.VUDownloadOptions.DownloadDateRange.Start = (TimeReal)digiVuConfigVM.StartRange;
                        tachosysTool.DigiDevice.VUDownloadOptions.DownloadDateRange.End = (TimeReal)digiVuConfigVM.EndRange;
                    }


                    // Driver card and VDO choices are kept as flags: each one sets its bit with OR
                    // or clears it by AND with the complement, leaving the other bits untouched.
                    ExtendedOptions exOptions = tachosysTool.DeviceConfigurationGet<ExtendedOptions>("ExtendedOptions");

                    if (digiVuConfigVM.DriverCardSelected)
                    {
                        exOptions |= ExtendedOptions.CardDownloadApproved;
                    }
                    else
                    {
                        exOptions &= ~(ExtendedOptions.CardDownloadApproved);
                    }
                    if (digiVuConfigVM.VdoDataSelected)
                    {
                        exOptions |= ExtendedOptions.SkipMotionSensorTest;
                    }
                    else
                    {
                        exOptions &= ~(ExtendedOptions.SkipMotionSensorTest);
                    }


                    // The download options are sent first. ExtendedOptions is then stored in
                    // config, and config is assigned to the reader.
                    tachosysTool.UpdateDeviceConfig(vuDwnldOpts);

                    DeviceConfigurationSet("ExtendedOptions", exOptions);
                    tachosysTool.DigiDevice.DeviceConfiguration = config;
                }



            }
        }

        /// <summary>
        /// Only switches the view back to the list. The reader is unchanged, and the next
        /// GetConfiguration replaces the edited view model.
        /// </summary>
        public void CancelConfiguration()
        {
            ShowList = true;
            ShowConfig = false;
        }

        /// <summary>
        /// Returns false without a reader, and true once the reader's download log has been
        /// cleared.
        /// </summary>
        public bool ClearActivityHistory()
        {
            // Clear the reader's download log.
            if (tachosysTool != null)
            {
                tachosysTool.DigiDevice.DownloadLog.Clear();
                return true;
            }
            return false;
        }

     

        /// <summary>
        /// Changes only the view model, never the reader, and does nothing before GetConfiguration
        /// has created it. When saved, ActLastDays of 90 has no effect, because the since-last
        /// selection takes precedence.
        /// </summary>
        public void ShowDefaultConfig()
        {
            if (digiVuConfigVM != null)
            {
                digiVuConfigVM.VehicleUnitSelected = true;
                digiVuConfigVM.OverviewSelected = true;
                //Activity
                digiVuConfigVM.ActivitiesSelected = true;
                digiVuConfigVM.ActSinceLastSelected = true;
                digiVuConfigVM.EventsFaultsSelected = true;
                digiVuConfigVM.TechnicalDataSelected = true;
                digiVuConfigVM.SpeedSelected = true;
                digiVuConfigVM.DriverCardSelected = true;
                digiVuConfigVM.VdoDataSelected = true;
                digiVuConfigVM.ActLastDays = 90;
                digiVuConfigVM.StartRange = DateTime.Today;
                digiVuConfigVM.EndRange = DateTime.Today;
            }

        }

        /// <summary>
        /// Reads a named setting from the cached device configuration.
        /// </summary>
        private T DeviceConfigurationGet<T>(string settingName)
        {
            // The lookup is by public property name and is case-sensitive. An unknown name returns
            // default(T), which is null for classes and zero for enums such as ExtendedOptions. A
            // null config throws, and a type mismatch throws InvalidCastException.
            PropertyInfo? property = config.GetType().GetProperty(settingName);
            if (property != null)
            {
                return (T)property.GetValue(config, null);
            }
            return default(T);
        }

        /// <summary>
        /// Writes a named setting into the cached device configuration.
        /// </summary>
        private void DeviceConfigurationSet(string settingName, object value)
        {
            // An unknown setting name is silently ignored, and the value is set on the cached
            // config only.
            PropertyInfo? property = config.GetType().GetProperty(settingName);
            if (property != null)
            {
                property.SetValue(config, value, null);
            }
        }
    }
}
