/*
 * Shows the settings page by giving its view model and the "settings" key to the adaptive page
 * base, which handles the shared page wiring.
 */
using System.Windows.Controls;

namespace TMClientWPF.Views
{
    /// <summary>
    /// Interaction logic for SettingsView.xaml
    /// </summary>
    public partial class SettingsView : AdaptivePageView
    {
        public SettingsView(ViewModels.SettingsViewModel viewModel) : base(viewModel, "settings")
        {
            InitializeComponent();
        }
    }
}
