/*
 * Drives the DigiVu reader screen: it shows whether a reader is attached, its firmware state and
 * the tachograph files on it, and lets the user upload, delete, reload files, upgrade firmware or
 * open the device configuration. Reader presence arrives as DigiVuReaderStatusMessage through the
 * weak-reference messenger, and Initialise sends the first such message itself after registering
 * for it. Every path that changes the files ends in RefreshTiles and ApplyFilter, which rebuild
 * the three summary tiles, the filtered list, the filter labels and the selection state from the
 * full file list. Batch upload and delete set a flag that mutes per-file change handling until the
 * loop ends, then refresh once.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Logging;
using System.Collections.ObjectModel;
using TMClientWPF.Enums;
using TMClientWPF.Helpers;
using TMClientWPF.Messages;
using TMClientWPF.Service;
using TMClientWPF.ViewModels.ViewModelResources;

namespace TMClientWPF.ViewModels
{
    public partial class DigiVuReaderViewModel : BaseViewModel
    {
        /// <summary>
        /// Stays null at design time and is assigned in Initialise; most handlers below dereference
        /// it without a null check.
        /// </summary>
        private IDigiVuReaderService _digiVuReaderService;

        [ObservableProperty] private string _info;
        [ObservableProperty] private string _message;
        [ObservableProperty] private string _subtitle;
        [ObservableProperty] private string _deviceType;
        [ObservableProperty] private string _deviceSerialNo;
        [ObservableProperty] private string _deviceFrameworkVersion;
        [ObservableProperty] private bool _showInitialFrame;
        [ObservableProperty] private bool _showList;
        [ObservableProperty] private bool _showButtons;
        [ObservableProperty] private bool _showUpgrade;
        [ObservableProperty] private bool _showConfig;
        [ObservableProperty] private string _upgradeMsg;
        [ObservableProperty] private DigiVuReadStatus _readStatus;
        [ObservableProperty] private bool _isVehicleUnitChecked;
        /// <summary>
        /// Setting Filter also raises change notifications for the three Is...Filter flags and
        /// reruns ApplyFilter through OnFilterChanged.
        /// </summary>
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(IsNewFilter))]
        [NotifyPropertyChangedFor(nameof(IsUploadedFilter))]
        [NotifyPropertyChangedFor(nameof(IsAllFilter))]
        private DigiVuFileFilter _filter;
        /// <summary>
        /// True when at least one visible file is selected; it gates the upload-selected and
        /// delete-selected commands.
        /// </summary>
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(UploadSelectedFilesCommand))]
        [NotifyCanExecuteChangedFor(nameof(DeleteSelectedFilesCommand))]
        private bool _hasSelection;
        /// <summary>
        /// True when any file on the device, visible or not, is not yet uploaded; it gates
        /// UploadAllFiles.
        /// </summary>
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(UploadAllFilesCommand))]
        private bool _hasNewFiles;

        [ObservableProperty] private string _newFilterLabel = "New (0)";
        [ObservableProperty] private string _uploadedFilterLabel = "Uploaded (0)";
        [ObservableProperty] private string _allFilterLabel = "All (0)";
        [ObservableProperty] private string _selectionSummary = "Nothing selected";
        [ObservableProperty] private string _uploadAllLabel = "Upload all new";

        /// <summary>
        /// Filtered view of _allDigiVuTachoFiles; ApplyFilter swaps in a new collection rather than
        /// editing this one, so HasVisibleFiles is re-raised on each swap.
        /// </summary>
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(HasVisibleFiles))]
        private ObservableCollection<TachoFilesViewModel> _digiVuTachoFiles = new();

        [ObservableProperty] 
        private DigiVuConfigViewModel _digiVuConfig;

        /// <summary>
        /// While true, OnFilePropertyChanged ignores file changes so a batch loop does not
        /// re-filter the list it is walking.
        /// </summary>
        private bool _suspendRefresh;

        public DeviceTileViewModel DeviceTile { get; } = new("DEVICE");
        public DeviceTileViewModel FirmwareTile { get; } = new("FIRMWARE");
        public DeviceTileViewModel FilesTile { get; } = new("FILES");

        /// <summary>
        /// Full set of files from the service, whatever the filter; counts and tiles are taken from
        /// this list, while selection is taken from the visible one.
        /// </summary>
        private List<TachoFilesViewModel> _allDigiVuTachoFiles = new();

        /// <summary>
        /// Setting one of these flags to false does nothing, so only the flag set to true moves
        /// Filter and the other two follow through their notifications.
        /// </summary>
        public bool IsNewFilter
        {
            get => Filter == DigiVuFileFilter.New;
            set { if (value) Filter = DigiVuFileFilter.New; }
        }
        public bool IsUploadedFilter
        {
            get => Filter == DigiVuFileFilter.Uploaded;
            set { if (value) Filter = DigiVuFileFilter.Uploaded; }
        }
        public bool IsAllFilter
        {
            get => Filter == DigiVuFileFilter.All;
            set { if (value) Filter = DigiVuFileFilter.All; }
        }

        public bool HasVisibleFiles => DigiVuTachoFiles.Count > 0;

        public DigiVuReaderViewModel(
            IDigiVuReaderService digiVuReaderService, IAlertService alertService,
            INavigationService navigationService, ILoggingService logger)
            : base(alertService, navigationService, logger, digiVuReaderService)
        {
        }

        // Design-time data: a canned reader with a new firmware waiting, plus files
        // from two vehicle units and a driver card.
        protected override void InitialiseForDesigner(IService[] services)
        {
            _allDigiVuTachoFiles = new List<TachoFilesViewModel>
            {
                MakeDesignFile(1, "YJ58 KLM", "Vehicle unit", new DateTime(2026, 7, 28, 15, 42, 0), RtStatus.Error,
                    overview: true, activity: true, eventsAndFaults: true, speed: false, technical: true, vdo: false, selected: true),
                MakeDesignFile(2, "LP19 TRV", "Vehicle unit", new DateTime(2026, 7, 28, 12, 7, 0), RtStatus.Error,
                    overview: true, activity: true, eventsAndFaults: false, speed: false, technical: true, vdo: false, selected: true),
                MakeDesignFile(3, "Carter, James", "Driver card", new DateTime(2026, 7, 27, 18, 20, 0), RtStatus.Error,
                    overview: true, activity: true, eventsAndFaults: true, speed: false, technical: false, vdo: false)
            };

            ReadStatus = DigiVuReadStatus.DigiVuInserted;
            DeviceType = "DigiVu+";
            DeviceSerialNo = "DV2-118934";
            DeviceFrameworkVersion = "3.14";
            UpgradeMsg = "Firmware 3.21 is available for this device.";
            ShowInitialFrame = true;
            ShowList = true;
            ShowButtons = true;
            ShowUpgrade = true;
            ShowConfig = false;

            RefreshTiles();
            ApplyFilter();
        }

        private static TachoFilesViewModel MakeDesignFile(
            ushort id, string name, string type, DateTime downloadDate, RtStatus status,
            bool overview, bool activity, bool eventsAndFaults, bool speed, bool technical, bool vdo, bool selected = false)
        {
            // Passes null services and zero numeric fields; the status text is "Uploaded" only for
            // RtStatus.Success, so every sample here shows as "New".
            return new TachoFilesViewModel(null, null, id, name, 0, 0, downloadDate, 0, status,
                status == RtStatus.Success ? "Uploaded" : "New", type,
                overview, activity, eventsAndFaults, speed, technical, vdo, selected);
        }

        protected override void Initialise(IService[] services)
        {
            // The service is fetched before the config view model and message handler are set up,
            // since both use it.
            _digiVuReaderService = services.Get<IDigiVuReaderService>();

            DigiVuConfig = new DigiVuConfigViewModel(_digiVuReaderService, _alertService, _logger);

            // Registering before the Send calls below means this instance receives its own startup
            // message and runs the same path as a real insert or removal.
            WeakReferenceMessenger.Default.Register<DigiVuReaderStatusMessage>(this, DigiVuReaderStatusChanged);


            // A blank or missing serial number is treated as no reader, which also covers a
            // missing service.
            if (string.IsNullOrWhiteSpace(_digiVuReaderService?.DeviceSerialNumber))
            {
                WeakReferenceMessenger.Default.Send(new DigiVuReaderStatusMessage(DigiVuReadStatus.DigiVuNotInserted, "No DigiVu reader found", string.Empty, string.Empty));
            }
            else
            {
                // The status handler later replaces this list with a copy of the service's
                // DigiVuTachoFiles.
                _allDigiVuTachoFiles = _digiVuReaderService.LoadTachoFilesModel();
                ShowInitialFrame = true;
                ShowList = _digiVuReaderService.ShowList;
                ShowUpgrade = _digiVuReaderService.ShowUpgradeButton;
                UpgradeMsg = _digiVuReaderService.UpgradeMsg;

                WeakReferenceMessenger.Default.Send(new DigiVuReaderStatusMessage(DigiVuReadStatus.DigiVuInserted, "DigiVu reader detected",
                    _digiVuReaderService.DeviceSerialNumber, _digiVuReaderService.DeviceType));
            }

            base.Initialise(services);
        }

        // Asks the server whether the attached device has a newer firmware, then draws the tiles
        // again; offline, no upgrade is offered.
        private async void CheckFirmwareUpgrade()
        {
            try
            {
                // The result is also written back to the service, so a later Initialise reads the
                // same answer through ShowUpgradeButton at construction.
                ShowUpgrade = _digiVuReaderService.ShowUpgradeButton = await _digiVuReaderService.IsFirmwareUpgradeAvailable(_digiVuReaderService.Device);
            }
            catch (HttpRequestException)
            {
                ShowUpgrade = _digiVuReaderService.ShowUpgradeButton = false;
            }
            RefreshTiles();
        }

        /// <summary>
        /// Runs the update on the UI thread because the message may be sent from elsewhere; only
        /// the inserted and not-inserted statuses change visibility, and any status rebuilds the
        /// file list.
        /// </summary>
        private void DigiVuReaderStatusChanged(object sender, DigiVuReaderStatusMessage message)
        {
            OnUiThreadAsync(() =>
            {
                switch (message.Status)
                {
                    case DigiVuReadStatus.DigiVuInserted:
                        ReadStatus = DigiVuReadStatus.DigiVuInserted;
                        Message = message.Message;
                        ShowList = true;
                        ShowButtons = true;
                        DeviceType = _digiVuReaderService.DeviceType;
                        DeviceSerialNo = _digiVuReaderService.DeviceSerialNumber;
                        // Device details are read from the service, not from the message, so the
                        // tiles show what the service currently reports.
                        DeviceFrameworkVersion = _digiVuReaderService.DeviceVersion;
                        CheckFirmwareUpgrade();
                        break;

                    case DigiVuReadStatus.DigiVuNotInserted:
                        ReadStatus = DigiVuReadStatus.DigiVuNotInserted;
                        Message = message.Message;
                        ShowList = false;
                        ShowButtons = false;
                        break;
                }

                // Builds a new list from the service's files, or an empty one when the service or
                // its list is null, and then wires up change handling on every file.
                _allDigiVuTachoFiles = new List<TachoFilesViewModel>(_digiVuReaderService?.DigiVuTachoFiles ?? new List<TachoFilesViewModel>());
                SubscribeToFiles();
                RefreshTiles();
                ApplyFilter();
            });
        }
        /// <summary>
        /// Removing the handler before adding it keeps each file with a single subscription when
        /// the same file objects come back on a later rebuild.
        /// </summary>
        private void SubscribeToFiles()
        {
            foreach (TachoFilesViewModel file in _allDigiVuTachoFiles)
            {
                file.PropertyChanged -= OnFilePropertyChanged;
                file.PropertyChanged += OnFilePropertyChanged;
            }
        }

        private void OnFilePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (_suspendRefresh)
            {
                return;
            }

            // Selection changes only recompute the selection summary; upload or status changes
            // also recount tiles and re-filter, since a file can move between New and Uploaded.
            if (e.PropertyName == nameof(TachoFilesViewModel.IsSelected))
            {
                RefreshSelection();
            }

            if (e.PropertyName == nameof(TachoFilesViewModel.Uploaded) || e.PropertyName == nameof(TachoFilesViewModel.Status))
            {
                RefreshTiles();
                ApplyFilter();
            }
        }

        partial void OnFilterChanged(DigiVuFileFilter value)
        {
            ApplyFilter();
        }

        private void RefreshTiles()
        {
            // A reader counts as connected only when the status is not NotInserted and a serial is
            // known; either failing puts all three tiles in the Absent state.
            bool connected = ReadStatus != DigiVuReadStatus.DigiVuNotInserted && !string.IsNullOrWhiteSpace(DeviceSerialNo);

            if (connected)
            {
                DeviceTile.Set(DeviceTileStatus.Ok, "CONNECTED", DeviceType, $"serial {DeviceSerialNo}");
            }
            else
            {
                DeviceTile.Set(DeviceTileStatus.Absent, "NOT CONNECTED", "No DigiVu", "Connect a DigiVu to this PC by USB");
            }

            if (!connected)
            {
                FirmwareTile.Set(DeviceTileStatus.Absent, "UNKNOWN", "—", "Connect the device to read its firmware version");
            }
            else if (ShowUpgrade)
            {
                FirmwareTile.Set(DeviceTileStatus.Warn, "UPDATE READY", DeviceFrameworkVersion,
                    string.IsNullOrWhiteSpace(UpgradeMsg) ? "An upgrade is available for this device" : UpgradeMsg);
            }
            else
            {
                FirmwareTile.Set(DeviceTileStatus.Ok, "UP TO DATE", DeviceFrameworkVersion, "No upgrade is waiting for this device");
            }

            // Example: 5 files with 2 not uploaded gives "2 NEW" and "2 of 5 waiting"; with none
            // pending it shows "ALL SENT" and "5 on the device".
            int total = _allDigiVuTachoFiles.Count;
            int pending = _allDigiVuTachoFiles.Count(IsNew);

            if (!connected)
            {
                FilesTile.Set(DeviceTileStatus.Absent, "NONE", "—", "Nothing to read until a device is connected");
            }
            else if (pending > 0)
            {
                FilesTile.Set(DeviceTileStatus.Warn, $"{pending} NEW", $"{pending} of {total} waiting", "Not yet uploaded to Tachomaster");
            }
            else
            {
                FilesTile.Set(DeviceTileStatus.Ok, "ALL SENT", $"{total} on the device", "Everything has reached Tachomaster");
            }
        }

        /// <summary>
        /// A file is new purely by its Uploaded flag; Status is not consulted.
        /// </summary>
        private static bool IsNew(TachoFilesViewModel file)
        {
            return !file.Uploaded;
        }

        /// <summary>
        /// One pass over the full list collects the files that pass the filter and counts new files
        /// across all of them, so the labels ignore the filter: 3 files with 1 uploaded give New
        /// (2), Uploaded (1), All (3) under any filter.
        /// </summary>
        private void ApplyFilter()
        {
            var visible = new List<TachoFilesViewModel>();
            int newCount = 0;

            foreach (TachoFilesViewModel file in _allDigiVuTachoFiles)
            {
                if (MatchesFilter(file))
                {
                    visible.Add(file);
                }

                if (IsNew(file))
                {
                    newCount++;
                }
            }

            // Assigning a new collection raises DigiVuTachoFiles and HasVisibleFiles in one step
            // instead of one notification per item.
            DigiVuTachoFiles = new ObservableCollection<TachoFilesViewModel>(visible);

            int total = _allDigiVuTachoFiles.Count;
            int uploadedCount = total - newCount;

            NewFilterLabel = $"New ({newCount})";
            UploadedFilterLabel = $"Uploaded ({uploadedCount})";
            AllFilterLabel = $"All ({total})";

            HasNewFiles = newCount > 0;
            UploadAllLabel = newCount > 0 ? $"Upload all new ({newCount})" : "Upload all new";

            Subtitle = ComposeSubtitle(total, newCount);

            // Must follow the collection swap, because selection is counted over visible files
            // only; selected files hidden by the filter are not counted.
            RefreshSelection();
        }

        private bool MatchesFilter(TachoFilesViewModel file)
        {
            // Any filter value other than New or Uploaded shows every file.
            return Filter switch
            {
                DigiVuFileFilter.New => IsNew(file),
                DigiVuFileFilter.Uploaded => !IsNew(file),
                _ => true,
            };
        }

        /// <summary>
        /// Example: (0, x) gives "No files on the device", (1, 0) gives "1 file on the device · all
        /// uploaded", (4, 3) gives "4 files on the device · 3 not yet uploaded".
        /// </summary>
        internal static string ComposeSubtitle(int total, int newFiles)
        {
            if (total == 0)
            {
                return "No files on the device";
            }

            string plural = total == 1 ? "1 file on the device" : $"{total} files on the device";

            return newFiles == 0
                ? $"{plural} · all uploaded"
                : $"{plural} · {newFiles} not yet uploaded";
        }

        /// <summary>
        /// Sets HasSelection, which re-evaluates the selection commands' CanExecute, and the
        /// summary text such as "2 of 5 selected".
        /// </summary>
        private void RefreshSelection()
        {
            int visible = DigiVuTachoFiles.Count;
            int selected = DigiVuTachoFiles.Count(file => file.IsSelected);

            HasSelection = selected > 0;
            SelectionSummary = ComposeSelectionSummary(selected, visible);
        }

        internal static string ComposeSelectionSummary(int selected, int visible)
        {
            return selected != 0 ? $"{selected} of {visible} selected" : "Nothing selected";
        }

        /// <summary>
        /// Reloads from the device, resubscribes and refreshes; it also runs after upload all and
        /// after each delete so the screen matches the device.
        /// </summary>
        [RelayCommand]
        private void LoadTachoFiles()
        {
            _logger?.Log(LogLevel.Information, "User reloaded the DigiVu file list.");
            _allDigiVuTachoFiles = _digiVuReaderService.LoadTachoFilesModel();
            SubscribeToFiles();
            ShowList = _digiVuReaderService.ShowList;
            ShowButtons = _digiVuReaderService.ShowButtons;
            RefreshTiles();
            ApplyFilter();
        }


        [RelayCommand(CanExecute = nameof(HasNewFiles))]
        private void UploadAllFiles()
        {
            _logger?.Log(LogLevel.Information, "User clicked upload all new files button in digi vu reader screen.");

            // The count comes from the service; the message reads "Uploaded 1 file." for one and
            // adds "s" for any other positive count.
            int recTotal = _digiVuReaderService.UploadAllFiles();

            Info = recTotal > 0
                ? $"Uploaded {recTotal} file{(recTotal == 1 ? string.Empty : "s")}."
                : "There were no new files to upload.";

            _alertService.DisplayAlert(string.Empty, Info, "OK");

            LoadTachoFiles();
        }

        [RelayCommand]
        // Deletes all files on the device, then any still selected
        private async Task DeleteFiles()
        {
            int recTotal = 0;
            _logger?.Log(LogLevel.Information, "User clicked delete all files button in Digi vu reader screen.");

            try
            {
                // Waits until the confirmation has been answered and the deletions are done.
                recTotal = await DeleteChosenFiles(true);
            }
            finally
            {
                _suspendRefresh = false;
            }

            // Any positive count, including one made up of selected files only, produces the "All
            // files deleted." message.
            if (recTotal > 0)
            {
                Info = $"All files deleted.";
            }
            else
            {
                Info = $"No files were deleted";
            }

            _alertService.DisplayAlert(string.Empty, Info, "OK");

            LoadTachoFiles();
        }

        [RelayCommand(CanExecute = nameof(HasSelection))]
        private async Task DeleteSelectedFiles()
        {
            _logger?.Log(LogLevel.Information, "User clicked delete selected files button in digi vu reader screen.");

            int recTotal = 0;

            // Set here as well as inside DeleteChosenFiles so the flag is up before the
            // confirmation is awaited.
            _suspendRefresh = true;
            try
            {
                recTotal = await DeleteChosenFiles(false);
            }
            finally
            {
                _suspendRefresh = false;
            }

            Info = $"Deleted {recTotal} file{(recTotal == 1 ? string.Empty : "s")}.";

           _alertService.DisplayAlert(string.Empty, Info, "OK");

            // One reload after the loop stands in for the per-file refreshes that were held back.
            LoadTachoFiles();
        }

        /// <summary>
        /// Returns 0 when the user answers No; otherwise it adds the DeleteAllFiles count, when
        /// deleteAll is set, to one for each selected visible file the service reports as deleted.
        /// </summary>
        private async Task<int> DeleteChosenFiles(bool deleteAll = false)
        {
            int recTotal = 0;

            _suspendRefresh = true;
            try
            {
                bool proceed = await _alertService.DisplayConfirmation("Are you sure?", "File(s) will be deleted.", "Yes", "No");

                if (proceed)
                {
                    if (deleteAll)
                        recTotal = _digiVuReaderService.DeleteAllFiles();

                    // ToList takes a snapshot of the selected files so the loop does not depend on
                    // the visible collection while files are deleted.
                    foreach (TachoFilesViewModel file in DigiVuTachoFiles.Where(file => file.IsSelected).ToList())
                    {
                        if (_digiVuReaderService.DeleteFiles(file.FileId))
                        {
                            recTotal += 1;
                        }
                    }
                }
            }
            finally
            {
                _suspendRefresh = false;
            }

            return recTotal;
        }

        [RelayCommand(CanExecute = nameof(HasSelection))]
        private void UploadSelectedFiles()
        {
            _logger?.Log(LogLevel.Information, "User clicked upload selected files button in digi vu reader screen.");

            int recTotal = 0;

            _suspendRefresh = true;
            try
            {
                // The whole batch runs inside one UserJob scope that is disposed when the loop
                // finishes or throws.
                using (UserJob.Begin("DigiVu upload selected"))
                {
                    foreach (TachoFilesViewModel file in DigiVuTachoFiles.Where(file => file.IsSelected).ToList())
                    {
                        // Setting Uploaded raises a change on the file, which the suspended flag
                        // keeps from re-filtering the list mid-loop; the snapshot from ToList
                        // keeps the loop's file set fixed as well.
                        file.Uploaded = _digiVuReaderService.Upload(file.FileId);

                        if (file.Uploaded)
                        {
                            recTotal++;
                        }
                    }
                }
            }
            finally
            {
                _suspendRefresh = false;
            }

            Info = $"Uploaded {recTotal} file{(recTotal == 1 ? string.Empty : "s")}.";

            _alertService.DisplayAlert(string.Empty, Info, "OK");

            // The single refresh after the loop replaces the per-file ones that were skipped,
            // moving uploaded files out of the New view.
            RefreshTiles();
            ApplyFilter();
        }

        [RelayCommand]
        private void UpgradeFirmware()
        {
            _logger?.Log(LogLevel.Information, "User clicked upgrade firmware button in digi vu reader screen.");

            // On failure the service's UpgradeMsg is shown and ShowUpgrade stays as it was, so the
            // firmware tile keeps offering the upgrade.
            if (_digiVuReaderService.Upgrade())
            {
                Info = "Firmware upgrade completed.";
                ShowUpgrade = false;
            }
            else
            {
                UpgradeMsg = _digiVuReaderService.UpgradeMsg;
                Info = UpgradeMsg;
            }

            RefreshTiles();

            _alertService.DisplayAlert(string.Empty, Info, "OK");
        }

        [RelayCommand]
        private void LoadConfig()
        {
            _logger?.Log(LogLevel.Information, "User clicked load config button in digi vu reader screen.");

            // Acts as a toggle: the first call fetches a fresh configuration from the service and
            // hides the list, and the next call goes back to the list.
            if (!ShowConfig)
            {
                ShowConfig = true;
                DigiVuConfig = _digiVuReaderService.GetConfiguration();
                // Lets the configuration view return to the list through the same method the
                // toggle uses.
                DigiVuConfig.NavigateBack = ReturnToReaderList;
                ShowList = false;
            }
            else
            {
                ReturnToReaderList();
            }
        }

        // Hides the configuration screen and puts the file list back.
        private void ReturnToReaderList()
        {
            ShowConfig = false;
            ShowList = true;
        }
    }
}
