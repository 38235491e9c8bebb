/*
 * Hosts the single application window, which shows one page at a time and reacts to messages from
 * the view models. The constructor takes the view model and one instance of each page, registers
 * for alert and confirmation messages, and opens on the login page. After that, navigation
 * messages pick a page from the list by its type and swap it into WindowContent. A confirmation
 * dialog replies with an AlertConfirmationMessage that carries back the request's identifier. Each
 * message handler does its work through Dispatcher.Invoke, so a message sent from another thread
 * still touches the window on its own thread.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Shell;
using CommunityToolkit.Mvvm.Messaging;
using TMClientWPF.ViewModels;
using TMClientWPF.Messages;
using TMClientWPF.Views;
using TMClientWPF.Service;

namespace TMClientWPF
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Each page is built once and then reused, so returning to a page shows the same instance
        /// as before.
        /// </summary>
        private readonly List<UserControl> _pages;

        private LoginView LoginView { get; set; }

        public MainWindow(
            MainWindowViewModel viewModel,
            HomeView homeView,
            DriverCardReaderView driverCardReaderView,
            VUReaderView vuReaderView,
            DigiVuReaderView digiVuReaderView,
            DisplayImagesView displayImagesView,
            LoginView loginView,
            AboutView aboutView,
            SettingsView settingsView)
        {
            DataContext = viewModel;
            WeakReferenceMessenger.Default.Register<DisplayAlertMessage>(this, DisplayAlert);
            WeakReferenceMessenger.Default.Register<DisplayConfirmationMessage>(this, DisplayConfirmation);
            InitializeComponent();
            StateChanged += MainWindowStateChangeRaised;
            LoginView = loginView;
            _pages = new List<UserControl>
            {
                homeView, driverCardReaderView, vuReaderView,
                digiVuReaderView, displayImagesView, loginView, aboutView, settingsView
            };
            // The window always opens on the login page, before any navigation message can arrive.
            SetContent(loginView);
            WeakReferenceMessenger.Default.Register<NavigationMessage>(this, HandleNavigationRequest);
        }

        /// <summary>
        /// Each case depends on the list holding exactly one page of that type, because Single
        /// throws otherwise. A target with no case leaves the current page in place.
        /// </summary>
        void HandleNavigationRequest(object recipient, NavigationMessage message) => Dispatcher.Invoke(() =>
        {
            switch (message.Target)
            {
                case NavigationPage.Home: SetContent(_pages.Single(t => t is HomeView)); break;
                case NavigationPage.DriverCardReader: SetContent(_pages.Single(t => t is DriverCardReaderView)); break;
                case NavigationPage.VUReader: SetContent(_pages.Single(t => t is VUReaderView)); break;
                case NavigationPage.DigiVuReader: SetContent(_pages.Single(t => t is DigiVuReaderView)); break;
                case NavigationPage.UploadsManager: SetContent(_pages.Single(t => t is DisplayImagesView)); break;
                case NavigationPage.Login: SetContent(_pages.Single(t => t is LoginView)); break;
                case NavigationPage.About: SetContent(_pages.Single(t => t is AboutView)); break;
                case NavigationPage.Settings: SetContent(_pages.Single(t => t is SettingsView)); break;
            }
        });

        private void SetContent(UserControl control)
        {
            // Clearing first means that sending the current page's target again still goes through
            // two real Content changes, rather than setting a value that has not changed.
            WindowContent.Content = null;
            WindowContent.Content = control;
        }

        void DisplayConfirmation(object recipient, DisplayConfirmationMessage message) => Dispatcher.Invoke(() =>
        {
            // This call blocks until the user answers, and the dialog is owned by this window.
            var result = MessageBox.Show(this, message.Message, message.Title, MessageBoxButton.YesNo);
            var confirmed = false;
            // Yes or OK counts as confirmed, and any other result sends false.
            switch (result)
            {
                case MessageBoxResult.OK:
                case MessageBoxResult.Yes:
                    confirmed = true;
                    break;

                case MessageBoxResult.No:
                case MessageBoxResult.Cancel:
                case MessageBoxResult.None:
                    confirmed = false;
                    break;
            }
            // The request's identifier goes back with the answer so the requester can tell which
            // request it answers.
            WeakReferenceMessenger.Default.Send(new AlertConfirmationMessage(message.UniqueIdentifier, confirmed));
        });


        void DisplayAlert(object recipient, DisplayAlertMessage message) => Dispatcher.Invoke(() =>
            {
                MessageBox.Show(this, message.Message, message.Title, MessageBoxButton.OK);
            });

        private void MainWindowStateChangeRaised(object? sender, EventArgs e)
        {
            if (WindowState == WindowState.Maximized)
            {
                // Change border size when window is maximized
                MainWindowBorder.BorderThickness = new Thickness(8);
                // Only one of Restore and Maximize is visible at a time, matching the current
                // window state.
                RestoreButton.Visibility = Visibility.Visible;
                MaximizeButton.Visibility = Visibility.Hidden;
            }
            else
            {
                MainWindowBorder.BorderThickness = new Thickness(0);
                RestoreButton.Visibility = Visibility.Hidden;
                MaximizeButton.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Reports every command routed here as executable.
        /// </summary>
        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        { e.CanExecute = true; }

        // These Events give the three buttons top-right their functionality
        private void CommandBinding_Executed_Minimize(object sender, ExecutedRoutedEventArgs e) { SystemCommands.MinimizeWindow(this); }
        private void CommandBinding_Executed_Maximize(object sender, ExecutedRoutedEventArgs e) { SystemCommands.MaximizeWindow(this); }
        private void CommandBinding_Executed_Restore(object sender, ExecutedRoutedEventArgs e) { SystemCommands.RestoreWindow(this); }
        private void CommandBinding_Executed_Close(object sender, ExecutedRoutedEventArgs e) { SystemCommands.CloseWindow(this); }

        /// <summary>
        /// Passes the session id and hash to LoginMessage recipients; this window does not register
        /// for that message itself.
        /// </summary>
        internal void HandleLoginSuccess(string sessionId, string hash) =>
            WeakReferenceMessenger.Default.Send(new LoginMessage(sessionId, hash));
    }
}
