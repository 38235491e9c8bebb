using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using TMClientWPF.Messages;
using TMClientWPF.Models;
using TMClientWPF.Service;

namespace TMClientWPF.ViewModels.Kiosk;

/// <summary>
/// Backs the kiosk visitor landing screen. Displays the currently booked-in
/// visitors as large tappable cards; tapping one signs the visitor out, and
/// the touch-friendly cancel control returns to the main kiosk menu without
/// any PIN.
/// </summary>
public partial class KioskVisitorViewModel : ObservableObject
{
    private readonly IKioskRegisterService _kioskRegisterService;
    private readonly IKioskVisitorService _visitorService;

    // Site name, exposed both as a raw name and as a pre-formatted welcome
    // line; refreshed on every navigation to this screen.
    public string SiteName => _kioskRegisterService.CurrentSiteName;
    /// <summary>
    /// ToUpper uses the current culture, so a site named "Depot North" shows as "WELCOME TO DEPOT
    /// NORTH".
    /// </summary>
    public string WelcomeText => $"WELCOME TO {_kioskRegisterService.CurrentSiteName.ToUpper()}";

    /// <summary>
    /// The visitors currently booked in, shown to the visitor to sign back
    /// out. Refreshed on every navigation to this screen.
    /// </summary>
    [ObservableProperty] private List<KioskVisitorSignIn> _bookedInVisitors = new();

    /// <summary>True when there is at least one booked-in visitor to show.</summary>
    public bool HasBookedInVisitors => BookedInVisitors.Count > 0;


    /// <summary>
    /// Creates the screen and subscribes to local navigation messages.
    /// </summary>
    /// <param name="kioskRegisterService">Provides the cached kiosk register snapshot.</param>
    /// <param name="visitorService">Provides booked-in visitors.</param>
    public KioskVisitorViewModel(IKioskRegisterService kioskRegisterService, IKioskVisitorService visitorService)
    {
        _kioskRegisterService = kioskRegisterService;
        _visitorService = visitorService;

        // The weak-reference messenger does not keep this view model alive. Navigation is handled
        // only while something else holds a reference to it.
        WeakReferenceMessenger.Default.Register<KioskNavigationMessage>(this, OnNavigated);
    }

    /// <summary>
    /// This must match the messenger's void handler, so the reload is started and not awaited by
    /// the sender.
    /// </summary>
    private async void OnNavigated(object recipient, KioskNavigationMessage message)
    {
        // Every navigation message arrives here, including the Home and VisitorList ones this
        // class sends itself. Only Visitor reloads.
        if (message.Target != KioskScreen.Visitor)
        {
            return;
        }

        // Refresh the site name in case it changed since the last visit.
        OnPropertyChanged(nameof(SiteName));
        OnPropertyChanged(nameof(WelcomeText));
        await ReloadAsync();
    }

    private async Task ReloadAsync()
    {
        // Assigning a new list goes through the generated setter, which raises the change.
        // HasBookedInVisitors is computed, so it needs its own notification below.
        BookedInVisitors = await _visitorService.GetBookedInVisitorsAsync(_kioskRegisterService.Visitors);
        OnPropertyChanged(nameof(HasBookedInVisitors));
    }

    /// <summary>
    /// "← MENU": returns to the welcome/home screen with no PIN.
    /// </summary>
    [RelayCommand]
    private void Cancel()
    {
        WeakReferenceMessenger.Default.Send(new KioskNavigationMessage(KioskScreen.Home, nameof(KioskVisitorViewModel)));
    }

    /// <summary>
    /// "⌕ FIND VISITOR": single clear action to open the typed-name
    /// search screen.
    /// </summary>
    [RelayCommand]
    private void GoToBookingList()
    {
        WeakReferenceMessenger.Default.Send(new KioskNavigationMessage(KioskScreen.VisitorList, nameof(KioskVisitorViewModel)));
    }

    /// <summary>
    /// Signs the tapped visitor out locally, posts the sign-out to the
    /// register service, then reloads the booked-in list.
    /// </summary>
    [RelayCommand]
    private async Task SignOut(KioskVisitorSignIn visitor)
    {
        // A null command parameter makes no service call and leaves the list unchanged.
        if (visitor == null)
        {
            return;
        }

        // The local sign-out runs before the post and the reload, so the reload reads the updated
        // visitors. If either call throws, the list is not reloaded.
        await _visitorService.SignOutAsync(visitor, _kioskRegisterService.Visitors);
        await _kioskRegisterService.PostVisitorSignOut(visitor);
        await ReloadAsync();
    }
}
