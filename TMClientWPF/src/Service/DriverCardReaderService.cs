/*
 * Reads tachograph driver cards through PC/SC smart card readers, keeps reader and card presence
 * up to date, uploads the resulting card images and runs a drivers' hours DIP test on card or file
 * data. Initialise and every restart go through SetupReaders, which tears down and rebuilds the
 * monitor and contexts and then identifies any card already present. Monitor callbacks identify
 * inserted cards, ReadCard runs ProcessCard to read the header and the Gen1 or Gen2 regions, and
 * FinalizeCardProcessing uploads the image and records it locally. The DIP paths turn activity
 * records into per-day lists that ParseCardData and CalculateQuickAnalysis evaluate for each rule
 * set. Results go out through WeakReferenceMessenger, and the shared fields _context,
 * _smartCardReader, _driverSmartCard and _isReadingCard connect the steps.
 */
using System.Globalization;
using System.Reflection;
using System.Security.Cryptography;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using PCSC;
using VelvoVex.Core.DAO;
using static VelvoVex.Core.DAO.Objects.WtdCompany;
using VelvoVex.Core.SmartCard.Pcscsharp;
using VelvoVex.Tachomaster.DriversHours.Base;
using VelvoVex.Tachomaster.DriversHours.Base.src;
using VelvoVex.Tachomaster.DriversHours.Base.src.FerryTrain;
using VelvoVex.Tachomaster.DriversHours.Main07;
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital;
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Gen1;
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Gen2;
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Shared;
using TachoFile;
using TMClientWPF.Helpers;
using TMClientWPF.Messages;
using TMClientWPF.Models;
using TMClientWPF.Models.Card;
using TMClientWPF.Models.DipTest;
using TMClientWPF.Models.Dto;
using TMClientWPF.Models.Wtd;
using TMClientWPF.Settings;
using TMClientWPF.ViewModels.ViewModelResources;
using CardActivityDailyRecord = VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Shared.CardActivityDailyRecord;
using CardDriverActivity = VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Shared.CardDriverActivity;
using SpecificConditionRecord = VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Shared.SpecificConditionRecord;
using MonitorFactory = PCSC.Monitoring.MonitorFactory;

namespace TMClientWPF.Service;

/// <summary>
/// Monitor callbacks, delayed restart continuations, RunObserved tasks and UI calls all reach the
/// same instance fields, so every path that rebuilds resources goes through SetupReaders or
/// SuspendMonitor rather than replacing fields piecemeal.
/// </summary>
public class DriverCardReaderService : IDriverCardReaderService, IService, IDisposable
{
    private CancellationTokenSource? _listenerCancelTokenSource;
    /// <summary>
    /// Library helper used for reader-presence checks through GetReader(null), for the lazy
    /// connection in TryIdentifyCard and for CloseCard when a card is removed.
    /// </summary>
    private readonly SmartCard smartCard;
    /// <summary>
    /// Set by SetContext, ProcessCard and ImportCardFile; ProcessCard reads this value to choose
    /// between ReadDriverGen2Card and ReadDriverCard.
    /// </summary>
    private bool _isGen2Card;
    /// <summary>
    /// Recreated for every identification attempt, full read and DIP read, and set to null on card
    /// removal. Only the two full-read methods subscribe to its BytesReadChanged event, and
    /// CleanupCardReading removes that subscription again.
    /// </summary>
    private DriverSmartCard _driverSmartCard;
    /// <summary>
    /// Open reader connection used for every card command. TryIdentifyCard, SetContext and
    /// CheckCardReader assign it, and each read path reconnects it when Status reports ResetCard.
    /// </summary>
    private SCardReader _smartCardReader;
    /// <summary>
    /// One instance for the service lifetime. ProcessCard and DIPTestAsync use it for the reader
    /// and card checks and the header read; SetContext uses its own temporary instance instead.
    /// </summary>
    private readonly TachoSmartCard _tachoSmartCard;
    /// <summary>
    /// Main PC/SC context. Card removal and SuspendMonitor release it and set it to null;
    /// TryIdentifyCard recreates it on demand through ??=, and CheckCardReader replaces it on each
    /// Start.
    /// </summary>
    private SCardContext? _context;



    // A separate context used ONLY for idle polling. Keeping polling off the real
    // _context means disposing _context during a disconnect can't break the poll
    // with an invalid handle.
    private SCardContext? _pollingContext;

    /// <summary>Percentage progress of the in-progress card read.</summary>
    private double ReadProgress => GetReadProgress();


    /// <summary>
    /// Reader names from the last SetupReaders; the monitor is started with this list, so state
    /// index r in the presence scan refers to _readers[r].
    /// </summary>
    private List<string>? _readers;
    /// <summary>
    /// Replaced on each SetupReaders; null after SuspendMonitor or after a setup that threw.
    /// </summary>
    private PCSC.Monitoring.ISCardMonitor? _monitor;
    /// <summary>
    /// True while a card is being identified or read; PollCardReader returns at once while it is
    /// set, so an idle poll cannot trigger SetupReaders in the middle of card I/O.
    /// </summary>
    private bool _isReadingCard;
    /// <summary>
    /// Injected collaborators, stored once in the constructor and used for logging, API calls,
    /// settings, navigation, the local database, session checks, decoding, alerts and working-time
    /// checks.
    /// </summary>
    private readonly ILoggingService _logger;
    private readonly ITachomasterApiService _tachomasterApiService;
    private readonly IPreferencesService _preferencesService;
    private readonly INavigationService _navigationService;
    private readonly IDatabaseService _databaseService;
    private readonly ISessionService _sessionService;
    private readonly ICardImageDecoder _cardImageDecoder;
    private readonly IAlertService _alertService;
    private readonly IWorkingTimeCheckService _workingTimeCheckService;
    /// <summary>
    /// Source of "now" for the DIP analysis; the constructor falls back to TimeProvider.System when
    /// null is passed.
    /// </summary>
    private readonly TimeProvider _timeProvider;
    /// <summary>
    /// False until EnableProhibitedUploadPrompt is called; while false,
    /// ConfirmUploadIfProhibitedAsync approves uploads without any API lookup.
    /// </summary>
    private bool _promptBeforeProhibitedUpload;


    /// <summary>
    /// Filled by TryIdentifyCard and InitializeCardDataAndIdentification and cleared by
    /// ClearCardData; supplies the card number for file names, uploads and the DIP assessment
    /// lookup.
    /// </summary>
    public CardIdentification? CardId;

    /// <summary>
    /// Holder identity read alongside CardId; its name and birth date feed DriverName,
    /// DriverDateOfBirth, GetFileName and GetDriverDetails.
    /// </summary>
    public DriverCardHolderIdentification? DriverId;

    /// <summary>
    /// Last card download date read from the card in SetDriverInformation; GetFileName builds the
    /// date and time part of the file name from it.
    /// </summary>
    public DateTime? DownLoadDt;
    /// <summary>
    /// Name built by GetFileName during a card read and used as the upload and local database file
    /// name.
    /// </summary>
    public string? FileName;
    /// <summary>Total bytes expected to read (header + every present file region), set when the file list is read.</summary>
    private double _totalBytesToRead;

    /// <summary>
    /// Bytes read from the Gen1 file regions. Gen2 reads reset the shared
    /// <see cref="DriverSmartCard.BytesRead"/> counter to 0, so the combined card
    /// progress accumulates each phase here instead of summing the reader's last value.
    /// </summary>
    private double _bytesReadG1;

    /// <summary>Bytes read from the Gen2 file regions (see <see cref="_bytesReadG1"/>).</summary>
    private double _bytesReadG2;
    /// <summary>
    /// These two flags tell dcReader_BytesReadChanged which phase counter to update.
    /// ReadGen2CardDataBytes clears the Gen2 flag when it finishes, and CleanupCardReading clears
    /// both.
    /// </summary>
    private bool _readingGen1;
    private bool _readingGen2;

    // ─── Monitor restart tracking ────────────────────────────────────────────
    private int _monitorRestartAttempts;
    /// <summary>
    /// Caps the restarts scheduled by OnMonitorException. The counter is reset only on session
    /// connect or unlock and on power resume, so it counts monitor exceptions since the last such
    /// event.
    /// </summary>
    private const int MaxMonitorRestartAttempts = 5;
    /// <summary>
    /// Four passes with 250 ms between them: three sleeps, so at most 750 ms of waiting on top of
    /// the card calls before InitialiseCard gives up.
    /// </summary>
    private const int CardIdentificationAttempts = 4;
    private const int CardIdentificationRetryDelayMs = 250;
    /// <summary>
    /// Token source for the single pending delayed monitor restart; OnMonitorException replaces it
    /// each time it schedules one, and SuspendMonitor and Dispose cancel it.
    /// </summary>
    private CancellationTokenSource? _monitorRestartCts;

    /// <summary>
    /// The last card file imported via File Explorer, used by the "DIP test card"
    /// action to run the WTD working-time check against its metadata.
    /// </summary>
    private TachoFile.DriverCardImage? _fileCardImage;
    /// <summary>
    /// Checked by the delayed restart continuations and by OnMonitorException, so a timer that
    /// fires after Dispose does not rebuild PC/SC resources.
    /// </summary>
    private bool _disposed;

    /// <summary>
    /// Static factory shared by all instances; each monitor it creates is passed back to Release
    /// before it is disposed.
    /// </summary>
    private static readonly PCSC.Monitoring.IMonitorFactory _monitorFactory =
    MonitorFactory.Instance;

    /// <summary>
    /// Set true only after a complete identification, which sends CardInsertedMessage only on the
    /// false-to-true change; set false on removal or when no reader handle could be obtained.
    /// </summary>
    public virtual bool CardInserted { get; private set; }

    /// <summary>
    /// Last known reader presence; CheckCardReader sets it, and PollCardReader compares each poll
    /// against it to detect attach and detach changes.
    /// </summary>
    public virtual bool ReaderAttached { get; private set; }

    public virtual string? ReaderName { get; private set; }

    /// <summary>
    /// Two formats are produced: "Surname, FirstNames" after identification in TryIdentifyCard, and
    /// "FirstNames Surname" after a full read or a file import.
    /// </summary>
    public virtual string? DriverName { get; private set; }

    /// <summary>
    /// Converted from the card's Datef fields; a file import without a birth date leaves
    /// default(DateTime).
    /// </summary>
    public virtual DateTime DriverDateOfBirth { get; private set; }

    /// <summary>
    /// This and the following string card fields are set in TryIdentifyCard; OnCardRemoved nulls
    /// the number, validity dates and issuer.
    /// </summary>
    public virtual string? CardNumber { get; private set; }

    public virtual string? CardValidFrom { get; private set; }

    public virtual string? CardExpiry { get; private set; }

    public virtual string? CardIssuer { get; private set; }

    public virtual string? CardIssueDate { get; private set; }

    /// <summary>
    /// The card's member-state code value cast to uint, with no lookup.
    /// </summary>
    public virtual uint CardIssuingMemberState { get; private set; }

    /// <summary>
    /// After a card read this holds header plus Gen1 bytes only; after a file import it holds a
    /// copy of the whole file. Its CardOrRegNo keys the DIP assessment lookup and the working-time
    /// check.
    /// </summary>
    public TgCardImg? DriverCardImageData { get; private set; }

    /// <summary>
    /// The full image that was uploaded (header, Gen1 and, for Gen2 cards, the Gen2 regions), or
    /// the raw imported file; CheckWorkingTimeOfReadImage decodes it.
    /// </summary>
    public virtual CardImageFile? FullCardImage { get; private set; }

    /// <summary>
    /// Returns a new array on every access, so a caller that changes it cannot affect other reads;
    /// ReadGen2CardDataBytes passes it to select the Gen2 file regions.
    /// </summary>
    public static byte[] TachoDirectoryG2 => new byte[] { 0xFF, 0x53, 0x4D, 0x52, 0x44, 0x54 };

    /// <summary>
    /// Also a fresh array per access; used for the header read, for SelectDirectory before the Gen1
    /// identification and for the Gen1 region read.
    /// </summary>
    public static byte[] TachoDirectory => new byte[] { 0xFF, 0x54, 0x41, 0x43, 0x48, 0x4F };

    /// <summary>
    /// Text for every incomplete or failed full read, sent by SendCardReadIncomplete.
    /// </summary>
    private const string CardReadIncompleteMessage =
        "Card read incomplete — please re-insert the card and read again.";

    /// <summary>
    /// Source label passed to the decoder and used as a log prefix for images read from a reader.
    /// </summary>
    private const string CardReadSource = "Card read";

    /// <summary>
    /// Source label for images that come from a file on disk.
    /// </summary>
    private const string CardFileImportSource = "Card file import";

    // Whether the Windows session is active; scheduled monitor restarts are skipped while it is not.
    private bool _sessionActive = true;

    /// <summary>
    /// Only stores dependencies, opens the polling context and subscribes to system events; no
    /// reader or monitor work happens until Initialise is called.
    /// </summary>
    public DriverCardReaderService(ILoggingService logger,
        ITachomasterApiService tachomasterApiService,
        IPreferencesService preferencesService,
        INavigationService navigationService,
        IDatabaseService databaseService,
        ISessionService sessionService,
        ICardImageDecoder cardImageDecoder,
        IAlertService alertService,
        IWorkingTimeCheckService workingTimeCheckService,
        TimeProvider timeProvider)
    {
        _logger = logger;
        _workingTimeCheckService = workingTimeCheckService;
        // A null TimeProvider is replaced with the system clock, so DIP analysis always has a
        // clock.
        _timeProvider = timeProvider ?? TimeProvider.System;
        _tachomasterApiService = tachomasterApiService;
        _databaseService = databaseService;
        _alertService = alertService;
        // This helper only receives the logger; the reader-level types below also need navigation,
        // preferences and the database.
        smartCard = new SmartCard(logger);
        _tachoSmartCard = new TachoSmartCard(_logger, navigationService, preferencesService, _databaseService);
        _preferencesService = preferencesService;
        _navigationService = navigationService;
        _sessionService = sessionService;
        _cardImageDecoder = cardImageDecoder;

        try
        {
            // When Establish throws, the field keeps a context that was never established;
            // PollCardReader checks IsValid and falls back to smartCard.GetReader in that case.
            _pollingContext = new SCardContext();
            _pollingContext.Establish(SCardScope.System);
        }
        catch (Exception ex)
        {
            // A failure here is only logged, so construction still succeeds on a machine without a
            // working smart card service.
            _logger.Log(LogLevel.Warning, $"Failed to establish polling context: {ex.Message}", "ctor");
        }

        // Listen for system session events to suspend/resume PCSC monitoring
        SystemEvents.SessionSwitch += OnSessionSwitch;
        // SystemEvents is static and its handlers keep this instance reachable until Dispose
        // removes both subscriptions.
        SystemEvents.PowerModeChanged += OnPowerModeChanged;
    }

