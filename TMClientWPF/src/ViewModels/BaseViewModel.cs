using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using TMClientWPF.Messages;
using TMClientWPF.Service;
using TMClientWPF.ViewModels.ViewModelResources;

namespace TMClientWPF.ViewModels;

/// <summary>
/// All pages in the client application inherit from this class. It provides the viewmodel access points
/// to the important tachomaster services (device communications and CAN messages), navigation and
/// set of core messages, that are handled across all pages. Also provides the
/// services necessary to provide the notification stack.
/// </summary>
public partial class BaseViewModel : ObservableObject
{

    protected readonly IAlertService _alertService;
    protected readonly INavigationService _navigationService;
    protected readonly ILoggingService _logger;

    /// <summary>
    /// The name of the theme currently in use, derived from the CssClasses value of the settings information.
    /// </summary>
    [ObservableProperty] private string _currentTheme;

    /// <summary>
    /// All current alerts that are on all pages - shared among all chidren of this instance
    /// </summary>
    [ObservableProperty] ObservableCollection<PopAlertViewModel> _alerts = new();

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="alertService">ALert Service</param>
    /// <param name="navigationService">Navigation Service</param>
    /// <param name="logger">Logging Service</param>
    public BaseViewModel(IAlertService alertService, INavigationService navigationService, ILoggingService logger, params IService[] services)
    {
        _alertService = alertService;
        _navigationService = navigationService;
        _logger = logger;

        // In design mode no messenger handlers are registered, so the designer never navigates or
        // raises alerts.
        if (!DesignerProperties.GetIsInDesignMode(new DependencyObject()))
        {
            Initialise(services);
        }
        else
        {
            InitialiseForDesigner(services);
        }

        // Lets bindings watch Alerts while it changes off the UI thread. The lock object is this
        // instance, so any lock(this) elsewhere contends with the binding.
        BindingOperations.EnableCollectionSynchronization(Alerts, this);
    }

    ~BaseViewModel()
    {
        // Removes this recipient's entries from the messenger when the object is finalized.
        WeakReferenceMessenger.Default.UnregisterAll(this);
    }

    protected virtual void Initialise(IService[] services)
    {
        // An override that calls base must do so only once, because registering the same recipient
        // twice for one message type throws.
        WeakReferenceMessenger.Default.Register<CardInsertedMessage>(this, CardInserted);
        WeakReferenceMessenger.Default.Register<CardRemovedMessage>(this, CardRemoved);
        WeakReferenceMessenger.Default.Register<ReaderAttachedMessage>(this, ReaderAttached);
        WeakReferenceMessenger.Default.Register<ReaderRemovedMessage>(this, ReaderRemoved);
        WeakReferenceMessenger.Default.Register<DigiVuAttachedMessage>(this, DigiVuAttached);
        WeakReferenceMessenger.Default.Register<DigiVuRemovedMessage>(this, DigiVuRemoved);
        WeakReferenceMessenger.Default.Register<DigiVuFirmwareUpgradingMessage>(this, DigiVuFirmwareUpgrading);
        WeakReferenceMessenger.Default.Register<GenericAlertMessage>(this, GenericAlert);
        WeakReferenceMessenger.Default.Register<RemoveAlertMessage>(this, HandleRemoveAlertMessage);
    }

    protected virtual void InitialiseForDesigner(IService[] services)
    {
    }

    /// <summary>
    /// While true, ShowStatus drops alerts outright; they are neither queued nor shown later.
    /// </summary>
    protected bool BlockAlerts { get; set; }

    /// <summary>
    /// Primitive for dispatching actions to the UI thresd for the purposes of
    /// preventing cross-thread access. In this case, synchronous.
    /// </summary>
    /// <param name="action">The work to be done on the UI thread.</param>
    protected static void OnUiThread(Action action)
    {
        // With no Application (as in tests) or when already on the UI thread, the action runs
        // inline.
        Dispatcher thisDispatcher = Application.Current?.Dispatcher;
        if (thisDispatcher == null || thisDispatcher.CheckAccess())
        {
            action();
        }
        else
        {
            // Invoke blocks until the action finishes, so calling it from a thread the UI thread
            // is waiting on deadlocks.
            thisDispatcher.Invoke(action);
        }
    }

    /// <summary>
    /// Primitive for dispatching actions to the UI thresd for the purposes of
    /// preventing cross-thread access. In this case, asynchronous.
    /// </summary>
    /// <param name="action">The work to be done on the UI thread.</param>
    protected static void OnUiThreadAsync(Action action)
    {
        Dispatcher thisDispatcher = Application.Current?.Dispatcher;
        if (thisDispatcher == null || thisDispatcher.CheckAccess())
        {
            action();
        }
        else
        {
            // BeginInvoke returns at once, and exceptions from the action surface on the
            // dispatcher, not in the caller.
            thisDispatcher.BeginInvoke(action);
        }
    }

    private static void DispatchOnUi(Action dispatch)
    {
        OnUiThread(dispatch);
    }

    private void CardInserted(object sender, CardInsertedMessage message)
    {
        // Navigation happens before the alert and the subclass hook, so the hook runs with the
        // reader page already requested.
        DispatchOnUi(() =>
        {
            _navigationService.GoToPage(NavigationPage.DriverCardReader, "BaseViewModel.CardInserted");
            ShowStatus(RtStatus.Success, "Card Inserted", 3000);
            OnCardInserted(sender, message);
        });
    }

