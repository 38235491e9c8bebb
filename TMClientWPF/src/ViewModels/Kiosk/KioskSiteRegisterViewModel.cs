using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Logging;
using TMClientWPF.Helpers;
using TMClientWPF.Messages;
using TMClientWPF.Models;
using TMClientWPF.Models.Dto;
using TMClientWPF.Service;

namespace TMClientWPF.ViewModels.Kiosk;

public partial class KioskSiteRegisterViewModel : ObservableObject
{
    /// <summary>
    /// Used both when the screen opens and when the active filter is clicked again.
    /// </summary>
    public const RegisterStatusFilter DefaultFilter = RegisterStatusFilter.OnSite;

    private readonly IKioskRegisterService _kioskRegisterService;
    private readonly IKioskVisitorService _visitorService;
    private readonly ILoggingService _loggingService;
    private readonly IDisplayTimeService _displayTime;

    // Visitors still on site.
    private IReadOnlyList<KioskVisitorSignIn> _signedInVisitors = Array.Empty<KioskVisitorSignIn>();

    /// <summary>
    /// Rows per on-screen page; the printed sheet is not paged.
    /// </summary>
    private const int PageSize = 12;

    [ObservableProperty]
    private int _pageOffset;

    [ObservableProperty]
    private RegisterStatusFilter _activeFilter;

    [ObservableProperty]
    private List<KioskRegisterRow> _pagedRows = new();

    private List<KioskRegisterRow> _filteredRows = new();

    public int TotalRows => _filteredRows.Count;
    public bool IsOnSiteFilterActive => ActiveFilter == RegisterStatusFilter.OnSite;
    public bool IsStaffWorkingOnSiteFilterActive => ActiveFilter == RegisterStatusFilter.StaffWorkingOnSite;
    public bool IsStaffWorkingOffSiteFilterActive => ActiveFilter == RegisterStatusFilter.StaffWorkingOffSite;
    public bool IsVisitorsFilterActive => ActiveFilter == RegisterStatusFilter.Visitors;
    public bool IsAllStaffAndVisitorsFilterActive => ActiveFilter == RegisterStatusFilter.AllStaffAndVisitors;

    public string ActiveFilterLabel => ActiveFilter switch
    {
        RegisterStatusFilter.OnSite => "On site now",
        RegisterStatusFilter.StaffWorkingOnSite => "Staff working on site",
        RegisterStatusFilter.StaffWorkingOffSite => "Staff working off site",
        RegisterStatusFilter.Visitors => "Visitors",
        RegisterStatusFilter.AllStaffAndVisitors => "All staff and visitors",
        _ => string.Empty
    };
    public bool CanScrollUp => PageOffset > 0;
    /// <summary>
    /// With 30 rows, offset 12 gives 12 + 12 &lt; 30, true; offset 24 gives 36, false.
    /// </summary>
    public bool CanScrollDown => PageOffset + PageSize < TotalRows;

    // Count tiles: how many match each filter (not limited to the current page)
    public string CurrentSiteName => _kioskRegisterService.CurrentSiteName;
    /// <summary>
    /// Each read rebuilds the full list. Staff in office all pass IsWorking, so this always equals
    /// StaffWorkingOnSiteCount plus VisitorCount, e.g. 9 staff and 3 visitors give 12.
    /// </summary>
    public int OnSiteCount => BuildOnSiteRows().Count;
    public int StaffWorkingOnSiteCount => _kioskRegisterService.Employees.Count(IsStaffWorkingOnSite);
    public int StaffWorkingOffSiteCount => _kioskRegisterService.Employees.Count(IsStaffWorkingOffSite);
    /// <summary>
    /// Signed-in visitors only; expected and signed-out synced visitors appear only in the All
    /// list.
    /// </summary>
    public int VisitorCount => _signedInVisitors.Count;
    public int AllStaffAndVisitorsCount => BuildAllStaffAndVisitorRows().Count;

    /// <summary>
    /// One-based range for the page text: offset 24 of 30 rows gives 25 to 30; an empty list gives
    /// 0 to 0.
    /// </summary>
    public int PageStart => TotalRows == 0 ? 0 : PageOffset + 1;
    public int PageEnd => Math.Min(PageOffset + PageSize, TotalRows);

