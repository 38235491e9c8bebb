/*
 * Drives a one-month date picker grid. It takes dates in key order with a state for each and lays
 * them out as six Monday-first rows of seven button view models, exposed as a flat list for
 * binding. The constructor and SetFullState both run SetName and then InitialiseButtons, which
 * builds a fresh grid and assigns it through Buttons, whose setter rebuilds ButtonsFlat.
 * ToggleAtState and ResetAll act on the buttons through ButtonsFlat, and GetState reads the
 * current state of each dated button back into a new sorted list. Every button created receives
 * the same toggle and tooltip dictionary references.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TMClientWPF.ViewModels
{
    public partial class CalendarPickerViewModel : ObservableObject
    {
        /// <summary>
        /// Passed unchanged to every button the grid creates; this class never reads it itself.
        /// </summary>
        private readonly Dictionary<CalendarPickerButtonState, CalendarPickerButtonState> _stateToggleMapping;
        /// <summary>
        /// Also passed unchanged to every button, alongside the toggle mapping.
        /// </summary>
        private readonly Dictionary<CalendarPickerButtonState, string> _stateTooltipMapping;

        /// <summary>
        /// Dates to show, ordered by their keys. The first key decides the month name and the month
        /// laid out, and the values go to cells in key order. SetFullState replaces it and
        /// Cleardown sets it to null.
        /// </summary>
        private SortedList<DateTime, CalendarPickerButtonState> _dateStates;

        /// <summary>
        /// Full month name of the first date, formatted with the current culture; it keeps its
        /// previous value when the date list is empty.
        /// </summary>
        [ObservableProperty]
        private string _name;

        /// <summary>
        /// Six rows of seven cells, row 0 first, with Monday in column 0. Only assigned through
        /// Buttons so that the flat list stays in step.
        /// </summary>
        private CalendarPickerButtonViewModel[][] _buttons;

        /// <summary>
        /// The same buttons as _buttons in row-major order, for views that bind to a single list.
        /// The generated property raises change notification when a different list is assigned.
        /// </summary>
        [ObservableProperty]
        private List<CalendarPickerButtonViewModel> _buttonsFlat = new List<CalendarPickerButtonViewModel>();

        /// <summary>
        /// The mappings must be stored before InitialiseButtons runs, because every button is built
        /// with them. dateStates must not be null, since SetName and InitialiseButtons call Any on
        /// it.
        /// </summary>
        public CalendarPickerViewModel(SortedList<DateTime, CalendarPickerButtonState> dateStates,
                                       Dictionary<CalendarPickerButtonState, CalendarPickerButtonState> stateToggleMapping,
                                       Dictionary<CalendarPickerButtonState, string> stateTooltipMapping
                                       )
        {
            _stateToggleMapping = stateToggleMapping;
            _stateTooltipMapping = stateTooltipMapping;
            _dateStates = dateStates;
            SetName();
            InitialiseButtons();
        }

        /// <summary>
        /// Every assignment rebuilds ButtonsFlat. Changing cells inside the arrays does not go
        /// through this setter.
        /// </summary>
        private CalendarPickerButtonViewModel[][] Buttons
        {
            get { return _buttons; }
            set
            {
                _buttons = value;
                UpdateButtonsFlat();
            }
        }

        /// <summary>
        /// Leaves Name untouched when there are no dates.
        /// </summary>
        private void SetName()
        {
            if (_dateStates.Any())
            {
                Name = _dateStates.First().Key.ToString("MMMM");
            }
        }

        /// <summary>
        /// Drops the date list and clears Name but leaves the existing buttons and ButtonsFlat in
        /// place, so GetState, ToggleAtState and ResetAll still act on the old grid.
        /// </summary>
        public void Cleardown()
        {
            _dateStates = null;

            Name = null;
        }

        /// <summary>
        /// Builds a new grid of button view models on each call, so buttons from an earlier call
        /// are replaced rather than reused. With dates, cells before the month's first weekday and
        /// after its last day are hidden, and the cells between are filled from _dateStates in
        /// order.
        /// </summary>
        private void InitialiseButtons()
        {
            // Six Monday-first rows of seven cells. These labels and states only show when there
            // are no dates; otherwise the loop below overwrites every cell.
            CalendarPickerButtonViewModel[][] buttons = new CalendarPickerButtonViewModel[][] {
                new CalendarPickerButtonViewModel[] {
                    new CalendarPickerButtonViewModel("N", true, _stateToggleMapping, _stateTooltipMapping, CalendarPickerButtonState.GreyOnGreen),
                    new CalendarPickerButtonViewModel("O", true, _stateToggleMapping, _stateTooltipMapping, CalendarPickerButtonState.BlackOnFill),
                    new CalendarPickerButtonViewModel(" ", false, _stateToggleMapping, _stateTooltipMapping),
                    new CalendarPickerButtonViewModel("D", true, _stateToggleMapping, _stateTooltipMapping, CalendarPickerButtonState.GreyOnWhite),
                    new CalendarPickerButtonViewModel("A", true, _stateToggleMapping, _stateTooltipMapping, CalendarPickerButtonState.BlackOnWhite),
                    new CalendarPickerButtonViewModel("T", true, _stateToggleMapping, _stateTooltipMapping, CalendarPickerButtonState.WhiteOnFill),
                    new CalendarPickerButtonViewModel("A", true, _stateToggleMapping, _stateTooltipMapping, CalendarPickerButtonState.GreyOnMidGrey) },
                new CalendarPickerButtonViewModel[] {
                    new CalendarPickerButtonViewModel("N", true, _stateToggleMapping, _stateTooltipMapping, CalendarPickerButtonState.GreyOnGreen),
                    new CalendarPickerButtonViewModel("O", true, _stateToggleMapping, _stateTooltipMapping, CalendarPickerButtonState.BlackOnFill),
                    new CalendarPickerButtonViewModel(" ", false, _stateToggleMapping, _stateTooltipMapping),
                    new CalendarPickerButtonViewModel("D", true, _stateToggleMapping, _stateTooltipMapping, CalendarPickerButtonState.GreyOnWhite),
                    new CalendarPickerButtonViewModel("A", true, _stateToggleMapping, _stateTooltipMapping, CalendarPickerButtonState.BlackOnWhite),
                    new CalendarPickerButtonViewModel("T", true, _stateToggleMapping, _stateTooltipMapping, CalendarPickerButtonState.WhiteOnFill),
                    new CalendarPickerButtonViewModel("A", true, _stateToggleMapping, _stateTooltipMapping, CalendarPickerButtonState.GreyOnMidGrey) },
                new CalendarPickerButtonViewModel[] {
                    new CalendarPickerButtonViewModel("N", true, _stateToggleMapping, _stateTooltipMapping, CalendarPickerButtonState.GreyOnGreen),
                    new CalendarPickerButtonViewModel("O", true, _stateToggleMapping, _stateTooltipMapping, CalendarPickerButtonState.BlackOnFill),
                    new CalendarPickerButtonViewModel(" ", false, _stateToggleMapping, _stateTooltipMapping),
                    new CalendarPickerButtonViewModel("D", true, _stateToggleMapping, _stateTooltipMapping, CalendarPickerButtonState.GreyOnWhite),
                    new CalendarPickerButtonViewModel("A", true, _stateToggleMapping, _stateTooltipMapping, CalendarPickerButtonState.BlackOnWhite),
                    new CalendarPickerButtonViewModel("T", true, _stateToggleMapping, _stateTooltipMapping, CalendarPickerButtonState.WhiteOnFill),
                    new CalendarPickerButtonViewModel("A", true, _stateToggleMapping, _stateTooltipMapping, CalendarPickerButtonState.GreyOnMidGrey) },
                new CalendarPickerButtonViewModel[] {
                    new CalendarPickerButtonViewModel("N", true, _stateToggleMapping, _stateTooltipMapping, CalendarPickerButtonState.GreyOnGreen),
                    new CalendarPickerButtonViewModel("O", true, _stateToggleMapping, _stateTooltipMapping, CalendarPickerButtonState.BlackOnFill),
                    new CalendarPickerButtonViewModel(" ", false, _stateToggleMapping, _stateTooltipMapping),
                    new CalendarPickerButtonViewModel("D", true, _stateToggleMapping, _stateTooltipMapping, CalendarPickerButtonState.GreyOnWhite),
                    new CalendarPickerButtonViewModel("A", true, _stateToggleMapping, _stateTooltipMapping, CalendarPickerButtonState.BlackOnWhite),
                    new CalendarPickerButtonViewModel("T", true, _stateToggleMapping, _stateTooltipMapping, CalendarPickerButtonState.WhiteOnFill),
                    new CalendarPickerButtonViewModel("A", true, _stateToggleMapping, _stateTooltipMapping, CalendarPickerButtonState.GreyOnMidGrey) },
                new CalendarPickerButtonViewModel[] {
                    new CalendarPickerButtonViewModel("N", true, _stateToggleMapping, _stateTooltipMapping, CalendarPickerButtonState.GreyOnGreen),
                    new CalendarPickerButtonViewModel("O", true, _stateToggleMapping, _stateTooltipMapping, CalendarPickerButtonState.BlackOnFill),
                    new CalendarPickerButtonViewModel(" ", false, _stateToggleMapping, _stateTooltipMapping),
                    new CalendarPickerButtonViewModel("D", true, _stateToggleMapping, _stateTooltipMapping, CalendarPickerButtonState.GreyOnWhite),
                    new CalendarPickerButtonViewModel("A", true, _stateToggleMapping, _stateTooltipMapping, CalendarPickerButtonState.BlackOnWhite),
                    new CalendarPickerButtonViewModel("T", true, _stateToggleMapping, _stateTooltipMapping, CalendarPickerButtonState.WhiteOnFill),
                    new CalendarPickerButtonViewModel("A", true, _stateToggleMapping, _stateTooltipMapping, CalendarPickerButtonState.GreyOnMidGrey) },
                new CalendarPickerButtonViewModel[] {
                    new CalendarPickerButtonViewModel("N", true, _stateToggleMapping, _stateTooltipMapping, CalendarPickerButtonState.GreyOnGreen),
                    new CalendarPickerButtonViewModel("O", true, _stateToggleMapping, _stateTooltipMapping, CalendarPickerButtonState.BlackOnFill),
                    new CalendarPickerButtonViewModel(" ", false, _stateToggleMapping, _stateTooltipMapping),
                    new CalendarPickerButtonViewModel("D", true, _stateToggleMapping, _stateTooltipMapping, CalendarPickerButtonState.GreyOnWhite),
                    new CalendarPickerButtonViewModel("A", true, _stateToggleMapping, _stateTooltipMapping, CalendarPickerButtonState.BlackOnWhite),
                    new CalendarPickerButtonViewModel("T", true, _stateToggleMapping, _stateTooltipMapping, CalendarPickerButtonState.WhiteOnFill),
                    new CalendarPickerButtonViewModel("A", true, _stateToggleMapping, _stateTooltipMapping, CalendarPickerButtonState.GreyOnMidGrey) },
            };

            if (!_dateStates.Any()) // dev mode probably, blank dt for initialization
            {
                Buttons = buttons;

                return;
            }

            // The first key stands for the month. The loop below expects the keys to run one per
            // day from the 1st, because each label comes from the key's position in the list, not
            // from its Day.
            DateTime firstOfMonth = _dateStates.First().Key;

            DayOfWeek firstDayOfWeekInMonth = firstOfMonth.Day == 1 ? firstOfMonth.Date.DayOfWeek : firstOfMonth.Date.AddDays(firstOfMonth.Date.Day * -1).DayOfWeek;

            // Column of the month's first cell. For example, a month starting on a Wednesday gives
            // 2, so columns 0 and 1 of row 0 stay hidden.
            int indexOfFirstDayRelativeToCalendarGrid = ConvertDayOfWeekToGridRef(firstDayOfWeekInMonth);

            // Marks where trailing padding starts. Six rows are always enough: the worst case, a
            // 31-day month starting on Sunday, uses 6 + 31 = 37 of the 42 cells.
            int daysInMonth = DateTime.DaysInMonth(firstOfMonth.Year, firstOfMonth.Month);

            // The two flags split the grid into three runs: leading padding until the first-day
            // column is reached in row 0, then the month's days, then trailing padding. Each flag
            // changes only once.
            bool clearingForStartOfGrid = true;
            bool clearingForEndOfGrid = false;

            // Index into _dateStates of the next date to place, which also counts the cells filled
            // so far.
            int dateStatePointer = 0;

            for (int row = 0; row < buttons.Length; row++)
            {
                for (int column = 0; column < buttons[row].Length; column++)
                {
                    if (clearingForStartOfGrid && indexOfFirstDayRelativeToCalendarGrid == column)
                    {
                        clearingForStartOfGrid = false;
                    }

                    // Checked before the cell is filled. For a 30-day month starting on Monday,
                    // flat cell 30 is the first hidden one, and cells 30 to 41 all stay hidden.
                    if (!clearingForStartOfGrid && dateStatePointer == daysInMonth)
                    {
                        clearingForEndOfGrid = true;
                    }

                    CalendarPickerButtonViewModel currentButton = buttons[row][column];

                    // Every cell is first reset to blank, GreyOnMidGrey and undated, which is what
                    // padding cells keep. If _dateStates has fewer entries than the month has
                    // days, the cells after the last entry stay visible but blank and undated.
                    currentButton.Text = string.Empty;
                    currentButton.HardSetState(CalendarPickerButtonState.GreyOnMidGrey);
                    currentButton.DateTime = null;
                    currentButton.IsVisible = !clearingForStartOfGrid && !clearingForEndOfGrid;

                    // Fills the cell from the next date: its state, a 1-based label from its
                    // position (pointer 0 shows "1"), and its key.
                    if (!clearingForStartOfGrid && !clearingForEndOfGrid && dateStatePointer < _dateStates.Count && !clearingForStartOfGrid)
                    {
                        currentButton.HardSetState(_dateStates.GetValueAtIndex(dateStatePointer));
                        currentButton.Text = (dateStatePointer + 1).ToString();
                        currentButton.DateTime = _dateStates.GetKeyAtIndex(dateStatePointer);

                        dateStatePointer++;
                    }
                }
            }

            // Assigned once at the end, so ButtonsFlat is rebuilt from the finished grid.
            Buttons = buttons;
        }

        /// <summary>
        /// Copies the grid row by row into a new list. Because a new list is assigned rather than
        /// the old one edited, the property sees a different reference and raises its change
        /// notification.
        /// </summary>
        private void UpdateButtonsFlat()
        {
            List<CalendarPickerButtonViewModel> newButtonsFlat = new List<CalendarPickerButtonViewModel>();

            foreach (CalendarPickerButtonViewModel[] buttonRow in Buttons)
            {
                foreach (CalendarPickerButtonViewModel button in buttonRow)
                {
                    newButtonsFlat.Add(button);
                }
            }

            ButtonsFlat = newButtonsFlat;
        }

        /// <summary>
        /// Calls Toggle on each button whose State equals target at the moment that button is
        /// reached. Padding cells also hold GreyOnMidGrey, so that target reaches them too. The
        /// method is virtual, so a subclass may replace it.
        /// </summary>
        public virtual void ToggleAtState(CalendarPickerButtonState target)
        {
            foreach (CalendarPickerButtonViewModel button in ButtonsFlat)
            {
                if (button.State == target)
                {
                    button.Toggle();
                }
            }
        }

        /// <summary>
        /// Calls Reset on every cell, padding included. What a reset sets is decided by
        /// CalendarPickerButtonViewModel.
        /// </summary>
        public virtual void ResetAll()
        {
            foreach (CalendarPickerButtonViewModel button in ButtonsFlat)
            {
                button.Reset();
            }
        }

        /// <summary>
        /// Builds a new list from the cells that carry a date, using each button's current State,
        /// so toggles made since the grid was built are included. Padding and blank cells are
        /// skipped because their DateTime is null. The result is a separate list from _dateStates.
        /// </summary>
        public SortedList<DateTime, CalendarPickerButtonState> GetState()
        {
            SortedList<DateTime, CalendarPickerButtonState> state = new SortedList<DateTime, CalendarPickerButtonState>();

            for (int row = 0; row < Buttons.Length; row++)
            {
                for (int column = 0; column < Buttons[row].Length; column++)
                {
                    CalendarPickerButtonViewModel currentButton = Buttons[row][column];

                    if (currentButton.DateTime.HasValue)
                    {
                        state.Add(currentButton.DateTime.Value, currentButton.State);
                    }
                }
            }

            return state;
        }

        /// <summary>
        /// Replaces the date list and rebuilds the grid with new buttons, so anything held on the
        /// old buttons is dropped. An empty list leaves Name unchanged and shows the placeholder
        /// grid, and a null list fails in SetName.
        /// </summary>
        public void SetFullState(SortedList<DateTime, CalendarPickerButtonState> state)
        {
            _dateStates = state;
            SetName();
            InitialiseButtons();
        }

        // 0 = Mon, 6 = Sun
        private int ConvertDayOfWeekToGridRef(DayOfWeek day)
        {
            // Turns the Sunday-first DayOfWeek into a Monday-first column. For example, Thursday
            // (4) gives 3 and Sunday (0) gives 6.
            switch (day)
            {
                case DayOfWeek.Sunday:
                    return 6;
                case DayOfWeek.Monday:
                    return 0;
                case DayOfWeek.Tuesday:
                    return 1;
                case DayOfWeek.Wednesday:
                    return 2;
                case DayOfWeek.Thursday:
                    return 3;
                case DayOfWeek.Friday:
                    return 4;
                case DayOfWeek.Saturday:
                    return 5;
                // Only a value outside the seven named days reaches here; it is mapped to column
                // 0.
                default:
                    return 0;
            }
        }
    }

    /// <summary>
    /// Parameterless subclass that passes empty collections, so construction takes the no-dates
    /// branch: the grid shows the fixed placeholder cells and Name stays null.
    /// </summary>
    internal class CalendarPickerViewModelDT : CalendarPickerViewModel
    {
        public CalendarPickerViewModelDT() : base(new SortedList<DateTime, CalendarPickerButtonState>(),
                                                  new Dictionary<CalendarPickerButtonState, CalendarPickerButtonState>(),
                                                  new Dictionary<CalendarPickerButtonState, string>())
        {
        }
    }
}
