/*
 * Hosts the login form bound to LoginViewModel. It has no page key or breakpoints, and MainWindow
 * shows it first.
 */
using System.Buffers.Text;
using System.Windows;
using System.Windows.Controls;
using CommunityToolkit.Mvvm.Messaging;
using TMClientWPF.ViewModels;

namespace TMClientWPF.Views
{
    /// <summary>
    /// Interaction logic for LoginView.xaml
    /// </summary>
    public partial class LoginView : UserControl
    {
        public LoginView(LoginViewModel viewModel)
        {
            DataContext = viewModel;
            InitializeComponent();
        }
    }
}
