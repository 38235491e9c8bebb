/*
 * Shows the logout screen and tells its view model it was navigated to under the "logout" key
 * whenever the control loads.
 */
using System.Windows;
using System.Windows.Controls;
using TMClientWPF.ViewModels;

namespace TMClientWPF.Views;

/// <summary>
/// Interaction logic for LogoutView.xaml
/// </summary>
public partial class LogoutView : UserControl
{
    /// <summary>
    /// Typed as the base view model, so callers see only the shared navigation members.
    /// </summary>
    public BaseViewModel ViewModel { get; }

    public LogoutView(LogoutViewModel viewModel)
    {
        DataContext = viewModel;
        ViewModel = viewModel;

        InitializeComponent();

        // Loaded can fire again whenever the control re-enters the visual tree, so OnNavigatedTo
        // may run more than once per instance.
        Loaded += OnNavigatedTo;
    }

    private void OnNavigatedTo(object sender, RoutedEventArgs? args)
    {
        ViewModel.OnNavigatedTo("logout");
    }
}
