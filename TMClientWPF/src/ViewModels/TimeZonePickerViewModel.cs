using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using TMClientWPF.Helpers;
using TMClientWPF.Messages;
using TMClientWPF.Models;
using TMClientWPF.Service;

namespace TMClientWPF.ViewModels;

/// <summary>
/// Drives the shared "Time Zone" picker.
///
/// Selecting an entry persists at once; times stay stored in UTC and are only
/// shown in the selected zone.
/// </summary>
public partial class TimeZonePickerViewModel : ObservableObject
{
    public const string Description =
        "Every time in the client is shown in this time zone, in the office client and the kiosk on this PC. "
        + "Your Tachomaster administrator can also set it. Times are still stored and sent in UTC.";

    private readonly IDisplayTimeService _displayTime;

    /// <summary>Set while <see cref="Refresh"/> repopulates, so the setter knows to stay quiet.</summary>
    private bool _isPopulating;

    public TimeZonePickerViewModel(IDisplayTimeService displayTime)
    {
        ArgumentNullException.ThrowIfNull(displayTime);
        _displayTime = displayTime;
        // Populating before registering means the first selection happens under _isPopulating and
        // never triggers a save.
        Refresh();
        // Stay in sync if the zone changes from under this picker.
        WeakReferenceMessenger.Default.Register<DisplayTimeZoneChangedMessage>(this,
            (_, _) => UiThread.Post(Refresh));
    }

    /// <summary>Every selectable entry.</summary>
    [ObservableProperty]
    private IReadOnlyList<DisplayTimeZoneOption> _options = Array.Empty<DisplayTimeZoneOption>();

    /// <summary>The entry the picker shows - the active zone, by id.</summary>
    [ObservableProperty]
    private DisplayTimeZoneOption _selected;

    /// <summary>(Re)reads the options and current selection from the service.</summary>
    public void Refresh()
    {
        _isPopulating = true;
        // The finally clears the flag even if the service throws; otherwise later user choices
        // would never save.
        try
        {
            Options = _displayTime.Options;
            // Falls back to the first option when the active zone id is not listed; with no
            // options Selected becomes null.
            Selected = Options.FirstOrDefault(option => option.Id == _displayTime.ZoneId)
                       ?? Options.FirstOrDefault()!;
        }
        finally
        {
            _isPopulating = false;
        }
    }

    // Runs whenever the shown entry changes - including pure repopulation, which
    // _isPopulating guards against. The user's own choices persist via SaveAsync.
    partial void OnSelectedChanged(DisplayTimeZoneOption value)
    {
        if (_isPopulating || value == null)
            return;
        _ = SaveAsync(value);
    }

    internal async Task SaveAsync(DisplayTimeZoneOption option)
    {
        try
        {
            await _displayTime.SetZoneAsync(option.Id);
        }
        catch (Exception)
        {
            // Re-reading snaps the picker back to the zone the service still holds; _isPopulating
            // stops this from saving again.
            Refresh();
        }
    }
}
