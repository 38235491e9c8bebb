/*
 * Runs the kiosk screen that lists expected visitors who are not yet signed in. When a navigation
 * message targets this screen, it asks the visitor service which of the register service's
 * expected visitors are booked in and shows only the rest. Choosing a visitor stores it on the
 * register service, signs it in through both services and then moves the kiosk to the confirm
 * screen.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using TMClientWPF.Messages;
using TMClientWPF.Models;
using TMClientWPF.Models.Dto;
using TMClientWPF.Service;

namespace TMClientWPF.ViewModels.Kiosk;

public partial class KioskVisitorListViewModel : ObservableObject
{
    private readonly IKioskRegisterService _kioskRegisterService;
    private readonly IKioskVisitorService _visitorService;

    [ObservableProperty]
    private List<KioskExpectedVisitor> _visitors = [];

    [ObservableProperty]
    private KioskExpectedVisitor _selectedVisitor;

    public KioskVisitorListViewModel(IKioskRegisterService kioskRegisterService, IKioskVisitorService visitorService)
    {
        _kioskRegisterService = kioskRegisterService;
        _visitorService = visitorService;
        // The handler is called for every navigation message, so OnNavigated checks the target
        // itself.
        WeakReferenceMessenger.Default.Register<KioskNavigationMessage>(this, OnNavigated);
    }

    private async void OnNavigated(object recipient, KioskNavigationMessage message)
    {
        if (message.Target != KioskScreen.VisitorList) return;

        // Filter out visitors who are currently signed in
        List<KioskVisitorSignIn> bookedIn = await _visitorService.GetBookedInVisitorsAsync(
            _kioskRegisterService.Visitors);
        // Sign-ins with PeopleId 0 are dropped, so they never hide an expected visitor whose
        // PeopleId is also 0; booked-in ids {5, 0} give the set {5}.
        HashSet<int> signedInPeopleIds = bookedIn.Select(v => v.PeopleId).Where(id => id != 0).ToHashSet();
        // A new list is assigned so the generated property raises a change and the view refreshes.
        Visitors = _kioskRegisterService.Visitors
            .Where(v => !signedInPeopleIds.Contains(v.PeopleId))
            .ToList();
    }

    [RelayCommand]
    private void GoBack()
    {
        WeakReferenceMessenger.Default.Send(
            new KioskNavigationMessage(KioskScreen.Visitor, nameof(KioskVisitorListViewModel)));
    }

    [RelayCommand]
    private void GoToPlusOne()
    {
        WeakReferenceMessenger.Default.Send(
            new KioskNavigationMessage(KioskScreen.VisitorPlusOne, nameof(KioskVisitorListViewModel)));
    }

    [RelayCommand]
    private async Task SelectVisitor(KioskExpectedVisitor visitor)
    {
        SelectedVisitor = visitor;
        // The register service gets the visitor before navigating, so the confirm screen can read
        // it.
        _kioskRegisterService.SelectedVisitor = visitor;
        await _visitorService.SignInAsync(visitor);
        await _kioskRegisterService.PostVisitorSignIn(visitor);
        WeakReferenceMessenger.Default.Send(
            new KioskNavigationMessage(KioskScreen.Confirm, nameof(KioskVisitorListViewModel)));
    }
}