    /// <summary>
    /// SetupReaders builds the monitor and identifies a card already present; SetContext then
    /// replaces _context with a fresh connection, works out the card generation and posts a Gen1 or
    /// Gen2 alert.
    /// </summary>
    public void Initialise()
    {
        SetupReaders();
        SetContext();
    }

    /// <summary>
    /// Releases all PCSC resources and reacquires them fresh.
    /// Also used to restart monitoring after monitor errors and session or power events.
    /// </summary>
    private void SetupReaders()
    {
        // Tear down existing resources before re-establishing.
        SuspendMonitor();

        // SuspendMonitor has just released the polling context, so a new one is created before
        // polling can resume.
        try
        {
            _pollingContext = new SCardContext();
            _pollingContext.Establish(SCardScope.System);
        }
        catch (Exception ex)
        {
            _logger.Log(LogLevel.Warning, $"Failed to re-establish polling context: {ex.Message}", "SetupReaders");
        }

        try
        {
            // Start runs CheckCardReader, which sets ReaderAttached, _context, ReaderName and
            // _smartCardReader; the GetReaders call below depends on that _context.
            Start();

            // Always create a fresh monitor rather than reusing the old instance.
            _monitor = _monitorFactory.Create(SCardScope.System);
            // Handlers are attached before the monitor starts, so no insertion or removal event is
            // raised without a listener.
            AttachToAll(_monitor);

            SmartCardResult<List<string>?> readersResult = Logic.GetReaders(_context!);

            // A failure only logs and sends NoReader; when Value is null, the following Count
            // access throws and the catch below tears the monitor down.
            if (!readersResult.Success)
            {
                _logger.Log(LogLevel.Warning, $"Smart Card Service returned an error during {GetType().Name}.{MethodBase.GetCurrentMethod()!.Name}. Error type(s):{readersResult.SafeErrorString()} Error Message: {readersResult.ErrorMessage}");
                WeakReferenceMessenger.Default.Send(new CardReaderStatusMessage(CardReaderStatus.NoReader));
            }

            _readers = readersResult.Value!;

            // With no readers the monitor is not started and the presence scan below does nothing.
            if (_readers.Count > 0)
            {
                _monitor.Start(_readers.ToArray());
            }

            // Give the monitor a moment before reading the reader states.
            Task.Delay(100).Wait();

            // If several readers hold a card, the later index wins: with readers A and B both
            // present, ReaderName ends up as B.
            bool cardPresent = false;
            string cardReader = string.Empty;
            for (var r = 0; r < _readers.Count(); r++)
            {
                var state = _monitor.GetCurrentState(r);
                if (state.HasFlag(SCRState.Present))
                {
                    cardReader = _readers[r];
                    cardPresent = true;
                }
            }

            if (cardPresent)
            {
                ReaderName = cardReader;
                // Runs on the thread that called SetupReaders, unlike a live insertion, which goes
                // through RunObserved.
                InitialiseCard();
            }
        }
        catch (Exception ex)
        {
            // Any failure leaves no monitor: handlers are detached and the instance disposed, so
            // only a later SetupReaders, from polling, a session event or a power event, restores
            // monitoring.
            _logger.Log(LogLevel.Error, $"Exception thrown in {GetType().Name}.{MethodBase.GetCurrentMethod()!.Name}. Message: {ex.Message}");
            DetachFromAll(_monitor);

            _monitor?.Dispose();
            _monitor = null;
        }
    }

