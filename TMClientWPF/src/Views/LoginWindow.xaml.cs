/*
 * Runs the web sign-in inside a borderless window with an embedded WebView2 browser. Once the
 * window has rendered, it builds a WebView2 environment from the default browser's executable and
 * profile paths, turns off dev tools and context menus, and opens the configured login URL. Every
 * navigation start is checked for a sign-in completion redirect. When the redirect carries a
 * session id, that id and the hash are broadcast as a LoginMessage through the weak-reference
 * messenger and the window closes. A loading panel is shown when each navigation starts and hidden
 * when it completes, and custom title-bar commands drive minimize, maximize, restore and close.
 */
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Logging;
using Microsoft.Web.WebView2.Core;
using System;
using System.ComponentModel.DataAnnotations;
using System.Text.Json;
using System.Web;
using System.Windows;
using System.Windows.Input;
using TMClientWPF.Messages;
using TMClientWPF.Service;

namespace TMClientWPF.Views
{
    public partial class LoginWindow : Window
    {
        private readonly IDirectoryService _directoryService;
        private readonly IConfigurationService _configurationService;
        private readonly ILoggingService _logger;
        private readonly IBrowserService _browserService;

        public LoginWindow(
            IDirectoryService directoryService, 
            IConfigurationService configurationService, 
            ILoggingService logger,
            IBrowserService browserService)
        {
            _directoryService = directoryService;
            _configurationService = configurationService;
            _logger = logger;
            _browserService = browserService;

            InitializeComponent();
        }

        private void WebView_NavigationStarting(object sender, CoreWebView2NavigationStartingEventArgs e)
        {
            // Parsing the raw navigation string lets the host, scheme and query be compared as
            // parts instead of as text.
            var uri = new Uri(e.Uri);

            // Only the configured login host or the client's own tmclient-desktop://auth redirect
            // counts, with "complete-signin" anywhere in the path or query.
            if ((string.Equals(uri.Host, new Uri(_configurationService.GetLoginUrl()).Host, StringComparison.OrdinalIgnoreCase)
                    || uri.Scheme == "tmclient-desktop" && uri.Host == "auth")
                && uri.PathAndQuery.Contains("complete-signin"))
            {
                // For a query such as "?sid=abc&hash=xyz", session becomes "abc" and hash becomes
                // "xyz". A key missing from the query yields null.
                var parsedQuery = HttpUtility.ParseQueryString(uri.Query);
                var session = parsedQuery["sid"];
                var hash = parsedQuery["hash"];
                _logger.Log(LogLevel.Information, "Logged in.");

                // With no sid, the window stays open and the navigation goes on normally. The hash
                // is forwarded even when it is null.
                if (!string.IsNullOrEmpty(session))
                {
                    WeakReferenceMessenger.Default.Send(new LoginMessage(session, hash));
                    Close();
                }
            }

            // Runs for every navigation, including the matched redirect. NavigationCompleted hides
            // the panel again.
            LoadingPanel.Visibility = Visibility.Visible;
        }

        private void WebView_NavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            LoadingPanel.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// An async void override, so awaited failures are not returned to any caller. CoreWebView2
        /// is usable only after EnsureCoreWebView2Async completes, which is why the settings come
        /// after it.
        /// </summary>
        protected async override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);

            var browserInfo = _browserService.GetDefaultBrowser();
            var environment = await CoreWebView2Environment.CreateAsync(browserInfo.ExecutablePath, browserInfo.UserDataPath);
            await WebView.EnsureCoreWebView2Async(environment);
            WebView.CoreWebView2.Settings.AreDevToolsEnabled = false;
            WebView.CoreWebView2.Settings.AreDefaultContextMenusEnabled = false;

            // Assigning Source last means the first page loads with dev tools and context menus
            // already disabled.
            WebView.Source = new Uri(_configurationService.GetLoginUrl());
        }

        /// <summary>
        /// Keeps the chrome in step with the window state: an 8-unit border and the restore button
        /// while maximized, and no border with the maximize button otherwise.
        /// </summary>
        private void MainWindowStateChangeRaised(object? sender, EventArgs e)
        {
            if (WindowState == WindowState.Maximized)
            {
                // Update border and icon states
                LoginWindowBorder.BorderThickness = new Thickness(8);
                RestoreButton.Visibility = Visibility.Visible;
                MaximizeButton.Visibility = Visibility.Collapsed;
            }
            else
            {
                // Update border and icon states
                LoginWindowBorder.BorderThickness = new Thickness(0);
                RestoreButton.Visibility = Visibility.Collapsed;
                MaximizeButton.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Every window-chrome command bound to this handler is always enabled.
        /// </summary>
        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void CommandBinding_Executed_Minimize(object sender, ExecutedRoutedEventArgs e)
        {
            SystemCommands.MinimizeWindow(this);
        }

        private void CommandBinding_Executed_Maximize(object sender, ExecutedRoutedEventArgs e)
        {
            SystemCommands.MaximizeWindow(this);
        }

        private void CommandBinding_Executed_Restore(object sender, ExecutedRoutedEventArgs e)
        {
            SystemCommands.RestoreWindow(this);
        }

        private void CommandBinding_Executed_Close(object sender, ExecutedRoutedEventArgs e)
        {
            // Routes through SystemCommands, so the normal window closing sequence runs, the same
            // as for the Close() call after sign-in.
            SystemCommands.CloseWindow(this);
        }
    }
}
