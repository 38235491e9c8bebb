/*
 * Binds the injected view model as the data context before loading the markup, so this screen's
 * bindings resolve against it.
 */
using System.Windows.Controls;
using TMClientWPF.ViewModels.Kiosk;

namespace TMClientWPF.Views.Kiosk
{
    public partial class KioskVisitorPlusOneView : UserControl
    {
        public KioskVisitorPlusOneView(KioskVisitorPlusOneViewModel viewModel)
        {
            DataContext = viewModel;
            InitializeComponent();
        }
    }
}
