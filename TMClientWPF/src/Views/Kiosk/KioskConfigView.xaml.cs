/*
 * Hosts the configuration screen, binding its main view model to the whole control and a second
 * view model to the attempts panel.
 */
using System.Windows.Controls;
using TMClientWPF.ViewModels.Kiosk;

namespace TMClientWPF.Views.Kiosk;

public partial class KioskConfigView : UserControl
{
    public KioskConfigView(KioskConfigViewModel viewModel, KioskRegisterAttemptsViewModel attemptsViewModel)
    {
        DataContext = viewModel;
        InitializeComponent();
        // Must follow InitializeComponent, because AttemptsPanel exists only after the XAML loads;
        // it overrides the inherited DataContext for that subtree.
        AttemptsPanel.DataContext = attemptsViewModel;
    }
}
