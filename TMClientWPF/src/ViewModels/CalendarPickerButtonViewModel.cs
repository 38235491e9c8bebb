/*
 * Holds the state of one calendar cell button: a current state measured against a remembered
 * original state, with a short legend tag derived from it, and a click command that steps through
 * a caller-supplied transition table. Toggle, Reset and HardSetState all write State, whose
 * generated setter re-raises Tag and IsChanged. The tooltip is updated only by Toggle, from a
 * second caller-supplied table.
 */
using System;
using System.Collections.Generic;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace TMClientWPF.ViewModels;

public partial class CalendarPickerButtonViewModel : ObservableObject
{
    [ObservableProperty] private string _text;
    [ObservableProperty] private string _toolTip;
    [ObservableProperty] private bool _isVisible;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(Tag))]
    [NotifyPropertyChangedFor(nameof(IsChanged))]
    private CalendarPickerButtonState _state;

    /// <summary>
    /// Baseline that IsChanged compares against and that Toggle and Reset return to; only the
    /// constructor and HardSetState change it.
    /// </summary>
    private CalendarPickerButtonState _originalState;

    public CalendarPickerButtonViewModel(
        string text,
        bool isVisible,
        Dictionary<CalendarPickerButtonState, CalendarPickerButtonState> stateToggleMapping,
        Dictionary<CalendarPickerButtonState, string> stateTooltipMapping,
        CalendarPickerButtonState state = default,
        string toolTip = null)
    {
        Text = text;
        State = state;
        // Taking the starting state as the baseline makes IsChanged false right after
        // construction.
        _originalState = state;
        ToolTip = toolTip;
        IsVisible = isVisible;
        // Either table may be null; every reader checks for null, so with no toggle table Toggle
        // never moves the state.
        StateToggleMapping = stateToggleMapping;
        StateTooltipMapping = stateTooltipMapping;
    }

    /// <summary>
    /// Semaphore / legend code for the current state — "EMP" / "VEH" /
    /// "NEW" / "ACT" / "NOT" / "—" / "OOS". Re-raised whenever State
    /// changes, together with IsChanged.
    /// </summary>
    public string Tag => TagFor(State);
    public bool IsChanged => State != _originalState;

    /// <summary>
    /// Any state without a case here yields "?".
    /// </summary>
    internal static string TagFor(CalendarPickerButtonState state) => state switch
    {
        CalendarPickerButtonState.GreyOnGreen  => "EMP",
        CalendarPickerButtonState.WhiteOnFill  => "VEH",
        CalendarPickerButtonState.BlackOnFill  => "NEW",
        CalendarPickerButtonState.BlackOnWhite => "ACT",
        CalendarPickerButtonState.GreyOnRed    => "NOT",
        CalendarPickerButtonState.GreyOnWhite  => "—",
        CalendarPickerButtonState.GreyOnMidGrey => "OOS",
        _ => "?"
    };

    /// <summary>
    /// True for states that represent a live-driving day — green filled
    /// with grey text, or any white/black filled state.
    /// </summary>
    public bool IsEmployed => IsEmployedState(State);

    internal static bool IsEmployedState(CalendarPickerButtonState state) => state switch
    {
        CalendarPickerButtonState.GreyOnGreen => true,
        CalendarPickerButtonState.BlackOnFill => true,
        CalendarPickerButtonState.WhiteOnFill => true,
        _ => false
    };

    /// <summary>
    /// The date associated with this cell.
    /// </summary>
    public DateTime? DateTime { get; set; }

    public Dictionary<CalendarPickerButtonState, CalendarPickerButtonState> StateToggleMapping { get; set; }
    public Dictionary<CalendarPickerButtonState, string> StateTooltipMapping { get; set; }

    /// <summary>
    /// Cycles only between the baseline and one mapped state. With {BlackOnWhite→GreyOnRed} and
    /// baseline BlackOnWhite, the first call gives GreyOnRed, and the next call returns to
    /// BlackOnWhite.
    /// </summary>
    [RelayCommand]
    public void Toggle()
    {
        // First toggle after being changed resets to original state
        if (State != _originalState)
        {
            State = _originalState;
            RefreshToolTip();
            return;
        }

        if (StateToggleMapping != null && StateToggleMapping.TryGetValue(State, out var nextState))
            State = nextState;

        RefreshToolTip();
    }

    private void RefreshToolTip()
    {
        // With no entry for the new state, the previous tooltip is kept.
        if (StateTooltipMapping != null && StateTooltipMapping.TryGetValue(State, out var tooltip))
            ToolTip = tooltip;
    }

    /// <summary>
    /// Unlike Toggle, this leaves ToolTip as it is.
    /// </summary>
    public void Reset()
    {
        State = _originalState;
    }

    public bool IsInteractive
    {
        get
        {
            // False when the current state has no entry or maps to itself, because Toggle could
            // not move away from it.
            if (StateToggleMapping == null || !StateToggleMapping.TryGetValue(State, out var nextText))
                return false;

            return nextText != State;
        }
    }

    public void HardSetState(CalendarPickerButtonState state)
    {
        State = state;
        _originalState = state;
        // Needed because the State setter raised IsChanged before the baseline moved, or raised
        // nothing if State was already equal; after this call IsChanged is false.
        OnPropertyChanged(nameof(IsChanged));
    }   
}
