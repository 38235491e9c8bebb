using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Logging;
using TMClientWPF.Enums;
using TMClientWPF.Messages;
using TMClientWPF.Service;
using TMClientWPF.Settings;
using TMClientWPF.ViewModels.ViewModelResources;

namespace TMClientWPF.ViewModels
{
  /// <summary>
  /// Backs the Home / dashboard screen.
  ///
  /// Reports driver-card and DigiVu state, pending uploads and membership,
  /// and exposes them as <see cref="DeviceTileViewModel"/> /
  /// <see cref="CardImageViewModel"/> / <see cref="ActivityRowViewModel"/> view
  /// models for the dashboard.
  /// </summary>
  public partial class HomeViewModel : BaseViewModel
  {
    /// <summary>How many rows the dashboard's "Recent activity" list shows.</summary>
    internal const int ActivityRowCount = 4;

    /// <summary>The fixed capability label for the Card Reader device tile.</summary>
    private const string CardReaderTileLabel = "CARD READER";

    /// <summary>The fixed capability label for the Smart Card device tile.</summary>
    private const string SmartCardTileLabel = "SMART CARD";

    /// <summary>The fixed capability label for the DigiVu device tile.</summary>
    private const string DigiVuTileLabel = "DIGIVU";

    [ObservableProperty]
    private RtStatus _readerStatus;

    [ObservableProperty]
    private RtStatus _cardStatus;

    [ObservableProperty]
    private RtStatus _digiVuStatus;

    [ObservableProperty]
    private string _pendingUploadsLabel;

    [ObservableProperty]
    private RtStatus _pendingUploadsStatus;

    [ObservableProperty]
    private string _digiVuPendingUploadsLabel;

    [ObservableProperty]
    private RtStatus _digiVuPendingUploadsStatus;

    [ObservableProperty]
    private bool _showMembershipStatus;

    [ObservableProperty]
    private string _membershipStatusMsg;

    [ObservableProperty]
    private string _greeting;

