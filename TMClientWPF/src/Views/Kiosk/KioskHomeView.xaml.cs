/*
 * Hosts the home screen, taking its view model through the constructor and binding it before
 * loading XAML.
 */
using System.Windows.Controls;
using TMClientWPF.ViewModels.Kiosk;

namespace TMClientWPF.Views.Kiosk;

public partial class KioskHomeView : UserControl
{
    public KioskHomeView(KioskHomeViewModel viewModel)
    {
        DataContext = viewModel;
        InitializeComponent();
    }
}
