using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using TMClientWPF.Messages;
using TMClientWPF.Models;
using TMClientWPF.Models.DipTest;
using TMClientWPF.Service;
using TMClientWPF.Helpers;
using TMClientWPF.Models.Dto;
using TMClientWPF.ViewModels.ViewModelResources;
using TMClientWPF.Settings;
using TMClientWPF.Models.Card;
using System.Windows;
using Microsoft.Extensions.Logging;
using System.Linq;

namespace TMClientWPF.ViewModels
{
  public partial class DriverCardReaderViewModel : BaseViewModel
  {
    #region ---- Private Variables ----

    // Services which are not explicitly modelled by the base ViewModel class
    private IBrowserService? _browserService;
    private ISessionService _sessionService = null!;
    private IMemberService _memberService = null!;
    private IConfigurationService _configurationService = null!;
    private IActivityLogService _activityLogService = null!;
    private IDisplayImagesService _displayImagesService = null!;
    private IDisplayTimeService _displayTime = null!;

    /// <summary>
    /// The dip test currently on the results screen, kept so the values can be re-presented
    /// when the viewing time zone changes — the dip engine stores everything in UTC, so the
    /// analysis shown must be rebuilt whenever the zone changes (see <see cref="OnDisplayTimeZoneChanged"/>).
    /// </summary>
    private DipTestCompleteMessage? _shownDipResult;

    /// <summary>The card number shown on the results screen, kept so its subtitle can be rebuilt with the read time.</summary>
    private string? _shownCardNumber;

    #endregion ---- Private Variables ----

    #region ---- Data Bindings ----

    public virtual IDriverCardReaderService DriverCardReaderService { get; private set; } = null!;

    [ObservableProperty]
    private double _readProgress = 0;

    /// <summary>Which state the content area is showing. Exactly one page is visible at a time.</summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(ShowInitialFrame), nameof(ShowResultsGrid), nameof(ShowEmploymentMap), nameof(ShowMemberForm), nameof(ShowUploadAnother))]
    private CardReaderPageState _pageState;

    /// <summary>The state to return to when the new-member form is cancelled.</summary>
    private CardReaderPageState _pageBehindNewDriverForm;

    public bool ShowInitialFrame => PageState == CardReaderPageState.InsertCard;

    public bool ShowResultsGrid => PageState == CardReaderPageState.Results;

    public bool ShowEmploymentMap => PageState == CardReaderPageState.EmploymentMap;

    public bool ShowMemberForm => PageState == CardReaderPageState.NewDriver;

    [ObservableProperty, NotifyPropertyChangedFor(nameof(ShowUploadAnother))]
    private bool _wasFileRead;

    public bool ShowUploadAnother => ShowResultsGrid && WasFileRead; // Only show for files opened via the Open File button

    [ObservableProperty, NotifyPropertyChangedFor(nameof(CanSaveToFile)), NotifyCanExecuteChangedFor(nameof(SaveToFileCommand))]
    private CardImageFile _savableCardImage = null!;

    /// <summary>
    /// True only when an image with non-empty data is held. Cleardown sets the image to null.
    /// </summary>
    public bool CanSaveToFile {
      get
      {
        var data = SavableCardImage?.FileData;
        return data != null && data.Length > 0;
      }
    }

    [ObservableProperty]
    private bool _canReadCard;

    [ObservableProperty]
    private MemberViewModel _member = null!;

    [ObservableProperty]
    private EmploymentMapViewModel _employmentMapViewModel = null!;

    [ObservableProperty]
    private DipTestResultViewModel? _selectedResult;

    [ObservableProperty]
    private string _readerName = "No Reader Detected";

    /// <summary>True while a read is running.</summary>
    public bool IsReading => ReadStatus == DriverCardReadStatus.CardReading;

    /// <summary>True while no read is running (see <see cref="IsReading"/>).</summary>
    public bool IsIdle => !IsReading;

    [ObservableProperty, NotifyPropertyChangedFor(nameof(IsReading)), NotifyPropertyChangedFor(nameof(IsIdle))]
    private DriverCardReadStatus _readStatus = DriverCardReadStatus.NoReaderDetected;

    /// <summary>The width of the date column in the results timeline.</summary>
    [ObservableProperty]
    private double _dateWidth = 80;

    /// <summary>
    /// Live status of the reader and the card, shown on the home tiles. Mirrors
    /// <see cref="ReadStatus"/>, <see cref="ReaderName"/> and <see cref="ReadProgress"/>
    /// rather than deriving the values itself, so it always agrees with what the card-read
    /// message handler decided — see <see cref="RefreshTiles"/>.
    /// </summary>
    public DeviceTileViewModel CardReaderTile { get; } = new DeviceTileViewModel("CARD READER");

    public DeviceTileViewModel SmartCardTile { get; } = new DeviceTileViewModel("SMART CARD");

    [ObservableProperty]
    private List<DipTestResultViewModel> _result = [];

    [ObservableProperty]
    private string _messageText = "Insert the card in the reader";

    /// <summary>The cards read today.</summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasReadToday))]
    private List<CardReadTodayViewModel> _readToday = [];

    public bool HasReadToday => ReadToday.Count > 0;

    public bool HasCardExpiry => !string.IsNullOrEmpty(CardExpiryText);

    /// <summary>
    /// Any of these three changes recomputes the home tiles.
    /// </summary>
    partial void OnReadStatusChanged(DriverCardReadStatus value) => RefreshTiles();

    partial void OnReaderNameChanged(string value) => RefreshTiles();

    partial void OnReadProgressChanged(double value) => RefreshTiles();

    #endregion ---- Data Bindings ----

    #region ---- Constructors ----

    public DriverCardReaderViewModel(IAlertService alertService,
      IDriverCardReaderService driverCardReaderService,
      EmploymentMapViewModel employmentMapViewModel,
      INavigationService navigationService,
      ILoggingService logger,
      IBrowserService browserService,
      ISessionService sessionService,
      IMemberService memberService,
      IConfigurationService configurationService,
      IActivityLogService activityLogService,
      IDisplayImagesService displayImagesService,
      IDisplayTimeService displayTimeService)
      : base(alertService, navigationService, logger, driverCardReaderService, browserService, sessionService, memberService, configurationService, activityLogService, displayImagesService, displayTimeService)
    {
      EmploymentMapViewModel = employmentMapViewModel;
    }