    [ObservableProperty]
    private string _greetingSubtitle;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(UploadAllCommand))]
    private bool _hasQueuedFiles;

    [ObservableProperty]
    private bool _hasRecentActivity;

    [ObservableProperty]
    private string _supportTelephone;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(SupportEmailMailto))]
    private string _supportEmail;

    /// <summary>
    /// Null rather than "mailto:" for a blank address. The NotifyPropertyChangedFor on SupportEmail
    /// keeps this in step.
    /// </summary>
    public string SupportEmailMailto =>
      string.IsNullOrWhiteSpace(SupportEmail) ? null : $"mailto:{SupportEmail}";

    private IDriverCardReaderService _driverCardService;
    private IDigiVuReaderService _digiVuReaderService;
    private IDisplayImagesService _displayImagesService;
    private IMembershipService _membershipService;
    private readonly ISessionService _sessionservice;
    private IBrowserService _browserService;
    private IPendingUploadService _pendingUploadService;
    private IActivityLogService _activityLogService;
    private IDisplayTimeService _displayTime;

    private readonly DriverCardReaderViewModel _driverCardReaderViewModel;
    private readonly VUReaderViewModel _vuReaderViewModel;
    private readonly DisplayImagesViewModel _displayImagesViewModel;

    /// <summary>
    /// A read in progress blocks all three card commands. The attributes re-query their CanExecute
    /// whenever this changes.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(ReadCardCommand))]
    [NotifyCanExecuteChangedFor(nameof(ReadFileCommand))]
    [NotifyCanExecuteChangedFor(nameof(DipTestCommand))]
    private bool _isReadInProgress;

    [ObservableProperty]
    private bool _testFlag;

    /// <summary>The driver-card reader device tile.</summary>
    public DeviceTileViewModel CardReaderTile { get; } = new DeviceTileViewModel(CardReaderTileLabel);

    /// <summary>The smart-card (inserted card) device tile.</summary>
    public DeviceTileViewModel SmartCardTile { get; } = new DeviceTileViewModel(SmartCardTileLabel);

    /// <summary>The DigiVu device tile.</summary>
    public DeviceTileViewModel DigiVuTile { get; } = new DeviceTileViewModel(DigiVuTileLabel);

    /// <summary>
    /// The captured files sitting in the upload queue, shown as tiles on the
    /// dashboard. Rebuilt from <see cref="IDisplayImagesService.GetAllImages"/>.
    /// </summary>
    public ObservableCollection<CardImageViewModel> UploadQueue { get; } =
      new ObservableCollection<CardImageViewModel>();

    /// <summary>The four most recent activity rows, shown on the dashboard.</summary>
    public ObservableCollection<ActivityRowViewModel> RecentActivity { get; } =
      new ObservableCollection<ActivityRowViewModel>();

    public HomeViewModel(IAlertService alertService,
      IDriverCardReaderService cardListenerService,
      IDigiVuReaderService digiVuReaderService,
      INavigationService navigationService,
      IDisplayImagesService displayImagesService,
      IMembershipService membershipService,
      IBrowserService browserService,
      ISessionService sessionservice,
      IPendingUploadService pendingUploadService,
      IActivityLogService activityLogService,
      DriverCardReaderViewModel driverCardReaderViewModel,
      VUReaderViewModel vuReaderViewModel,
      DisplayImagesViewModel displayImagesViewModel,
      ILoggingService logger,
      IDisplayTimeService displayTime)
      : base(alertService, navigationService, logger, new IService[] { cardListenerService, digiVuReaderService, displayImagesService, membershipService, browserService, pendingUploadService, activityLogService, displayTime })
    {
      // The session service and the three view models are kept directly. The services passed to
      // the base class are picked up in Initialise.
      _driverCardReaderViewModel = driverCardReaderViewModel;
      _vuReaderViewModel = vuReaderViewModel;
      _displayImagesViewModel = displayImagesViewModel;
      _sessionservice = sessionservice;
    }

    protected override void Initialise(IService[] services)
    {
      // Resolved from the array handed to the base constructor. The status lines and refreshes
      // below depend on these being set first.
      _driverCardService = services.Get<IDriverCardReaderService>();
      _digiVuReaderService = services.Get<IDigiVuReaderService>();
      _displayImagesService = services.Get<IDisplayImagesService>();
      _membershipService = services.Get<IMembershipService>();
      _browserService = services.Get<IBrowserService>();
      _pendingUploadService = services.Get<IPendingUploadService>();
      _activityLogService = services.Get<IActivityLogService>();
      _displayTime = services.Get<IDisplayTimeService>();

      // These are a snapshot taken at start-up. The card, reader and DigiVu overrides at the
      // bottom keep them current afterwards.
      CardStatus = _driverCardService.CardInserted ? RtStatus.Success : RtStatus.Error;
      ReaderStatus = _driverCardService.ReaderAttached ? RtStatus.Success : RtStatus.Error;
      DigiVuStatus = _digiVuReaderService.DigiVuReaderAttached ? RtStatus.Success : RtStatus.Error;

      ShowMembershipStatus = _membershipService.CheckMembership();
      MembershipStatusMsg = _membershipService.MembershipMsg;

      // WeakReferenceMessenger holds this recipient weakly. Registering the same message type
      // twice for one recipient throws, so Initialise must run only once per instance.
      WeakReferenceMessenger.Default.Register<FilesUploadedToTGMMessage>(this, FilesUploadedToTGM);
      WeakReferenceMessenger.Default.Register<CardReaderStatusMessage>(this, OnCardReaderStatus);
      WeakReferenceMessenger.Default.Register<CompanySettingsUpdatedMessage>(this, OnCompanySettingsUpdated);
      WeakReferenceMessenger.Default.Register<ApiSyncSucceededMessage>(this, OnApiSyncSucceeded);
      WeakReferenceMessenger.Default.Register<ActivityRecordedMessage>(this, OnActivityRecorded);
      WeakReferenceMessenger.Default.Register<DisplayTimeZoneChangedMessage>(this,
        (_, _) => OnUiThreadAsync(OnDisplayTimeZoneChanged));

      // Runs only after every service field above is resolved. The refresh methods read those
      // fields and fall back to "absent" or zero counts when a field is null.
      RefreshAllTiles();
      RefreshSupportDetails();
      DisplayFileCount();

      base.Initialise(services);
    }

    protected override void InitialiseForDesigner(IService[] services)
    {
      // Sample the dashboard so a designer sees a populated screen instead of
      // empty tiles.
      Greeting = "Good afternoon, Alex";
      GreetingSubtitle = "3 files are waiting to upload · last successful sync 11:42 today";
      CardReaderTile.Set(DeviceTileStatus.Ok, "READY", "Omnikey 3121", "USB");
      SmartCardTile.Set(DeviceTileStatus.Warn, "NO CARD", "Slot empty", "Insert a driver card to read it");
      DigiVuTile.Set(DeviceTileStatus.Absent, "NOT CONNECTED", "—", "Plug in a DigiVu to download VU files");

      SupportTelephone = "01632 960000";
      SupportEmail = "feedback@support.example";

      base.InitialiseForDesigner(services);
    }

    public override void OnNavigatedTo(string path)
    {
      base.OnNavigatedTo(path);

      // Refreshed on every visit because the device and upload state may have changed while
      // another page was shown. The upload queue and activity feed are loaded only here and on the
      // related messages, not in Initialise.
      RefreshAllTiles();
      RefreshSupportDetails();
      DisplayFileCount();
      RefreshUploadQueue();
      _ = RefreshRecentActivityAsync();
    }

    // -- Greeting --------------------------------------------------------------

    /// <summary>
    /// Re-composes the dynamic greeting and upload-state subtitle from the
    /// logged-in username, the local time of day and the pending-file count.
    /// </summary>
    private void RefreshGreeting(int pendingCount)
    {
      // Falls back to the PC clock while the display-time service is unresolved, as in the
      // designer.
      var now = _displayTime?.Now ?? DateTime.Now;
      var timeOfDay = TimeOfDay(now);
      var firstName = FirstNameOf(CompanySettings.LoggedInUsername);
      // Trimming drops a trailing ", " if the name segment is empty, so "Good morning, " would
      // become "Good morning".
      Greeting = $"Good {timeOfDay}, {firstName}".TrimEnd(',', ' ');
      GreetingSubtitle = BuildSubtitle(pendingCount);
    }

    /// <summary>
    /// The greeting's time-of-day segment: morning (00:00-11:59),
    /// afternoon (12:00-17:59) or evening (18:00-23:59) - by local hour.
    /// </summary>
    internal static string TimeOfDay(DateTime localNow)
    {
      var hour = localNow.Hour;
      if (hour < 12) { return "morning"; }
      if (hour < 18) { return "afternoon"; }
      return "evening";
    }

    /// <summary>
    /// The first name from a stored username. Usernames come in two shapes:
    /// <c>"first last"</c> and <c>"Sync: last, first"</c>.
    /// If neither shape yields a name, defaults to "there".
    /// </summary>
    internal static string FirstNameOf(string fullName)
    {
      if (string.IsNullOrWhiteSpace(fullName)) { return "there"; }

      if (fullName.Contains(','))
      {
        // For "Sync: Smith, Jane Ann" the text after the first comma is "Jane Ann", and its first
        // word "Jane" is returned. An empty part after the comma falls through to the space split
        // below.
        var afterComma = fullName[(fullName.IndexOf(',') + 1)..].Trim();
        if (!string.IsNullOrWhiteSpace(afterComma))
        {
          return afterComma.Split(' ', StringSplitOptions.RemoveEmptyEntries)[0];
        }
      }

      // No comma: "Jane Smith" gives "Jane".
      var parts = fullName.Split(' ', StringSplitOptions.RemoveEmptyEntries);
      return parts.Length > 0 ? parts[0] : "there";
    }

    /// <summary>
    /// The pending-file count and optional last-sync time, shown beneath the
    /// greeting. The last-sync clause is omitted until a live API sync succeeds
    /// this session (see <see cref="ApiSyncSucceededMessage"/>).
    /// </summary>
    private string BuildSubtitle(int pendingCount)
    {
      var uploadPart = pendingCount == 1
        ? $"1 file is waiting to upload"
        : $"{pendingCount} files are waiting to upload";
      // Zero overrides the plural wording chosen above; one file gets the singular form.
      if (pendingCount == 0) { uploadPart = "Nothing is waiting to upload"; }

      // Until a sync succeeds this session, the subtitle carries only the upload part.
      if (LastSuccessfulSyncLocal == null) { return uploadPart; }

      // The sync time is stored as PC local time and converted to the display time zone when that
      // service exists.
      var sync = _displayTime?.FromPcLocal(LastSuccessfulSyncLocal.Value) ?? LastSuccessfulSyncLocal.Value;
      var today = _displayTime?.Today ?? DateTime.Today;
      // The sync date is compared with "today" in the same display zone. A sync today shows "11:42
      // today"; any other day shows the time followed by the day and short month name.
      var syncPart = sync.Date == today
        ? $"{sync:HH:mm} today"
        : sync.ToString("HH:mm 'on' d MMM");

      return $"{uploadPart} · last successful sync {syncPart}";
    }

    /// <summary>
    /// When the last successful live API sync occurred, session-only.
    /// Null until one succeeds.
    /// </summary>
    internal DateTime? LastSuccessfulSyncLocal { get; private set; }

    // -- Device tiles ----------------------------------------------------------

    /// <summary>
    /// Refreshes all three device tiles from the live device/service state.
    /// Used on navigation and at initialise so the tiles are right immediately.
    /// </summary>
    private void RefreshAllTiles()
    {
      RefreshCardReaderTile();
      RefreshSmartCardTile();
      RefreshDigiVuTile();
    }

    /// <summary>Card-reader device tile: ready / not connected.</summary>
    private void RefreshCardReaderTile()
    {
      // A null service is treated as no reader attached.
      var attached = _driverCardService?.ReaderAttached ?? false;
      if (!attached)
      {
        CardReaderTile.Set(DeviceTileStatus.Absent, "NOT CONNECTED",
          "—", "Connect a card reader to read driver cards");
        return;
      }

      // A blank reader name falls back to a generic label.
      var reader = _driverCardService.ReaderName;
      CardReaderTile.Set(DeviceTileStatus.Ok, "READY",
        string.IsNullOrWhiteSpace(reader) ? "Card reader" : reader,
        "USB");
    }

    /// <summary>Smart-card device tile: card in / no card.</summary>
    private void RefreshSmartCardTile()
    {
      // Don't disturb the tile while a read is in flight - it shows reading
      // progress and is refreshed again once the read finishes.
      if (IsReadInProgress) { return; }

      // Without a reader, "NO READER" is shown whatever the card state.
      if (!(_driverCardService?.ReaderAttached ?? false))
      {
        SmartCardTile.Set(DeviceTileStatus.Absent, "NO READER", "—",
          "Connect a card reader first");
        return;
      }

      if (_driverCardService.CardInserted)
      {
        // A blank driver name falls back to "Card inserted".
        var driver = _driverCardService.DriverName;
        SmartCardTile.Set(DeviceTileStatus.Ok, "CARD IN",
          string.IsNullOrWhiteSpace(driver) ? "Card inserted" : driver,
          "Ready to read");
      }
      else
      {
        SmartCardTile.Set(DeviceTileStatus.Warn, "NO CARD",
          "Slot empty", "Insert a driver card to read it");
      }
    }

    /// <summary>DigiVu device tile: connected / not connected.</summary>
    private void RefreshDigiVuTile()
    {
      var attached = _digiVuReaderService?.DigiVuReaderAttached ?? false;
      if (attached)
      {
        DigiVuTile.Set(DeviceTileStatus.Ok, "CONNECTED", "DigiVu",
          "Ready to download VU files");
      }
      else
      {
        DigiVuTile.Set(DeviceTileStatus.Absent, "NOT CONNECTED", "—",
          "Plug in a DigiVu to download VU files");
      }
    }

    /// <summary>
    /// Mirrors the listener's card-reading progress onto the smart-card tile:
    /// reading / read complete / read error. Everything is marshalled to the
    /// UI thread.
    /// </summary>
    internal void OnCardReaderStatus(object recipient, CardReaderStatusMessage message)
    {
      OnUiThread(() =>
      {
        switch (message.Status)
        {
          case CardReaderStatus.StartReading:
          case CardReaderStatus.Reading:
            // Setting this disables ReadCard, ReadFile and DipTest, and makes RefreshSmartCardTile
            // leave the tile alone until a finish, failure or no-reader status clears it.
            IsReadInProgress = true;
            // Progress is clamped to 0-100 and then rounded, so 47.6 shows "48%", 120 shows "100%"
            // and -5 shows "0%". Math.Round defaults to banker's rounding, so 12.5 shows "12%".
            SmartCardTile.Set(DeviceTileStatus.Warn, "READING",
              $"{(int)System.Math.Round(System.Math.Clamp(message.ReadProgress, 0.0, 100.0))}%",
              string.IsNullOrWhiteSpace(message.Message) ? "Reading card data" : message.Message);
            break;

          case CardReaderStatus.Failed:
            // No tile refresh here, so "READ FAILED" stays until a card, reader or navigation
            // event refreshes the smart-card tile.
            IsReadInProgress = false;
            SmartCardTile.Set(DeviceTileStatus.Error, "READ FAILED", "Read failed",
              "Remove and reinsert the card, then try again");
            break;

          case CardReaderStatus.NoReader:
            // Cleared first for the same reason as the finish cases: otherwise the smart-card tile
            // refresh below is skipped.
            IsReadInProgress = false;
            RefreshCardReaderTile();
            RefreshSmartCardTile();
            break;

          case CardReaderStatus.FinishFullRead:
          case CardReaderStatus.FinishDipRead:
          case CardReaderStatus.FinishFileRead:
            // The flag must be cleared before RefreshSmartCardTile, because that method returns
            // early while a read is in progress and would leave the "READING" state on the tile.
            IsReadInProgress = false;
            RefreshSmartCardTile();
            DisplayFileCount();
            RefreshUploadQueue();
            _ = RefreshRecentActivityAsync();
            break;
        }
      });
    }

    /// <summary>
    /// Rebuilds the Upload queue from the captured, not-yet-uploaded files.
    /// </summary>
    private void RefreshUploadQueue()
    {
      // Rebuilt from scratch on every call. Without the service the queue ends up empty and Upload
      // All is disabled.
      UploadQueue.Clear();
      var pending = _displayImagesService?.GetAllImages() ?? new List<CardImageViewModel>();
      // Newest captures first, so the tiles match the freshest reads.
      foreach (var image in pending
        .Where(i => !i.UploadedToTGM)
        .OrderByDescending(i => i.DownloadDate))
      {
        UploadQueue.Add(image);
      }
      // This drives UploadAll's CanExecute through NotifyCanExecuteChangedFor.
      HasQueuedFiles = UploadQueue.Count > 0;
    }

    /// <summary>Refreshes the dashboard's recent-activity feed as entries are written.</summary>
    internal void OnActivityRecorded(object recipient, ActivityRecordedMessage message)
    {
      // RecentActivity is bound to the view, and WPF requires changes to a bound
      // ObservableCollection to be made on the UI thread.
      OnUiThread(() => _ = RefreshRecentActivityAsync());
    }

    /// <summary>
    /// Reloads the dashboard's recent-activity feed from the activity log.
    /// </summary>
    private async Task RefreshRecentActivityAsync()
    {
      // With no service, the existing rows and HasRecentActivity are left as they are.
      if (_activityLogService == null) { return; }

      var entries = await _activityLogService.GetRecentAsync(ActivityRowCount);
      // Clearing happens after the await, so the old rows stay visible while the log is read. The
      // continuation resumes on the caller's context, which is the UI thread when called from the
      // handlers here.
      RecentActivity.Clear();
      foreach (var entry in entries)
      {
        RecentActivity.Add(new ActivityRowViewModel(entry, _displayTime));
      }
      HasRecentActivity = RecentActivity.Count > 0;
    }

    /// <summary>
    /// Populates the Support panel's telephone and email from
    /// <see cref="CompanySettings.SupportTelOrDefault" /> /
    /// <see cref="CompanySettings.SupportEmailOrDefault" />.
    /// </summary>
    private void RefreshSupportDetails()
    {
      SupportTelephone = CompanySettings.SupportTelOrDefault;
      SupportEmail = CompanySettings.SupportEmailOrDefault;
    }

    /// <summary>
    /// Records when the last successful API sync occurred and refreshes the
    /// greeting's subtitle.
    /// </summary>
    internal void OnApiSyncSucceeded(object recipient, ApiSyncSucceededMessage message)
    {
      LastSuccessfulSyncLocal = message.OccurredAtLocal;
      RefreshGreeting(_pendingUploadService?.GetTotalCount() ?? 0);
    }

    /// <summary>Refreshes the Support panel and the membership notice when the company settings change.</summary>
    private void OnCompanySettingsUpdated(object recipient, CompanySettingsUpdatedMessage message)
    {
      ShowMembershipStatus = _membershipService.CheckMembership();
      MembershipStatusMsg = _membershipService.MembershipMsg;
      RefreshSupportDetails();
      DisplayFileCount();
    }

    private void DisplayFileCount()
    {
      var cardCount = _pendingUploadService?.GetCardFileCount() ?? 0;
      var digiVuCount = _pendingUploadService?.GetDigiVuFileCount() ?? 0;

      // Card and DigiVu counts are shown separately, but the greeting gets their sum: 2 card files
      // and 1 DigiVu file give "3 files are waiting to upload".
      PendingUploadsLabel = $"Uploads Manager: {cardCount} files waiting to be uploaded";
      // Any waiting file marks the status as Error; only zero gives Success.
      PendingUploadsStatus = cardCount > 0 ? RtStatus.Error : RtStatus.Success;

      DigiVuPendingUploadsLabel = $"DigiVu Reader: {digiVuCount} files waiting to be uploaded";
      DigiVuPendingUploadsStatus = digiVuCount > 0 ? RtStatus.Error : RtStatus.Success;

      RefreshGreeting(cardCount + digiVuCount);
    }

    /// <summary>
    /// Re-composes the date-bearing dashboard text (greeting subtitle and
    /// recent-activity timestamps) when the display time zone changes.
    /// </summary>
    internal void OnDisplayTimeZoneChanged()
    {
      RefreshGreeting(_pendingUploadService?.GetTotalCount() ?? 0);
      _ = RefreshRecentActivityAsync();
    }

    [RelayCommand]
    private async void OpenUrl(string url)
    {
      _browserService.OpenUrl(url);
    }

    /// <summary>
    /// ReaderAttached is not an observable property here. That is why the reader and card handlers
    /// call NotifyCanExecuteChanged on ReadCard and DipTest by hand.
    /// </summary>
    private bool CanUseCardReader
    {
      get
      {
        if (IsReadInProgress || !(_driverCardService?.ReaderAttached ?? false))
        {
          return false;
        }
        return true;
      }
    }

    [RelayCommand(CanExecute = nameof(CanUseCardReader))]
    private void ReadCard()
    {
      _logger.Log(LogLevel.Information, "User clicked read card button in home screen.");
      // The command runs on the card-reader view model before navigation, so that page opens with
      // the read already started.
      _driverCardReaderViewModel.ReadCardCommand.Execute(this);
      _navigationService.GoToPage(NavigationPage.DriverCardReader, "HomeViewModel.ReadCard");
    }

    [RelayCommand(CanExecute = nameof(CanUseCardReader))]
    private void DipTest()
    {
      _logger.Log(LogLevel.Information, "User clicked dip test button in home screen.");
      _driverCardReaderViewModel.DIPTestCommand.Execute(this);
      _navigationService.GoToPage(NavigationPage.DriverCardReader, "HomeViewModel.DipTest");
    }

    /// <summary>
    /// Reading from a file needs no reader, only that no card read is running.
    /// </summary>
    private bool CanReadFile => !IsReadInProgress;

    [RelayCommand(CanExecute = nameof(CanReadFile))]
    private void ReadFile()
    {
      _logger.Log(LogLevel.Information, "User clicked read file button in home screen.");
      _driverCardReaderViewModel.ReadCardFromFileCommand.Execute(this);
      _navigationService.GoToPage(NavigationPage.DriverCardReader, "HomeViewModel.ReadFile");
    }

    [RelayCommand]
    private void ReadVUFile()
    {
      _logger.Log(LogLevel.Information, "User clicked read vu file button in home screen.");
      _vuReaderViewModel.ReadVUCommand.Execute(this);
      _navigationService.GoToPage(NavigationPage.VUReader, "HomeViewModel.ReadVUFile");
    }

    [RelayCommand(CanExecute = nameof(HasQueuedFiles))]
    private void UploadAll()
    {
      _logger.Log(LogLevel.Information, "User clicked upload all button in home screen.");
      _displayImagesViewModel.UploadAllToTGMCommand.Execute(this);
    }

    [RelayCommand]
    private void GoToUploadsManager()
    {
      _navigationService.GoToPage(NavigationPage.UploadsManager, "HomeViewModel.GoToUploadsManager");
    }

    [RelayCommand]
    private async void LogOut()
    {
      _logger.Log(LogLevel.Information, "User clicked logout button in home screen.");
      // The session is cleared only when the user confirms.
      var result = await _alertService.DisplayConfirmation("Are you sure?", "You will be logged out.", "Yes", "No");
      if (result)
      {
        _sessionservice.RemoveAll();
        await Task.Delay(1000);
        _navigationService.GoToPage(NavigationPage.Login, "HomeViewModel.LogOut");
      }
    }

    [RelayCommand]
    private void GoToWebsite()
    {
      _logger.Log(LogLevel.Information, "User clicked go to website button in home screen.");
      var site = CompanySettings.SiteUrl;
      // An empty or null SiteUrl falls back to the fixed vendor site.
      OpenUrl(string.IsNullOrEmpty(site) ? "https://www.vendor-site.example/" : site);
    }

    private void FilesUploadedToTGM(object sender, FilesUploadedToTGMMessage message)
    {
      // Marshalled to the UI thread because these refreshes change bound collections.
      OnUiThread(() =>
      {
        DisplayFileCount();
        RefreshUploadQueue();
        _ = RefreshRecentActivityAsync();
      });
    }

    protected override void OnCardInserted(object sender, CardInsertedMessage cardInsertedMessage)
    {
      CardStatus = RtStatus.Success;
      RefreshSmartCardTile();
      // Re-queries ReadCard and DipTest, whose CanExecute is not observed automatically.
      ReadCardCommand.NotifyCanExecuteChanged();
      DipTestCommand.NotifyCanExecuteChanged();
    }

    protected override void OnCardRemoved(object sender, CardRemovedMessage cardRemovedMessage)
    {
      CardStatus = RtStatus.Error;
      RefreshSmartCardTile();
    }

    protected override void OnReaderAttached(object sender, ReaderAttachedMessage readerAttachedMessage)
    {
      ReaderStatus = RtStatus.Success;
      RefreshCardReaderTile();
      RefreshSmartCardTile();
      ReadCardCommand.NotifyCanExecuteChanged();
      DipTestCommand.NotifyCanExecuteChanged();
    }

    protected override void OnReaderRemoved(object sender, ReaderRemovedMessage readerRemovedMessage)
    {
      ReaderStatus = RtStatus.Error;
      RefreshCardReaderTile();
      RefreshSmartCardTile();
      ReadCardCommand.NotifyCanExecuteChanged();
      DipTestCommand.NotifyCanExecuteChanged();
    }

    protected override void OnDigiVuAttached(object sender, DigiVuAttachedMessage DigiVuAttachedMessage)
    {
      DigiVuStatus = RtStatus.Success;
      RefreshDigiVuTile();
    }

    protected override void OnDigiVuRemoved(object sender, DigiVuRemovedMessage DigiVuRemovedMessage)
    {
      DigiVuStatus = RtStatus.Error;
      RefreshDigiVuTile();
    }
  }
}
