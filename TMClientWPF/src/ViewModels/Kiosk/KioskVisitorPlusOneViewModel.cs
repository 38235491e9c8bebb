/*
 * Runs the kiosk screen for walk-in visitors, who type a name on an on-screen keyboard and pick a
 * company from the expected companies. Each time a navigation message targets this screen, the
 * name, keyboard mode and chosen company are reset and the company list is rebuilt. Sign-in is
 * enabled only when the name is not blank and a company is chosen. It registers the walk-in with
 * the register service, uses the returned PeopleId if there is one, signs the visitor in, stores
 * them as the selected visitor and moves to the confirm screen.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using TMClientWPF.Messages;
using TMClientWPF.Models.Dto;
using TMClientWPF.Service;

namespace TMClientWPF.ViewModels.Kiosk;

public partial class KioskVisitorPlusOneViewModel : ObservableObject
{
    private readonly IKioskRegisterService _kioskRegisterService;
    private readonly IKioskVisitorService _visitorService;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(SignInCommand))]
    private string _name = string.Empty;

    [ObservableProperty]
    private List<KioskExpectedCompany> _expectedCompanies = [];

    public bool HasExpectedCompanies => ExpectedCompanies.Count > 0;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(SignInCommand))]
    private KioskExpectedCompany _selectedCompany;

    [ObservableProperty]
    private bool _isNumericMode;

    public KioskVisitorPlusOneViewModel(IKioskRegisterService kioskRegisterService, IKioskVisitorService visitorService)
    {
        _kioskRegisterService = kioskRegisterService;
        _visitorService = visitorService;
        WeakReferenceMessenger.Default.Register<KioskNavigationMessage>(this, OnNavigated);
    }

    private void OnNavigated(object recipient, KioskNavigationMessage message)
    {
        if (message.Target != KioskScreen.VisitorPlusOne) return;

        Name = string.Empty;
        IsNumericMode = false;
        // Clearing the company also disables SignInCommand until a new one is picked.
        SelectedCompany = null;

        ReloadExpectedCompanies();
    }

    private void ReloadExpectedCompanies()
    {
        // Blank names are skipped, and names are grouped after trimming, ignoring case. Each group
        // keeps the CompsId of its first entry. For example, "Acme ", "acme" and "Beta" give
        // "Acme" and "Beta", sorted by name.
        ExpectedCompanies = _kioskRegisterService.ExpectedCompanies
            .Where(c => !string.IsNullOrWhiteSpace(c.Name))
            .GroupBy(c => c.Name.Trim(), StringComparer.OrdinalIgnoreCase)
            .Select(g => new KioskExpectedCompany
            {
                CompsId = g.First().CompsId,
                Name = g.First().Name.Trim()
            })
            .OrderBy(c => c.Name)
            .ToList();

        // HasExpectedCompanies is computed, so it gets no generated notification and must be
        // raised by hand after the list changes.
        OnPropertyChanged(nameof(HasExpectedCompanies));
    }

    // --- On-screen keyboard ---

    [RelayCommand]
    private void PressKey(string key)
    {
        if (key == "DEL")
        {
            // DEL on an empty name leaves it empty.
            Name = Name.Length > 0 ? Name[..^1] : string.Empty;
        }
        else if (key == "CLEAR")
        {
            Name = string.Empty;
        }
        else if (Name.Length < 40)
        {
            // Other keys are appended only while the current name is shorter than 40 characters.
            Name += key;
        }
    }

    [RelayCommand]
    private void ToggleKeyboardMode()
    {
        IsNumericMode = !IsNumericMode;
    }

    // --- Select Company ---

    [RelayCommand]
    private void SelectCompany(KioskExpectedCompany company)
    {
        SelectedCompany = company;
    }

    // --- Navigation ---

    [RelayCommand]
    private void GoBack()
    {
        WeakReferenceMessenger.Default.Send(
            new KioskNavigationMessage(KioskScreen.VisitorList, nameof(KioskVisitorPlusOneViewModel)));
    }

    /// <summary>
    /// This is re-checked whenever Name or SelectedCompany changes, through their
    /// NotifyCanExecuteChangedFor attributes.
    /// </summary>
    private bool CanSignIn => !string.IsNullOrWhiteSpace(Name) && SelectedCompany != null;

    [RelayCommand(CanExecute = nameof(CanSignIn))]
    private async Task SignIn()
    {
        // PeopleId starts at 0 and is kept when AddWalkInVisitor returns null.
        KioskExpectedVisitor walkIn = new()
        {
            PeopleId = 0,
            Name = Name.Trim(),
            Company = SelectedCompany.Name,
            CompsId = SelectedCompany.CompsId
        };

        KioskExpectedVisitor result = await _kioskRegisterService.AddWalkInVisitor(walkIn.Name, walkIn.Company);
        if (result != null)
        {
            walkIn.PeopleId = result.PeopleId;
        }
        await _visitorService.SignInAsync(walkIn);

        // This is set before navigating, so the confirm screen sees the walk-in.
        _kioskRegisterService.SelectedVisitor = walkIn;

        WeakReferenceMessenger.Default.Send(
            new KioskNavigationMessage(KioskScreen.Confirm, nameof(KioskVisitorPlusOneViewModel)));
    }
}
