/*
 * Lists kiosk employees that match text typed on an on-screen keyboard and hands the chosen one to
 * the register service. Every change to SearchText re-runs RefreshResults. Empty text lists
 * Employees, whole-number text matches MemCode across AllEmployees, and any other text matches
 * name parts. Each new Results list raises change notices for the tile size properties, which are
 * derived from how many results there are. Messenger registrations reset the search when the
 * Search screen is shown and re-run it when the register is refreshed.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using TMClientWPF.Messages;
using TMClientWPF.Models.Dto;
using TMClientWPF.Service;

namespace TMClientWPF.ViewModels.Kiosk;

public partial class KioskNameSearchViewModel : ObservableObject
{
    private readonly IKioskRegisterService _kioskRegisterService;

    [ObservableProperty]
    private string _searchText = string.Empty;

    [ObservableProperty]
    private List<KioskRegisterEmployee> _results = [];

    public double TileWidth => TileMetrics.Width;
    public double TileHeight => TileMetrics.Height;
    public double TileNameFontSize => TileMetrics.NameFontSize;
    public double TileStatusFontSize => TileMetrics.StatusFontSize;

    /// <summary>
    /// Recomputed on every read from the current result count, so the four tile properties never
    /// hold stale values; a null or empty list counts as 0.
    /// </summary>
    private (double Width, double Height, double NameFontSize, double StatusFontSize) TileMetrics =>
        ResolveTileMetrics(Results?.Count ?? 0);

    [ObservableProperty]
    private KioskRegisterEmployee? _selectedEmployee;

    [ObservableProperty]
    private bool _isNumericMode;

    public KioskNameSearchViewModel(IKioskRegisterService kioskRegisterService)
    {
        _kioskRegisterService = kioskRegisterService;

        // Navigation to Search clears the text and keyboard mode, then refreshes explicitly,
        // because setting SearchText to an already empty value raises no change hook.
        WeakReferenceMessenger.Default.Register<KioskNavigationMessage>(this, (_, m) =>
        {
            if (m.Target == KioskScreen.Search)
            {
                SearchText = string.Empty;
                IsNumericMode = false;
                RefreshResults();
            }
        });

        WeakReferenceMessenger.Default.Register<RegisterRefreshedMessage>(this, (_, _) => RefreshResults());
    }

    partial void OnSearchTextChanged(string value) => RefreshResults();

    /// <summary>
    /// The tile properties have no backing fields, so the view only learns they changed from these
    /// manual notices.
    /// </summary>
    partial void OnResultsChanged(List<KioskRegisterEmployee> value)
    {
        OnPropertyChanged(nameof(TileWidth));
        OnPropertyChanged(nameof(TileHeight));
        OnPropertyChanged(nameof(TileNameFontSize));
        OnPropertyChanged(nameof(TileStatusFontSize));
    }

    private void RefreshResults()
    {
        string search = SearchText;

        if (string.IsNullOrEmpty(search))
        {
            Results = _kioskRegisterService.Employees.OrderBySurname().ToList();
            return;
        }

        // Any text that parses as an int is treated as a member code and never as a name.
        if (int.TryParse(search, out int memCode))
        {
            Results = _kioskRegisterService.AllEmployees
                .Where(e => e.MemCode == memCode)
                .OrderBySurname()
                .ToList();
            return;
        }

        Results = _kioskRegisterService.Employees
            .Where(e => NameStartsWith(e, search))
            .OrderBySurname()
            .ToList();
    }

    /// <summary>
    /// True when each whitespace-separated token is a case-insensitive prefix of its own distinct
    /// name part, in any order. For example, "sm jo" matches parts John and Smith, but "jo jo" does
    /// not, because only one part starts with "jo".
    /// </summary>
    private static bool NameStartsWith(KioskRegisterEmployee employee, string query)
    {
        string[] tokens = query.Split((char[]?)null, StringSplitOptions.RemoveEmptyEntries);
        // A query of only spaces yields no tokens, so every employee passes.
        if (tokens.Length == 0)
            return true;

        string[] parts = employee.NameParts();
        // More tokens than parts can never each get a distinct part.
        if (parts.Length == 0 || tokens.Length > parts.Length)
            return false;

        int[] partToToken = new int[parts.Length];
        Array.Fill(partToToken, -1);

        for (int t = 0; t < tokens.Length; t++)
        {
            // Each token starts its augmenting search with a fresh visited set, as bipartite
            // matching requires.
            if (!TryMatchToken(tokens, parts, t, partToToken, new bool[parts.Length]))
                return false;
        }

        return true;
    }

    /// <summary>
    /// Claims a free part that starts with the token, or moves that part's current token to another
    /// part by recursion. Visited stops a part from being tried twice in one search. Example:
    /// tokens "j" and "jo" with parts Jo and Jane. "j" takes Jo; "jo" then needs Jo, so "j" moves
    /// to Jane.
    /// </summary>
    private static bool TryMatchToken(string[] tokens, string[] parts, int token, int[] partToToken, bool[] visited)
    {
        for (int p = 0; p < parts.Length; p++)
        {
            if (visited[p] || !parts[p].StartsWith(tokens[token], StringComparison.CurrentCultureIgnoreCase))
                continue;

            visited[p] = true;

            if (partToToken[p] == -1 || TryMatchToken(tokens, parts, partToToken[p], partToToken, visited))
            {
                partToToken[p] = token;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// A count of 0 falls in the &lt;= 4 tier, so the no-results layout uses 360 by 160.
    /// </summary>
    private static (double Width, double Height, double NameFontSize, double StatusFontSize) ResolveTileMetrics(int count) =>
        count switch
        {
            1     => (720, 220, 40, 20),
            2     => (460, 200, 34, 18),
            <= 4  => (360, 160, 28, 16),
            <= 8  => (300, 128, 22, 15),
            <= 16 => (250, 108, 18, 13),
            _     => (220, 92, 16, 12)
        };

    [RelayCommand]
    private void PressKey(string key)
    {
        // DEL trims one character and CLEAR empties the text; any other key is appended only while
        // the text is under 40 characters.
        if (key == "DEL")
            SearchText = SearchText.Length > 0 ? SearchText[..^1] : string.Empty;
        else if (key == "CLEAR")
            SearchText = string.Empty;
        else if (SearchText.Length < 40)
            SearchText += key;
    }

    [RelayCommand]
    private void ToggleKeyboardMode() => IsNumericMode = !IsNumericMode;

    [RelayCommand]
    private void GoBack() => WeakReferenceMessenger.Default.Send(new KioskNavigationMessage(KioskScreen.Home, nameof(KioskNameSearchViewModel)));

    [RelayCommand]
    private void SelectEmployee(KioskRegisterEmployee employee)
    {
        // Set before the message is sent, since Send delivers synchronously and receivers handle
        // the Detail navigation straight away.
        _kioskRegisterService.SelectedEmployee = employee;
        WeakReferenceMessenger.Default.Send(new KioskNavigationMessage(KioskScreen.Detail, nameof(KioskNameSearchViewModel)));
    }
}
