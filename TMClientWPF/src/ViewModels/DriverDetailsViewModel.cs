/*
 * Holds four driver strings, name, card number, preferred language and DriverDoB, which the
 * toolkit's source generator turns into change-notifying properties.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace TMClientWPF.ViewModels
{
    public partial class DriverDetailsViewModel : ObservableObject
    {
        #region Properties

        [ObservableProperty]
        private string _name;

        [ObservableProperty]
        private string _cardNumber;

        [ObservableProperty]
        private string _preferredLanguage;

        [ObservableProperty]
        private string _driverDoB;
        #endregion

        public DriverDetailsViewModel() { }
    }
}
