/*
 * Builds a sample driver card reader view model whose only non-null constructor argument is an
 * employment map filled with fixed data: two agencies, two sites and two contracts, with the first
 * of each selected, plus calendars for March and April 2025. Every day in both calendars starts in
 * the BlackOnWhite state. Each calendar is built with its own toggle mapping and tooltip mapping,
 * produced by fresh calls that return identical contents, so neither calendar shares a dictionary
 * instance with the other.
 */
using System.Windows;

namespace TMClientWPF.ViewModels
{
    internal class DriverCardReaderViewModelDT : DriverCardReaderViewModel
    {
        /// <summary>
        /// Every base argument except the third is null, so the employment map is the only
        /// populated part of this instance.
        /// </summary>
        public DriverCardReaderViewModelDT() : base(null, null, GetEMViewModel(), null, null,
            null, null, null, null, null, null, null)
        { }

        /// <summary>
        /// Internal and static, so other code in the assembly can get the same sample employment
        /// map without constructing a reader view model.
        /// </summary>
        internal static EmploymentMapViewModel GetEMViewModel()
        {
            // Each entry pairs a display name with an integer, 1 and 2 here, matching the number
            // in the name.
            var agencies = new List<AgencyViewModel>
            {
                new("Agency 1", 1),
                new("Agency 2", 2)
            };
            var sites = new List<SiteViewModel>
            {
                new("Site 1", 1),
                new("Site 2", 2)
            };
            var contracts = new List<ContractViewModel>
            {
                new("Contract 1", 1),
                new("Contract 2", 2)
            };

            // Each Selected property is set to element 0 of its own list, so the selection is the
            // same object instance that the list holds, and a reference comparison against the
            // list finds it.
            var viewModel = new EmploymentMapViewModelDT
            {
                Title = "Employment Map Title",
                Guide = "Employment Map Guide Text",
                Subtitle = "Doe, Jane · mark the days this driver worked for you so the server can reconcile the card data",
                PeriodLabel = "Mar – Apr 2025",
                LeftMonthName = "March 2025",
                RightMonthName = "April 2025",
                Agencies = agencies,
                SelectedAgency = agencies[0],
                Sites = sites,
                SelectedSite = sites[0],
                Contracts = contracts,
                SelectedContract = contracts[0],
                MonthLeft = GetMonthLeft(),
                MonthRight = GetMonthRight()
            };

            return viewModel;
        }