    protected override void Initialise(IService[] services)
    {
      BlockAlerts = true;

      DriverCardReaderService = services.Get<IDriverCardReaderService>();
      _browserService = services.Get<IBrowserService>();
      _sessionService = services.Get<ISessionService>();
      _memberService = services.Get<IMemberService>();
      _configurationService = services.Get<IConfigurationService>();
      _activityLogService = services.Get<IActivityLogService>();
      _displayImagesService = services.Get<IDisplayImagesService>();
      _displayTime = services.Get<IDisplayTimeService>();

      UpdateReadStatus();

      // WeakReferenceMessenger holds recipients weakly, so these registrations do not keep the
      // view model alive.
      WeakReferenceMessenger.Default.Register<CardReaderStatusMessage>(this, OnReaderStatusChanged);
      // Completion is marshalled to the UI thread, because the handler sets bound properties and
      // switches pages.
      WeakReferenceMessenger.Default.Register<DipTestCompleteMessage>(this, (sender, message) =>
      {
        OnUiThread(() => OnDipTestCompleted(sender, message));
      });
      WeakReferenceMessenger.Default.Register<EmploymentMapFinishedMessage>(this, OnEmploymentMapFinished);
      WeakReferenceMessenger.Default.Register<MemberNotFoundMessage>(this, OnMemberNotFound);
      WeakReferenceMessenger.Default.Register<CompanySettingsChangedMessage>(this, OnCompanySettingsChanged);
      WeakReferenceMessenger.Default.Register<AppOutOfDateMessage>(this, OnAppOutOfDate);
      WeakReferenceMessenger.Default.Register<ActivityRecordedMessage>(this, OnActivityRecorded);
      // A zone change is handled on the UI thread for the same reason.
      WeakReferenceMessenger.Default.Register<DisplayTimeZoneChangedMessage>(this, (_, _) => OnUiThreadAsync(OnDisplayTimeZoneChanged));

      SwitchToInitialFrame();

      // Call base last so that InitialiseDependantProperties() is run last,
      // ensuring nothing overrides the work done above.
      base.Initialise(services);

      // Assigned before the Member below and before any unknown-driver form, both of which use
      // these lists.
      _preferredLanguages = [
        "Dutch",
        "English",
        "French",
        "German",
        "Italian",
        "Polish",
        "Spanish",
        ];

      _employeeTypes = [
        "Permanent",
        "Casual",
        "Agency",
        ];

      var firstname = "";
      var surname = "";
      DateTime dob = DateTime.Now;
      DateTime cardExpiry = DateTime.Now;
      DateTime cardIssueDate = DateTime.Now;
      var cardNumber = "00123456789A";
      var cardIssuer = "DVLA";
      string cardIssueState = DateTime.Now.ToString();
      uint memberState = 1;
      var employeeTypes = _employeeTypes;
      var preferredLanguages = _preferredLanguages;
      // Either list can be null when company settings carry none.
      var sites = CompanySettings.Sites?.Select(site => new SiteViewModel(site.Name, site.SiteNo)).ToList();
      var departments = CompanySettings.Departments?.Select(site => new DepartmentViewModel(site.Name, site.DepartmentNo)).ToList();
      // Gives the form bindings and the clear-date commands an instance before any unknown driver
      // is found. OnMemberNotFound replaces it with the card's values.
      Member = new MemberViewModel(firstname, surname, dob, cardExpiry, cardIssueDate, cardNumber, cardIssuer, cardIssueState, memberState, employeeTypes, preferredLanguages, sites, departments, true, _configurationService);

      Task.Factory.StartNew(async () =>
        {
          // The loop never exits, so the reader is polled once a second for as long as the process
          // runs.
          while (true) // Poll the USB port for a card reader every second
          {
            DriverCardReaderService.PollCardReader();
            await Task.Delay(1000);
          }
        });
    }

    /// <summary>
    /// Initialises the card-reader service.
    /// </summary>
    public void InitialiseService() => DriverCardReaderService.Initialise();

    protected override void InitialiseForDesigner(IService[] services)
    {
      Member = new MemberViewModelDT();
      PageState = CardReaderPageState.NewDriver;
      base.InitialiseForDesigner(services);
    }

    #endregion ---- Constructors ----

    #region ---- Commands ----

    [RelayCommand]
    private void ReadCard()
    {
      _logger.Log(LogLevel.Information, "User clicked read card button in Driver card reader screen.");

      DriverCardReaderService.ReadCard();
    }

    [RelayCommand]
    private void DIPTest()
    {
      _logger.Log(LogLevel.Information, "User clicked dip test button in Driver card reader screen.");

      DoDIPTest();
    }

    private void DoDIPTest()
    {
      // Set before calling the service, so the reading state and zeroed progress show while the
      // test runs.
      ReadStatus = DriverCardReadStatus.CardReading;
      // Set read progress to zero to get the progress bar moving; Settings are sent so rarely, the card seems to read and deliver stats almost instantly.
      ReadProgress = 0;

      DriverCardReaderService.DoDIPTest();
    }

    [RelayCommand]
    private void ReadCardFromFile()
    {
      _logger.Log(LogLevel.Information, "User clicked read card from file button in Driver card reader screen.");

      // Cleardown resets WasFileRead, so the flag must be set after it.
      Cleardown();

      WasFileRead = true;

      ReadStatus = DriverCardReadStatus.CardReading;
      // Set read progress to zero to get the progress bar moving; Settings are sent so rarely, the card seems to read and deliver stats almost instantly.
      ReadProgress = 0;

      DriverCardReaderService.ReadCardFromFile();
    }

    [RelayCommand]
    private void UploadAnother()
    {
      _logger.Log(LogLevel.Information, "User clicked upload another file on the Driver card reader results screen.");

      Cleardown();
    }

    [RelayCommand]
    private void SubmitNewMember()
    {
      // Guard first: if the new-driver form is somehow available without a loaded card,
      // Member is null and anything below would throw an NRE.
      if (Member == null)
      {
        _alertService.DisplayAlert("Something went wrong", "Please remove and re-insert the card and try again.", "OK");
        return;
      }

      // Validate the driver form. If invalid, prompt and retry.
      if (!Member.Validate())
      {
        _alertService.DisplayAlert("New Member Invalid", "Please correct the validation errors (highlighted in red) before submitting.", "OK");
        return;
      }

      MemberCreationResult result = TryCreateMember();

      switch (result.Outcome)
      {
        case MemberCreationOutcome.Created:
          // Only a confirmed creation leaves the form. MayExist and failures keep the form open
          // with the entered values.
          _alertService.DisplayAlert("Driver Created", Member.DriverForename + " " + Member.DriverSurname + " has been created on Tachomaster.", "OK");
          // Goes to Results directly rather than to the remembered page.
          PageState = CardReaderPageState.Results;
          break;

        case MemberCreationOutcome.MayExist:
          _alertService.DisplayAlert("Driver May Already Exist", ComposeMemberMayExistMessage(result.Detail), "OK");
          break;

        default:
          _alertService.DisplayAlert("Driver Not Created", ComposeMemberNotCreatedMessage(result.Detail), "OK");
          break;
      }
    }