    public KioskSiteRegisterViewModel(IKioskRegisterService kioskRegisterService, IKioskVisitorService visitorService, ILoggingService loggingService, IDisplayTimeService displayTime)
    {
        _kioskRegisterService = kioskRegisterService;
        _visitorService = visitorService;
        _loggingService = loggingService;
        _displayTime = displayTime;

        // WeakReferenceMessenger holds recipients weakly, so these registrations don't keep the
        // view model alive.
        WeakReferenceMessenger.Default.Register<KioskNavigationMessage>(this, OnNavigated);
        // Keep the register live whenever it is refreshed.
        WeakReferenceMessenger.Default.Register<RegisterRefreshedMessage>(this, OnRegisterRefreshed);
        // Re-render the displayed times when the user switches the display timezone.
        WeakReferenceMessenger.Default.Register<DisplayTimeZoneChangedMessage>(this, (_, _) => UiThread.Post(RefreshPage));
    }

    partial void OnPageOffsetChanged(int value)
    {
        RefreshPage();
    }

    partial void OnActiveFilterChanged(RegisterStatusFilter value)
    {
        // These derived properties have no backing field, so each needs its own change notice when
        // the filter moves.
        OnPropertyChanged(nameof(IsOnSiteFilterActive));
        OnPropertyChanged(nameof(IsStaffWorkingOnSiteFilterActive));
        OnPropertyChanged(nameof(IsStaffWorkingOffSiteFilterActive));
        OnPropertyChanged(nameof(IsVisitorsFilterActive));
        OnPropertyChanged(nameof(IsAllStaffAndVisitorsFilterActive));
        OnPropertyChanged(nameof(ActiveFilterLabel));

        // Back to the first page; the page change rebuilds the rows itself.
        if (PageOffset != 0)
        {
            PageOffset = 0;
            return;
        }

        // Already on the first page, so assigning 0 above would raise no change and nothing would
        // rebuild; refresh here instead.
        RefreshPage();
    }

    // Formats a UTC timestamp as a 24-hour clock time in the display timezone, or returns none when there is no usable time.
    private string ClockText(DateTime? utc, string none)
    {
        // Both null and default(DateTime) count as no time, so an unset timestamp shows the
        // fallback rather than a converted minimum date.
        if (utc is not { } value || value == default)
        {
            return none;
        }

        // 24-hour form, e.g. 14:05.
        return _displayTime.FromUtc(value).ToString("HH:mm");
    }

    // Each time the lobby Register button is pressed the view opens fresh: back to the first page and the default filter.
    private async void OnNavigated(object recipient, KioskNavigationMessage message)
    {
        if (message.Target != KioskScreen.Register)
        {
            return;
        }

        // Any rebuild these setters trigger uses the visitor list held from before;
        // RefreshAllAsync below reloads it and rebuilds again.
        ActiveFilter = DefaultFilter;
        PageOffset = 0;
        await RefreshAllAsync();
    }

    // Silently re-pull the register, then rebuild the displayed page.
    private async void OnRegisterRefreshed(object recipient, RegisterRefreshedMessage message)
    {
        await RefreshAllAsync();
    }

    private async Task RefreshAllAsync()
    {
        // Visitors load before the page is rebuilt, because the On site, Visitors and All lists
        // draw on _signedInVisitors. The other order would show the previous visitor list until
        // the next refresh.
        await LoadSignedInVisitorsAsync();
        RefreshPage();

        // Staff and visitors count properties aren't just computed, they read live state, so they need telling when the data changes.
        OnPropertyChanged(nameof(OnSiteCount));
        OnPropertyChanged(nameof(StaffWorkingOnSiteCount));
        OnPropertyChanged(nameof(StaffWorkingOffSiteCount));
        OnPropertyChanged(nameof(VisitorCount));
        OnPropertyChanged(nameof(AllStaffAndVisitorsCount));

        // The heading and count tiles all show the site, so refresh it too.
        OnPropertyChanged(nameof(CurrentSiteName));
    }

    // Visitors still booked in on site.
    private async Task LoadSignedInVisitorsAsync()
    {
        try
        {
            var all = await _visitorService.GetBookedInVisitorsAsync(_kioskRegisterService.Visitors);
            _signedInVisitors = all ?? new List<KioskVisitorSignIn>();
        }
        catch (Exception ex)
        {
            // On failure _signedInVisitors is left as it was, so the screen keeps the last visitor
            // list that loaded rather than dropping to none.
            _loggingService.Log(LogLevel.Error, $"Failed to load signed-in visitors for the site register: {ex}");
        }
    }

