/*
 * Hosts the go-to-website page, calling OnNavigatedTo with "gotowebsite" on each Loaded. Unlike
 * the adaptive pages, it reports only arrival and has no breakpoint handling.
 */
using System.Windows;
using System.Windows.Controls;
using TMClientWPF.ViewModels;

namespace TMClientWPF.Views
{
    /// <summary>
    /// Interaction logic for GoToWebsiteView.xaml
    /// </summary>
    public partial class GoToWebsiteView : UserControl
    {
        public GoToWebsiteView(GoToWebsiteViewModel viewModel)
        {
            DataContext = viewModel;
            ViewModel = viewModel;
            InitializeComponent();
            Loaded += OnNavigatedTo;
        }

        public BaseViewModel ViewModel { get; }

        private void OnNavigatedTo(object sender, RoutedEventArgs args) => ViewModel.OnNavigatedTo("gotowebsite");
    }
}