    /// <summary>
    /// Posts the new driver to Tachomaster and reports what happened. The call is
    /// wrapped so an unforeseen exception still resolves to a message rather than an
    /// unhandled crash.
    /// </summary>
    private MemberCreationResult TryCreateMember()
    {
      try
      {
        // ReferencePeriod and Pin go through int.Parse. Non-numeric text throws here, so the catch
        // below reports it as not created, with no server detail.
        return _memberService.CreateMember(
          Member.DriverForename, Member.DriverSurname, Member.DriverDob, Member.DriverMobileNumber, Member.DriverEmail, Member.EmployeeNumber,
          Member.Site, Member.Department, Member.EmployeeType, Member.PreferredLanguage, Member.IsMobile, Member.IsNightWorker, Member.IsHazardousHandler, Member.IsPSVDriver, Member.StartDate!.Value, Member.FinishDate,
          Member.DriverCardNumber, Member.CardValidFrom, Member.CardExpiry, Member.DriverCardAuthority, Member.CardIssueDate, Member.CardIssueState,
          int.Parse(Member.ReferencePeriod), Member.FixedRpStart, Member.NightHoursAgreement, int.Parse(Member.Pin));
      }
      catch (Exception ex)
      {
        _logger.Log(LogLevel.Error, $"Creating the new driver failed unexpectedly: {ex}");
        // A null detail gives the message without the server's reason.
        return new MemberCreationResult(MemberCreationOutcome.NotCreated, null);
      }
    }

    /// <summary>
    /// The alert shown when the driver wasn't created, with Tachomaster's reason appended
    /// when there is one.
    /// </summary>
    internal static string ComposeMemberNotCreatedMessage(string? detail) => WithServerDetail(
      "Tachomaster did not create the new driver. Please check the details and try again. If the problem continues, contact support.",
      detail);

    /// <summary>
    /// The alert shown when the driver creation result could not be determined. Warns that
    /// the driver may already have been created, so the operator doesn't blindly re-create
    /// them and end up with a duplicate.
    /// </summary>
    internal static string ComposeMemberMayExistMessage(string? detail) => WithServerDetail(
      "This driver may already have been created on Tachomaster, even though the request did not complete. Check Tachomaster for the driver before trying again, so they are not created twice. If you are unsure, contact support.",
      detail);

    /// <summary>Appends the server's stated reason to an operator-facing message, when there is one.</summary>
    private static string WithServerDetail(string message, string? detail) =>
      string.IsNullOrWhiteSpace(detail) ? message : $"{message}\n\nTachomaster said: {detail}";

    /// <summary>
    /// The result is the message alone, or the message, a blank line and then "Tachomaster said:"
    /// with the reason.
    /// </summary>
    [RelayCommand]
    private void RefreshCardReader()
    {
      DriverCardReaderService.CheckReader();
    }

    [RelayCommand]
    private void CancelNewMember()
    {
      _logger.Log(LogLevel.Information, "User cancelled the new driver form on the Driver card reader screen.");

      // Outside the form this does nothing, so a stray Cancel cannot move the screen.
      if (PageState == CardReaderPageState.NewDriver)
        PageState = _pageBehindNewDriverForm;
    }

    [RelayCommand]
    private void ClearFinishDate()
    {
      Member.FinishDate = null;
    }

    [RelayCommand]
    private void ClearFixedRPStart()
    {
      Member.FixedRpStart = null;
    }

    /// <summary>
    /// Goes back to the employment map from the results screen, so it can be checked against
    /// the read results, provided the map loaded and has something to look at.
    /// </summary>
    [RelayCommand]
    private void ShowEmploymentMapAgain()
    {
      _logger.Log(LogLevel.Information, "User reopened the employment map from the results screen.");

      // Checked before HasData, so a failed load is not reported as an empty history.
      if (EmploymentMapViewModel.MapLoadFailed)
      {
        _alertService.DisplayAlert("Employment map unavailable", "The employment map couldn't be loaded. Reinsert the card and read it again — and check your connection if the problem continues.", "OK");
        return;
      }

      if (!EmploymentMapViewModel.HasData)
      {
        _alertService.DisplayAlert("No employment map", "This card has no activity in the period the employment map covers, so there is nothing to confirm.", "OK");
        return;
      }

      SwitchToEmploymentMap();
    }

    [RelayCommand]
    private void QueueForUpload()
    {
      _logger.Log(LogLevel.Information, "User clicked queue for upload on the card reader results screen.");

      // Go to the Uploads Manager.
      _navigationService.GoToPage(NavigationPage.UploadsManager, "DriverCardReaderView");
    }

    [RelayCommand(CanExecute = nameof(CanSaveToFile))]
    private void SaveToFile()
    {
      _logger.Log(LogLevel.Information, "User clicked Save to file on the card reader results screen.");

      // CanExecute guarantees the image and non-empty data here.
      var result = _displayImagesService.SaveToFile(SavableCardImage!.FileName, SavableCardImage!.FileData!);
      // Only a cancelled dialog stays silent; success and failure both raise a toast.
      if (result == FileSaveResult.Cancelled)
        return; // Operator cancelled the dialog — nothing to report.

      var saved = result == FileSaveResult.Saved;
      WeakReferenceMessenger.Default.Send(new GenericAlertMessage(
        saved ? RtStatus.Success : RtStatus.Critical,
        saved ? "Saved a copy of the card data" : "Could not save the file. Please try again.",
        3000));
    }

    [RelayCommand]
    private void GoToWebsite()
    {
      _logger.Log(LogLevel.Information, "User opened the full infringement report from the card reader results screen.");
      // CompanySettings.SiteUrl is the site URL delivered with the config; otherwise the default site is opened.
      var url = string.IsNullOrWhiteSpace(CompanySettings.SiteUrl)
        ? "https://www.tachograph-portal.example/"
        : CompanySettings.SiteUrl;
      _browserService?.OpenUrl(url);
    }

    private async void OnCompanySettingsChanged(object sender, CompanySettingsChangedMessage message)
    {
      // Updates the existing Member in place so the open form picks up the new lists.
      Member.Sites = CompanySettings.Sites?.Select(site => new SiteViewModel(site.Name, site.SiteNo)).ToList();
      Member.Departments = CompanySettings.Departments?.Select(site => new DepartmentViewModel(site.Name, site.DepartmentNo)).ToList();
      Member.CollectMobileNumber = CompanySettings.CollectPhoneNumbers;
    }