    // Called whenever the filter or page changes
    private void RefreshPage()
    {
        // SinceText is recomputed on every rebuild, so a display timezone change shows in the same
        // rows.
        _filteredRows = BuildRows(ActiveFilter)
            .Select(row => row with { SinceText = ClockText(row.SinceUtc, string.Empty) })
            .ToList();

        // Offset 12 takes rows 13 to 24. Skipping past the end yields an empty page rather than
        // throwing.
        PagedRows = _filteredRows.Skip(PageOffset).Take(PageSize).ToList();

        OnPropertyChanged(nameof(TotalRows));
        OnPropertyChanged(nameof(CanScrollUp));
        OnPropertyChanged(nameof(CanScrollDown));
        OnPropertyChanged(nameof(PageStart));
        OnPropertyChanged(nameof(PageEnd));
    }

    private List<KioskRegisterRow> BuildRows(RegisterStatusFilter filter) => filter switch
    {
        RegisterStatusFilter.OnSite => BuildOnSiteRows(),
        RegisterStatusFilter.StaffWorkingOnSite => StaffRows(IsStaffWorkingOnSite),
        RegisterStatusFilter.StaffWorkingOffSite => StaffRows(IsStaffWorkingOffSite),
        RegisterStatusFilter.Visitors => SignedInVisitorRows().ToList(),
        RegisterStatusFilter.AllStaffAndVisitors => BuildAllStaffAndVisitorRows(),
        _ => BuildOnSiteRows()
    };

    // "Who's inside": staff whose status places them at the office, plus visitors still on site
    private List<KioskRegisterRow> BuildOnSiteRows()
    {
        return StaffRows(e => IsInOffice(e.SignInStatus))
            .Concat(SignedInVisitorRows())
            .ToList();
    }

    // Working and at the office
    private static bool IsStaffWorkingOnSite(KioskRegisterEmployee e)
        => IsWorking(e.SignInStatus) && IsInOffice(e.SignInStatus);

    // Working but away from the office
    private static bool IsStaffWorkingOffSite(KioskRegisterEmployee e)
        => IsWorking(e.SignInStatus) && !IsInOffice(e.SignInStatus);

    private List<KioskRegisterRow> StaffRows(Func<KioskRegisterEmployee, bool> match)
    {
        return _kioskRegisterService.Employees
            .Where(match)
            .OrderBySurname()
            .Select(ToRow)
            .ToList();
    }

    // Staff followed by every visitor, signed-in and synced visitors sorted together by name.
    private List<KioskRegisterRow> BuildAllStaffAndVisitorRows()
    {
        // Match the synced records to signed-in visitors by PeopleId so a visitor isn't listed twice once they've been signed in.
        var signedInPeopleIds = _signedInVisitors
            .Where(v => v.PeopleId != 0)
            .Select(v => v.PeopleId)
            .ToHashSet();

        // A null Visitors list is treated as empty.
        var syncedVisitors = (_kioskRegisterService.Visitors ?? new List<KioskExpectedVisitor>())
            .Where(v => v.PeopleId == 0 || !signedInPeopleIds.Contains(v.PeopleId))
            .Select(ToRow);

        var visitors = SignedInVisitorRows()
            .Concat(syncedVisitors)
            // Orders the whole list across both visitor sources in one go.
            .OrderBy(r => r.DisplayName, StringComparer.CurrentCultureIgnoreCase);

        return StaffRows(_ => true).Concat(visitors).ToList();
    }

    // Signed-in visitors as display rows, ordered by name.
    private IEnumerable<KioskRegisterRow> SignedInVisitorRows()
    {
        return _signedInVisitors
            .OrderBy(v => v.Name, StringComparer.CurrentCultureIgnoreCase)
            .Select(ToRow);
    }

    private static KioskRegisterRow ToRow(KioskRegisterEmployee employee)
        => new(employee.DisplayName, FormatStatus(employee.SignInStatus), employee.LastStatusChange, PresenceOf(employee.SignInStatus), MemCode: employee.MemCode);

    /// <summary>
    /// A default sign-in time becomes a null Since, leaving the cell blank.
    /// </summary>
    private static KioskRegisterRow ToRow(KioskVisitorSignIn visitor)
        => new(visitor.Name, FormatVisitor("On site", visitor.Company, visitor.HostName), visitor.SignedInAtUtc == default ? null : visitor.SignedInAtUtc, RegisterRowPresence.OnSite);