    protected virtual void OnCardInserted(object sender, CardInsertedMessage cardInsertedMessage)
    {
    }

    public virtual void OnDisappearing(string path)
    {
    }

    public virtual void OnNavigatedTo(string path)
    {
    }

    private void CardRemoved(object sender, CardRemovedMessage message)
    {
        DispatchOnUi(() =>
        {
            ShowStatus(RtStatus.Warning, "Card Removed", 3000);
            OnCardRemoved(sender, message);
        });
    }

    protected virtual void OnCardRemoved(object sender, CardRemovedMessage cardRemovedMessage)
    {
    }

    private void ReaderAttached(object sender, ReaderAttachedMessage message)
    {
        DispatchOnUi(() =>
        {
            ShowStatus(RtStatus.Info, "Card Reader Connected", 3000);
            OnReaderAttached(sender, message);
        });
    }

    protected virtual void OnReaderAttached(object sender, ReaderAttachedMessage readerAttachedMessage)
    {
    }

    private void ReaderRemoved(object sender, ReaderRemovedMessage message)
    {
        DispatchOnUi(() =>
        {
            ShowStatus(RtStatus.Error, "Card Reader Disconnected", 3000);
            OnReaderRemoved(sender, message);
        });
    }

    protected virtual void OnReaderRemoved(object sender, ReaderRemovedMessage readerRemovedMessage)
    {
    }

    private void DigiVuAttached(object sender, DigiVuAttachedMessage message)
    {
        DispatchOnUi(() =>
        {
            _navigationService.GoToPage(NavigationPage.DigiVuReader, "BaseViewModel.DigiVuAttached");
            ShowStatus(RtStatus.Success, "DigiVu Connected", 3000);
            OnDigiVuAttached(sender, message);
        });
    }

    protected virtual void OnDigiVuAttached(object sender, DigiVuAttachedMessage DigiVuAttachedMessage)
    {
    }

    protected virtual void DigiVuFirmwareUpgrading(object sender, DigiVuFirmwareUpgradingMessage message)
    {
        _navigationService.GoToPage(NavigationPage.DigiVuReader, "BaseViewModel.DigiVuFirmareUpgrading");
        ShowStatus(RtStatus.Success, "DigiVu Firmware is upgrading", 3000);
        OnDigiVuFirmwareUpgrading(sender, message);
    }

    protected virtual void OnDigiVuFirmwareUpgrading(object sender, DigiVuFirmwareUpgradingMessage message)
    {
    }

    private void DigiVuRemoved(object sender, DigiVuRemovedMessage message)
    {
        DispatchOnUi(() =>
        {
            ShowStatus(RtStatus.Error, "Card Disconnected", 3000);
            OnDigiVuRemoved(sender, message);
        });
    }

    protected virtual void OnDigiVuRemoved(object sender, DigiVuRemovedMessage DigiVuRemovedMessage)
    {
    }

    private void GenericAlert(object sender, GenericAlertMessage message)
    {
        // Runs on the sender's thread. ShowStatus marshals its own Add, but OnGenericAlert
        // overrides that touch the UI must dispatch themselves.
        ShowStatus(message.Status, message.Message, message.Duration);
        OnGenericAlert(sender, message);
    }

    protected virtual void OnGenericAlert(object sender, GenericAlertMessage genericAlertMessage)
    {
    }

    /// <summary>
    /// Shows a given alert and removes the alert from the screen after
    /// the specified duration.
    /// </summary>
    /// <param name="status">The status of the alert to display.</param>
    /// <param name="message">The message to display.</param>
    /// <param name="duration">How long the notification should display for.
    /// The system delays at least this amount before removing the alert from the stack.
    /// This value is also used for UI animations.</param>
    protected void ShowStatus(RtStatus status, string message, int duration)
    {
        if (BlockAlerts) return;

        // The alert is created once so the same reference is added now and removed later.
        PopAlertViewModel alert = new PopAlertViewModel(status, message);
        OnUiThread(() =>
        {
            Alerts.Add(alert);
        });
        // The removal timer starts only after the synchronous Add returns. With 3000, the alert
        // stays on screen for at least 3000 ms.
        ScrubAlert(alert, duration);
    }

    /// <summary>
    /// Creates a task to scrub an alert after it has displayed
    /// </summary>
    /// <param name="alert">The alert to scrub</param>
    /// <param name="duration">The display time of the alert in milliseconds</param>
    private void ScrubAlert(PopAlertViewModel alert, int duration)
    {
        // The continuation runs on the thread pool, and removal goes through the messenger so
        // every registered view model drops it. A duration of -1 never fires, 0 fires at once, and
        // other negative values throw here.
        Task.Delay(duration).ContinueWith(t => 
            WeakReferenceMessenger.Default.Send(new RemoveAlertMessage(alert)));
    }

    private void HandleRemoveAlertMessage(object sender, RemoveAlertMessage message)
    {
        OnUiThread(() =>
        {
            // Removal is by reference. If the alert was already dismissed, Remove finds nothing
            // and has no effect.
            Alerts.Remove(message.Alert);
        });
    }
}

/// <summary>
/// Instructs downstream client to alert view models that a specified
/// alert should be removed from the stack.
/// </summary>
public class RemoveAlertMessage
{
    public RemoveAlertMessage(PopAlertViewModel alert)
    {
        Alert = alert;
    }

    /// <summary>
    /// The PopAlert that should be removed from the display stack.
    /// </summary>
    public PopAlertViewModel Alert { get; }
}
