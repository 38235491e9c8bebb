/*
 * Parameterless subclass building a hidden, textless cell with no tables, starting in WhiteOnFill.
 */
namespace TMClientWPF.ViewModels;

    class CalendarPickerButtonViewModelDT : CalendarPickerButtonViewModel
    {
        public CalendarPickerButtonViewModelDT() : base(null, false, null, null, CalendarPickerButtonState.WhiteOnFill, null)
        {
        }
    }