    /// <summary>
    /// A status change on a synced visitor means they have signed out; without one they are still
    /// expected. Either way presence is Away, never OnSite.
    /// </summary>
    private static KioskRegisterRow ToRow(KioskExpectedVisitor visitor)
        => new(visitor.Name, FormatVisitor(visitor.LastStatusChange.HasValue ? "Signed out" : "Expected", visitor.Company, visitor.HostName), visitor.LastStatusChange, RegisterRowPresence.Away);

    // A staff member's presence for what the TV shows: at the office, away from it, or somewhere else (leave, sick, off).
    private static RegisterRowPresence PresenceOf(SignInStatus? status)
    {
        if (IsInOffice(status))
        {
            return RegisterRowPresence.OnSite;
        }

        // Leave, sick, not working and a null status all fall to Away.
        return IsOutOfOffice(status) ? RegisterRowPresence.OffSite : RegisterRowPresence.Away;
    }

    [RelayCommand]
    private void ToggleFilter(RegisterStatusFilter filter)
    {
        // Toggle: click the active filter to go back to the OnSite default
        ActiveFilter = ActiveFilter == filter ? DefaultFilter : filter;
    }

    [RelayCommand]
    private void Cancel() => WeakReferenceMessenger.Default.Send(new KioskNavigationMessage(KioskScreen.Home, nameof(KioskSiteRegisterViewModel)));

    [RelayCommand]
    private void ScrollUp()
    {
        if (CanScrollUp)
        {
            // Max keeps the offset from going below zero.
            PageOffset = Math.Max(0, PageOffset - PageSize);
        }
    }

    [RelayCommand]
    private void ScrollDown()
    {
        if (CanScrollDown)
        {
            // CanScrollDown guarantees the new offset is still below TotalRows, so this never
            // lands on an empty page.
            PageOffset += PageSize;
        }
    }

    // Shows the freshly built document in the app's own preview window.
    [RelayCommand]
    private async Task Print()
    {
        var siteName = _kioskRegisterService.CurrentSiteName;

        // Grab the visitors still on site to add a visitors group to the document (tick boxes and sign-in time).
        IReadOnlyList<KioskVisitorSignIn> visitors;
        try
        {
            visitors = await _visitorService.GetBookedInVisitorsAsync(_kioskRegisterService.Visitors) ?? new List<KioskVisitorSignIn>();
        }
        catch (Exception ex)
        {
            // Fall back to the last visitor list that loaded so the sheet still prints.
            _loggingService.Log(LogLevel.Error, $"Failed to load signed-in visitors for the printed register: {ex}");
            visitors = _signedInVisitors;
        }

        var document = BuildPrintDocument(siteName, visitors);

        new Views.Kiosk.PrintPreviewWindow(document, $"Site Register — {siteName}").ShowDialog();
    }

