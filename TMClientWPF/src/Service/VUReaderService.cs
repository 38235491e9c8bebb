/*
 * Reads tachograph vehicle-unit download files, picked in an open dialog or passed in. Each file
 * is dispatched by image type and generation and uploaded through PostToTGM with the company code
 * from preferences. When the upload reports false, the file goes to the local database instead.
 * Results go out as VuReaderServiceStatusMessage through WeakReferenceMessenger, and the returned
 * string is the last file's message or, once any file is counted, an upload count. A
 * device-connection handler downloads each directory entry from a connected device and uploads
 * driver-activity and smart-card files the same way. The fileRead and fileSiemens counters are
 * instance state, reset at the start of every ReadFiles call.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital;
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Gen1;
using Tachosys.digiDevice;
using Tachosys.digiDevice.Files;
using Tachosys.Files;
using TMClientWPF.Messages;
using TMClientWPF.Models;
using TMClientWPF.Service;

namespace TMClientWPF.Service
{
    public class VUReaderService : IVUReaderService, IService
    {
        public Device Device { get; set; }
        /// <summary>
        /// Counts files in the current batch that got through the try block without throwing,
        /// including those whose upload failed and were saved locally. Non-VU files are not
        /// counted.
        /// </summary>
        private int fileRead = 0;
        /// <summary>
        /// Incremented when a parsed file holds exactly one TREP.
        /// </summary>
        private int fileSiemens = 0;
        private readonly ILoggingService _logger;
        private readonly ITachomasterApiService _tachomasterApiService;
        private readonly IDatabaseService _databaseService;
        private readonly IPreferencesService _preferencesService;
        private readonly IActivityLogService _activityLogService;

        public VUReaderService(ILoggingService logger,
            ITachomasterApiService tachomasterApiService,
            IDatabaseService databaseService, IPreferencesService preferencesService,
            IActivityLogService activityLogService)
        {
            _logger = logger;
            _tachomasterApiService = tachomasterApiService;
            _databaseService = databaseService;
            _preferencesService = preferencesService;
            _activityLogService = activityLogService;
        }
        public virtual string Message
        {
            get;
            private set;
        }
        ~VUReaderService()
        {
        }

        /// <summary>
        /// Downloads every directory item, wraps its bytes in a TachographFile and names it from
        /// the item's download date, falling back to item.Name when GetFileName gives null. Only
        /// DriverActivity and SmartCard items are posted; other types are downloaded and then left
        /// alone.
        /// </summary>
        private void Devices_DeviceConnected(object sender, DeviceConnectionEventArgs e)
        {
            Task.Delay(2000);
            Device device = e.Device;
            var dirlist = device.DirectoryList.ToList();
            foreach (DirectoryListItem item in dirlist)
            {
                byte[] buffer = device.DownloadFile(item);
                using (MemoryStream stream = new MemoryStream(buffer))
                {
                    PackedAlignedReaderStream reader = new PackedAlignedReaderStream(stream);
                    TachographFile file = new(buffer);
                    string fileNameFromMime = file.GetFileName((DateTime)item.DownloadDate);
                    string filePath = fileNameFromMime ?? item.Name;
                    string desc = string.Empty;
                    Types fileType = item.Type;
                    string name = "";
                    // Driver-activity downloads are keyed by the vehicle identification number and
                    // tagged "VU" if they fall back to local storage.
                    if (fileType == Types.DriverActivity)
                    {
                        name = file.VehicleUnit.VehicleIdentificationNumber;
                        // Result waits synchronously for the upload outcome; false sends the bytes
                        // to SaveToLocalDb.
                        bool sent = _tachomasterApiService.PostToTGM(_preferencesService.Get("CompCode", ""),
                            filePath, buffer).Result;
                        if (!sent)
                        {
                            _databaseService.SaveToLocalDb(name, buffer.ToArray(), filePath, "VU", "Vu Reader");
                        }
                    }
                    // Smart-card downloads are keyed by card number and tagged "Card" instead.
                    if (fileType == Types.SmartCard)
                    {
                        name = file.DriverCard.CardNumber.ToString();
                        bool sent = _tachomasterApiService.PostToTGM(_preferencesService.Get("CompCode", ""),
                            filePath, buffer).Result;
                        if (!sent)
                        {
                            _databaseService.SaveToLocalDb(name, buffer.ToArray(), filePath, "Card", "Vu Reader");
                        }
                    }
                    
                }
            }
        }
        /// <summary>
        /// Only writes each directory item's name to the console; nothing is uploaded on
        /// disconnect.
        /// </summary>
        private void digiDevices_DeviceDisconnected(object sender, DeviceConnectionEventArgs e)
        {
            Device device = e.Device;
            foreach (DirectoryListItem item in device.DirectoryList)
            {
                Console.WriteLine($"Name:{item.Name}");
            }
        }

        /// <summary>
        /// Exposes the static AcceptedFileExtensions array through the interface.
        /// </summary>
        public IReadOnlyList<string> AcceptedExtensions => AcceptedFileExtensions;

        // Read files using a filedialog and dispaly output
        public string ReadVu()
        {
            // create extension filter
            var extensions = string.Join(";", AcceptedFileExtensions.Select(@extension => $"*{@extension}"));
            // With the six accepted extensions, the pattern reads
            // *.ddd;*.esm;*.dlc;*.vu;*.v1b;*.tgd and serves as both label and filter. The All
            // files entry lets other files be chosen; ReadFiles rejects those whose content is not
            // a VU image.
            OpenFileDialog openFileDialog1 = new OpenFileDialog
            {
                Multiselect = true,
                Filter = $"Files({extensions})|{extensions}|All files (*.*)|*.*",
            };

            // ShowDialog returns bool?, so both cancel and null end here with an empty string and
            // the counters untouched.
            if (openFileDialog1.ShowDialog() is not true)
            {
                return string.Empty;
            }
            return ReadFiles(openFileDialog1.FileNames);
        }

        /// <summary>
        /// Runs the same pipeline as ReadVu for paths supplied by the caller, without showing a
        /// dialog.
        /// </summary>
        public string ReadVuFiles(IEnumerable<string> filePaths)
        {
            return ReadFiles(filePaths);
        }

        private string ReadFiles(IEnumerable<string> filePaths)
        {
            var message = string.Empty;
            // A null sequence returns an empty string before the counters are reset.
            if (filePaths == null)
                return message;
            // Resetting here makes the final count describe only this batch.
            fileRead = 0;
            fileSiemens = 0;
            // One ImageFlags value is reused for the whole batch and filled by reference for each
            // file.
            ImageFlags imageFlags = default;
            foreach (var filePath in filePaths)
            {
                try
                {
                    byte[] buffer = File.ReadAllBytes(filePath);
                    using (var stream = new MemoryStream(buffer))
                    {
                        // CreatePOCO consumes the reader to detect image type and generation, so
                        // the position is reset before the generation-specific parser reads the
                        // same stream from the start.
                        PackedAlignedReaderStream reader = new(stream);
                        // Create Tachograph image POCO
                        ImageFactory.CreatePOCO(reader, ref imageFlags);
                        // Reset the reader
                        reader.Position = 0;

                        // Check image type is VU to start with
                        if (imageFlags.ImageType != EImageType.VU)
                        {
                            // A non-VU file gets an error status and is skipped without being
                            // counted, and the message variable is left unchanged.
                            VuReaderServiceStatusMessage vuReaderServiceStatusMessage = new VuReaderServiceStatusMessage($"{Path.GetFileName(filePath)} is not a VU file", VuReaderServiceStatus.Error);
                            WeakReferenceMessenger.Default.Send(vuReaderServiceStatusMessage);
                            continue;
                        }
                        // Only Gen1 goes to the Gen1 parser; every other generation value is
                        // handed to the Gen2 parser.
                        if (imageFlags.Generation == EGen.Gen1)
                        {
                            message = readVUGen1(imageFlags, reader, filePath, buffer);
                        } 
                        else
                        {
                            message = readVUGen2(imageFlags, reader, filePath, buffer);
                        }
                    }
                    // Reached whenever the parser returns, including after a warning or error
                    // message, so such files still add to the count.
                    fileRead++;                  
                }
                catch (Exception ex)
                {
                    // A per-file exception is logged and the loop moves on; that file is not
                    // counted.
                    _logger.Log(LogLevel.Error, $"Exception thrown in {GetType().Name}.{MethodBase.GetCurrentMethod().Name}. Message: {ex.Message}");
                }
            }

            // Example: three files, one not a VU and one whose upload fails, give fileRead 2 and
            // the result "Number of files uploaded:2". With zero counted files, the last parser
            // message (possibly empty) is returned instead.
            if (fileRead > 0)
                message = "Number of files uploaded:" + fileRead.ToString();

            return message;
        }

        /// <summary>
        /// Checks run in a fixed order: a single-TREP file gives a warning and no upload; non-empty
        /// parse notes give an error and no upload; a missing overview or technical-data TREP gives
        /// an error. Only a file that passes all three is logged to the activity log and uploaded.
        /// </summary>
        private string readVUGen1(ImageFlags imgFlag, PackedAlignedReader pReader, string filePath, byte[] buffer)
        {

            VU vu = VU.Read(imgFlag,
                                                               pReader,
                                                               true);
            var Filename = Path.GetFileName(filePath);
            string message = String.Empty;
            // Exactly one TREP marks the separate data-file kind described in the message; it is
            // counted in fileSiemens and never uploaded.
            if (vu != null && vu.VuTreps.Count == 1)
            {
                message = "This file appears to be a Siemens VDO Data file, these can typically be recognised by the filename starting with an 'S'.";
                message += "Such files are not required by TachoMaster";
                VuReaderServiceStatusMessage vuReaderServiceStatusMessage = new VuReaderServiceStatusMessage(message, VuReaderServiceStatus.Warning);
                WeakReferenceMessenger.Default.Send(vuReaderServiceStatusMessage);
                fileSiemens++;
                return message;
            }
            else
            {
                // For Gen1, any parse notes stop processing as an error, unlike the Gen2 path,
                // which reports them as info and continues.
                if (vu != null && vu.VuNotes != String.Empty)
                {
                    message = "Parse Notes:";
                    message += vu.VuNotes;
                    VuReaderServiceStatusMessage vuReaderServiceStatusMessage = new VuReaderServiceStatusMessage(message, VuReaderServiceStatus.Error);
                    WeakReferenceMessenger.Default.Send(vuReaderServiceStatusMessage);
                    return message;
                }

                VuTrepOverview vuOverview = GetVuOverview(vu);
                VuTrepTechnicalData vuTrepTechnicalData = GetVuTechnicalData(vu);
                if (vuOverview == null)
                {
                    message = "Vehicle unit file could not be read or the file is missing vital information.";
                    VuReaderServiceStatusMessage vuReaderServiceStatusMessage = new VuReaderServiceStatusMessage(message, VuReaderServiceStatus.Error);
                    WeakReferenceMessenger.Default.Send(vuReaderServiceStatusMessage);
                    return message;
                }

                if (vuTrepTechnicalData == null)
                {
                    message = "Vehicle unit calibration file could not be found.";
                    message += "Vehicle unit file could not be read the file is missing vital information.";
                    VuReaderServiceStatusMessage vuReaderServiceStatusMessage = new VuReaderServiceStatusMessage(message, VuReaderServiceStatus.Error);
                    WeakReferenceMessenger.Default.Send(vuReaderServiceStatusMessage);
                    return message;
                }

                // The serial number labels the activity-log entry, and the registration both
                // titles it and keys any local save.
                string serialNumber = VehicleUnitIssueManager.GetSerialNumber(vuTrepTechnicalData);
                string vehRegNo = VehicleUnitIssueManager.GetVURegistration(vuOverview);
                try
                {
                    // The cast only checks that the overview's current date and time converts. A
                    // failure logs, sends an error status and falls through to the upload, whose
                    // result then overwrites the message.
                    DateTime dDLLLastCalibrationAdd = (DateTime)vuOverview.CurrentDateTime.Time;
                }
                catch (Exception ex)
                {
                    _logger.Log(LogLevel.Error, $"Exception thrown in {GetType().Name}.{MethodBase.GetCurrentMethod().Name}. Message: {ex.Message}");
                    message = string.Format("Exception thrown in {0}.{1}. Message:{2} ", GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message);
                    VuReaderServiceStatusMessage vuReaderServiceStatusMessage = new VuReaderServiceStatusMessage(message, VuReaderServiceStatus.Error);
                    WeakReferenceMessenger.Default.Send(vuReaderServiceStatusMessage);
                }
                // The null-conditional call lets processing continue when no activity log service
                // was supplied.
                _activityLogService?.Record(ActivityLogKind.VuDownload,
                    "VU download — " + vehRegNo, "serial " + serialNumber);
                // The company code preference defaults to an empty string when unset.
                bool sent = _tachomasterApiService.PostToTGM(_preferencesService.Get("CompCode", ""),
                    filePath, buffer).Result;
                if (sent) // upload works 
                {
                    message = "VU File uploaded successfully to TM";
                    VuReaderServiceStatusMessage vuReaderServiceStatusMessage = new VuReaderServiceStatusMessage("VU File uploaded successfully to TM", VuReaderServiceStatus.Success);
                    WeakReferenceMessenger.Default.Send(vuReaderServiceStatusMessage);
                }
                else // assume file cannot be sent so save to database
                {
                    message = "Error in uploading file to TM";
                    VuReaderServiceStatusMessage vuReaderServiceStatusMessage = new VuReaderServiceStatusMessage("Error in File upload to TM", VuReaderServiceStatus.Error);
                    WeakReferenceMessenger.Default.Send(vuReaderServiceStatusMessage);
                    // The local fallback stores only the file name, not the full path, keyed by
                    // vehicle registration.
                    _databaseService.SaveToLocalDb(vehRegNo, buffer, Path.GetFileName(filePath), "VU", "Vu Reader");
                }
                return message;
            }
        }
        /// <summary>
        /// Mirrors the Gen1 flow with Gen2 types. Parse notes only raise an Info status and do not
        /// stop the upload, and the current time comes from the first record of
        /// CurrentDateTimeRecordArray.
        /// </summary>
        private string readVUGen2(ImageFlags imgFlag, PackedAlignedReader pReader, string filePath, byte[] buffer)
        {
            string message = string.Empty;
            string strVehRegNo = string.Empty;
            VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Gen2.VU vu = VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Gen2.VU.Read(imgFlag,
                                                               pReader,
                                                               true);
            var Filename = Path.GetFileName(filePath);
            if (vu != null && vu.VuTreps.Count == 1)
            {
                message = "This file appears to be a Siemens VDO Data file, these can typically be recognised by the filename starting with an 'S'.";
                message += "Such files are not required by TachoMaster";
                VuReaderServiceStatusMessage vuReaderServiceStatusMessage = new VuReaderServiceStatusMessage(message, VuReaderServiceStatus.Warning);
                WeakReferenceMessenger.Default.Send(vuReaderServiceStatusMessage);
                fileSiemens++;
                return message;
            }
            else
            {
                if (vu != null && vu.VuNotes != String.Empty)
                {

                    message = "Parse Notes:";
                    message += vu.VuNotes;
                    VuReaderServiceStatusMessage vuReaderServiceStatusMessage = new VuReaderServiceStatusMessage(message, VuReaderServiceStatus.Info);
                    WeakReferenceMessenger.Default.Send(vuReaderServiceStatusMessage);
                }

                VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Gen2.VuTrepOverview vuOverview = GetVuOverview(vu);
                VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Gen2.VuTrepTechnicalData vuTrepTechnicalData = GetVuTechnicalData(vu);
                if (vuOverview == null)
                {
                    message = "Vehicle unit control file could not be found.";
                    message += "Vehicle unit file could not be read the file is missing vital information.";
                    VuReaderServiceStatusMessage vuReaderServiceStatusMessage = new VuReaderServiceStatusMessage(message, VuReaderServiceStatus.Error);
                    WeakReferenceMessenger.Default.Send(vuReaderServiceStatusMessage);
                    return message;
                }

                if (vuTrepTechnicalData == null)
                {
                    message = "Vehicle unit calibration file could not be found.";
                    message += "Vehicle unit file could not be read the file is missing vital information.";
                    VuReaderServiceStatusMessage vuReaderServiceStatusMessage = new VuReaderServiceStatusMessage(message, VuReaderServiceStatus.Error);
                    WeakReferenceMessenger.Default.Send(vuReaderServiceStatusMessage);
                    return message;
                }

                string serialNumber = VehicleUnitIssueManager.GetSerialNumber(vuTrepTechnicalData);
                string vehRegNo = VehicleUnitIssueManager.GetVURegistration(vuOverview);
                try
                {
                    // An empty record array makes Records[0] throw, and the local catch turns that
                    // into an error status before the upload still runs.
                    DateTime dDLLLastCalibrationAdd = (DateTime)vuOverview.CurrentDateTimeRecordArray.Records[0].Time;
                }
                catch (Exception ex)
                {
                    _logger.Log(LogLevel.Error, $"Exception thrown in {GetType().Name}.{MethodBase.GetCurrentMethod().Name}. Message: {ex.Message}");
                    message = string.Format("Exception thrown in {0}.{1}. Message:{2} ", GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message);
                    VuReaderServiceStatusMessage vuReaderServiceStatusMessage = new VuReaderServiceStatusMessage(message, VuReaderServiceStatus.Error);
                    WeakReferenceMessenger.Default.Send(vuReaderServiceStatusMessage);
                }
                _activityLogService?.Record(ActivityLogKind.VuDownload,
                    "VU download — " + vehRegNo, "serial " + serialNumber);
                bool sent = _tachomasterApiService.PostToTGM(_preferencesService.Get("CompCode", ""),
                    filePath, buffer).Result;
                if (sent) // upload works 
                {
                    message = "VU File uploaded successfully to TM";
                    VuReaderServiceStatusMessage vuReaderServiceStatusMessage = new VuReaderServiceStatusMessage("VU File uploaded successfully to TM", VuReaderServiceStatus.Success);
                    WeakReferenceMessenger.Default.Send(vuReaderServiceStatusMessage);
                }
                else // assume file cannot be sent so save to database
                {
                    // The upload-failure text differs from the status sent in the Gen1 path.
                    message = "\"Error while uploading file to TM";
                    VuReaderServiceStatusMessage vuReaderServiceStatusMessage = new VuReaderServiceStatusMessage(message, VuReaderServiceStatus.Error);
                    WeakReferenceMessenger.Default.Send(vuReaderServiceStatusMessage);
                    // The fallback save uses the same key, name and tags as the Gen1 path.
                    _databaseService.SaveToLocalDb(vehRegNo, buffer, Path.GetFileName(filePath), "VU", "Vu Reader");
                }
                return message;

            }

        }

        // Get VU-Overview TREPs from actual configuration
        private VuTrepOverview GetVuOverview(VU vu)
        {
            // Returns the first TREP whose runtime type is exactly VuTrepOverview, or null when
            // none is present. Because it compares with GetType equality, a derived type would not
            // match.
            VuTrepOverview VuOverview = null;
            foreach (VuTrep TREP in vu.VuTreps)
            {
                if (TREP.GetType() == typeof(VuTrepOverview))
                {
                    VuOverview = (VuTrepOverview)TREP;
                    break;
                }
            }
            return VuOverview;
        }

        // Get VU-Overview TREPs from actual configuration
        private VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Gen2.VuTrepOverview GetVuOverview(VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Gen2.VU vu)
        {
            // Gen2 counterpart; the overload is chosen by the static type of the VU passed in.
            VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Gen2.VuTrepOverview VuOverview = null;
            foreach (VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Gen2.VuTrep TREP in vu.VuTreps)
            {
                if (TREP.GetType() == typeof(VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Gen2.VuTrepOverview))
                {
                    VuOverview = (VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Gen2.VuTrepOverview)TREP;
                    break;
                }
            }
            return VuOverview;
        }
        /// <summary>
        /// Used to build the dialog filter and exposed through AcceptedExtensions; whether a file
        /// is processed still depends on its content.
        /// </summary>
        public static readonly string[] AcceptedFileExtensions = { ".ddd", ".esm", ".dlc", ".vu", ".v1b", ".tgd" };

        // Get VU technical data TREPs from actual configuration
        private VuTrepTechnicalData GetVuTechnicalData(VU vu)
        {
            // Same exact-type search as the overview lookup, returning the first technical-data
            // TREP or null.
            VuTrepTechnicalData VuTrepTechnicalData = null;
            foreach (VuTrep TREP in vu.VuTreps)
            {
                if (TREP.GetType() == typeof(VuTrepTechnicalData))
                {
                    VuTrepTechnicalData = (VuTrepTechnicalData)TREP;
                    break;
                }
            }
            return VuTrepTechnicalData;
        }

        // Get VU technical data TREPs from actual configuration
        private VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Gen2.VuTrepTechnicalData GetVuTechnicalData(VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Gen2.VU vu)
        {
            // Gen2 counterpart of the technical-data search, with the same first-match and
            // null-when-absent behaviour.
            VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Gen2.VuTrepTechnicalData VuTrepTechnicalData = null;
            foreach (VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Gen2.VuTrep TREP in vu.VuTreps)
            {
                if (TREP.GetType() == typeof(VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Gen2.VuTrepTechnicalData))
                {
                    VuTrepTechnicalData = (VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Gen2.VuTrepTechnicalData)TREP;
                    break;
                }
            }
            return VuTrepTechnicalData;
        }
    }
}