        /// <summary>
        /// Lists all 31 days of March 2025, from the 1st to the 31st, each in the BlackOnWhite
        /// state.
        /// </summary>
        private static CalendarPickerViewModel GetMonthLeft()
        {
            // SortedList keeps its keys in ascending date order whatever order they are added in;
            // the collection initializer calls Add for each entry, which throws ArgumentException
            // if a date appears twice.
            var viewModel = new CalendarPickerViewModel(
                new SortedList<DateTime, CalendarPickerButtonState>
                {
                    { new DateTime(2025, 3, 1), CalendarPickerButtonState.BlackOnWhite },
                    { new DateTime(2025, 3, 2), CalendarPickerButtonState.BlackOnWhite },
                    { new DateTime(2025, 3, 3), CalendarPickerButtonState.BlackOnWhite },
                    { new DateTime(2025, 3, 4), CalendarPickerButtonState.BlackOnWhite },
                    { new DateTime(2025, 3, 5), CalendarPickerButtonState.BlackOnWhite },
                    { new DateTime(2025, 3, 6), CalendarPickerButtonState.BlackOnWhite },
                    { new DateTime(2025, 3, 7), CalendarPickerButtonState.BlackOnWhite },
                    { new DateTime(2025, 3, 8), CalendarPickerButtonState.BlackOnWhite },
                    { new DateTime(2025, 3, 9), CalendarPickerButtonState.BlackOnWhite },
                    { new DateTime(2025, 3, 10), CalendarPickerButtonState.BlackOnWhite },
                    { new DateTime(2025, 3, 11), CalendarPickerButtonState.BlackOnWhite },
                    { new DateTime(2025, 3, 12), CalendarPickerButtonState.BlackOnWhite },
                    { new DateTime(2025, 3, 13), CalendarPickerButtonState.BlackOnWhite },
                    { new DateTime(2025, 3, 14), CalendarPickerButtonState.BlackOnWhite },
                    { new DateTime(2025, 3, 15), CalendarPickerButtonState.BlackOnWhite },
                    { new DateTime(2025, 3, 16), CalendarPickerButtonState.BlackOnWhite },
                    { new DateTime(2025, 3, 17), CalendarPickerButtonState.BlackOnWhite },
                    { new DateTime(2025, 3, 18), CalendarPickerButtonState.BlackOnWhite },
                    { new DateTime(2025, 3, 19), CalendarPickerButtonState.BlackOnWhite },
                    { new DateTime(2025, 3, 20), CalendarPickerButtonState.BlackOnWhite },
                    { new DateTime(2025, 3, 21), CalendarPickerButtonState.BlackOnWhite },
                    { new DateTime(2025, 3, 22), CalendarPickerButtonState.BlackOnWhite },
                    { new DateTime(2025, 3, 23), CalendarPickerButtonState.BlackOnWhite },
                    { new DateTime(2025, 3, 24), CalendarPickerButtonState.BlackOnWhite },
                    { new DateTime(2025, 3, 25), CalendarPickerButtonState.BlackOnWhite },
                    { new DateTime(2025, 3, 26), CalendarPickerButtonState.BlackOnWhite },
                    { new DateTime(2025, 3, 27), CalendarPickerButtonState.BlackOnWhite },
                    { new DateTime(2025, 3, 28), CalendarPickerButtonState.BlackOnWhite },
                    { new DateTime(2025, 3, 29), CalendarPickerButtonState.BlackOnWhite },
                    { new DateTime(2025, 3, 30), CalendarPickerButtonState.BlackOnWhite },
                    { new DateTime(2025, 3, 31), CalendarPickerButtonState.BlackOnWhite }
                },
                GetStateToggleMapping(),
                GetStateTooltipMapping()
            );

            return viewModel;
        }

        /// <summary>
        /// Same shape as GetMonthLeft but for the 30 days of April 2025, again all BlackOnWhite.
        /// </summary>
        private static CalendarPickerViewModel GetMonthRight()
        {
            var viewModel = new CalendarPickerViewModel(
                new SortedList<DateTime, CalendarPickerButtonState>
                {
                    { new DateTime(2025, 4, 1), CalendarPickerButtonState.BlackOnWhite },
                    { new DateTime(2025, 4, 2), CalendarPickerButtonState.BlackOnWhite },
                    { new DateTime(2025, 4, 3), CalendarPickerButtonState.BlackOnWhite },
                    { new DateTime(2025, 4, 4), CalendarPickerButtonState.BlackOnWhite },
                    { new DateTime(2025, 4, 5), CalendarPickerButtonState.BlackOnWhite },
                    { new DateTime(2025, 4, 6), CalendarPickerButtonState.BlackOnWhite },
                    { new DateTime(2025, 4, 7), CalendarPickerButtonState.BlackOnWhite },
                    { new DateTime(2025, 4, 8), CalendarPickerButtonState.BlackOnWhite },
                    { new DateTime(2025, 4, 9), CalendarPickerButtonState.BlackOnWhite },
                    { new DateTime(2025, 4, 10), CalendarPickerButtonState.BlackOnWhite },
                    { new DateTime(2025, 4, 11), CalendarPickerButtonState.BlackOnWhite },
                    { new DateTime(2025, 4, 12), CalendarPickerButtonState.BlackOnWhite },
                    { new DateTime(2025, 4, 13), CalendarPickerButtonState.BlackOnWhite },
                    { new DateTime(2025, 4, 14), CalendarPickerButtonState.BlackOnWhite },
                    { new DateTime(2025, 4, 15), CalendarPickerButtonState.BlackOnWhite },
                    { new DateTime(2025, 4, 16), CalendarPickerButtonState.BlackOnWhite },
                    { new DateTime(2025, 4, 17), CalendarPickerButtonState.BlackOnWhite },
                    { new DateTime(2025, 4, 18), CalendarPickerButtonState.BlackOnWhite },
                    { new DateTime(2025, 4, 19), CalendarPickerButtonState.BlackOnWhite },
                    { new DateTime(2025, 4, 20), CalendarPickerButtonState.BlackOnWhite },
                    { new DateTime(2025, 4, 21), CalendarPickerButtonState.BlackOnWhite },
                    { new DateTime(2025, 4, 22), CalendarPickerButtonState.BlackOnWhite },
                    { new DateTime(2025, 4, 23), CalendarPickerButtonState.BlackOnWhite },
                    { new DateTime(2025, 4, 24), CalendarPickerButtonState.BlackOnWhite },
                    { new DateTime(2025, 4, 25), CalendarPickerButtonState.BlackOnWhite },
                    { new DateTime(2025, 4, 26), CalendarPickerButtonState.BlackOnWhite },
                    { new DateTime(2025, 4, 27), CalendarPickerButtonState.BlackOnWhite },
                    { new DateTime(2025, 4, 28), CalendarPickerButtonState.BlackOnWhite },
                    { new DateTime(2025, 4, 29), CalendarPickerButtonState.BlackOnWhite },
                    { new DateTime(2025, 4, 30), CalendarPickerButtonState.BlackOnWhite }
                },
                GetStateToggleMapping(),
                GetStateTooltipMapping()
            );

            return viewModel;
        }