    // Builds the print layout: headcount summary at the top, then staff In Office, the Visitors group,
    // staff Out of Office and staff Not Working, all in the same table.
    // On-site people sit first, each with an empty tick box for the fire warden marking who is out.
    internal FlowDocument BuildPrintDocument(string siteName, IReadOnlyList<KioskVisitorSignIn> signedInVisitors)
    {
        var pageMargin = new Thickness(60, 48, 60, 48);
        var document = new FlowDocument
        {
            FontFamily = new FontFamily("Segoe UI"),
            FontSize = 11,
            PagePadding = pageMargin,
            ColumnGap = 0,
            IsColumnWidthFlexible = false,
            ColumnWidth = double.MaxValue   // one generous column: the page width minus the page padding, so the table's
                                            // TargetWidth="100%" fills it and stops at the right margin.
        };

        document.Blocks.Add(new Paragraph(new Run($"Site Register — {siteName}"))
        {
            FontSize = 20,
            FontWeight = FontWeights.Bold,
            Margin = new Thickness(0, 0, 0, 4)
        });

        // Printed timestamp — the site's local time, spelled out in full.
        var printedAt = _displayTime.Now;
        document.Blocks.Add(new Paragraph(new Run($"Printed: {printedAt:dddd d MMMM yyyy} at {printedAt:HH:mm}"))
        {
            FontSize = 10,
            Foreground = Brushes.Gray,
            Margin = new Thickness(0, 0, 0, 16)
        });

        // Summary: headcounts for the same groups as the on-screen header tiles
        var summary = new Paragraph { Margin = new Thickness(0, 0, 0, 20) };
        summary.Inlines.Add(new Bold(new Run("On site: ")));
        // These headcounts come from the register service, while the Visitors figure below counts
        // the list just fetched for this sheet.
        summary.Inlines.Add(new Run($"{_kioskRegisterService.OnSiteCount}     "));
        summary.Inlines.Add(new Bold(new Run("Staff in: ")));
        summary.Inlines.Add(new Run($"{_kioskRegisterService.StaffInCount}     "));
        summary.Inlines.Add(new Bold(new Run("Staff out: ")));
        summary.Inlines.Add(new Run($"{_kioskRegisterService.StaffOutCount}     "));
        summary.Inlines.Add(new Bold(new Run("Visitors: ")));
        summary.Inlines.Add(new Run($"{signedInVisitors.Count}"));
        document.Blocks.Add(summary);

        // 4-column table: tick box, name, status, since
        var table = new Table { CellSpacing = 0 };
        // Star widths 0.2 : 3 : 2 : 1 share 6.2 parts: tick box about 3% of the table width, name
        // about 48%, status about 32%, since about 16%.
        table.Columns.Add(new TableColumn { Width = new GridLength(0.2, GridUnitType.Star) });
        table.Columns.Add(new TableColumn { Width = new GridLength(3, GridUnitType.Star) });
        table.Columns.Add(new TableColumn { Width = new GridLength(2, GridUnitType.Star) });
        table.Columns.Add(new TableColumn { Width = new GridLength(1, GridUnitType.Star) });

        var headerGroup = new TableRowGroup();
        headerGroup.Rows.Add(new TableRow
        {
            Background = new SolidColorBrush(Color.FromRgb(240, 240, 240)),
            Cells =
            {
                MakeHeaderCell(string.Empty),
                MakeHeaderCell("Name"),
                MakeHeaderCell("Status"),
                MakeHeaderCell("Since")
            }
        });
        table.RowGroups.Add(headerGroup);
        // Every status group goes into the same row group, below the column headings.
        AddEmployeeGroup(headerGroup, "In Office", s => IsInOffice(s), showTickBox: true);
        // Visitors are appended as part of the print: tick box, name, company/host status, sign-in time.
        AddVisitorGroup(headerGroup, signedInVisitors);
        AddEmployeeGroup(headerGroup, "Out of Office", s => IsOutOfOffice(s), showTickBox: false);
        // Not Working is whatever the first two groups leave, null status included, so the three
        // employee groups print every employee exactly once.
        AddEmployeeGroup(headerGroup, "Not Working", s => !IsInOffice(s) && !IsOutOfOffice(s), showTickBox: false);

        document.Blocks.Add(table);

        return document;
    }

    private void AddEmployeeGroup(TableRowGroup rowGroup, string header, Func<SignInStatus?, bool> match, bool showTickBox)
    {
        var employees = _kioskRegisterService.Employees
            .Where(e => match(e.SignInStatus))
            .OrderBySurname()
            .ToList();

        // An empty group prints no header row at all.
        if (employees.Count == 0)
        {
            return;
        }

        rowGroup.Rows.Add(MakeGroupHeaderRow($"{header} ({employees.Count})"));

        for (var i = 0; i < employees.Count; i++)
        {
            var employee = employees[i];
            // The index restarts per group, so every group starts on a white row.
            var row = MakeStripedRow(i);
            // A blank cell keeps the four columns aligned when there is no tick box.
            row.Cells.Add(showTickBox ? MakeTickBoxCell() : MakeDataCell(string.Empty));
            row.Cells.Add(MakeDataCell(employee.DisplayName));
            row.Cells.Add(MakeDataCell(FormatStatus(employee.SignInStatus)));
            row.Cells.Add(MakeDataCell(ClockText(employee.LastStatusChange, "—")));
            rowGroup.Rows.Add(row);
        }
    }

    private void AddVisitorGroup(TableRowGroup rowGroup, IReadOnlyList<KioskVisitorSignIn> visitors)
    {
        if (visitors.Count == 0)
        {
            return;
        }

        var ordered = visitors.OrderBy(v => v.Name).ToList();
        rowGroup.Rows.Add(MakeGroupHeaderRow($"Visitors ({ordered.Count})"));

        for (var i = 0; i < ordered.Count; i++)
        {
            var visitor = ordered[i];
            var row = MakeStripedRow(i);
            row.Cells.Add(MakeTickBoxCell());
            row.Cells.Add(MakeDataCell(visitor.Name));
            row.Cells.Add(MakeDataCell(FormatVisitor(visitor)));
            row.Cells.Add(MakeDataCell(ClockText(visitor.SignedInAtUtc, "—")));
            rowGroup.Rows.Add(row);
        }
    }

