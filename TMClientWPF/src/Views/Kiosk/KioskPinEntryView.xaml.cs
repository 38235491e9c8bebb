/*
 * Takes its view model through the constructor and sets it as the data context before loading the
 * markup.
 */
using System.Windows.Controls;
using TMClientWPF.ViewModels.Kiosk;

namespace TMClientWPF.Views.Kiosk
{
    public partial class KioskPinEntryView : UserControl
    {
        public KioskPinEntryView(KioskPinEntryViewModel viewModel)
        {
            DataContext = viewModel;
            InitializeComponent();
        }
    }
}