    /// <summary>Releases all PCSC managed resources; tolerates a failing smart card service.</summary>
    public void Dispose()
    {
        // The true path unsubscribes events, stops the monitor, releases both contexts and clears
        // card data; SuppressFinalize then stops the finalizer from repeating the work.
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Finalizer safety net for when Dispose() was not called.
    /// </summary>
    ~DriverCardReaderService()
    {
        // False means only _disposed is set; managed members are not touched from the finalizer
        // thread.
        Dispose(disposing: false);
    }

    protected virtual void Dispose(bool disposing)
    {
        // A second Dispose call does nothing.
        if (!_disposed)
        {
            if (disposing)
            {
                // Unsubscribing first stops a session or power event from scheduling a rebuild
                // while teardown is in progress.
                SystemEvents.SessionSwitch -= OnSessionSwitch;
                SystemEvents.PowerModeChanged -= OnPowerModeChanged;
                // Clearing the flag also blocks any restart continuation that was already past
                // cancellation.
                _sessionActive = false;
                _monitorRestartCts?.Cancel();
                _monitorRestartCts?.Dispose();
                _monitorRestartCts = null;

                if (_monitor is not null)
                {
                    // Release comes before Cancel and Dispose, the same order SuspendMonitor uses.
                    _monitorFactory.Release(_monitor);
                }
                _monitor?.Cancel();
                _monitor?.Dispose();

                SafeReleaseContext(_context);
                _context = null;
                SafeReleaseContext(_pollingContext);
                _pollingContext = null;

                _listenerCancelTokenSource?.Dispose();
                _smartCardReader?.Dispose();
                DetachFromAll(_monitor);
                // Drops the card images and identity objects so they are not held after disposal.
                ClearCardData();
            }

            _disposed = true;
        }
    }

    /// <summary>
    /// Null is a no-op and any exception from Dispose is swallowed; SuppressFinalize in finally
    /// stops the context's finalizer from trying the release again later.
    /// </summary>
    private static void SafeReleaseContext(SCardContext? context)
    {
        if (context is null)
        {
            return;
        }

        try
        {
            context.Dispose();
        }
        catch
        {
            // Releasing can fail against a failing smart card service; ignore so the app can still close.
        }
        finally
        {
            GC.SuppressFinalize(context);
        }
    }

    /// <summary>
    /// Suspends PCSC monitoring cleanly — cancels the restart timer, stops the monitor,
    /// and releases the contexts — without throwing.
    /// Called when the session is locked or the machine suspends.
    /// </summary>
    private void SuspendMonitor()
    {
        // Cancelling first stops a restart that OnMonitorException already scheduled from
        // rebuilding the monitor right after suspension.
        _monitorRestartCts?.Cancel();
        _monitorRestartCts?.Dispose();
        _monitorRestartCts = null;

        if (_monitor is not null)
        {
            // Handlers come off before Cancel, so nothing raised by a monitor being torn down
            // reaches this service.
            DetachFromAll(_monitor);
            // Cancel and release each have their own try, so a failing Cancel does not skip
            // Release and Dispose; errors are only logged.
            try { _monitor.Cancel(); } catch (Exception ex) { _logger.Log(LogLevel.Warning, $"Error cancelling PCSC monitor: {ex.Message}", "SuspendMonitor"); }
            try { _monitorFactory?.Release(_monitor); _monitor.Dispose(); } catch (Exception ex) { _logger.Log(LogLevel.Warning, $"Error disposing PCSC monitor: {ex.Message}", "SuspendMonitor"); }
            _monitor = null;
        }

        // Both contexts go; SetupReaders later creates a new polling context and CheckCardReader a
        // new main one.
        SafeReleaseContext(_context);
        _context = null;
        SafeReleaseContext(_pollingContext);
        _pollingContext = null;

    }

    /// <summary>
    /// Attaches the card inserted, card removed and monitor exception handlers.
    /// Every attach has a matching detach in <see cref="DetachFromAll"/>.
    /// </summary>
    private void AttachToAll(PCSC.Monitoring.ISCardMonitor mon)
    {
        // Handlers are attached to each new monitor exactly once, because SetupReaders creates a
        // fresh monitor every time.
        mon.CardInserted += OnCardInserted;
        mon.CardRemoved += OnCardRemoved;
        mon.MonitorException += OnMonitorException;
    }

    /// <summary>
    /// Null is tolerated, and removing a handler that is not attached has no effect, so a double
    /// detach does no harm.
    /// </summary>
    private void DetachFromAll(PCSC.Monitoring.ISCardMonitor? mon)
    {
        if (mon is not null)
        {
            mon.CardInserted -= OnCardInserted;
            mon.CardRemoved -= OnCardRemoved;
            mon.MonitorException -= OnMonitorException;
        }
    }

    /// <summary>
    /// Full teardown and rebuild of readers and monitor, the same as a monitor restart.
    /// </summary>
    public void CheckReader()
    {
        SetupReaders();
    }

    /// <summary>
    /// Clears images and identity objects but not the string properties such as DriverName;
    /// OnCardRemoved clears those separately, and both read methods start from this cleared state.
    /// </summary>
    public void ClearCardData()
    {
        DriverCardImageData = null;
        FullCardImage = null;
        _fileCardImage = null;
        CardId = null;
        DriverId = null;
    }

    /// <summary>
    /// Lock and disconnect suspend monitoring; connect and unlock reset the restart counter and
    /// rebuild after a delay; every other reason is ignored.
    /// </summary>
    private void OnSessionSwitch(object sender, SessionSwitchEventArgs e)
    {
        if (e.Reason is SessionSwitchReason.ConsoleDisconnect or SessionSwitchReason.RemoteDisconnect or SessionSwitchReason.SessionLock)
        {
            _sessionActive = false;
            _logger.Log(LogLevel.Information, $"Session event: {e.Reason}. Suspending PCSC monitor.", "OnSessionSwitch");
            SuspendMonitor();
        }
        else if (e.Reason is SessionSwitchReason.ConsoleConnect or SessionSwitchReason.RemoteConnect or SessionSwitchReason.SessionUnlock)
        {
            _sessionActive = true;
            _monitorRestartAttempts = 0;
            _logger.Log(LogLevel.Information, $"Session event: {e.Reason}. Scheduling PCSC monitor resume.", "OnSessionSwitch");
            // The rebuild waits 2 s, checks _disposed only when the delay ends, and is not tied to
            // _monitorRestartCts, so SuspendMonitor does not cancel it.
            Task.Delay(2000).ContinueWith(_ =>
            {
                if (!_disposed)
                {
                    SetupReaders();
                }
            });
        }
    }

    /// <summary>
    /// Mirrors the session handler: suspend stops monitoring, and resume resets the counter and
    /// rebuilds after 3 s, provided the service has not been disposed by then.
    /// </summary>
    private void OnPowerModeChanged(object sender, PowerModeChangedEventArgs e)
    {
        if (e.Mode == PowerModes.Suspend)
        {
            _sessionActive = false;
            _logger.Log(LogLevel.Information, "Power suspend event. Suspending PCSC monitor.", "OnPowerModeChanged");
            SuspendMonitor();
        }
        else if (e.Mode == PowerModes.Resume)
        {
            _sessionActive = true;
            _monitorRestartAttempts = 0;
            _logger.Log(LogLevel.Information, "Power resume event. Scheduling PCSC monitor resume.", "OnPowerModeChanged");
            Task.Delay(3000).ContinueWith(_ =>
            {
                if (!_disposed)
                {
                    SetupReaders();
                }
            });
        }
    }

    /// <summary>
    /// Called on the monitor's thread; the reader name is stored first because InitialiseCard and
    /// TryIdentifyCard read ReaderName.
    /// </summary>
    private void OnCardInserted(object sender, PCSC.Monitoring.CardStatusEventArgs e)
    {
        ReaderName = e.ReaderName;
        RunObserved(InitialiseCard, nameof(InitialiseCard));
    }

    /// <summary>
    /// Runs card work off the PCSC callback thread (releasing it promptly) and
    /// observes the task so an exception is logged rather than lost unobserved.
    /// </summary>
    private void RunObserved(Action work, string operation)
    {
        // The continuation runs only when the task faults and logs the innermost exception
        // message; successful work produces no log entry.
        Task.Factory.StartNew(work).ContinueWith(task =>
            _logger.Log(LogLevel.Error,
                $"Exception thrown in {GetType().Name}.{operation}. Message: {task.Exception?.GetBaseException().Message}"),
            TaskContinuationOptions.OnlyOnFaulted);
    }

    /// <summary>
    /// Returns as soon as one identification pass succeeds. After four failures only a warning is
    /// logged and CardInserted keeps its previous value.
    /// </summary>
    private void InitialiseCard()
    {
        _isReadingCard = true;
        try
        {
            // Without a logged-in session nothing is identified; the finally still clears
            // _isReadingCard.
            if (!_sessionService.CheckSession())
            {
                _logger.Log(LogLevel.Information, "Card inserted but user not logged in.", "InitialiseCard");
                return;
            }

            for (int attempt = 1; attempt <= CardIdentificationAttempts; attempt++)
            {
                if (TryIdentifyCard(attempt))
                {
                    return;
                }

                if (attempt < CardIdentificationAttempts)
                {
                    // Example: attempts 1 to 3 fail and each is followed by a 250 ms sleep;
                    // attempt 4 fails with no sleep and the loop ends. The sleep blocks whichever
                    // thread called InitialiseCard.
                    Thread.Sleep(CardIdentificationRetryDelayMs);
                }
            }

            _logger.Log(LogLevel.Warning,
                $"Gave up identifying the card in '{ReaderName}' after {CardIdentificationAttempts} attempts.");
        }
        catch (Exception ex)
        {
            _logger.Log(LogLevel.Error, $"Exception thrown in {GetType().Name}.{MethodBase.GetCurrentMethod()!.Name}. Message: {ex.Message}");
        }
        finally
        {
            _isReadingCard = false;
        }
    }

    /// <summary>
    /// One pass at identifying the inserted card. pcscd frequently reports a transient
    /// <see cref="PCSC.SCardError.ResetCard"/> on a card's very first transactions in a
    /// fresh context, so a single failure here is expected to recover on the next attempt.
    /// Every step carries an explicit failure check so a one-off error can never leave this pass's
    /// result (e.g. a <c>null</c> card handle) to cause a null-reference failure later.
    /// </summary>
    private bool TryIdentifyCard(int attempt)
    {
        // After a card removal _context is null, so the first pass after the next insertion opens
        // a new connection here.
        _context ??= smartCard.CardConnect();

        // Each check returns through LogFailedAttempt, so any single failure ends this pass with
        // false and InitialiseCard decides whether to retry.
        SmartCardResult<byte[]> cardIdResult = Logic.GetCardICCFromReader(ReaderName!, _context);
        if (!cardIdResult.Success)
        {
            return LogFailedAttempt(nameof(Logic.GetCardICCFromReader), cardIdResult.SafeErrorString(), cardIdResult.ErrorMessage, attempt);
        }

        // This reader handle is used only for the IC and ATR reads below; the connection kept for
        // later card commands comes from GetSCardReader.
        SmartCardResult<SCardReader?> readerResult = Logic.GetReader(ReaderName!, null, true);
        if (!readerResult.Success)
        {
            return LogFailedAttempt(nameof(Logic.GetReader), readerResult.SafeErrorString(), readerResult.ErrorMessage, attempt);
        }

        SmartCardResult<byte[]?> cardResult = Logic.GetCardIC(readerResult.Value!);
        if (!cardResult.Success)
        {
            return LogFailedAttempt(nameof(Logic.GetCardIC), cardResult.SafeErrorString(), cardResult.ErrorMessage, attempt);
        }

        SmartCardResult<byte[]?> atrResult = Logic.GetAtr(readerResult.Value!);
        if (!atrResult.Success)
        {
            return LogFailedAttempt(nameof(Logic.GetAtr), atrResult.SafeErrorString(), atrResult.ErrorMessage, attempt);
        }

        // The null-forgiving operator only silences the compiler; the next line still tests for
        // null.
        _smartCardReader = _tachoSmartCard.GetSCardReader(ReaderName!, _context, true)!;
        if (_smartCardReader is null)
        {
            // Clearing the flag keeps the UI from showing a card that cannot be talked to.
            CardInserted = false;
            return LogFailedAttempt("GetSCardReader", "no reader handle returned", null, attempt);
        }

        // A fresh reader object for each pass, so nothing from a failed attempt carries over.
        _driverSmartCard = new DriverSmartCard(_logger, _navigationService, _preferencesService, _databaseService);

        CardId = _driverSmartCard.GetCardIdentification(_smartCardReader);
        DriverId = _driverSmartCard.GetDriverCardHolderIdentification(_smartCardReader);

        // A partly identified card counts as a failed pass and is retried, so the name and number
        // properties below are never filled from half-read data.
        if (CardId is null || DriverId is null)
        {
            return LogFailedAttempt(nameof(DriverSmartCard.GetCardIdentification), "card identification came back empty", null, attempt);
        }

        DriverName = DriverId.CardHolderName.HolderSurname.Val + ", " + DriverId.CardHolderName.HolderFirstNames.Val;
        // The DateTime constructor throws for an impossible date such as month 0; that exception
        // leaves TryIdentifyCard and is logged by InitialiseCard without further retries.
        DriverDateOfBirth = ConvertDatefToDate(DriverId.CardHolderBirthDate);

        CardNumber = CardId.CardNumber.Val;
        CardValidFrom = CardId.CardValidityBegin.ToString();
        CardExpiry = CardId.CardExpiryDate.ToString();
        CardIssuer = CardId.CardIssuingAuthorityName.Val;
        CardIssueDate = CardId.CardIssueDate.ToString();
        CardIssuingMemberState = (uint)CardId.CardIssuingMemberState.Val;

        // Re-identifying a card that is already marked inserted, for example from SetupReaders or
        // ReadCardAsync, sends no second CardInsertedMessage.
        if (!CardInserted)
        {
            CardInserted = true;
            WeakReferenceMessenger.Default.Send(new CardInsertedMessage());
        }

        return true;
    }

    /// <summary>
    /// Logs a failed identification attempt, noting whether another try will follow,
    /// and reports it back to the caller so the identification loop can decide what's next.
    /// </summary>
    private bool LogFailedAttempt(string operation, string errors, string? message, int attempt)
    {
        // Only the last attempt gets no " Retrying." suffix; with four attempts, attempt 4 of 4
        // logs without it.
        var retryNote = attempt < CardIdentificationAttempts ? " Retrying." : string.Empty;
        _logger.Log(LogLevel.Warning, $"Smart Card Service returned an error during {operation}() on attempt {attempt} of {CardIdentificationAttempts}. Error type(s):{errors} Error Message: {message}{retryNote}");
        return false;
    }

    /// <summary>
    /// Always logs first. Then: disposed stops here, a system cancellation suspends without a
    /// restart, the attempt cap stops retries, and anything else schedules a delayed SetupReaders.
    /// </summary>
    private void OnMonitorException(object sender, PCSC.Exceptions.PCSCException exception)
    {
        _logger.Log(LogLevel.Error,
            $"PCSC monitor exception in {GetType().Name}: [{exception.SCardError}] {exception.Message}");

        if (_disposed)
        {
            return;
        }

        // "Cancelled by system" — pcscd cancelled our monitoring context.
        // This happens when the session locks or the machine suspends.
        if (exception.SCardError is SCardError.Cancelled or SCardError.SystemCancelled)
        {
            // No restart is scheduled on this path; monitoring comes back only through a session
            // or power event.
            _logger.Log(LogLevel.Warning,
                "PCSC cancelled by system. Suspending monitor — will resume on session restore.");
            SuspendMonitor();
            return;
        }

        // Once the cap is reached, monitoring stays down until a session or power event resets the
        // counter.
        if (_monitorRestartAttempts >= MaxMonitorRestartAttempts)
        {
            _logger.Log(LogLevel.Error,
                $"PCSC monitor failed to restart after {MaxMonitorRestartAttempts} attempts. Will not retry until next session event.");
            return;
        }

        _monitorRestartAttempts++;
        // Backoff grows by 2 s per attempt: attempts 1 to 5 wait 2, 4, 6, 8 and 10 s. The 30 s cap
        // is never reached while the limit is 5.
        var delaySeconds = Math.Min(2 * _monitorRestartAttempts, 30);
        _logger.Log(LogLevel.Information,
            $"Scheduling PCSC monitor restart attempt {_monitorRestartAttempts}/{MaxMonitorRestartAttempts} in {delaySeconds}s.");

        // Any earlier pending restart is cancelled, so only the most recently scheduled one can
        // run.
        _monitorRestartCts?.Cancel();
        _monitorRestartCts?.Dispose();
        _monitorRestartCts = new CancellationTokenSource();
        var token = _monitorRestartCts.Token;

        Task.Delay(TimeSpan.FromSeconds(delaySeconds), token).ContinueWith(t =>
        {
            // A cancelled delay, a disposed service or a locked session all skip the rebuild.
            if (!t.IsCanceled && !_disposed && _sessionActive)
            {
                SetupReaders();
            }
        });
    }

    /// <summary>
    /// Using this event we can make sure that when a smart card is removed
    /// everything is set back to a null state.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnCardRemoved(object sender, PCSC.Monitoring.CardStatusEventArgs e)
    {
        // The removal message goes out before the fields are cleared; the whole handler is wrapped
        // so an error here cannot reach the monitor thread.
        try
        {
            WeakReferenceMessenger.Default.Send(new CardRemovedMessage());

            DriverName = null;
            CardNumber = null;
            CardValidFrom = null;
            CardExpiry = null;
            CardIssuer = null;
            // Release the cached connection context so the next card insertion
            // establishes a fresh one rather than reusing a stale handle.
            SafeReleaseContext(_context);
            _context = null;
            ClearCardData();
            CardInserted = false;

            // Nulls the reader object; identification and each read create a new one.
            _driverSmartCard = null;

            // A removal while no reader can be found any more is treated as the reader being
            // unplugged, and the removal is reported once.
            if (ReaderAttached && string.IsNullOrWhiteSpace(smartCard.GetReader(null)))
            {
                ReaderAttached = false;
                WeakReferenceMessenger.Default.Send(new ReaderRemovedMessage());
            }

            // Closes the helper's card connection after the state has been reset.
            smartCard.CloseCard();
        }
        catch (Exception ex)
        {
            _logger.Log(LogLevel.Error, $"Exception thrown in {GetType().Name}.{MethodBase.GetCurrentMethod()!.Name}. Message: {ex.Message}");
        }
    }

    /// <summary>
    /// Uses a temporary TachoSmartCard rather than _tachoSmartCard and closes it at the end; the
    /// new connection it assigns to _context is what remains afterwards.
    /// </summary>
    protected virtual void SetContext()
    {
        var tachoSmartCard = new TachoSmartCard(_logger, _navigationService, _preferencesService, _databaseService);

        try
        {
            _context = tachoSmartCard.CardConnect();

            // With no connection a 3 s error alert is shown and _context is left null.
            if (_context is null)
            {
                WeakReferenceMessenger.Default.Send(
                    new GenericAlertMessage(
                        RtStatus.Error,
                        "No card detected in reader",
                        3000));
                return;
            }

            // A new shared connection is opened only when the helper has no reader yet; otherwise
            // the existing _smartCardReader is used for the generation check.
            if (!tachoSmartCard.GotReader)
            {
                ReaderName = tachoSmartCard.GetReader(_context);
                _smartCardReader = new SCardReader(_context);
                _smartCardReader.Connect(ReaderName!, SCardShareMode.Shared, SCardProtocol.Any);
            }

            // This result stays in _isGen2Card. ProcessCard detects it again for each read.
            _isGen2Card = tachoSmartCard.IsGen2Card(_smartCardReader, _context);

            if (!_isGen2Card)
            {
                WeakReferenceMessenger.Default.Send(new GenericAlertMessage(RtStatus.Info, "Reading Gen1 Card", 3000));
            }
            else
            {
                WeakReferenceMessenger.Default.Send(new GenericAlertMessage(RtStatus.Info, "Reading Gen2 Card", 3000));
            }

            // Closes the temporary helper's card link; _context and _smartCardReader are left open
            // for later reads.
            tachoSmartCard.CloseCard();
        }
        catch (Exception ex)
        {
            _logger.Log(LogLevel.Error, $"Exception thrown in {GetType().Name}.{MethodBase.GetCurrentMethod()!.Name}. Message: {ex.Message}. Detail: {ex}");
        }
    }

    /// <summary>
    /// Returns at once; identification and the full read run on a task, and only unhandled faults
    /// are logged.
    /// </summary>
    public void ReadCard()
    {
        RunObserved(ReadCardAsync, nameof(ReadCardAsync));
    }

    /// <summary>
    /// Synchronous despite its name: identifies the card, then reads it on the same worker thread.
    /// </summary>
    private void ReadCardAsync()
    {
        InitialiseCard();
        ProcessCard();
    }

    /// <summary>
    /// Checks the reader and card, reads the header, detects the generation, then runs one full
    /// read. Every outcome is reported through CardReaderStatusMessage.
    /// </summary>
    private void ProcessCard()
    {
        _isReadingCard = true;

        try
        {
            // The reader check comes before the card check so the user sees the more basic
            // problem; each early return still runs the finally.
            if (!_tachoSmartCard.ContextConnect())
            {
                WeakReferenceMessenger.Default.Send(new CardReaderStatusMessage(CardReaderStatus.NoReader,
                    "Please make sure your card reader is connected and try again"));
                return;
            }

            if (_tachoSmartCard.CardConnect() is null)
            {
                WeakReferenceMessenger.Default.Send(new CardReaderStatusMessage(CardReaderStatus.Failed,
                    "There is no card in the card reader. Please ensure a card is correctly placed in the reader and try again."));

                return;
            }

            WeakReferenceMessenger.Default.Send(new CardReaderStatusMessage(CardReaderStatus.StartReading, "Reading Card"));

            // Reset both region counters: GetDriverCardSize() later sets the total
            // from the identified card (Gen1+Gen2 or Gen1-only).
            _bytesReadG1 = 0.0;
            // Reset before the header read so a previous read's counters cannot inflate this
            // read's progress.
            _bytesReadG2 = 0.0;
            _totalBytesToRead = 0.0;

            byte[]? headerData = null;

            // The status result is kept: ResetCard triggers a reconnect here and again after the
            // header helper is closed.
            SCardError result = _smartCardReader.Status(out _, out _, out _, out _);

            if (result == SCardError.ResetCard)
            {
                _smartCardReader.Connect(_smartCardReader.ReaderName, SCardShareMode.Shared, SCardProtocol.Any);
            }

            try
            {
                // The header bytes read here become the first bytes of the stored image, because
                // InitializeCardDataAndIdentification appends them before any region data.
                var fileList = _tachoSmartCard.GetCardHeaderFileList();
                _tachoSmartCard.ReadFiles(fileList, TachoDirectory, _smartCardReader, out headerData);
                _logger.Log(LogLevel.Information, $"Header data read: {headerData?.Length ?? 0} bytes");

                // Detect if this is a Gen2 card
                _isGen2Card = _tachoSmartCard.IsGen2Card(_smartCardReader, _context);
                _logger.Log(LogLevel.Information, $"Card detected as {(_isGen2Card ? "Gen2" : "Gen1")}");
            }
            catch (Exception headerEx)
            {
                // An unreadable header is reported as a non-driver card; Start then refreshes
                // reader state before returning.
                WeakReferenceMessenger.Default.Send(new CardReaderStatusMessage(CardReaderStatus.Failed, $"Unrecognised card,Please insert a Driver's Card: {headerEx.Message}"));
                _logger.Log(LogLevel.Error, $"Exception thrown in {GetType().Name}.{MethodBase.GetCurrentMethod()!.Name}. Message: {headerEx.Message}");
                Start();
                return;
            }

            // Set to 1, so the loop body below runs exactly once.
            var retries = 1;
            // Closes the header helper before DriverSmartCard opens its own connection for the
            // full read.
            _tachoSmartCard.Close();
            if (result == SCardError.ResetCard)
            {
                _smartCardReader.Connect(_smartCardReader.ReaderName, SCardShareMode.Shared, SCardProtocol.Any);
            }

            var cardRead = false;

            while (retries-- > 0)
            {
                // Read the appropriate card type
                if (_isGen2Card)
                {
                    _logger.Log(LogLevel.Information, $"Reading Gen2 Card");
                    ClearCardData();
                    cardRead = ReadDriverGen2Card(headerData);
                }
                else
                {
                    _logger.Log(LogLevel.Information, $"Reading Gen1 Card");
                    ClearCardData();
                    cardRead = ReadDriverCard(headerData);
                }
            }

            // Success is reported only here; failures were already reported inside the read
            // methods.
            if (cardRead)
            {
                WeakReferenceMessenger.Default.Send(new CardReaderStatusMessage(CardReaderStatus.FinishFullRead, "Card Read Completed", 100.0f));
            }
        }
        catch (Exception ex)
        {
            _logger.Log(LogLevel.Error, $"Exception thrown in {GetType().Name}.{MethodBase.GetCurrentMethod()!.Name}. Message: {ex.Message}");
            _tachoSmartCard.Close();
            WeakReferenceMessenger.Default.Send(new CardReaderStatusMessage(CardReaderStatus.Failed, $"Problem Reading card: {ex.Message}"));
        }
        finally
        {
            _isReadingCard = false;
        }
    }

    /// <summary>
    /// Gen1 read: header plus Gen1 regions form both the upload image and DriverCardImageData. Any
    /// failure sends the incomplete message and returns false, and cleanup always runs.
    /// </summary>
    private bool ReadDriverCard(byte[]? headerData)
    {
        _readingGen1 = true;
        _readingGen2 = false;
        _driverSmartCard = new DriverSmartCard(_logger, _navigationService, _preferencesService, _databaseService);
        // The handler feeds the progress messages; CleanupCardReading in the finally removes it
        // even on failure.
        _driverSmartCard.BytesReadChanged += dcReader_BytesReadChanged;
        var cardDataGen1 = new List<byte>();

        try
        {
            _logger.Log(LogLevel.Information, $"Now reading Driver Card...");
            _driverSmartCard.CardConnect();

            // A false result here returns with no further status message from this method.
            if (!InitializeCardDataAndIdentification(headerData, cardDataGen1, false))
            {
                return false;
            }

            byte[]? gen1Data;

            try
            {
                // The Gen1 region bytes are appended after the header; the out value is not used.
                gen1Data = _driverSmartCard.ReadCard(_smartCardReader, TachoDirectory, out _, true);
                cardDataGen1.AddRange(gen1Data);
            }
            catch (Exception ex)
            {
                _logger.Log(LogLevel.Error, $"Exception thrown in {GetType().Name}.{MethodBase.GetCurrentMethod()!.Name}. Message: {ex.Message}");
                SendCardReadIncomplete();
                return false;
            }

            // Image completeness check (log only).
            LogImageCompleteness(cardDataGen1.ToArray(), isGen2: false);

            // The decode check above is only logged; this presence check is the one that can
            // reject the read.
            if (!IsCardReadComplete(gen1Data, null, isGen2: false))
            {
                SendCardReadIncomplete();
                return false;
            }

            // A Gen1 card has no separate full image, so the same list is passed as both the Gen1
            // and the full image.
            FinalizeCardProcessing(cardDataGen1, cardDataGen1);

            return true;
        }
        catch (Exception ex)
        {
            _logger.Log(LogLevel.Error, $"Exception thrown in {GetType().Name}.{MethodBase.GetCurrentMethod()!.Name}. Message: {ex.Message}");
            SendCardReadIncomplete();
            return false;
        }
        finally
        {
            CleanupCardReading();
        }
    }

    /// <summary>
    /// Two images are built: cardDataGen1 holds header plus Gen1 regions for DriverCardImageData,
    /// and cardData adds the Gen2 regions for the upload.
    /// </summary>
    private bool ReadDriverGen2Card(byte[]? headerData)
    {
        _readingGen1 = false;
        _readingGen2 = true;
        _driverSmartCard = new DriverSmartCard(_logger, _navigationService, _preferencesService, _databaseService);
        _driverSmartCard.BytesReadChanged += dcReader_BytesReadChanged;
        var cardDataGen1 = new List<byte>();
        var cardData = new List<byte>();

        try
        {
            _logger.Log(LogLevel.Information, $"Now reading Gen2 Driver Card...");
            _driverSmartCard.CardConnect();

            if (!InitializeCardDataAndIdentification(headerData, cardDataGen1, true))
            {
                return false;
            }

            byte[]? gen1Data;
            byte[]? gen2Data;

            try
            {
                gen1Data = _driverSmartCard.ReadCard(_smartCardReader, TachoDirectory, out _, true);
                cardDataGen1.AddRange(gen1Data);

                // Start building full Gen1+Gen2 data
                cardData.AddRange(cardDataGen1);
                _logger.Log(LogLevel.Information, $"Gen1 data read: {cardDataGen1.Count} bytes total");

                // Now read Gen2-specific data
                gen2Data = ReadGen2CardDataBytes();

                // A null or empty Gen2 result is not appended; IsCardReadComplete then rejects the
                // read.
                if (gen2Data != null && gen2Data.Length > 0)
                {
                    cardData.AddRange(gen2Data);
                    _logger.Log(LogLevel.Information, $"Gen2 data read: {gen2Data.Length} bytes, full data now: {cardData.Count} bytes");
                }
            }
            catch (Exception ex)
            {
                _logger.Log(LogLevel.Error, $"Exception thrown in {GetType().Name}.{MethodBase.GetCurrentMethod()!.Name}. Message: {ex.Message}");
                SendCardReadIncomplete();
                return false;
            }

            // Image completeness check (log only).
            LogImageCompleteness(cardData.ToArray(), isGen2: true);

            if (!IsCardReadComplete(gen1Data, gen2Data, isGen2: true))
            {
                SendCardReadIncomplete();
                return false;
            }

            // The Gen1 part goes to DriverCardImageData and the combined list to the upload.
            FinalizeCardProcessing(cardDataGen1, cardData);

            return true;
        }
        catch (Exception ex)
        {
            _logger.Log(LogLevel.Error, $"Exception thrown in {GetType().Name}.{MethodBase.GetCurrentMethod()!.Name}. Message: {ex.Message}");
            SendCardReadIncomplete();
            return false;
        }
        finally
        {
            CleanupCardReading();
        }
    }

    /// <summary>
    /// Reports an incomplete card read: the read is treated as failed and the card
    /// must be re-inserted.
    /// </summary>
    private void SendCardReadIncomplete()
    {
        // Includes the progress reached before the failure, so the UI shows how far the read got.
        WeakReferenceMessenger.Default.Send(new CardReaderStatusMessage(
            CardReaderStatus.Failed, CardReadIncompleteMessage, ReadProgress));
    }

    /// <summary>
    /// Whether a read produced the regions this card generation requires: the Gen1
    /// file regions, plus the Gen2 regions for a Gen2 card. Presence only, not content —
    /// any other file is ignored.
    /// </summary>
    internal static bool IsCardReadComplete(byte[]? gen1Data, byte[]? gen2Data, bool isGen2)
    {
        // Examples: empty Gen1 data gives false for either generation; a Gen2 card with Gen1 data
        // but null Gen2 data gives false; for a Gen1 card gen2Data is never looked at.
        if (gen1Data is null || gen1Data.Length == 0)
        {
            return false;
        }

        if (isGen2 && (gen2Data is null || gen2Data.Length == 0))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Runs the single image decode and logs card-read completeness (log only).
    /// A decode problem must never abort the read that has already succeeded.
    /// </summary>
    internal void LogImageCompleteness(byte[] image, bool isGen2)
    {
        // Any decode or evaluation exception becomes a warning, so a completed read is never
        // failed by this check.
        try
        {
            var result = _cardImageDecoder.Decode(image, CardReadSource);
            LogCompleteness(CardReadSource, result.Image, isGen2);
        }
        catch (Exception ex)
        {
            _logger.Log(LogLevel.Warning,
                $"Card read: completeness check could not run. Message: {ex.Message}");
        }
    }

    /// <summary>
    /// Checks decoded image completeness for a card read or import (log only).
    /// </summary>
    private void LogCompleteness(string source, TachoImage? image, bool expectGen2)
    {
        // An empty reasons list means the image passed; the result is only logged and never
        // changes control flow.
        var reasons = CardImageCompleteness.Evaluate(image, expectGen2);

        if (reasons.Count == 0)
        {
            _logger.Log(LogLevel.Information, $"{source}: completeness check (log only, not enforced) passed.");
            return;
        }

        _logger.Log(LogLevel.Warning,
            $"{source}: completeness check (log only, not enforced) would reject this image: {string.Join("; ", reasons)}.");
    }

    /// <summary>
    /// Adds the header to the caller's list, totals the expected bytes for progress, then reads the
    /// holder identification. Exceptions are reported as Failed and return false.
    /// </summary>
    private bool InitializeCardDataAndIdentification(byte[]? headerData, List<byte> cardData, bool isGen2)
    {
        try
        {
            // A null header makes AddRange throw; the catch below reports that as a Failed status.
            cardData.AddRange(headerData!);
            _logger.Log(LogLevel.Information, $"Identifing the type and size of this card");

            if (isGen2)
            {
                // The Gen2 identification is read in the directory currently selected; the Gen1
                // directory is selected only afterwards for the Gen1 identification.
                VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Gen2.DriverCardApplicationIdentification? driverCardApplicationIdentificationG2 =
                    _driverSmartCard.GetApplicationIdentificationG2(_smartCardReader);

                _driverSmartCard.SelectDirectory(TachoDirectory, _smartCardReader);
                VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Gen1.DriverCardApplicationIdentification? driverCardApplicationIdentificationGen1 =
                    _driverSmartCard.GetApplicationIdentificationG1(_smartCardReader);

                _driverSmartCard.GetDriverCardFileListG2(driverCardApplicationIdentificationG2);
                // GetDriverCardSize reflects the file list most recently loaded, so it is read
                // after each list. Example: Gen2 size 30000 and Gen1 size 25000 give 30000 + 25000
                // + 10 = 55010.
                _totalBytesToRead = _driverSmartCard.GetDriverCardSize();

                _driverSmartCard.GetDriverCardFileListG1(driverCardApplicationIdentificationGen1);
                _totalBytesToRead += (_driverSmartCard.GetDriverCardSize() + 10);
            }
            else
            {
                VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Gen1.DriverCardApplicationIdentification? driverCardApplicationIdentificationGen1 =
                    _driverSmartCard.GetApplicationIdentificationG1(_smartCardReader);

                _driverSmartCard.GetDriverCardFileListG1(driverCardApplicationIdentificationGen1);
                // Adds to the zero total set by ProcessCard; a Gen1 size of 25000 gives 25010.
                _totalBytesToRead += (_driverSmartCard.GetDriverCardSize() + 10);
            }

            _logger.Log(LogLevel.Information, $"Identifing the owner of this card");
            CardId = _driverSmartCard.GetCardIdentification(_smartCardReader);
            DriverId = _driverSmartCard.GetDriverCardHolderIdentification(_smartCardReader);

            // Without holder identification the read stops with false and no status message from
            // here.
            if (DriverId is null)
            {
                return false;
            }

            SetDriverInformation();
            // The card number is masked before it is written to the log.
            _logger.Log(LogLevel.Information, $"Reading Card Number : {TachographUtilities.MaskCardNumber(CardId.CardNumber.Val)}");
            return true;
        }
        catch (Exception ex)
        {
            _logger.Log(LogLevel.Error, $"Exception thrown in {GetType().Name}.{MethodBase.GetCurrentMethod()!.Name}. Message: {ex.Message}");
            WeakReferenceMessenger.Default.Send(new CardReaderStatusMessage(CardReaderStatus.Failed, ex.Message, ReadProgress));
            return false;
        }
    }

    /// <summary>
    /// The download date is read first because GetFileName uses it; the name here is "FirstNames
    /// Surname", not the "Surname, FirstNames" form set during identification.
    /// </summary>
    private void SetDriverInformation()
    {
        DownLoadDt = _driverSmartCard.GetLastCardDownloadDate(_smartCardReader);

        DriverName = DriverId.CardHolderName.HolderFirstNames.Val + " " + DriverId.CardHolderName.HolderSurname.Val;
        DriverDateOfBirth = ConvertDatefToDate(DriverId.CardHolderBirthDate);

        FileName = GetFileName(CardId, DriverId, DownLoadDt);
    }

    /// <summary>
    /// Reads the Gen2 identification again after the Gen1 read, loads the Gen2 file list and reads
    /// those regions. Returns null only when the identification is missing, and may return an empty
    /// array.
    /// </summary>
    private byte[]? ReadGen2CardDataBytes()
    {
        VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Gen2.DriverCardApplicationIdentification? driverCardApplicationIdentificationG2 =
            _driverSmartCard.GetApplicationIdentificationG2(_smartCardReader);

        if (driverCardApplicationIdentificationG2 is null)
        {
            const string errorMessage = "unable to read card. ApplicationIdentification for Gen2 data not found.";
            _logger.Log(LogLevel.Warning, errorMessage);
            WeakReferenceMessenger.Default.Send(new CardReaderStatusMessage(CardReaderStatus.Failed, errorMessage, ReadProgress));
            return null;
        }

        _driverSmartCard.GetDriverCardFileListG2(driverCardApplicationIdentificationG2);

        var bytes = _driverSmartCard.ReadCard(_smartCardReader, TachoDirectoryG2, out _, false);

        if (bytes.Length != 0)
        {
            _logger.Log(LogLevel.Information, $"Successfully read {bytes.Length} bytes of Gen2 data");
        }
        else
        {
            _logger.Log(LogLevel.Warning, $"Gen2 data length is 0");
        }

        // Clearing the flag here stops later counter changes from overwriting the Gen2 progress
        // value.
        _readingGen2 = false;
        return bytes;
    }

    /// <summary>
    /// Sets DriverCardImageData from the Gen1 list, calls writeLastCardDownload on the card, then
    /// uploads and stores the full image.
    /// </summary>
    private void FinalizeCardProcessing(List<byte>? cardDataGen1, List<byte> cardDataFull)
    {
        DriverCardImageData = new TgCardImg();
        // With an empty Gen1 list DriverCardImageData stays an empty TgCardImg.
        if (cardDataGen1 != null && cardDataGen1.Count > 0)
        {
            DriverCardImageData.FileData = cardDataGen1.ToArray();
            DriverCardImageData.CardOrRegNo = CardId.CardNumber.Val;
            DriverCardImageData.FileFormat = "DDD";
            _logger.Log(LogLevel.Information, $"Set DriverCardImageData with Gen1-only data: {DriverCardImageData.FileData.Length} bytes for Employment Map");
        }

        // Runs before the upload and does not depend on whether the upload succeeds.
        _driverSmartCard.writeLastCardDownload(_smartCardReader);

        // store in database and TMApi — the full Gen1+Gen2 image. `cardDataFull` is
        // the same list as `cardDataGen1` on a Gen1-only read.
        _logger.Log(LogLevel.Information, $"Saving FULL card image (Gen1+Gen2) to DB - Total size: {cardDataFull?.Count ?? 0} bytes");
        UploadAndPersistCardImage(CardId.CardNumber.Val, FileName, cardDataFull.ToArray(), DriverName);
    }

    /// <summary>
    /// Persists a full card image locally and uploads it. The image must already be a
    /// COMPLETE set (e.g. Gen1 + Gen2 regions).
    /// Returns whether the upload to Tachomaster succeeded.
    /// </summary>
    internal bool UploadAndPersistCardImage(string cardNumber, string? fileName, byte[] fullImage, string driverName)
    {
        // Ask before uploading when the driver is reported as prohibited.
        if (!ConfirmUploadIfProhibitedAsync(cardNumber, driverName).GetAwaiter().GetResult())
        {
            // When the upload is declined, FullCardImage is not set and nothing is written to the
            // local database.
            return false;
        }

        // Set before posting, so the working-time check can decode the image even when the post
        // fails.
        FullCardImage = new CardImageFile(fileName!, fullImage);

        // call TMApi save file function
        var postOk = _tachomasterApiService.PostToTGM(_preferencesService.Get("CompCode", ""), fileName!, fullImage, null).Result;

        // Success stores a local record with null bytes marked as uploaded; failure stores the
        // full image marked as not uploaded.
        if (postOk)
        {
            _databaseService.SaveToLocalDb(cardNumber, null, fileName, "card", "Card Reader", driverName, true);
            return true;
        }

        _databaseService.SaveToLocalDb(cardNumber, fullImage, fileName, "card", "Card Reader", driverName, false);
        return false;
    }

    /// <summary>
    /// Opts this session into asking for confirmation before uploading the data
    /// from a card that TMApi reports as prohibited. Off by default.
    /// </summary>
    public void EnableProhibitedUploadPrompt()
    {
        // There is no matching call to turn the prompt off again.
        _promptBeforeProhibitedUpload = true;
    }

    /// <summary>
    /// Asks whether a card's data should be uploaded when TMApi reports the driver as
    /// prohibited (<c>DriverAssessment.Prohibited</c>), rather than uploading silently.
    /// No prompt when the prompt is disabled or the driver isn't prohibited. A lookup
    /// failure is treated the same: the card is simply uploaded.
    /// </summary>
    internal async Task<bool> ConfirmUploadIfProhibitedAsync(string cardNumber, string driverName)
    {
        // Short-circuit: with the prompt off, no API lookup is made.
        if (!_promptBeforeProhibitedUpload || !IsDriverProhibitedOnTachomaster(cardNumber))
        {
            return true;
        }

        // When reached through GetAwaiter().GetResult in UploadAndPersistCardImage, the calling
        // worker thread blocks until the operator answers.
        var uploadRequested = await _alertService.DisplayConfirmation(
            "Driver Prohibited",
            $"{driverName} is currently PROHIBITED from driving.\n\nUpload this card's data to Tachomaster?\n\nChoosing No discards the data: it will not be uploaded or kept on this PC.",
            "Yes",
            "No");

        if (!uploadRequested)
        {
            _logger.Log(LogLevel.Information,
                $"Operator declined the upload for prohibited driver card {TachographUtilities.MaskCardNumber(cardNumber)}; it was neither uploaded nor kept locally.");
        }

        return uploadRequested;
    }

    /// <summary>
    /// Prohibited means a non-zero Prohibited value. No member, no assessment or any exception
    /// counts as not prohibited, so the card uploads as normal.
    /// </summary>
    private bool IsDriverProhibitedOnTachomaster(string cardNumber)
    {
        try
        {
            var member = _tachomasterApiService.GetEmployeeType(cardNumber);
            if (member is null) return false;
            var assessment = _tachomasterApiService.GetDriverAssessment(member.MemCode);
            return (assessment?.Prohibited ?? 0) != 0;
        }
        catch (Exception ex)
        {
            _logger.Log(LogLevel.Warning,
                $"Could not check whether the driver is prohibited, so the card is uploaded as normal. Message: {ex.Message}");
            return false;
        }
    }

    /// <summary>
    /// Runs from the finally of both read methods; it closes the card link and removes the progress
    /// handler attached when the read started.
    /// </summary>
    private void CleanupCardReading()
    {
        _driverSmartCard.Close();
        _readingGen1 = false;
        _readingGen2 = false;
        _driverSmartCard.BytesReadChanged -= dcReader_BytesReadChanged;
    }

    /// <summary>
    /// Each field is converted to int and passed to the DateTime constructor, which throws for
    /// values such as month 13 or day 0.
    /// </summary>
    private DateTime ConvertDatefToDate(Datef datef)
    {
        var year = Convert.ToInt32(datef.Year.Val);
        var month = Convert.ToInt32(datef.Month.Val);
        var day = Convert.ToInt32(datef.Day.Val);

        return new DateTime(year, month, day);
    }

    /// <summary>
    /// async void started from the UI. Each selected file is read, decoded and uploaded in turn,
    /// and an exception in one file is logged without stopping the rest.
    /// </summary>
    public async void ReadCardFromFile()
    {
        _logger.Log(LogLevel.Information, $"User clicked download button");
        OpenFileDialog openFileDialog = new OpenFileDialog
        {
            Multiselect = true,
            Filter = "Files(*.esm,*.ddd,*.dlc,*.vu)|*.esm;*.ddd;*.dlc;*.vu|All files (*.*)|*.*"
        };

        if (openFileDialog.ShowDialog() == true)
        {
            foreach (var fileName in openFileDialog.FileNames)
            {
                try
                {
                    var buffer = await File.ReadAllBytesAsync(fileName);
                    // ImportCardFile also sets DriverCardImageData and DriverName, which the
                    // upload call below reads.
                    var fileImage = ImportCardFile(buffer, fileName);
                    if (fileImage is null)
                    {
                        continue; // not a readable driver card (e.g. company-card or tachograph file)
                    }

                    await UploadImportedCardFileAsync(DriverCardImageData.CardOrRegNo, buffer, fileName, DriverName);
                }
                catch (Exception ex)
                {
                    _logger.Log(LogLevel.Error, $"Exception thrown in {GetType().Name}.{MethodBase.GetCurrentMethod()!.Name}. Message: {ex.Message}");
                }
            }
        }
    }

    /// <summary>
    /// Uploads an imported card file (already decoded by <see cref="ImportCardFile"/>)
    /// to Tachomaster. Split out from the file-dialog handler so the confirm/upload path
    /// can be tested without a real file picker.
    /// </summary>
    internal async Task<bool> UploadImportedCardFileAsync(string cardNumber, byte[] buffer, string fileName, string driverName)
    {
        // Ask before uploading data for a prohibited driver — same rule as the
        // card-reader path, for a card imported from disk.
        if (!await ConfirmUploadIfProhibitedAsync(cardNumber, driverName))
        {
            // A declined upload stores nothing locally and FullCardImage keeps its previous value.
            WeakReferenceMessenger.Default.Send(new CardReaderStatusMessage(
                CardReaderStatus.FinishFileRead, "Driver card file not uploaded to TM: upload declined for a prohibited driver"));
            return false;
        }

        // The raw file buffer becomes the full image for this import.
        FullCardImage = new CardImageFile(fileName, buffer);
        var postOk = _tachomasterApiService.PostToTGM(_preferencesService.Get("CompCode", ""), fileName, buffer, null).Result;

        // On success nothing is written to the local database on this path; only a failed post
        // stores the buffer, marked as not uploaded.
        if (postOk)
        {
            WeakReferenceMessenger.Default.Send(new CardReaderStatusMessage(
                CardReaderStatus.FinishFileRead, "Driver card file uploaded successfully to TM"));
            return true;
        }

        _databaseService.SaveToLocalDb(cardNumber, buffer, fileName, "card", "File explorer", driverName, false);

        WeakReferenceMessenger.Default.Send(new CardReaderStatusMessage(
            CardReaderStatus.FinishFileRead, "Driver card file not uploaded to TM"));
        return false;
    }

    /// <summary>
    /// A file whose decode yields no identification is reported as not a driver card and returns
    /// null. Otherwise the decoded card, driver name, birth date and DriverCardImageData are
    /// filled.
    /// </summary>
    internal DriverCardImage? ImportCardFile(byte[] buffer, string fileName)
    {
        var decodeResult = _cardImageDecoder.Decode(buffer, CardFileImportSource);
        var fileImage = decodeResult.Card;
        var fileCardId = fileImage?.Identification;

        if (fileCardId is null)
        {
            _logger.Log(LogLevel.Warning, "Card file import: not a readable driver card file.");
            WeakReferenceMessenger.Default.Send(new CardReaderStatusMessage(
                CardReaderStatus.Failed, "Not a driver card file"));
            return null;
        }

        // Completeness expects Gen2 when a Gen2 application identification is present, while
        // _isGen2Card below is based on whether a Gen2 section exists.
        LogCompleteness(CardFileImportSource, fileImage, fileImage.ApplicationIdentificationGen2 is not null);

        _isGen2Card = fileImage.Gen2 is not null;
        _logger.Log(LogLevel.Information, _isGen2Card ? "It is an Gen2 card image" : "It is an Gen1 card image");

        DriverName = fileCardId.HolderFirstNames + " " + fileCardId.HolderSurname;
        DriverDateOfBirth = fileCardId.DateOfBirth?.ToDateTime(TimeOnly.MinValue) ?? default;

        // Keep the decoded card so "DIP test card" can run the working-time check later.
        _fileCardImage = fileImage;

        // ToArray copies the buffer, so later changes to the caller's array do not change the
        // stored image.
        DriverCardImageData = new TgCardImg
        {
            FileData = buffer.ToArray(),
            CardOrRegNo = TachoFileCardValues.LegacyCardNumber(fileImage),
            FileFormat = TachographUtilities.GetFileExtension(fileName),
        };
        return fileImage;
    }

    /// <summary>
    /// Produces "C_" + yyyyMMdd + "_" + HHmm + "_" + first initial + "_" + surname + "_" + card
    /// number + ".DDD". A null date leaves the date parts empty, giving "C___" before the initial;
    /// empty first names make Substring throw.
    /// </summary>
    internal static string GetFileName(CardIdentification cardId, DriverCardHolderIdentification driverId, DateTime? downloadDt)
    {
        var filename =
            "C_" +
            downloadDt?.ToString("yyyy") +
            downloadDt?.ToString("MM") +
            downloadDt?.ToString("dd") +
            "_" +
            downloadDt?.ToString("HH") +
            downloadDt?.ToString("mm") +
            "_" +
            driverId.CardHolderName.HolderFirstNames.Val.Substring(0, 1) +
            "_" + driverId.CardHolderName.HolderSurname.Val + "_" + cardId.CardNumber.Val + ".DDD";

        return filename;
    }

    /// <summary>
    /// Fire and forget: DIPTestAsync catches its own exceptions, and the returned awaitable is
    /// discarded.
    /// </summary>
    public void DoDIPTest()
    {
        _ = DIPTestAsync().ConfigureAwait(false);
    }

    /// <summary>
    /// Contains no await, so it runs synchronously on the caller's thread from start to finish,
    /// card I/O included.
    /// </summary>
    protected virtual async Task DIPTestAsync()
    {
        _isReadingCard = true;

        // Refreshes _context and the generation flag before the reader and card checks.
        SetContext();
        var days = new List<DriverCardActivityDay>();

        try
        {
            if (!_tachoSmartCard.ContextConnect())
            {
                WeakReferenceMessenger.Default.Send(new CardReaderStatusMessage(
                    CardReaderStatus.NoReader,
                    "Please make sure your card reader is connected and try again"));

                Start();

                return;
            }

            if (_tachoSmartCard.CardConnect() is null)
            {
                WeakReferenceMessenger.Default.Send(new CardReaderStatusMessage(
                    CardReaderStatus.Failed,
                    "There is no card in the card reader. Please ensure a card is correctly placed in the reader and try again."));

                Start();

                return;
            }

            WeakReferenceMessenger.Default.Send(new CardReaderStatusMessage(CardReaderStatus.StartReading, "Reading Card"));

            // When the helper has no reader, a new context is obtained and the reader name
            // refreshed before the status check.
            if (!_tachoSmartCard.GotReader)
            {
                _context = Logic.GetContext();
                ReaderName = _tachoSmartCard.GetReader(_context);
            }

            var result = _smartCardReader.Status(out _, out _, out _, out _);
            if (result == SCardError.ResetCard)
            {
                _smartCardReader.Connect(_smartCardReader.ReaderName, SCardShareMode.Shared, SCardProtocol.Any);
            }

            // Only Gen1 activities and specific conditions are read; nothing is uploaded on this
            // path.
            var cardData = ReadCardData();

            if (cardData is not null)
            {
                var flags = new Dictionary<TimeReal, SpecificConditionType>();
                // A duplicate condition entry time makes Dictionary.Add throw, and the outer catch
                // reports a failure.
                UnpackCardData(days, cardData, flags);

                var (listRulesetResult, infringements, quickAnalyses) = AnalyseDriversHours(days, flags);
                // Sent before the assessment lookup, with progress 1.
                WeakReferenceMessenger.Default.Send(new CardReaderStatusMessage(CardReaderStatus.FinishDipRead, "DIP test Completed", 1d));

                DriverAssessment? driverAssessment = null;
                // A failed lookup is logged and reported as Failed, but the DIP result is still
                // sent below with a null assessment.
                try
                {
                    // Without an identified card no assessment is looked up; the DIP result is
                    // still sent below.
                    var cardNumber = CardId?.CardNumber.Val;
                    if (cardNumber is not null)
                    {
                        var driver = _tachomasterApiService.GetEmployeeType(cardNumber);
                        if (driver is not null)
                        {
                            driverAssessment = _tachomasterApiService.GetDriverAssessment(driver.MemCode);
                        }
                    }
                }
                catch (Exception ex)
                {
                    _logger.Log(LogLevel.Error, $"Exception thrown in {GetType().Name}.{MethodBase.GetCurrentMethod()!.Name}. Message: {ex.Message}");
                    _tachoSmartCard.Close();
                    WeakReferenceMessenger.Default.Send(new CardReaderStatusMessage(CardReaderStatus.Failed, $"Problem Reading card: {ex.Message}"));
                }

                var defaultRule = CompanySettings.DefaultVehicleRule;
                // Decodes FullCardImage, which is only set by a full read or a file import;
                // without one, a null generation is passed to the check.
                var workingTimeCheck = CheckWorkingTimeOfReadImage();
                WeakReferenceMessenger.Default.Send(new DipTestCompleteMessage(
                    new DipTestResult(days, infringements, quickAnalyses, driverAssessment,
                        GetDriverDetails(), GetRulesetFromVehicleRule(defaultRule), workingTimeCheck)));
            }
            else
            {
                WeakReferenceMessenger.Default.Send(new CardReaderStatusMessage(CardReaderStatus.Failed, "Failed to read card or Card data not found"));
            }
        }
        catch (Exception ex)
        {
            _logger.Log(LogLevel.Error, $"Exception thrown in {GetType().Name}.{MethodBase.GetCurrentMethod()!.Name}. Message: {ex.Message}. Detail: {ex}");
            _tachoSmartCard.Close();
            WeakReferenceMessenger.Default.Send(new CardReaderStatusMessage(CardReaderStatus.Failed, $"Problem Reading card: {ex.Message}"));
        }
        finally
        {
            _isReadingCard = false;
            // Resume idle polling now the one-off DIP read has finished, so a second
            // card swap is still detected afterwards.
            Start();
        }
    }

    /// <summary>
    /// Skips days with no record date, maps every activity change through ToDipActivity and keys
    /// specific conditions by entry time; a repeated entry time makes Add throw.
    /// </summary>
    internal void UnpackCardData(List<DriverCardActivityDay> days, CardData cardData, Dictionary<TimeReal, SpecificConditionType> flags)
    {
        foreach (CardActivityDailyRecord cardActivityDailyRecord in cardData.Activities.ActivityDailyRecords)
        {
            if (cardActivityDailyRecord.ActivityRecordDate.Time == null) continue;

            var activities = new List<DriverCardActivity>();

            foreach (var activityChangeInfo in cardActivityDailyRecord.ActivityChangeInfoData)
            {
                activities.Add(ToDipActivity(
                    activityChangeInfo.Activity, activityChangeInfo.Time, activityChangeInfo.TimeMins,
                    activityChangeInfo.CardInserted, activityChangeInfo.DrivingCrew, activityChangeInfo.Slot));
            }

            days.Add(new DriverCardActivityDay((DateTime)cardActivityDailyRecord.ActivityRecordDate.Time, activities));
        }

        foreach (SpecificConditionRecord specificConditionRecord in cardData.Conditions)
        {
            flags.Add(specificConditionRecord.EntryTime, specificConditionRecord.SpecificConditionType);
        }
    }

    /// <summary>
    /// Unpacks a decoded card (TachoFile model) into the same day/flag shapes the legacy
    /// path builds, so the DIP analysis below is unchanged. Used by the import route,
    /// which has no legacy CardData.
    /// </summary>
    internal void UnpackCardData(List<DriverCardActivityDay> days, CardGenerationData generation, Dictionary<TimeReal, SpecificConditionType> flags)
    {
        // A missing activity block yields no days, and dated records are converted with
        // AsLegacyKind so the analysis sees the same day type as the card path.
        foreach (var record in generation.DriverActivity?.DailyRecords ?? Array.Empty<TachoFile.Model.Card.CardActivityDailyRecord>())
        {
            if (record.Date is null) continue;

            var activities = new List<DriverCardActivity>();
            foreach (var change in record.Changes)
            {
                // RawValue holds the full 16-bit word; FromCardWord unpacks it.
                var bits = ActivityChangeBits.FromCardWord(change.RawValue);
                activities.Add(ToDipActivity(
                    bits.Activity, bits.Time, bits.TimeMins,
                    bits.CardInserted, bits.DrivingCrew, bits.Slot));
            }

            days.Add(new DriverCardActivityDay(TachoFileCardValues.AsLegacyKind(record.Date.Value), activities));
        }

        // Conditions without an entry time are dropped; a repeated entry time still makes Add
        // throw, and DIPTestCard does not catch that.
        var dated = generation.SpecificConditions
            .Where(static c => c.EntryTime is not null);
        foreach (var condition in dated)
        {
            flags.Add(ToTimeReal(condition.EntryTime), (SpecificConditionType)condition.Type);
        }
    }

    /// <summary>
    /// Example: NotStarted with slot 0xFF and Double crew becomes Other with Unknown crew in the
    /// Driver slot; any other slot and activity pass through unchanged.
    /// </summary>
    private static DriverCardActivity ToDipActivity(
        ActivityTypeCode activity, string? time, uint timeMins, bool cardInserted,
        EDrivingCrew drivingCrew, CardSlotNumberCode slot)
    {
        // A change with no recorded activity, no slot and crew bits set marks time
        // without driver-selected activity; normalise it to an undefined activity
        // with no crew.
        if (activity == ActivityTypeCode.NotStarted &&
            slot == (CardSlotNumberCode)0xFF &&
            drivingCrew == EDrivingCrew.Double)
        {
            activity = ActivityTypeCode.Other;
            drivingCrew = EDrivingCrew.Unknown;
        }

        // A null slot means the driver-card slot.
        if (slot == (CardSlotNumberCode)0xFF)
        {
            slot = CardSlotNumberCode.Driver;
        }

        return new DriverCardActivity(activity, time, timeMins, cardInserted, drivingCrew, slot);
    }

    /// <summary>
    /// Whole seconds since DateTime.UnixEpoch, truncated: a time 90.7 s after the epoch gives 90,
    /// and null gives 0.
    /// </summary>
    private static TimeReal ToTimeReal(DateTime? utc)
    {
        return new TimeReal
        {
            Val = utc is null ? 0 : (long)(utc.Value - DateTime.UnixEpoch).TotalSeconds,
        };
    }

    /// <summary>
    /// Works from the file stored by the last ImportCardFile, with no reader I/O; it runs
    /// synchronously on the caller's thread.
    /// </summary>
    public void DIPTestCard()
    {
        var days = new List<DriverCardActivityDay>();

        // The imported .DDD image is decoded at import time (ImportCardFile) and held
        // here. Unpack it for the DIP analysis — no legacy CardData involved.
        var generation = _fileCardImage?.Primary;
        // Without a prior import, or after ClearCardData, only a failure status is sent.
        if (generation is not null)
        {
            var flags = new Dictionary<TimeReal, SpecificConditionType>();

            UnpackCardData(days, generation, flags);

            var (_, infringements, quickAnalyses) = AnalyseDriversHours(days, flags);
            WeakReferenceMessenger.Default.Send(new CardReaderStatusMessage(CardReaderStatus.FinishDipRead, "DIP test Completed", 1d));

            DriverAssessment? driverAssessment = null;
            try
            {
                // DriverCardImageData is expected to have been set by the same import; a lookup
                // error is logged and reported, and the result is still sent.
                var driver = _tachomasterApiService.GetEmployeeType(DriverCardImageData!.CardOrRegNo);
                if (driver is not null)
                {
                    driverAssessment = _tachomasterApiService.GetDriverAssessment(driver.MemCode);
                }
            }
            catch (Exception ex)
            {
                _logger.Log(LogLevel.Error, $"Exception thrown in {GetType().Name}.{MethodBase.GetCurrentMethod()!.Name}. Message: {ex.Message}");
                _tachoSmartCard.Close();
                WeakReferenceMessenger.Default.Send(new CardReaderStatusMessage(CardReaderStatus.Failed, $"Problem Reading card: {ex.Message}"));
            }

            var defaultRule = CompanySettings.DefaultVehicleRule;
            // Checks the decoded generation directly instead of decoding FullCardImage again.
            var workingTimeCheck = CheckWorkingTime(generation, CardFileImportSource);
            WeakReferenceMessenger.Default.Send(new DipTestCompleteMessage(
                new DipTestResult(days, infringements, quickAnalyses, driverAssessment,
                    GetFileDriverDetails(_fileCardImage!), GetRulesetFromVehicleRule(defaultRule), workingTimeCheck)));
        }
        else
        {
            WeakReferenceMessenger.Default.Send(new CardReaderStatusMessage(CardReaderStatus.Failed, "Failed to read card or Card data not found"));
        }
    }

    /// <summary>
    /// Replays the days once per rule set, then collects each rule set's end-of-run infringements
    /// and quick analysis. The dictionaries hold one entry per rule set value.
    /// </summary>
    internal (List<DriversHoursData> listRulesetResult, Dictionary<DriversHoursRuleSet, List<DipTestInfringement>> infringements, Dictionary<DriversHoursRuleSet, QuickAnalysis> quickAnalyses) AnalyseDriversHours(List<DriverCardActivityDay> days, Dictionary<TimeReal, SpecificConditionType> flags)
    {
        var now = CardClockNow();
        var listRulesetResult = ParseCardData(days, flags, now);

        var finalActivityTime = ComputeLastActivityDateTime(days);

        //-------------- Create return info --------------
        var infringements = new Dictionary<DriversHoursRuleSet, List<DipTestInfringement>>();
        var quickAnalyses = new Dictionary<DriversHoursRuleSet, QuickAnalysis>();

        foreach (var data in listRulesetResult)
        {
            FinalCheckInfringements(data);
            infringements.Add(data.RuleSet, data.Infringements);
            quickAnalyses.Add(data.RuleSet, CalculateQuickAnalysis(days, finalActivityTime, data.RuleSet, now));
        }

        return (listRulesetResult, infringements, quickAnalyses);
    }

    /// <summary>
    /// Returns UTC so the DIP window and padding do not depend on the local time zone.
    /// </summary>
    private DateTime CardClockNow() => _timeProvider.GetUtcNow().UtcDateTime;

    /// <summary>
    /// Working-time check (read-only, advisory) for the image just read from the card,
    /// decoded from <see cref="FullCardImage"/>.
    /// Never throws: a failed decode yields <see cref="WorkingTimeCheckResult.NotAvailable"/>.
    /// </summary>
    internal WorkingTimeCheckResult CheckWorkingTimeOfReadImage()
    {
        try
        {
            var image = FullCardImage?.FileData;
            // A missing image or a decode without a card gives a null generation rather than an
            // exception.
            var generation = image is null ? null : _cardImageDecoder.Decode(image, CardReadSource).Card?.Primary;
            return CheckWorkingTime(generation, CardReadSource);
        }
        catch (Exception ex)
        {
            // Logs and continues: the driver-facing surface never shows a technical error.
            _logger.Log(LogLevel.Warning,
                $"{CardReadSource}: working-time check not available, the image could not be decoded. Detail: {ex}");
            return WorkingTimeCheckResult.NotAvailable;
        }
    }

    private WorkingTimeCheckResult CheckWorkingTime(CardGenerationData? generation, string source)
    {
        // A missing service or a null result both give NotAvailable.
        return _workingTimeCheckService?.Check(generation, DriverCardImageData?.CardOrRegNo, source)
               ?? WorkingTimeCheckResult.NotAvailable;
    }

    /// <summary>
    /// Both EC vehicle rules map to the EC rule set; none and any unlisted value give null.
    /// </summary>
    private DriversHoursRuleSet? GetRulesetFromVehicleRule(EDefaultVehRule rule)
    {
        return rule switch
        {
            EDefaultVehRule.none => null,
            EDefaultVehRule.ukDomestic => DriversHoursRuleSet.UK_Domestic,
            EDefaultVehRule.ecHgv => DriversHoursRuleSet.EC,
            EDefaultVehRule.ecPsv => DriversHoursRuleSet.EC,
            EDefaultVehRule.ukDomesticPsv => DriversHoursRuleSet.UK_Domestic_PSV,
            _ => null
        };
    }

    /// <summary>
    /// For each rule set, feeds every activity inside the DIP window into a fresh DriverHours,
    /// collecting alarms after each one, then pads with unspecified activity up to now.
    /// </summary>
    protected List<DriversHoursData> ParseCardData(
        List<DriverCardActivityDay> activities,
        Dictionary<TimeReal, SpecificConditionType> flags,
        DateTime now)
    {
        var forceStart = DipTestWindow.FirstDay(now);

        // Days before the window are dropped and the rest sorted by date; the later steps assume
        // this order.
        var relevantActivities = activities
            .Where(day => day.ActivityRecordDate.Date >= forceStart)
            .OrderBy(day => day.ActivityRecordDate)
            .ToList();
        if (relevantActivities.Any())
        {
            // The start moves to the first day that is actually present: if the window begins on
            // day X and the earliest record is X+2, the replay starts at X+2.
            forceStart = relevantActivities.First().ActivityRecordDate.Date;
        }

        var response = new List<DriversHoursData>();
        var ferryTrainFlags = new List<DateTime>();

        // Each rule set gets its own DriverHours, so alarms from one rule set never reach another.
        foreach (DriversHoursRuleSet ruleset in Enum.GetValues(typeof(DriversHoursRuleSet)))
        {
            var driverHours = new DriverHours("", 1, forceStart, new DateTime(2023, 3, 1), null, null, null);
            driverHours.SetShortWeekCount(0);

            var data = new DriversHoursData(ruleset, driverHours);
            // The ferry/train times are rebuilt from the same flags on every pass, so every rule
            // set uses the same list.
            if (flags.Count > 0)
            {
                ferryTrainFlags = flags
                    .Where(flag => flag.Value == SpecificConditionType.FerryTrainCrossing)
                    .Select(flag => flag.Key.Time!.Value).ToList();
            }

            var rowId = 0;
            DriverCardActivity? previousActivity = null;

            for (int i = 0; i < relevantActivities.Count; i++)
            {
                var dayActivities = relevantActivities[i].Activities;

                for (int activityIndex = 0; activityIndex < dayActivities.Count; activityIndex++)
                {
                    var activity = dayActivities[activityIndex];
                    DriverCardActivity? nextActivity = null;
                    int nextActivityDayIndex = -1;

                    // Find next (which might be on a later day)
                    if (activityIndex + 1 < dayActivities.Count)
                    {
                        nextActivity = dayActivities[activityIndex + 1];
                    }
                    else
                    {
                        // When this is the day's last activity, the next one is looked for on
                        // later days, skipping days that have no activities.
                        for (int nextDay = i + 1; nextDay < relevantActivities.Count; nextDay++)
                        {
                            if (relevantActivities[nextDay].Activities.Count > 0)
                            {
                                nextActivity = relevantActivities[nextDay].Activities[0];
                                nextActivityDayIndex = nextDay;
                                break;
                            }
                        }
                    }

                    int activityLength;
                    // Examples: starts at 480 with the next at 600 gives 120; the last at 1380
                    // with the next day holding activities two days later at 60 gives 60 + 1440 +
                    // 60 = 1560; with no later activity it gives 1440 - 1380 = 60.
                    if (activityIndex + 1 < dayActivities.Count)
                    {
                        // Activity end time is start time of next:
                        activityLength = (int)(nextActivity!.TimeMins - activity.TimeMins);
                    }
                    else
                    {
                        // Otherwise the activity runs into the next day that has activities,
                        // or, if there is none, to the end of this day.
                        if (nextActivityDayIndex > -1)
                        {
                            var previousDays = (relevantActivities[nextActivityDayIndex].ActivityRecordDate.Date - relevantActivities[i].ActivityRecordDate.Date).Days;

                            // rest of this day + days in between + time into the next day
                            activityLength = 1440 - (int)activity.TimeMins + ((previousDays - 1) * 1440) + (int)nextActivity!.TimeMins;
                        }
                        else
                        {
                            activityLength = 1440 - (int)activity.TimeMins;
                        }
                    }
                    // Times that go backwards would give a negative length; clamping to 0 keeps
                    // DriverHours from seeing it.
                    activityLength = Math.Max(0, activityLength);

                    // Detect first activity after a ferry train flag
                    var isFerryTrain = false;
                    if (previousActivity is not null)
                    {
                        // The window is (CurrentTimeDt minus the previous activity's start minute,
                        // CurrentTimeDt]; the flag is tested only when a next activity exists.
                        var flagCheckTimeStart = driverHours.CurrentTimeDt.AddMinutes(-previousActivity.TimeMins);
                        if (nextActivity is not null && IsFerryTrainFlag(flagCheckTimeStart, driverHours.CurrentTimeDt, ferryTrainFlags))
                        {
                            isFerryTrain = true;
                        }
                    }

                    int overnightInterruptionMin = 9999999;
                    driverHours.Activity(
                        activity.GetDrive(),
                        activityLength,
                        ConvertToECrew(activity.DrivingCrew),
                        rowId,
                        GetERuleType(ruleset),
                        isFerryTrain,
                        "CompCode",
                        overnightInterruptionMin,
                        EDutyEvent.NoRestDay,
                        activity.Slot,
                        activity.TachoMode
                    );

                    // Alarms are collected after every activity so each infringement is captured
                    // as soon as DriverHours raises it.
                    var alarms = data.DriverHours.GetAlarms();
                    foreach (var message in alarms)
                    {
                        data.Infringements.Add(new DipTestInfringement(message.T, message.Gfp?.ToString(), message.ExtraDetails, message.Code.ToString()));
                    }

                    previousActivity = activity;
                    rowId++;
                }
            }

            var finalRowId = rowId;

            var lastDate = driverHours.CurrentTimeDt;

            // Example: last replayed time on day D and now at 07:30 on D+2 gives two 1440-minute
            // blocks, then 450 minutes for today.
            var daysTillNow = (now.Date - lastDate.Date).Days;

            for (var j = 0; j < daysTillNow; j++)
            {
                driverHours.Activity(EDrive.Any, 1440, ECrew.NoCrew, finalRowId++, GetERuleType(ruleset), false, "CompCode", 9999999, EDutyEvent.NoRestDay, CardSlotNumberCode.Driver, ETachoMode.Individual);
            }
            driverHours.Activity(EDrive.Any, (int)now.TimeOfDay.TotalMinutes, ECrew.NoCrew, finalRowId, GetERuleType(ruleset), false, "CompCode", 9999999, EDutyEvent.NoRestDay, CardSlotNumberCode.Driver, ETachoMode.Individual);

            response.Add(data);
        }

        return response;
    }

    /// <summary>
    /// Rule sets without a case map to ERuleType.None.
    /// </summary>
    private ERuleType GetERuleType(DriversHoursRuleSet ruleType)
    {
        switch (ruleType)
        {
            case DriversHoursRuleSet.UK_Domestic:
                return ERuleType.UK_Only;

            case DriversHoursRuleSet.EC:
                return ERuleType.Europe_Only_Driver;

            case DriversHoursRuleSet.AETR:
                return ERuleType.AETR_Only;

            case DriversHoursRuleSet.UK_Domestic_PSV:
                return ERuleType.UK_PSV_Only;

            default:
                return ERuleType.None;
        }
    }

    /// <summary>
    /// Single and Unknown map directly; Double and any other value both map to Crew.
    /// </summary>
    private ECrew ConvertToECrew(EDrivingCrew crew)
    {
        switch (crew)
        {
            case EDrivingCrew.Unknown:
                return ECrew.NoCrew;
            case EDrivingCrew.Single:
                return ECrew.Alone;
            case EDrivingCrew.Double:
                return ECrew.Crew;
            default:
                return ECrew.Crew;
        }
    }

    /// <summary>
    /// Open at the start and closed at the end: a flag exactly at start is not counted, a flag
    /// exactly at finish is.
    /// </summary>
    private bool IsFerryTrainFlag(DateTime start, DateTime finish, List<DateTime> ferryFlags)
    {
        foreach (var date in ferryFlags)
        {
            if (date > start && date <= finish)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// EndRun closes the replay, and any alarms it raises are added to the same infringement list.
    /// </summary>
    protected void FinalCheckInfringements(DriversHoursData data)
    {
        data.DriverHours.EndRun();

        if (data.DriverHours.GetAlarms().Count != 0)
        {
            var msgList = data.DriverHours.GetAlarms().Get();
            foreach (var message in msgList)
            {
                data.Infringements.Add(new DipTestInfringement(message.T, message.Gfp?.ToString(), message.ExtraDetails, message.Code.ToString()));
            }
        }
    }

    /// <summary>
    /// Returns the last day with activities plus its final change's start time parsed by
    /// TimeSpan.Parse, so "13:45" adds 13 h 45 min. With no such day it returns DateTime.MinValue;
    /// an unparsable time throws.
    /// </summary>
    protected static DateTime ComputeLastActivityDateTime(List<DriverCardActivityDay> days)
    {
        DriverCardActivityDay lastDate = days
            .Where(day => day.Activities.Count > 0)
            .OrderBy(day => day.ActivityRecordDate)
            .LastOrDefault();

        if (lastDate is not null)
            return lastDate.ActivityRecordDate.Add(TimeSpan.Parse(lastDate.Activities.Last().Time));

        return DateTime.MinValue;
    }

    /// <summary>
    /// Calculates the driver's remaining driving time, extension and rest information.
    /// </summary>
    protected QuickAnalysis CalculateQuickAnalysis(
        List<DriverCardActivityDay> days,
        DateTime finalActivityTime,
        DriversHoursRuleSet ruleSet,
        DateTime now)
    {
        var today = now.Date;

        // Week boundaries: Monday (ISO) to Sunday
        var dayOfWeek = (int)today.DayOfWeek; // Sunday=0 ... Saturday=6
        // Maps to days since Monday: Sunday (0) gives 6, Monday gives 0, Wednesday gives 2.
        var daysFromMonday = (dayOfWeek - 1 + 7) % 7;
        var startOfThisWeek = today.AddDays(-daysFromMonday);
        var startOfLastWeek = startOfThisWeek.AddDays(-7);
        var endOfLastWeek = startOfThisWeek.AddDays(-1);

        var (dailyLimit, weeklyLimit, fortnightlyLimit) = GetDriveLimits(ruleSet);

        // Driving minutes today
        var todayRecord = days.FirstOrDefault(d => d.ActivityRecordDate.Date == today);
        // Only a record dated exactly today counts; no record gives 0.
        var drivingToday = GetDriveMinutesForDay(todayRecord);

        // Driving minutes this week (Monday to today)
        var drivingThisWeek = days
            .Where(d => d.ActivityRecordDate.Date >= startOfThisWeek && d.ActivityRecordDate.Date <= today)
            .Sum(d => GetDriveMinutesForDay(d));

        // Driving minutes last week (full Mon-Sun)
        var drivingLastWeek = days
            .Where(d => d.ActivityRecordDate.Date >= startOfLastWeek && d.ActivityRecordDate.Date <= endOfLastWeek)
            .Sum(d => GetDriveMinutesForDay(d));

        // Rolling 2-week total for this week
        var rollingTwoWeekTotal = drivingThisWeek + drivingLastWeek;

        // ── Driving time remaining (lower of three limits) ──
        var rollingRemaining = fortnightlyLimit is not null
            ? Math.Max(0, fortnightlyLimit.Value - rollingTwoWeekTotal)
            : int.MaxValue;
        // Example with EC limits: 300 today, 2000 this week and 3000 last week give daily 240,
        // weekly 1360 and rolling 400, so 240 minutes remain.
        var dailyRemaining = Math.Max(0, dailyLimit - drivingToday);
        var weeklyRemaining = Math.Max(0, weeklyLimit - drivingThisWeek);
        var drivingRemaining = TimeSpan.FromMinutes(Math.Min(dailyRemaining, Math.Min(weeklyRemaining, rollingRemaining)));

        // Projected remaining for TOMORROW
        var tomorrow = today.AddDays(1);
        // When tomorrow is Monday the week resets, so the weekly figure goes back to the full
        // limit and the rolling figure uses only this week. Example on a Sunday with 3000 this
        // week: min(540, 3360, 2400) = 540.
        var tomorrowIsNewReset = tomorrow.DayOfWeek == DayOfWeek.Monday;
        var projDaily = tomorrowIsNewReset ? weeklyLimit : weeklyRemaining;
        var projRolling = fortnightlyLimit is null
            ? int.MaxValue
            : (tomorrowIsNewReset ? Math.Max(0, fortnightlyLimit.Value - drivingThisWeek) : rollingRemaining);
        var projectedDrivingRemaining = TimeSpan.FromMinutes(Math.Min(dailyLimit, Math.Min(projDaily, projRolling)));

        // ── Extension ──
        var extensionRemaining = fortnightlyLimit is not null
            ? TimeSpan.FromMinutes(rollingRemaining)
            : TimeSpan.Zero;
        // True when any day this week has between 540 and 600 driving minutes inclusive. The
        // extension time above is the rolling remainder for EC and AETR and zero for the UK rule
        // sets.
        var extensionAvailable = days
            .Where(d => d.ActivityRecordDate.Date >= startOfThisWeek && d.ActivityRecordDate.Date <= today)
            .Any(d =>
            {
                var minutes = GetDriveMinutesForDay(d);
                return minutes >= 540 && minutes <= 600;
            });

        // ── Rest calculation ──
        var shortDailyRestsThisWeek = CountShortDailyRestsThisWeek(days, startOfThisWeek, today);
        var weeklyRestDue = IsWeeklyRestDue(days, today);

        // The rest figure depends on the short-rest count and the weekly-rest flag computed just
        // above.
        var restRemainingRequired = CalculateRestRemainingRequired(days, finalActivityTime,
            ruleSet, shortDailyRestsThisWeek, weeklyRestDue, now);

        return new QuickAnalysis(
            lastActivityTime: finalActivityTime,
            driveAvailableToday: drivingRemaining,
            driveAvailableTomorrow: projectedDrivingRemaining,
            driveAvailableFortnight: extensionRemaining,
            driven910HoursThisWeek: extensionAvailable,
            shortDailyRestsThisWeek: shortDailyRestsThisWeek,
            restRemainingRequired: restRemainingRequired,
            weeklyRestDue: weeklyRestDue
        );
    }

    /// <summary>
    /// Returns the daily, weekly and two-week driving limits in minutes for the rule set.
    /// The UK domestic rule sets have no two-week limit.
    /// </summary>
    private static (int dailyLimit, int weeklyLimit, int? fortnightlyLimit) GetDriveLimits(DriversHoursRuleSet ruleSet)
    {
        // Minutes: 540 is 9 h, 3360 is 56 h, 5400 is 90 h, 600 is 10 h, 480 is 8 h and 3600 is 60
        // h. Unlisted rule sets use the EC figures.
        return ruleSet switch
        {
            DriversHoursRuleSet.EC => (540, 3360, 5400),
            DriversHoursRuleSet.AETR => (540, 3360, 5400),
            DriversHoursRuleSet.UK_Domestic => (600, 3600, null),
            DriversHoursRuleSet.UK_Domestic_PSV => (480, 3600, null),
            _ => (540, 3360, 5400),
        };
    }

    /// <summary>
    /// Sums minutes of driving (WorkTime) activity for a single day.
    /// </summary>
    private static int GetDriveMinutesForDay(DriverCardActivityDay? day)
    {
        // Counts WorkTime entries, each running to the next change or to midnight: WorkTime at 480
        // with the next change at 720 adds 240, and a final WorkTime at 1380 adds 60.
        if (day is null || day.Activities.Count == 0) return 0;

        var totalMinutes = 0;
        for (int i = 0; i < day.Activities.Count; i++)
        {
            if (day.Activities[i].Activity == ActivityTypeCode.WorkTime)
            {
                var endMins = i + 1 < day.Activities.Count
                    ? (int)day.Activities[i + 1].TimeMins
                    : 1440;
                totalMinutes += endMins - (int)day.Activities[i].TimeMins;
            }
        }

        return totalMinutes;
    }

    /// <summary>
    /// Counts how many daily rests are shorter than 11h so far this week.
    /// A daily rest is determined by a gap between activity end of one day and start of the next:
    /// gap = (midnight delta) = 1440 - endTime + startTime + (daysDiff - 1) * 1440.
    /// </summary>
    private static int CountShortDailyRestsThisWeek(
        List<DriverCardActivityDay> days,
        DateTime startOfThisWeek,
        DateTime today)
    {
        // The day before the week start is included so a rest that ends on Monday can still be
        // measured from Sunday's last change.
        var orderedDays = days
            .Where(d => d.ActivityRecordDate.Date >= startOfThisWeek.AddDays(-1) && d.ActivityRecordDate.Date <= today)
            .OrderBy(d => d.ActivityRecordDate.Date)
            .ToList();

        var shortRests = 0;

        for (int i = 0; i < orderedDays.Count - 1; i++)
        {
            var currentDay = orderedDays[i];
            var nextDay = orderedDays[i + 1];

            // Pairs whose later day falls before this week are skipped, so only rests ending this
            // week are counted.
            if (nextDay.ActivityRecordDate.Date < startOfThisWeek) continue; // cross-week rest

            // The last change's start minute stands in for the end of work; an empty day counts as
            // 0.
            var lastEndMins = currentDay.Activities.Count > 0
                ? (int)currentDay.Activities.Last().TimeMins
                : 0;

            var firstStartMins = nextDay.Activities.Count > 0
                ? (int)nextDay.Activities.First().TimeMins
                : 0;

            var dayDiff = (nextDay.ActivityRecordDate.Date - currentDay.ActivityRecordDate.Date).Days;
            // Example: last change at 1320 and next day's first at 360 gives 480, under 660, so it
            // counts as short; each extra calendar day between adds 1440.
            var gapMins = 1440 - lastEndMins + firstStartMins + (dayDiff - 1) * 1440;

            if (gapMins < 660) shortRests++; // Under 11 hours
        }

        return shortRests;
    }

    /// <summary>
    /// Rest time thresholds:
    /// EU (EC/AETR): daily 11h, short daily 9h, weekly 45h.
    /// UK domestic: daily 10h, weekly 24h.
    /// </summary>
    protected static (int dailyRequired, int shortDailyRequired, int weeklyRequired) GetRestLimits(DriversHoursRuleSet ruleSet)
    {
        // Minutes: 660 is 11 h, 540 is 9 h, 2700 is 45 h, 600 is 10 h and 1440 is 24 h. The UK
        // rule sets use the same value for daily and short daily rest.
        return ruleSet switch
        {
            DriversHoursRuleSet.EC => (660, 540, 2700),
            DriversHoursRuleSet.AETR => (660, 540, 2700),
            DriversHoursRuleSet.UK_Domestic => (600, 600, 1440),
            DriversHoursRuleSet.UK_Domestic_PSV => (600, 600, 1440),
            _ => (660, 540, 2700),
        };
    }

    /// <summary>
    /// True if six or more days have passed since the most recent rest of 24 hours
    /// or more, so a weekly rest period is due.
    /// </summary>
    protected static bool IsWeeklyRestDue(
        List<DriverCardActivityDay> days,
        DateTime today)
    {
        // Walks from the newest day backwards and takes the first gap of at least 1440 minutes;
        // without such a gap it returns false.
        var ordered = days
            .Where(d => d.Activities.Count > 0)
            .OrderByDescending(d => d.ActivityRecordDate.Date)
            .ToList();

        // Find the most recent gap >= 24h
        DateTime? mostRecentRestStart = null;

        for (int i = 0; i < ordered.Count - 1; i++)
        {
            var currentDay = ordered[i];
            var nextDay = ordered[i + 1];

            var nextDayEndMins = nextDay.Activities.Count > 0 ? (int)nextDay.Activities.Last().TimeMins : 0;
            var currentDayStartMins = currentDay.Activities.Count > 0 ? (int)currentDay.Activities.First().TimeMins : 0;
            var dayDiff = (currentDay.ActivityRecordDate.Date - nextDay.ActivityRecordDate.Date).Days;
            // Measured from the older day's last change to the newer day's first change, using the
            // same formula as the short-rest count.
            var gapMins = 1440 - nextDayEndMins + currentDayStartMins + (dayDiff - 1) * 1440;

            if (gapMins >= 1440)
            {
                // The date recorded is the newer day, when that rest ended; six or more days after
                // it, a weekly rest is due.
                mostRecentRestStart = currentDay.ActivityRecordDate.Date;
                break;
            }
        }

        if (mostRecentRestStart is null) return false;

        var daysSinceLastWeekly = (today.Date - mostRecentRestStart.Value).Days;
        return daysSinceLastWeekly >= 6;
    }

    /// <summary>
    /// Calculates rest remaining, but ONLY when the driver's last activity is a
    /// rest-type activity. Returns null otherwise, or when the required rest is already taken.
    /// </summary>
    protected static TimeSpan? CalculateRestRemainingRequired(
        List<DriverCardActivityDay> days,
        DateTime finalActivityTime,
        DriversHoursRuleSet ruleSet,
        int shortDailyRestsThisWeek,
        bool weeklyRestDue,
        DateTime now)
    {
        // Check the driver's latest activity
        var latestDay = days
            .Where(d => d.Activities.Count > 0)
            .OrderBy(d => d.ActivityRecordDate.Date)
            .LastOrDefault();

        // An Other activity is taken to mean the driver has stopped; any other code returns null.
        var currentActivity = latestDay?.Activities.Last();

        // Only calculate rest when driver has stopped
        if (currentActivity is null || currentActivity.Activity != ActivityTypeCode.Other)
        {
            return null;
        }

        var (dailyRequired, shortDailyRequired, weeklyRequired) = GetRestLimits(ruleSet);

        // Fewer than three short rests this week allows the short threshold (540 for EC); three or
        // more need the full 660. A due weekly rest overrides both.
        var restThreshold = shortDailyRestsThisWeek < 3 ? shortDailyRequired : dailyRequired;
        var requiredRest = weeklyRestDue ? weeklyRequired : restThreshold;

        // Minutes since driver stopped (last activity end = now)
        var restElapsed = Math.Max(0, (int)(now - finalActivityTime).TotalMinutes);
        // Example: EC with one short rest, no weekly rest due, and the final change 200 minutes
        // ago gives 540 - 200 = 340, so 5 h 40 min; zero or less returns null.
        var remaining = requiredRest - restElapsed;

        if (remaining <= 0) return null;

        return TimeSpan.FromMinutes(remaining);
    }

    /// <summary>
    /// Null-conditional access means a missing identity still yields a DriverDetails, with the name
    /// reduced to ", ".
    /// </summary>
    protected virtual DriverDetails GetDriverDetails()
    {
        var formattedDob = DriverId?.CardHolderBirthDate;

        return new DriverDetails(
            DriverId?.CardHolderName.HolderSurname.Val + ", " + DriverId?.CardHolderName.HolderFirstNames.Val + " ",
            formattedDob?.Val,
            DriverId?.CardHolderPreferredLanguage,
            CardId?.CardNumber.Val);
    }

    /// <summary>
    /// Driver details for the DIP result, read from a decoded card file's
    /// driver identification (the file-import route has no legacy cardData).
    /// </summary>
    internal static DriverDetails GetFileDriverDetails(DriverCardImage card)
    {
        var driver = card.Identification;
        // The birth date uses the invariant yyyy-MM-dd format, so the output does not depend on
        // the machine culture.
        var dateOfBirth = driver?.DateOfBirth is null
            ? null
            : driver.DateOfBirth.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

        return new DriverDetails(
            driver?.HolderSurname + ", " + driver?.HolderFirstNames + " ",
            dateOfBirth,
            driver?.PreferredLanguage ?? string.Empty,
            TachoFileCardValues.LegacyCardNumber(card));
    }

    /// <summary>
    /// Reads Gen1 activities and specific conditions for the DIP test. Null activities return null,
    /// and exceptions are reported as Failed and also return null.
    /// </summary>
    private CardData? ReadCardData()
    {
        // The progress event is not subscribed, so a DIP read sends no Reading messages, and
        // ReadProgress still reflects the counters from the last full read.
        _driverSmartCard = new DriverSmartCard(_logger, _navigationService, _preferencesService, _databaseService);

        // Logs which handles are present so a failed DIP read can be traced to a missing context
        // or reader.
        _logger.Log(LogLevel.Information,
            $"ReadCardData entry state — context: {(_context is null ? "null" : "set")}, smartCardReader: {(_smartCardReader is null ? "null" : "set")}, gotReader: {_tachoSmartCard?.GotReader}, reader: '{ReaderName}'.");

        try
        {
            if (!_tachoSmartCard.GotReader)
            {
                _context = Logic.GetContext();
                ReaderName = _tachoSmartCard.GetReader(_context);
            }

            var result = _smartCardReader.Status(out _, out _, out _, out _);
            if (result == SCardError.ResetCard)
            {
                _smartCardReader.Connect(_smartCardReader.ReaderName, SCardShareMode.Shared, SCardProtocol.Any);
            }

            VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Gen1.DriverCardApplicationIdentification driverCardApplicationIdentificationGen1 =
                _driverSmartCard.GetApplicationIdentificationG1(_smartCardReader);

            CardDriverActivity? cardActivity = _driverSmartCard.GetActivitiesG1(_smartCardReader, driverCardApplicationIdentificationGen1);
            // With no activity block there is nothing to analyse, so the specific conditions are
            // not read.
            if (cardActivity is null) return null;

            var flags = _driverSmartCard.GetSpecificConditionsG1(_smartCardReader, driverCardApplicationIdentificationGen1);

            return new CardData(cardActivity, flags);
        }
        catch (Exception ex)
        {
            _logger.Log(LogLevel.Error, $"Exception thrown in {GetType().Name}.{MethodBase.GetCurrentMethod()!.Name}. Message: {ex.Message}. Detail: {ex}");
            WeakReferenceMessenger.Default.Send(new CardReaderStatusMessage(CardReaderStatus.Failed, ex.Message, ReadProgress));
            return null;
        }
    }

    /// <summary>
    /// Progress-bar value for the in-progress card read: bytes read from the
    /// file regions over the total expected bytes, as a percentage.
    /// In the Gen1 case <see cref="_bytesReadG2"/> is simply never incremented.
    /// </summary>
    private double GetReadProgress()
    {
        // Sum the two read phases; _totalBytesToRead covers header + Gen1 + (Gen2 for a Gen2 card).
        double bytesRead = _bytesReadG1 + _bytesReadG2;
        // Example: 20000 Gen1 bytes plus 10000 Gen2 bytes over a total of 55010 gives about 54.5;
        // the result is clamped to 0 to 100.
        double progress = 0.0;

        // A zero total, before the file list has been read, gives 0 rather than a division by
        // zero.
        if (bytesRead > 0.0 && _totalBytesToRead > 0.0)
        {
            progress = bytesRead / _totalBytesToRead;
        }

        return Math.Clamp(progress * 100.0, 0.0, 100.0);
    }

    /// <summary>
    /// Skipped while card I/O is running. Presence here means any reader is listed, not that a card
    /// is inserted; errors are logged at Debug and leave ReaderAttached unchanged.
    /// </summary>
    public void PollCardReader()
    {
        if (_isReadingCard) return;

        bool driverCardPresent;
        try
        {
            // Idle polling uses its own context (_pollingContext), never the real
            // _context, so disposing _context during a card remove/swap can't
            // invalidate the poll.
            if (_pollingContext is not null && _pollingContext.IsValid())
            {
                var pollingReaders = _pollingContext.GetReaders();
                driverCardPresent = pollingReaders is not null && pollingReaders.Length > 0;
            }
            else
            {
                driverCardPresent = !string.IsNullOrWhiteSpace(smartCard.GetReader(null));
            }
        }
        catch (Exception ex)
        {
            _logger.Log(LogLevel.Debug, "Error polling card reader: " + ex.Message, "PollCardReader");
            return;
        }

        // A change from attached to none sends ReaderRemovedMessage; a change from none to
        // attached sends ReaderAttachedMessage and runs a full SetupReaders.
        if (ReaderAttached && !driverCardPresent)
        {
            WeakReferenceMessenger.Default.Send(new ReaderRemovedMessage());
        }

        if (!ReaderAttached & driverCardPresent)
        {
            WeakReferenceMessenger.Default.Send(new ReaderAttachedMessage());
            SetupReaders();
        }

        // Stored so the next poll reports only changes.
        ReaderAttached = driverCardPresent;
    }

    /// <summary>
    /// Records the bytes read by the current read phase and reports the read progress.
    /// </summary>
    private void dcReader_BytesReadChanged(object sender, EventArgs e)
    {
        // Track bytes per phase: a Gen2 read resets the shared BytesRead counter to
        // 0, so only accumulate from the phase currently reading.
        if (_readingGen1) _bytesReadG1 = _driverSmartCard.BytesRead;
        // Each phase copies the shared counter only while that phase is active, so a Gen2 read
        // restarting the counter at 0 does not lose the Gen1 total.
        if (_readingGen2) _bytesReadG2 = _driverSmartCard.BytesRead;
        // Every byte-count change sends the combined progress of both phases.
        WeakReferenceMessenger.Default.Send(new CardReaderStatusMessage(CardReaderStatus.Reading, GetReadProgress()));
    }

    /// <summary>
    /// Refreshes reader presence and the main context; called after DIP reads and failed header
    /// reads.
    /// </summary>
    public void Start()
    {
        CheckCardReader();
    }

    /// <summary>
    /// Sends an attached or removed message on every call, not only when presence changes, and
    /// refreshes _context, ReaderName and _smartCardReader when a reader exists.
    /// </summary>
    protected virtual void CheckCardReader()
    {
        try
        {
            if (string.IsNullOrWhiteSpace(smartCard.GetReader(null)))
            {
                ReaderAttached = false;

                WeakReferenceMessenger.Default.Send(new ReaderRemovedMessage());
            }
            else
            {
                ReaderAttached = true;

                _context = Logic.GetContext();
                ReaderName = _tachoSmartCard.GetReader(_context);
                _smartCardReader = _tachoSmartCard.GetSCardReader(ReaderName, _context, false)!;

                WeakReferenceMessenger.Default.Send(new ReaderAttachedMessage());
            }
        }
        catch (Exception ex)
        {
            _logger.Log(LogLevel.Error, $"Exception thrown in {GetType().Name}.{MethodBase.GetCurrentMethod()!.Name}. Message: {ex.Message}");

            // After an error the reader is marked removed only when it can no longer be found.
            if (ReaderAttached && string.IsNullOrWhiteSpace(smartCard.GetReader(null)))
            {
                ReaderAttached = false;

                WeakReferenceMessenger.Default.Send(new ReaderRemovedMessage());
            }
        }
    }

    /// <summary>
    /// uint subtraction: 600 and 480 give 120, but a next value smaller than the current one wraps
    /// around in an unchecked context, so 100 and 200 give 4294967196.
    /// </summary>
    public virtual double GetActivityLength(uint nextActivityMinutes, uint currentActivityMinutes)
    {
        return Convert.ToDouble(nextActivityMinutes - currentActivityMinutes);
    }
}