    // Zebra-stripes a data row so the printed list stays readable.
    private static TableRow MakeStripedRow(int index)
    {
        return new TableRow
        {
            Background = index % 2 == 0
                ? Brushes.White
                : new SolidColorBrush(Color.FromRgb(250, 250, 252))
        };
    }

    // ===== Visitor formatting =====

    private static string FormatVisitor(KioskVisitorSignIn visitor)
        => FormatVisitor(null, visitor.Company, visitor.HostName);

    private static string FormatVisitor(string? state, string? company, string? hostName)
    {
        var parts = new List<string> { "Visitor" };

        if (!string.IsNullOrWhiteSpace(state))
        {
            parts.Add(state);
        }

        if (!string.IsNullOrWhiteSpace(company))
        {
            parts.Add(company);
        }

        if (!string.IsNullOrWhiteSpace(hostName))
        {
            parts.Add($"host: {hostName}");
        }

        // "Visitor" always leads and blank parts are dropped; with only a host set this gives
        // "Visitor · host: " followed by the host name.
        return string.Join(" · ", parts);
    }

    // ===== Employee status bucketing (shared by the on-screen filters and the print document) =====

    private static bool IsInOffice(SignInStatus? status)
        => status is SignInStatus.WorkingInOffice or SignInStatus.OnBreakInOffice;

    private static bool IsWorking(SignInStatus? status)
        => status is not null and not SignInStatus.NotWorking and not SignInStatus.AnnualLeave and not SignInStatus.Sick;

    private static bool IsOutOfOffice(SignInStatus? status)
        => status is SignInStatus.WorkingOutOfOffice or SignInStatus.OnBreakOutOfOffice;

    private static TableRow MakeGroupHeaderRow(string text)
    {
        return new TableRow
        {
            Background = new SolidColorBrush(Color.FromRgb(232, 232, 236)),
            Cells = {
                new TableCell(new Paragraph(new Bold(new Run(text)))
                {
                    FontSize = 12
                })
                {
                    // Spans the four columns defined in BuildPrintDocument; keep the two in step
                    // if a column is added.
                    ColumnSpan = 4,
                    Padding = new Thickness(8, 8, 8, 6),
                    BorderBrush = new SolidColorBrush(Color.FromRgb(180, 180, 180)),
                    BorderThickness = new Thickness(0, 0, 0, 1)
                }
            }
        };
    }

    private static TableCell MakeTickBoxCell()
    {
        return new TableCell(new Paragraph(new Run("☐"))
        {
            FontSize = 15
        })
        {
            Padding = new Thickness(8, 4, 4, 4),
            BorderBrush = new SolidColorBrush(Color.FromRgb(225, 225, 225)),
            BorderThickness = new Thickness(0, 0, 0, 1)
        };
    }

    private static TableCell MakeHeaderCell(string text)
    {
        return new TableCell(new Paragraph(new Bold(new Run(text)))
        {
            FontSize = 10,
            Foreground = new SolidColorBrush(Color.FromRgb(90, 90, 90))
        })
        {
            Padding = new Thickness(8, 6, 8, 6),
            BorderBrush = new SolidColorBrush(Color.FromRgb(180, 180, 180)),
            BorderThickness = new Thickness(0, 0, 0, 1)
        };
    }

    private static TableCell MakeDataCell(string text)
    {
        return new TableCell(new Paragraph(new Run(text))
        {
            FontSize = 11
        })
        {
            Padding = new Thickness(8, 5, 8, 5),
            BorderBrush = new SolidColorBrush(Color.FromRgb(225, 225, 225)),
            BorderThickness = new Thickness(0, 0, 0, 1)
        };
    }

    /// <summary>
    /// Leave and sick print the same text as NotWorking; null or any other value gives "Unknown".
    /// </summary>
    private static string FormatStatus(SignInStatus? status) => status switch
    {
        SignInStatus.WorkingInOffice    => "Working · In office",
        SignInStatus.WorkingOutOfOffice => "Working · Out of office",
        SignInStatus.OnBreakInOffice    => "On break · In office",
        SignInStatus.OnBreakOutOfOffice => "On break · Out of office",
        SignInStatus.NotWorking         => "Not working",
        SignInStatus.AnnualLeave        => "Not working",
        SignInStatus.Sick               => "Not working",
        _ => "Unknown"
    };
}