        /// <summary>
        /// Maps each of the eight states to a follow-on state. BlackOnWhite and BlackOnFill map to
        /// each other, WhiteOnFill maps to BlackOnWhite, and the other five states map to
        /// themselves. So a day looked up twice from BlackOnWhite ends up back at BlackOnWhite,
        /// while a GreyOnGreen day stays GreyOnGreen.
        /// </summary>
        private static Dictionary<CalendarPickerButtonState, CalendarPickerButtonState> GetStateToggleMapping()
        {
            return new Dictionary<CalendarPickerButtonState, CalendarPickerButtonState>
            {
                { CalendarPickerButtonState.BlackOnWhite, CalendarPickerButtonState.BlackOnFill },
                { CalendarPickerButtonState.BlackOnFill, CalendarPickerButtonState.BlackOnWhite },
                { CalendarPickerButtonState.GreyOnMidGrey, CalendarPickerButtonState.GreyOnMidGrey },
                { CalendarPickerButtonState.GreyOnWhite, CalendarPickerButtonState.GreyOnWhite },
                { CalendarPickerButtonState.GreyOnGreen, CalendarPickerButtonState.GreyOnGreen },
                { CalendarPickerButtonState.GreyOnRed, CalendarPickerButtonState.GreyOnRed },
                { CalendarPickerButtonState.WhiteOnFill, CalendarPickerButtonState.BlackOnWhite },
                { CalendarPickerButtonState.Magenta, CalendarPickerButtonState.Magenta }
            };
        }

        /// <summary>
        /// Gives one tooltip text per state, covering the same eight keys as the toggle mapping, so
        /// any state reachable through that mapping also has a tooltip here.
        /// </summary>
        private static Dictionary<CalendarPickerButtonState, string> GetStateTooltipMapping()
        {
            return new Dictionary<CalendarPickerButtonState, string>
            {
                { CalendarPickerButtonState.GreyOnGreen, "Already marked as employed" },
                { CalendarPickerButtonState.GreyOnRed, "Already marked as NOT employed" },
                { CalendarPickerButtonState.BlackOnFill, "Newly selected employment" },
                { CalendarPickerButtonState.GreyOnWhite, "No activities" },
                { CalendarPickerButtonState.BlackOnWhite, "Activities on this day" },
                { CalendarPickerButtonState.WhiteOnFill, "Employed - Vehicle match" },
                { CalendarPickerButtonState.GreyOnMidGrey, "Out of scope" },
                { CalendarPickerButtonState.Magenta, "DEBUG" }
            };
        }
    }
}