    private async void OnMemberNotFound(object sender, MemberNotFoundMessage message)
    {
      // While a breaking out-of-date config is flagged, the offer to create the driver is replaced
      // by an offline notice.
      if (_isBreakingOutOfDate)
      {
        _alertService.DisplayAlert("Offline Mode", "The app is running in offline mode. Driver lookup is unavailable. The dip test will proceed without matching to a known driver.", "OK");
        return;
      }

      if (await _alertService.DisplayConfirmation("Unknown Worker: " + message.DriverSurname + ", " + message.DriverForename, "We couldn't match this driver card to a worker. Would you like to create them now?", "Yes", "No"))
      {
        // Lower-casing comes first because ToTitleCase leaves all-capital words unchanged. For
        // example, "SMITH" becomes "smith" and then "Smith".
        var surname = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(message.DriverSurname.ToLower());
        var firstname = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(message.DriverForename.ToLower());
        var cardValidFrom = DateTime.Parse(DriverCardReaderService.CardValidFrom);
        var cardExpiry = DateTime.Parse(DriverCardReaderService.CardExpiry);
        Member = new MemberViewModel(firstname, surname, message.DriverDob, cardValidFrom, cardExpiry, DriverCardReaderService.CardNumber, DriverCardReaderService.CardIssuer,
          DriverCardReaderService.CardIssueDate, DriverCardReaderService.CardIssuingMemberState, _employeeTypes, _preferredLanguages,
          CompanySettings.Sites?.Select(site => new SiteViewModel(site.Name, site.SiteNo)).ToList(),
          CompanySettings.Departments?.Select(department => new DepartmentViewModel(department.Name, department.DepartmentNo)).ToList()
            ?? new List<DepartmentViewModel> { new DepartmentViewModel("default", 0) },
          CompanySettings.CollectPhoneNumbers, _configurationService);
        // Runs after Member is built, since the ignored overrides are worked out by the new
        // MemberViewModel.
        LogIgnoredMandatoryOverrides();

        SwitchToMemberForm();
      }
    }

    /// <summary>
    /// Logs any "insistMandatory" overrides from instance config that had to be ignored — so a
    /// server misconfiguration is visible in the operator's logs rather than only discovered
    /// later as a refused POST. See <see cref="MemberViewModel.IgnoredMandatoryOverrides"/>.
    /// </summary>
    private void LogIgnoredMandatoryOverrides()
    {
      foreach (var fieldKey in Member.IgnoredMandatoryOverrides)
        _logger.Log(LogLevel.Warning, $"Instance config makes the new-driver field '{fieldKey}' optional, but that has been ignored: Tachomaster cannot create a driver without it, so it stays mandatory.");
    }

    private void OnAppOutOfDate(object sender, AppOutOfDateMessage message)
    {
      _isBreakingOutOfDate = message.IsBreaking;
    }

    #endregion ---- Commands ----

    #region ---- Member Variables ----

    private List<string>? _employeeTypes;
    private List<string>? _preferredLanguages;

    /// <summary>
    /// Tracks whether a breaking out-of-date configuration has been detected.
    /// Used to show the "Offline Mode" alert when a driver is not found in the worker list.
    /// </summary>
    private bool _isBreakingOutOfDate = false;

    [ObservableProperty]
    private string _subtitle;

