/*
 * Hosts the kiosk shell, a single window that swaps a fixed set of injected screen controls into
 * its content area. Other code never calls this window directly. It sends navigation,
 * exit-confirmed or monitor-changed messages through the default weak-reference messenger, and the
 * handlers registered in the constructor react to them. Closing is turned into a trip to the exit
 * PIN screen until an exit-confirmed message sets the authorization flag and shuts the application
 * down. A one-second timer keeps the date and time text current from the view model's clock.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using CommunityToolkit.Mvvm.Messaging;
using TMClientWPF.Messages;
using TMClientWPF.Service;
using TMClientWPF.ViewModels.Kiosk;

namespace TMClientWPF.Views.Kiosk
{
    public partial class KioskWindow : Window
    {
        private readonly IMonitorService _monitorService;
        private readonly KioskWindowViewModel _viewModel;
        /// <summary>
        /// Holds every screen the window can show. Each is created once by the caller and kept for
        /// the window's lifetime, so a screen keeps its state between visits. Navigation looks
        /// screens up here by type.
        /// </summary>
        private readonly List<System.Windows.Controls.UserControl> _screens;
        private readonly DispatcherTimer _clockTimer;
        /// <summary>
        /// Stays false until an exit-confirmed message arrives. While it is false, every attempt to
        /// close the window is cancelled.
        /// </summary>
        private bool _exitAuthorized;

        public KioskWindow(KioskWindowViewModel viewModel,
                           IMonitorService monitorService,
                           KioskHomeView homeView,
                           KioskNameSearchView nameSearchView,
                           KioskEmployeeDetailView employeeDetailView,
                           KioskBreakLocationView breakLocationView,
                           KioskPinEntryView pinEntryView,
                           KioskConfirmationView confirmationView,
                           KioskVisitorView visitorView,
                           KioskVisitorListView visitorListView,
                           KioskVisitorPlusOneView visitorPlusOneView,
                           KioskSiteChangeView siteChangeView,
                           KioskSiteRegisterView siteRegisterView,
                           KioskDriverCardView driverCardView,
                           KioskLoginView loginView,
                           KioskConfigView configView,
                           KioskExitPinView exitPinView,
                           KioskCloseConfirmView closeConfirmView,
                           KioskMonitorSelectView monitorSelectView,
                           KioskChangePinView changePinView,
                           KioskBrandingView brandingView,
                           KioskHistoryView historyView)
        {
            DataContext = viewModel;
            _viewModel = viewModel;
            _monitorService = monitorService;
            InitializeComponent();

            // List order has no effect, because navigation finds screens with OfType. Each screen
            // type must appear exactly once, or Single throws.
            _screens = new List<System.Windows.Controls.UserControl>
            {
                homeView,
                nameSearchView,
                employeeDetailView,
                breakLocationView,
                pinEntryView,
                confirmationView,
                visitorView,
                visitorListView,
                visitorPlusOneView,
                siteChangeView,
                siteRegisterView,
                driverCardView,
                loginView,
                configView,
                exitPinView,
                closeConfirmView,
                monitorSelectView,
                changePinView,
                brandingView,
                historyView
            };

            // The home screen shows first. Every other screen appears only after a navigation
            // message.
            SetContent(homeView);

            // The weak-reference messenger does not by itself keep this window alive. The Closing
            // handler sends to this same registration, so the window can navigate itself.
            WeakReferenceMessenger.Default.Register<KioskNavigationMessage>(this, HandleNavigationRequest);
            WeakReferenceMessenger.Default.Register<KioskExitConfirmedMessage>(this, HandleExitConfirmed);
            WeakReferenceMessenger.Default.Register<KioskMonitorChangedMessage>(this, HandleMonitorChanged);

            Closing += KioskWindow_Closing;

            _clockTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
            _clockTimer.Tick += (_, _) => UpdateClock();
            _clockTimer.Start();
            // Called once directly so the date and time are filled in at once rather than after
            // the first tick.
            UpdateClock();
        }

        private void KioskWindow_Closing(object? sender, CancelEventArgs e)
        {
            if (_exitAuthorized)
            {
                return;
            }

            // Cancelling keeps the window open. The window then navigates itself to the exit PIN
            // screen and names itself as the sender, so a close that has not been confirmed
            // becomes a PIN prompt.
            e.Cancel = true;
            WeakReferenceMessenger.Default.Send(new KioskNavigationMessage(KioskScreen.ExitPin, nameof(KioskWindow)));
        }

        private void HandleExitConfirmed(object recipient, KioskExitConfirmedMessage message)
        {
            // The flag must be set before Shutdown. Otherwise a Closing raised while the
            // application shuts down would be cancelled and sent back to the exit PIN screen.
            _exitAuthorized = true;
            System.Windows.Application.Current.Shutdown();
        }

        private void HandleMonitorChanged(object recipient, KioskMonitorChangedMessage message)
        {
            // Passes the device name from the message to the monitor service unchanged, and the
            // service moves this window onto that display.
            _monitorService.MoveWindowToMonitor(this, message.DeviceName);
        }

        private void HandleNavigationRequest(object recipient, KioskNavigationMessage message)
        {
            // Invoke runs the switch on the window's UI thread, so a message sent from another
            // thread can still change the content. The sender waits until the switch has run.
            Dispatcher.Invoke(() =>
            {
                // Each case maps one target to its screen type. A target with no case leaves the
                // current screen showing.
                switch (message.Target)
                {
                    case KioskScreen.Login:
                        SetContent(_screens.OfType<KioskLoginView>().Single());
                        break;
                    case KioskScreen.Home:
                        SetContent(_screens.OfType<KioskHomeView>().Single());
                        break;
                    case KioskScreen.Search:
                        SetContent(_screens.OfType<KioskNameSearchView>().Single());
                        break;
                    case KioskScreen.Detail:
                        SetContent(_screens.OfType<KioskEmployeeDetailView>().Single());
                        break;
                    case KioskScreen.BreakLocation:
                        SetContent(_screens.OfType<KioskBreakLocationView>().Single());
                        break;
                    case KioskScreen.Pin:
                        SetContent(_screens.OfType<KioskPinEntryView>().Single());
                        break;
                    case KioskScreen.Confirm:
                        SetContent(_screens.OfType<KioskConfirmationView>().Single());
                        break;
                    case KioskScreen.Visitor:
                        SetContent(_screens.OfType<KioskVisitorView>().Single());
                        break;
                    case KioskScreen.VisitorList:
                        SetContent(_screens.OfType<KioskVisitorListView>().Single());
                        break;
                    case KioskScreen.VisitorPlusOne:
                        SetContent(_screens.OfType<KioskVisitorPlusOneView>().Single());
                        break;
                    case KioskScreen.Site:
                        SetContent(_screens.OfType<KioskSiteChangeView>().Single());
                        break;
                    case KioskScreen.Monitor:
                        SetContent(_screens.OfType<KioskMonitorSelectView>().Single());
                        break;
                    case KioskScreen.Register:
                        SetContent(_screens.OfType<KioskSiteRegisterView>().Single());
                        break;
                    case KioskScreen.DriverCard:
                        SetContent(_screens.OfType<KioskDriverCardView>().Single());
                        break;
                    case KioskScreen.Config:
                        SetContent(_screens.OfType<KioskConfigView>().Single());
                        break;
                    case KioskScreen.ChangePin:
                        SetContent(_screens.OfType<KioskChangePinView>().Single());
                        break;
                    case KioskScreen.Branding:
                        SetContent(_screens.OfType<KioskBrandingView>().Single());
                        break;
                    case KioskScreen.History:
                        SetContent(_screens.OfType<KioskHistoryView>().Single());
                        break;
                    case KioskScreen.ExitPin:
                        SetContent(_screens.OfType<KioskExitPinView>().Single());
                        break;
                    case KioskScreen.CloseConfirm:
                        SetContent(_screens.OfType<KioskCloseConfirmView>().Single());
                        break;
                }
            });
        }

        private void SetContent(System.Windows.Controls.UserControl control)
        {
            // Clearing first forces the control to be removed and re-added even when it is already
            // on screen. Assigning the same instance again would not change the property.
            KioskContent.Content = null;
            KioskContent.Content = control;
        }

        private void UpdateClock()
        {
            // The time comes from the view model, not read straight from the system. Day and month
            // names follow the current culture, and HH:mm is 24-hour, so quarter past two in the
            // afternoon shows 14:15.
            DateTime now = _viewModel.ClockNow;
            DateDisplay.Text = now.ToString("dddd d MMMM yyyy");
            TimeDisplay.Text = now.ToString("HH:mm");
        }
    }
}
