using System.Collections.Generic;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using TMClientWPF.Messages;
using TMClientWPF.Service;

namespace TMClientWPF.ViewModels.Kiosk
{
    /// <summary>
    /// View model for the on-kiosk monitor picker (KioskMonitorSelectView). Lists every attached
    /// display and lets the operator choose which the kiosk's fullscreen window opens on. The choice
    /// is persisted to the PreferredMonitorDeviceName setting, broadcast as a
    /// <see cref="KioskMonitorChangedMessage"/> so the kiosk window re-places itself, then the view
    /// navigates back to Settings.
    /// </summary>
    public partial class KioskMonitorSelectViewModel : ObservableObject
    {
        private readonly IMonitorService _monitorService;
        private readonly IConfigurationService _configurationService;

        /// <summary>
        /// Connected displays, built by <see cref="IMonitorService"/>.
        /// </summary>
        public IReadOnlyList<MonitorDescriptor> Monitors => _monitorService.GetMonitors();

        public KioskMonitorSelectViewModel(IMonitorService monitorService, IConfigurationService configurationService)
        {
            _monitorService = monitorService;
            _configurationService = configurationService;

            // Every navigation message arrives here, and OnNavigated ignores those not aimed at
            // the monitor picker.
            WeakReferenceMessenger.Default.Register<KioskNavigationMessage>(this, OnNavigated);
        }

        // Rebuild the list each time the picker is opened, so monitors plugged in after the kiosk
        // started are offered.
        private void OnNavigated(object recipient, KioskNavigationMessage message)
        {
            if (message.Target != KioskScreen.Monitor)
            {
                return;
            }

            OnPropertyChanged(nameof(Monitors));
        }

        [RelayCommand]
        private void GoBack()
        {
            WeakReferenceMessenger.Default.Send(new KioskNavigationMessage(KioskScreen.Config, nameof(KioskMonitorSelectViewModel)));
        }

        [RelayCommand]
        private async Task SelectMonitor(MonitorDescriptor monitor)
        {
            // A null parameter does nothing, so no setting is written and the view stays open.
            if (monitor is null)
            {
                return;
            }

            // The setting is awaited before anything is sent. If saving throws, the window is not
            // re-placed and the view stays on the picker.
            await _configurationService.SetConfigValueAsync(
                "PreferredMonitorDeviceName",
                monitor.DeviceName);

            WeakReferenceMessenger.Default.Send(new KioskMonitorChangedMessage(monitor.DeviceName));
            WeakReferenceMessenger.Default.Send(new KioskNavigationMessage(KioskScreen.Config, nameof(KioskMonitorSelectViewModel)));
        }
    }
}
