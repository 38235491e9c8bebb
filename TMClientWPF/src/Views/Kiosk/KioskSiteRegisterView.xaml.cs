/*
 * Sets the constructor's view model as the data context, then loads the markup that binds against
 * it.
 */
using System.Windows.Controls;
using TMClientWPF.ViewModels.Kiosk;

namespace TMClientWPF.Views.Kiosk
{
    public partial class KioskSiteRegisterView : UserControl
    {
        public KioskSiteRegisterView(KioskSiteRegisterViewModel viewModel)
        {
            DataContext = viewModel;
            InitializeComponent();
        }
    }
}
