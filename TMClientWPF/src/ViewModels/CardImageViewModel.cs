using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Logging;
using TMClientWPF.Messages;
using TMClientWPF.Service;
using TMClientWPF.ViewModels.ViewModelResources;

namespace TMClientWPF.ViewModels
{
    public partial class CardImageViewModel : ObservableObject
    {
        // Injected services
        private readonly IDisplayImagesService _displayImagesService;
        private readonly ILoggingService _logger;
        private readonly IAlertService _alertService;
        /// <summary>
        /// Nullable because the design-time subclass passes null; ShownDownloadDate then falls back
        /// to the raw DownloadDate.
        /// </summary>
        private readonly IDisplayTimeService? _displayTime;

        // Private backing fields
        [ObservableProperty] private string _cardOrRegNo;
        [ObservableProperty] private string _fileFormat;
        [ObservableProperty] private string _driverName;
        [ObservableProperty] private string _fileType;
        [ObservableProperty] private string _fileName;
        /// <summary>
        /// Stored as PC-local time. <see cref="ShownDownloadDate"/>
        /// translates it to the user's display timezone.
        /// </summary>
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(ShownDownloadDate))]
        private DateTime _downloadDate;
        /// <summary>
        /// A size of zero disables SaveToFileCommand, so rows built without a size can never be
        /// saved.
        /// </summary>
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(CanSaveToFile))]
        [NotifyCanExecuteChangedFor(nameof(SaveToFileCommand))]
        private int _fileSizeBytes;
        /// <summary>
        /// The upload outcome. Changing it re-derives
        /// <see cref="Status"/> (the row's traffic-light cell) and
        /// <see cref="UploadedToTGMText"/> (the Uploaded column).
        /// </summary>
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(Status))]
        [NotifyPropertyChangedFor(nameof(UploadedToTGMText))]
        [NotifyPropertyChangedFor(nameof(UploadState))]
        [NotifyPropertyChangedFor(nameof(UploadStateText))]
        [NotifyPropertyChangedFor(nameof(CanRetry))]
        [NotifyCanExecuteChangedFor(nameof(RetryCommand))]
        private bool _uploadedToTGM;
        /// <summary>True while this row is uploading.</summary>
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(UploadState))]
        [NotifyPropertyChangedFor(nameof(UploadStateText))]
        [NotifyPropertyChangedFor(nameof(CanRetry))]
        [NotifyCanExecuteChangedFor(nameof(RetryCommand))]
        private bool _isUploading;
        /// <summary>True when the last upload attempt failed.</summary>
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(UploadState))]
        [NotifyPropertyChangedFor(nameof(UploadStateText))]
        [NotifyPropertyChangedFor(nameof(CanRetry))]
        [NotifyCanExecuteChangedFor(nameof(RetryCommand))]
        private bool _uploadFailed;
        [ObservableProperty] private int _id;
        // Selection refreshes Status.
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(Status))]
        private bool _isSelected;

        // Derived properties for the UI. The stored PC-local time translates to
        // the active display timezone, so changing the setting re-tells the
        // downloaded time without re-reading any data.
        public DateTime ShownDownloadDate => _displayTime?.FromPcLocal(DownloadDate) ?? DownloadDate;

        /// <summary>
        /// Depends only on UploadedToTGM and IsSelected; the uploading and failed flags never
        /// change the traffic light.
        /// </summary>
        public RtStatus Status => GetStatusFromUploadState();

        public string UploadedToTGMText => UploadedToTGM ? "Yes" : "No";
        public FileUploadState UploadState
        {
            get
            {
                // Order sets precedence: an uploaded row reads Uploaded even if a stale Failed or
                // Uploading flag is still set.
                if (UploadedToTGM) return FileUploadState.Uploaded;
                if (IsUploading) return FileUploadState.Uploading;
                if (UploadFailed) return FileUploadState.Failed;
                // Queued, shown as "Waiting", covers any row that has no flag set, including a
                // fresh not-uploaded import.
                return FileUploadState.Queued;
            }
        }
        public string UploadStateText => UploadState switch
        {
            FileUploadState.Uploaded => "Uploaded",
            FileUploadState.Uploading => "Uploading",
            FileUploadState.Failed => "Failed",
            _ => "Waiting"
        };
        /// <summary>
        /// Because Uploaded takes precedence, an uploaded row can never be retried, whatever
        /// UploadFailed holds.
        /// </summary>
        public bool CanRetry => UploadState == FileUploadState.Failed;
        public bool CanSaveToFile => FileSizeBytes > 0;

        // Constructor
        public CardImageViewModel(
            IDisplayImagesService displayImagesService,
            ILoggingService logger,
            IAlertService alertService,
            IDisplayTimeService displayTime,
            int id,
            string cardOrRegNo,
            string fileFormat,
            bool uploadedToTGM,
            string driverName,
            string fullFuileName,
            DateTime downloadDate,
            string? storedFileType = null,
            int fileSizeBytes = 0)
        {
            FileSizeBytes = fileSizeBytes;
            _logger = logger;
            _alertService = alertService;
            _displayTime = displayTime;
            Id = id;
            _displayImagesService = displayImagesService;
            CardOrRegNo = cardOrRegNo;
            FileFormat = fileFormat;
            UploadedToTGM = uploadedToTGM;
            IsSelected = false;
            DriverName = driverName;
            DownloadDate = downloadDate;
            FileName = fullFuileName;
            // Set after FileName from the same argument; a stored type wins over the filename.
            FileType = ResolveFileType(storedFileType, fullFuileName);

            // The grid shows this time in the active display timezone; changing
            // the timezone re-tells it without touching anything else.
            WeakReferenceMessenger.Default.Register<DisplayTimeZoneChangedMessage>(this,
                (_, _) => OnPropertyChanged(nameof(ShownDownloadDate)));
        }

        /// <summary>
        /// Row status: Success once uploaded; otherwise Warning for a
        /// selected row and Error for an unselected one.
        /// </summary>
        private RtStatus GetStatusFromUploadState()
        {
            // Example: a not-uploaded row turns from Error to Warning when selected, and goes back
            // when deselected.
            if (!UploadedToTGM) return IsSelected ? RtStatus.Warning : RtStatus.Error;
            return RtStatus.Success;
        }

        /// <summary>
        /// Resolves a user-friendly file-type label. A non-empty
        /// <paramref name="storedFileType"/> ("VU" / "CARD", as persisted on the
        /// record) wins; otherwise it is inferred from the filename's first
        /// character (C = Driver Card, M = Vehicle). A null/empty stored type
        /// with an unrecognised filename passes through as "unknown".
        /// </summary>
        internal static string ResolveFileType(string? storedFileType, string fullFileName)
        {
            // A stored type other than VU or CARD, after trimming and upper-casing, falls through
            // to the filename rule.
            if (!string.IsNullOrWhiteSpace(storedFileType))
            {
                string normalized = storedFileType.Trim().ToUpperInvariant();
                switch (normalized)
                {
                    case "VU": return "Vehicle";
                    case "CARD": return "Driver Card";
                }
            }
            return GetFileType(fullFileName);
        }
        private static string GetFileType(string fullFileName)
        {
            if (string.IsNullOrWhiteSpace(fullFileName)) return "unknown";
            // Safe because the blank check guarantees at least one character; the match is
            // case-sensitive, so a lower-case "c" gives "unknown".
            string firstChar = fullFileName.Substring(0, 1);
            switch (firstChar)
            {
                case "C": return "Driver Card";
                case "M": return "Vehicle";
                default: return "unknown";
            }
        }

        // Commands for each row button
        [RelayCommand]
        private void UploadToTGM()
        {
            _logger.Log(LogLevel.Information, $"User clicked Upload button on Card Image. ID: {Id} Download Date: {DownloadDate}", nameof(UploadToTGM));
            // Both flags are set before the call so UploadState reads Uploading and the Retry
            // button disables.
            IsUploading = true;
            UploadFailed = false;
            try
            {
                // A false result marks the row Failed. If the service throws, the exception
                // propagates, UploadFailed stays false and the row falls back to Waiting.
                UploadedToTGM = _displayImagesService.UploadToTgm(Id);
                UploadFailed = !UploadedToTGM;
            }
            finally
            {
                IsUploading = false;
            }

            // Only success raises an alert; a failure shows only through the row's state.
            if (UploadedToTGM) _alertService.DisplayAlert("Success", "File uploaded", "OK");
        }

        [RelayCommand(CanExecute = nameof(CanRetry))]
        private void Retry()
        {
            // Retry runs the same path as the first upload, including clearing the failed flag.
            UploadToTGM();
        }

        /// <summary>
        /// Saves the stored copy of this imported file through the service and
        /// reports the result with a toast. A cancelled save stays silent.
        /// </summary>
        [RelayCommand(CanExecute = nameof(CanSaveToFile))]
        private void SaveToFile()
        {
            _logger.Log(LogLevel.Information, $"User clicked Save to file on Card Image. ID: {Id}", nameof(SaveToFile));
            FileSaveResult result = _displayImagesService.SaveToFile(Id);
            // A cancelled dialog ends here, with no toast.
            if (result == FileSaveResult.Cancelled) return;

            // Any result other than Saved or Cancelled is reported as an error; the toast lasts
            // 3000 ms.
            bool saved = result == FileSaveResult.Saved;
            WeakReferenceMessenger.Default.Send(new GenericAlertMessage(
                saved ? RtStatus.Success : RtStatus.Error,
                saved ? $"Saved a copy of {FileName}" : "Could not save the file. Please try again.",
                3000));
        }
    }
}