    [ObservableProperty]
    private string _resultsTitle;
    [ObservableProperty]
    private string _resultsSubtitle;

    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasCardExpiry))]
    private string _cardExpiryText;

    [ObservableProperty]
    private bool _cardExpired;

    /// <summary>The warning banner shown when the read card has expired; empty when the card is valid.</summary>
    [ObservableProperty]
    private string _cardExpiredWarning;

    /// <summary>
    /// True when the employment-authority assessment marks the driver as prohibited.
    /// </summary>
    [ObservableProperty]
    private bool _driverProhibited;

    /// <summary>When the last read completed; the results header derives the expiry warning from it.</summary>
    private DateTime? _readCompletedAt;

    #endregion ---- Member Variables ----

    #region ---- Utility Functions ----

    private void UpdateReadStatus()
    {
      if (DriverCardReaderService.ReaderAttached)
      {
        ReadStatus = DriverCardReaderService.CardInserted ? DriverCardReadStatus.CardInserted : DriverCardReadStatus.CardNotInserted;
        // Reading is only allowed once a card is in the slot.
        CanReadCard = ReadStatus == DriverCardReadStatus.CardInserted;
        // ReaderName must be refreshed too — it starts as the "No Reader Detected" default, and
        // RefreshTiles reads it.
        ReaderName = DriverCardReaderService.ReaderName;
      }
      else
      {
        ReadStatus = DriverCardReadStatus.NoReaderDetected;
        // RefreshTiles below shows the no-reader tiles whatever this name holds.
        ReaderName = "No Reader Detected";
      }
      RefreshTiles();
    }

    /// <summary>
    /// Recomputes the home-tile read-outs from the current readStatus / readerName / readProgress.
    /// Runs whenever any of those values changes.
    /// </summary>
    private void RefreshTiles()
    {
      // The null check covers calls that arrive before Initialise assigns the service. The
      // attached state comes from the service, not from ReadStatus.
      if (!(DriverCardReaderService?.ReaderAttached ?? false))
      {
        CardReaderTile.Set(DeviceTileStatus.Error, "NOT CONNECTED", "No reader", "Plug a PC/SC card reader into a USB port");
        SmartCardTile.Set(DeviceTileStatus.Absent, "NO READER", "—", "Connect a reader to read a card");
        Subtitle = "No card reader detected";
        return;
      }

      var reader = string.IsNullOrWhiteSpace(ReaderName) ? "Card reader" : ReaderName;
      CardReaderTile.Set(DeviceTileStatus.Ok, "READY", reader, "USB");

      switch (ReadStatus)
      {
        case DriverCardReadStatus.CardReading:
          // Progress is rounded to a whole percent. For example, 42.7 is shown as "43%".
          SmartCardTile.Set(DeviceTileStatus.Warn, "READING", $"{ReadProgress:0}%", "Do not remove the card");
          Subtitle = $"{reader} · reading the card";
          break;

        case DriverCardReadStatus.ReadError:
          SmartCardTile.Set(DeviceTileStatus.Error, "FAILED", "Read failed", "Remove the card and try again");
          Subtitle = $"{reader} · the last read failed";
          break;

        case DriverCardReadStatus.CardInserted:
        // ReadSuccessful persists while the card is still in the slot, so it shares the card-in
        // tile.
        case DriverCardReadStatus.ReadSuccessful:
          // ReadSuccessful persists with the card still inserted, so it describes the same resting state.
          SmartCardTile.Set(DeviceTileStatus.Ok, "CARD IN", DescribeCardHolder(), "Chip first, facing up");
          Subtitle = $"{reader} ready · card in the slot";
          break;

        default:
          SmartCardTile.Set(DeviceTileStatus.Warn, "NO CARD", "Slot empty", "Chip first, facing up");
          Subtitle = $"{reader} ready · no card in the slot";
          break;
      }
    }

    /// <summary>Who or what the tile's value area names: the driver on the read card, else the number, else what's done to it.</summary>
    private string DescribeCardHolder()
    {
      var name = DriverCardReaderService?.DriverName;
      // The fallback order is the driver name, then the card number, then a generic label. Values
      // are trimmed.
      if (!string.IsNullOrWhiteSpace(name))
        return name.Trim();

      var number = DriverCardReaderService?.CardNumber;
      if (!string.IsNullOrWhiteSpace(number))
        return number.Trim();

      return "Card inserted";
    }

    public override void OnNavigatedTo(string? path)
    {
      base.OnNavigatedTo(path);
      RefreshTiles();
      RefreshReadTodayAsync();
    }

    internal void OnActivityRecorded(object recipient, ActivityRecordedMessage message)
    {
      if (message.Kind != ActivityLogKind.CardRead)
        return;

      RefreshReadTodayAsync();
    }

    /// <summary>
    /// Reloads today's card reads from the activity log.
    /// </summary>
    private async Task RefreshReadTodayAsync()
    {
      // Before Initialise the service is not set, and nothing is loaded.
      if (_activityLogService is null)
        return;

      var entries = await _activityLogService.GetTodayAsync(ActivityLogKind.CardRead);
      // A new list reference makes the setter raise the change, which also updates HasReadToday.
      ReadToday = entries.Select(entry => new CardReadTodayViewModel(entry, _displayTime)).ToList();
    }

    #endregion ---- Utility Functions ----

    #region ---- Event Handlers ----

    protected override void OnCardInserted(object sender, CardInsertedMessage message)
    {
      // Without a session, the inserted card is left unread and the status is not updated.
      if (!_sessionService.CheckSession())
      {
        _logger.Log(LogLevel.Information, "Card inserted but user not logged in.");
        return;
      }

      // Clears the previous card's results and page before the new read starts.
      Cleardown();

      ReadStatus = DriverCardReadStatus.CardInserted;
      CanReadCard = true;
      RefreshTiles();

      DriverCardReaderService.ReadCard();
    }

    protected override void OnCardRemoved(object sender, CardRemovedMessage message)
    {
      ReadStatus = DriverCardReadStatus.CardNotInserted;

      Cleardown();

      CanReadCard = false;
    }

    private void Cleardown()
    {
      // Dropping the shown result stops a later time-zone change from rebuilding results for a
      // card that has gone.
      _shownDipResult = null;
      Result?.Clear();
      SelectedResult = null;

      // A null image makes CanSaveToFile false, which disables Save to file.
      SavableCardImage = null!;

      WasFileRead = false;
      SwitchToInitialFrame();

      // Runs after the screen reset, so nothing shown still depends on the service's card data.
      DriverCardReaderService.ClearCardData();
    }

    /// <summary>
    /// Updates the read status, page and progress from the card reader's status messages.
    /// </summary>
    private async void OnReaderStatusChanged(object sender, CardReaderStatusMessage message)
    {
      // Handle an easily handled response straight away and kick off any further work deferred from previous card message
      switch (message.Status)
      {
        // StartReading and Reading both map to the same reading state.
        case CardReaderStatus.StartReading:
          ReadStatus = DriverCardReadStatus.CardReading;
          break;

        case CardReaderStatus.Reading:
          ReadStatus = DriverCardReadStatus.CardReading;
          break;

        case CardReaderStatus.Failed:
          ReadStatus = DriverCardReadStatus.ReadError;
          // A failed read must not leave the operator parked on the employment map with nothing
          // to show — otherwise a failed pre-read read looks exactly like an empty employment history.
          if (PageState == CardReaderPageState.EmploymentMap)
          {
            // With results already on screen the operator goes back to them; otherwise to the
            // insert-card page.
            if (HasResults)
              SwitchToDipResults();
            else
              SwitchToInitialFrame();
          }
          break;

        case CardReaderStatus.NoReader:
          ReadStatus = DriverCardReadStatus.NoReaderDetected;
          break;

        case CardReaderStatus.FinishFullRead:
          ReadStatus = DriverCardReadStatus.ReadSuccessful;

          EmploymentMapViewModel.LoadData(DriverCardReaderService.DriverCardImageData, DriverCardReaderService.DriverName, DriverCardReaderService.DriverDateOfBirth);
          // If there's nothing to look at, or the operator doesn't want the prompt, carry straight on to the DIP test.
          if (EmploymentMapViewModel.EmploymentType != EmploymentTypes.permanent && CompanySettings.PromptEmploymentMap && EmploymentMapViewModel.HasData)
            SwitchToEmploymentMap();
          else
            DoDIPTest();
          break;

        case CardReaderStatus.FinishFileRead:
          ReadStatus = DriverCardReadStatus.ReadSuccessful;

          EmploymentMapViewModel.LoadData(DriverCardReaderService.DriverCardImageData, DriverCardReaderService.DriverName, DriverCardReaderService.DriverDateOfBirth);
          // If there's nothing to look at, or the operator doesn't want the prompt, carry straight on to the DIP test.
          if (EmploymentMapViewModel.EmploymentType != EmploymentTypes.permanent && CompanySettings.PromptEmploymentMap && EmploymentMapViewModel.HasData)
            SwitchToEmploymentMap();
          else
            DriverCardReaderService.DIPTestCard();
          break;

        case CardReaderStatus.FinishDipRead:
          ReadStatus = DriverCardReadStatus.ReadSuccessful;
          SwitchToDipResults();

          break;
      }

      // Update the message text if the service has provided one. Messages that arrive with
      // an empty Message (e.g. NoReader status updates) leave MessageText unchanged.
      if (!string.IsNullOrWhiteSpace(message.Message))
        MessageText = message.Message;

      // Applied after the status, so the tile refresh this triggers shows the new state with its
      // progress.
      ReadProgress = message.ReadProgress;
    }

    /// <summary>
    /// Maps the DAO's daily-activity rows onto the chart's pixel-positioned rows.
    /// </summary>
    private List<TmActivityChartItemViewModel> PresentDipActivities(List<DriverCardActivityDay> data)
      => ActivityChartDays.Present(data, _displayTime, DateWidth);

    private QuickAnalysisViewModel? PresentDipQuickAnalysis(QuickAnalysis analysis)
    {
      if (analysis is null)
        return null;

      return new QuickAnalysisViewModel
      {
        DriveAvailableFortnight = analysis.DriveAvailableFortnight,
        DriveAvailableToday = analysis.DriveAvailableToday,
        DriveAvailableTomorrow = analysis.DriveAvailableTomorrow,
        Driven910HoursThisWeek = analysis.Driven910HoursThisWeek,
        LastActivityTime = analysis.LastActivityTime == default ? default : _displayTime.FromUtc(analysis.LastActivityTime),
        ShortDailyRestsThisWeek = analysis.ShortDailyRestsThisWeek,
        RestRemainingRequired = analysis.RestRemainingRequired,
        WeeklyRestDue = analysis.WeeklyRestDue,
      };
    }

    private List<InfringementViewModel> PresentDipInfringements(List<DipTestInfringement> infringements)
    {
      var ret = new List<InfringementViewModel>();

      // Null infringements give an empty list rather than null.
      if (infringements != null)
      {
        ret = infringements
          .Select(infringement => new InfringementViewModel
          {
            Description = GetInfringementDescription(infringement.Description),
            // This column is the infringement's date — so in the selected time zone, with the
            // order time still the true UTC instant for sorting.
            TimeOfInfringement = _displayTime.FromUtc(infringement.TimeOfInfringement),
            OrderTime = DateTime.SpecifyKind(infringement.TimeOfInfringement, DateTimeKind.Utc),
            GFP = infringement.GFP,
            Name = GetInfringementName(infringement.Name),
          })
          .OrderByDescending(infringement => infringement.SortTime)
          .ToList();
      }

      return ret;
    }

    // Turns the engine's "key=value&key=value" description into labelled parts; values of
    // duration keys are minutes and are shown as hours and minutes.
    private string GetInfringementDescription(string rawDescription)
    {
      // Null or blank descriptions are returned as they are.
      if (string.IsNullOrWhiteSpace(rawDescription))
        return rawDescription;

      // Each "key=value" part is split at its first '=' only, so a value may itself contain '='.
      // For example, "max_drive=540&time_over=15" becomes "Max drive: 9h  Over Limit By: 15m".
      // Parts with no '=' or an unknown key are kept as they came.
      var parts = rawDescription
        .Split('&', StringSplitOptions.RemoveEmptyEntries)
        .Select(part =>
        {
          var delimiter = part.IndexOf('=');
          if (delimiter < 0)
            return part;

          var key = part[..delimiter];
          var value = part[(delimiter + 1)..];

          // Keys match exactly and case-sensitively, so "w" and "work" are separate entries.
          if (!_infringementDescriptionMap.TryGetValue(key, out var mapping))
            return part;

          var formatted = mapping.IsDuration ? FormatMinutes(value) : value;
          return mapping.Label + formatted;
        });

      return string.Join("  ", parts);
    }

    private static string FormatMinutes(string value)
    {
      // Non-numeric values are shown unchanged. Examples: 135 gives "2h15m", 120 gives "2h", 45
      // gives "45m" and 0 gives "0m".
      if (!int.TryParse(value, out var minutes))
        return value;
      var hours = minutes / 60;
      var remainder = minutes % 60;
      if (hours == 0) return $"{remainder}m";
      if (remainder == 0) return $"{hours}h";
      return $"{hours}h{remainder}m";
    }

    // Maps each description key to its label and whether its value is a duration in minutes.
    private static readonly Dictionary<string, (string Label, bool IsDuration)> _infringementDescriptionMap = new()
    {
      { "too_many_short_rest", ("Too Many Short Rests: ", false) },
      { "taken_too_late", ("Late By: ", true) },
      { "first_duty_24h", ("The first start duty in last 24 hours: ", false) },
      { "timeToComplete", ("Time spent on the check: ", true) },
      { "expectedLength", ("Expected length of check: ", true) },
      { "timeOutOfWork", ("Amount of time between the start of the check and the period of work it should be in: ", true) },
      { "cont_drive", ("Continuous Drive Time: ", true) },
      { "corrected", ("Driver taken off duty: ", false) },
      { "max_drive", ("Max drive: ", true) },
      { "time_over", ("Over Limit By: ", true) },
      { "act_start", ("Starting Activity in bad Period: ", false) },
      { "comp_len", ("Short rest in error required compensation length: ", true) },
      { "st_start", ("Short rest in error start: ", false) },
      { "longest", ("Length of longest weekly rest which falls short of mark (zero if no other rests): ", true) },
      { "reduced", ("Count of Reduced Rest: ", false) },
      { "regular", ("Count of Regular Rest: ", false) },
      { "r_short", ("Rest Short By: ", true) },
      { "act_end", ("Ending Activity in bad Period: ", false) },
      { "rest0_0", ("Weekly Rest Before Start: ", false) },
      { "rest0_1", ("Weekly Rest Before End: ", false) },
      { "rest1_0", ("Weekly Rest After Start: ", false) },
      { "rest1_1", ("Weekly Rest After End: ", false) },
      { "sunday", ("Week number: ", false) },
      { "length", ("Total work time: ", true) },
      { "sr_len", ("Short rest in error length: ", true) },
      { "l_rest", ("Longest Day Rest: ", true) },
      { "start", ("Start of work period: ", false) },
      { "leave", ("Total leave time: ", true) },
      { "hours", ("Hours of driving in week at time of infringement: ", false) },
      { "error", ("How short of required rest is 'longest': ", true) },
      { "m_day", ("Max day length: ", true) },
      { "a_day", ("Actual day length: ", true) },
      { "r_req", ("Rest Required: ", true) },
      { "drive", ("Drive time at time of infringement: ", true) },
      { "time", ("Time since end of weekly rest at time of infringement: ", true) },
      { "work", ("Total work time: ", true) },
      { "duty", ("Duty time at time of infringement: ", true) },
      { "over", ("Over by: ", true) },
      { "rest", ("Rest time at time of infringement: ", true) },
      { "act", ("Starting Activity: ", false) },
      { "ver", ("Weekly Rest Version: ", false) },
      { "len", ("Separation: ", true) },
      { "end", ("End of work period: ", false) },
      { "req", ("Total break required: ", true) },
      { "max", ("Max work time allowed: ", true) },
      { "sp", ("Start of Period: ", false) },
      { "w", ("Total work time: ", true) },
      { "b", ("Total break time: ", true) },
      { "v", ("Count of valid breaks: ", false) },
      { "s", ("Count of short breaks: ", false) },
      { "t", ("Trace: ", false) },
    };

    /// <summary>
    /// Translates the engine's internal infringement name into the operator-friendly title.
    /// Names without a title are shown as they are.
    /// </summary>
    private string GetInfringementName(string rawName)
    {
      // Names not listed fall through and are shown as the engine gave them.
      return rawName switch
      {
        "AlPeriodDriveLimitExpired" => "Continuous Drive Limit Exceeded",
        "AldomesticPsvNoFortnightRest" => "No Fortnite Rest (PSV)",
        "AlDailyDriveLimitExpired" => "Daily drive time limit exceeded",
        "AlCompulsoryPeriodRestDue" => "Insufficient Breaks in Driving Period",
        "AlNoDayRest" => "Insufficient Daily Rest",
        "AlFortnightlyDrivePeriodExpired" => "Fortnightly Drive Limit Exceeded",
        "AlWeeklyDriveDaysExpired" => "Weekly Rest Overdue",
        "AlWeekRestCompensationNotTaken" => "Compensation for Short Weekly Rest Requirements Missed",
        "AlDayRestCompensationNotTaken" => "Not used after 11th April 2007",
        "WtdCorrection" => "WTD entry to correct Tachograph",
        "WtdUnforeseen" => "WTD entry due to unforeseen event",
        "AlWeeklyRestNotTaken" => "Insufficient Weekly Rest",
        "AlDrivePeriodExpired" => "Exceeded 4h30m Drive Without Break",
        "AlWeeklyDriveLimitExpired" => "Weekly Drive Limit Exceeded",
        "AlHarshBreaking" => "Harsh Braking",
        "AlSpeeding" => "Speeding",
        "AlLinkedDay" => "Linked Day",
        "AlDomesticDriveLimitExpired" => "Domestic Daily Driving Limit Exceeded",
        "AlDomesticDriveDutyExpired" => "Domestic Daily Duty limit Exceeded",
        "AlDomesticDriveNoDayRest" => "UK Domestic, No Day Rest",
        "AlDomesticPsvNoFortnightRest" => "UK Domestic PSV, No Fortnight Rest",
        "AlDomesticPsvPeriodDriveExpired" => "UK Domestic PSV, Period Drive Expired",
        "AlDomesticPsvDayDriveExpired" => "UK Domestic PSV, Day Drive Expired",
        "AlDomesticPsvNoDayRest" => "UK Domestic PSV, No Day Rest",
        "AlDomesticPsvDayDutyExpired" => "UK Domestic PSV, Day Duty Expired",
        "AlWrongCardOrder" => "Driver has used an old card which has been replaced",
        "AlRestInterruptTooLong" => "Daily Rest Interruptions Exceeded",
        "AlTachoMissuse" => "WTD entry due to Tachograph Misuse",
        "AlTachoMalfunction" => "WTD due to Tachograph Malfunction",
        "AlAutoWarning" => "User WTD entry conflict",
        // PreDrive engine checks.
        "AlPDNotCompleted" => "PreDrive check not completed",
        "AlPDToofast" => "PreDrive check completed too quickly",
        "AlPDNotInWork" => "PreDrive check not covered in full by a period of Work",
        "AlFerryTrainModeBlocked" => "Ferry / Train interruption disabled as not in a valid 11h rest period",
        _ => rawName,
      };
    }

    private DriverDetailsViewModel PresentDipDriverDetails(DriverDetails details)
    {
      return new DriverDetailsViewModel
      {
        Name = details.Name,
        CardNumber = details.CardNumber,
        DriverDoB = details.DateOfBirth,
        PreferredLanguage = details.PreferredLanguage,
      };
    }

    private DriverAssessmentViewModel PresentAssessment(DriverAssessment assessment)
    {
      return new DriverAssessmentViewModel
      {
        Category = assessment?.Category.ToString(),
        DataSource = assessment?.DataSource?.ToString(),
        Date = assessment?.Date,
        Expiry = assessment?.Expiry,
        Grade = assessment?.Grade,
        MemCode = assessment?.MemCode,
        Name = assessment?.Name,
        Pass = assessment?.Pass,
        Prohibited = assessment?.Prohibited,
        ProhibitedComment = assessment?.ProhibitedComment,
        ProhibitedDate = assessment?.ProhibitedDate,
        ProhibitedMemCode = assessment?.ProhibitedMemCode,
        ProhibitedReason = assessment?.ProhibitedReason,
        ProhibitedSiteNumber = assessment?.ProhibitedSiteNumber,
        SiteNumber = assessment?.SiteNumber,
      };
    }

    private void OnDipTestCompleted(object sender, DipTestCompleteMessage message)
    {
      // Read COMPLETED here — BuildResultsHeader() derives the expiry-warning date from it.
      _readCompletedAt = DateTime.Now;

      BuildResultsHeader();

      // Taken before ClearCardData below, so the Save to file command keeps its data after the
      // service is cleared.
      SavableCardImage = DriverCardReaderService.FullCardImage;
      _shownDipResult = message;

      ProcessDipTestCompleteMessage(message);

      SwitchToDipResults();

      // Runs after the switch to results, so any alert appears over the results screen.
      CheckAndWarnRestStatus(message.Result);

      // Data cleardown
      DriverCardReaderService.ClearCardData();
    }

    /// <summary>Fills the results header: who the card belongs to, when it was read and whether it has expired.</summary>
    private void BuildResultsHeader()
    {
      var cardExpiry = DriverCardReaderService?.CardExpiry;
      var readAt = _readCompletedAt ?? DateTime.Now;

      ResultsTitle = DescribeCardHolder();
      _shownCardNumber = DriverCardReaderService?.CardNumber;
      // readAt is PC-local time. It is converted to the selected display zone before formatting.
      ResultsSubtitle = ComposeResultsSubtitle(_shownCardNumber, _displayTime.FromPcLocal(readAt));
      CardExpiryText = ComposeCardExpiryText(cardExpiry);
      CardExpired = IsCardExpired(cardExpiry, readAt);
      // Left empty when the card is valid, so the banner has nothing to show.
      CardExpiredWarning = CardExpired ? ComposeCardExpiredWarning(cardExpiry) : string.Empty;
    }

    internal static string ComposeResultsSubtitle(string? cardNumber, DateTime? readAt)
    {
      var parts = new List<string>();

      if (!string.IsNullOrWhiteSpace(cardNumber))
        parts.Add(cardNumber.Trim());

      if (readAt.HasValue)
        parts.Add($"read {readAt.Value:dd MMM yyyy HH:mm}");

      // With neither part present this is an empty string.
      return string.Join(" · ", parts);
    }

    internal static string ComposeCardExpiryText(string? cardExpiry) =>
      string.IsNullOrWhiteSpace(cardExpiry) ? string.Empty : "card expires " + TachographUtilities.FormatCardDate(cardExpiry);

    /// <summary>
    /// Compares dates only, so a card expiring on the day of the read still counts as valid that
    /// day. An empty or unparseable expiry counts as not expired.
    /// </summary>
    internal static bool IsCardExpired(string? cardExpiry, DateTime asOf) =>
      !string.IsNullOrWhiteSpace(cardExpiry) && DateTime.TryParse(cardExpiry, out var expiry) && expiry.Date < asOf.Date;

    internal static string ComposeCardExpiredWarning(string? cardExpiry) =>
      "This driver card expired on " + TachographUtilities.FormatCardDate(cardExpiry) + " and is no longer valid. The driver must not drive using this card — a replacement card is required before they drive.";

    /// <summary>
    /// A null value counts as 0, so not prohibited. Any non-zero value counts as prohibited.
    /// </summary>
    internal static bool IsDriverProhibited(int? prohibited) => prohibited.GetValueOrDefault() != 0;

    /// <summary>
    /// Warns the operator when the driver still owes rest, or passes a note when the drive time
    /// left today falls under the configured threshold.
    /// </summary>
    private void CheckAndWarnRestStatus(DipTestResult result)
    {
      // With no default rule set reported, the first value of DriversHoursRuleSet is used.
      var defaultSpecRuleSet = result.DefaultRuleSet ?? Enum.GetValues<DriversHoursRuleSet>().First();
      var analysis = result.Analysis[defaultSpecRuleSet];

      if (analysis == null)
        return;

      // The warning condition is rest remaining — once the full shortfall has been taken the alert is irrelevant.
      if (analysis.RestRemainingRequired.HasValue)
      {
        var restType = analysis.WeeklyRestDue ? "weekly" : "daily";
        _alertService.DisplayAlert("Rest Required", $"This driver still requires {TachographUtilities.FormatDuration(analysis.RestRemainingRequired.Value)} of {restType} rest before they can legally start work now. Consider carefully whether they are fit to depart.", "OK");
        return;
      }

      // Surface the driver's remaining drive as a passing note once it falls under the configured threshold (default 60 min).
      var threshold = TimeSpan.FromMinutes(_configurationService?.RestWarningThresholdMinutes ?? 60);
      // Inclusive, so exactly the threshold still shows the note.
      if (analysis.DriveAvailableToday <= threshold)
      {
        WeakReferenceMessenger.Default.Send(new GenericAlertMessage(
          RtStatus.Warning,
          TachographUtilities.FormatDuration(analysis.DriveAvailableToday) + " drive remaining before driver must take daily/weekly rest",
          5000));
      }
    }

    private void OnEmploymentMapFinished(object sender, EmploymentMapFinishedMessage message)
    {
      if (HasResults)
      {
        SwitchToDipResults();
      }
      else
      {
        SwitchToInitialFrame();
      }

      // The DIP test runs only on the first pass, with no results yet and the map confirmed with
      // OK. Reopening the map from the results, or closing it any other way, never runs the test
      // again.
      if (HasResults || message.State != EmploymentMapFinishedState.Saved)
        return;

      // A card image is held but no card is in the slot, as after a file read or a removed card.
      // The test then runs on the image in memory; otherwise the card is read again through the
      // reader.
      if (DriverCardReaderService.DriverCardImageData != null && !DriverCardReaderService.CardInserted)
        DriverCardReaderService.DIPTestCard();
      else
        DoDIPTest();
    }

    internal bool HasResults => Result != null && Result.Count > 0;

    /// <summary>
    /// Splits the engine's result into one tab per rule set, in <see cref="RulesetView"/> order.
    /// The daily activity chart, driver details and assessment don't depend on the rule set
    /// and are shared by every tab.
    /// </summary>
    private void ProcessDipTestCompleteMessage(DipTestCompleteMessage message)
    {
      var resultsData = new List<DipTestResultViewModel>();

      // Compute once, share across the per-ruleset results — these don't depend on the ruleset.
      var dipActivities = PresentDipActivities(message.Result.Days);
      var driverDetails = PresentDipDriverDetails(message.Result.DriverDetails);
      var assessment = PresentAssessment(message.Result.Assessment);

      // Set on every rebuild, including a time-zone rebuild, from the assessment's Prohibited
      // value.
      DriverProhibited = IsDriverProhibited(message.Result.Assessment?.Prohibited);

      foreach (var view in RulesetView.For(message.Result.DefaultRuleSet))
      {
        // Only a driver rule set has hours engines.
        var infringements = view.DriversHours.HasValue ? PresentDipInfringements(message.Result.Infringements[view.DriversHours.Value]) : null;

        resultsData.Add(new DipTestResultViewModel(
          view.Label,
          PresentDipQuickAnalysis(message.Result.Analysis[view.AnalysisRuleSet]),
          driverDetails,
          RulesetInfringements.Compose(view, infringements, message.Result.WorkingTime, _displayTime),
          dipActivities,
          assessment,
          message.Result.Assessment?.CpcExpiry,
          view.AnalysisRuleSet.ToString(),
          RulesetInfringements.NoticeFor(view, message.Result.WorkingTime)));
      }

      // A new list is assigned rather than filled in place, so the setter raises the change for
      // bindings.
      Result = resultsData;

      SelectedResult = resultsData.First();

    }

    internal void OnDisplayTimeZoneChanged()
    {
      RefreshReadTodayAsync();

      // With no results shown, only today's reads need re-presenting.
      if (_shownDipResult == null)
        return;

      // Every time shown is in the selected zone, so a zone change mid-view must rebuild from
      // the UTC on the DAO objects — and re-select the tab the operator was on.
      var selectedIndex = Result?.IndexOf(SelectedResult!) ?? -1;

      ProcessDipTestCompleteMessage(_shownDipResult);

      // Index 0 is already selected by the rebuild, so only a later tab needs restoring. The
      // bounds check covers a rebuild that produced fewer tabs. A captured index of -1 (no
      // selection, or no results) also skips this.
      if (selectedIndex > 0 && selectedIndex < Result!.Count)
        SelectedResult = Result[selectedIndex];

      // Same read instant, re-presented in the new zone.
      ResultsSubtitle = ComposeResultsSubtitle(_shownCardNumber, _displayTime.FromPcLocal(_readCompletedAt ?? DateTime.Now));
    }

    protected override void OnReaderAttached(object sender, ReaderAttachedMessage message)
    {
      ReadStatus = DriverCardReaderService.CardInserted ? DriverCardReadStatus.CardInserted : DriverCardReadStatus.CardNotInserted;
      CanReadCard = true;
      ReaderName = DriverCardReaderService.ReaderName;
    }

    protected override void OnReaderRemoved(object sender, ReaderRemovedMessage message)
    {
      ReadStatus = DriverCardReadStatus.NoReaderDetected;
      ReaderName = "No Reader Detected";
      CanReadCard = false;
    }

    /// <summary>
    /// Moves the screen to the Employment Map
    /// </summary>
    private void SwitchToEmploymentMap()
    {
      PageState = CardReaderPageState.EmploymentMap;
    }

    /// <summary>
    /// Moves the screen to the Result Grids
    /// </summary>
    private void SwitchToDipResults()
    {
      // While the new-driver form is open, the results are shown once it is dismissed.
      if (PageState == CardReaderPageState.NewDriver)
      {
        _pageBehindNewDriverForm = CardReaderPageState.Results;
        return;
      }

      PageState = CardReaderPageState.Results;
    }

    /// <summary>
    /// Move the screen to the Initial Frame
    /// </summary>
    private void SwitchToInitialFrame()
    {
      PageState = CardReaderPageState.InsertCard;
    }

    /// <summary>
    /// Move the screen to the Member New Member Frame
    /// </summary>
    private void SwitchToMemberForm()
    {
      // Re-entering the form while it is open must not overwrite the remembered page with
      // NewDriver itself, or Cancel could never leave the form.
      if (PageState != CardReaderPageState.NewDriver)
        _pageBehindNewDriverForm = PageState;

      PageState = CardReaderPageState.NewDriver;
    }

    #endregion ---- Event Handlers ----
  }
}
