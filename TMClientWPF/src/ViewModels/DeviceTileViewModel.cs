/*
 * Models one labelled status tile. Set updates its status, status text, value and detail together,
 * and the toolkit generates change-notifying properties from the underscored fields.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace TMClientWPF.ViewModels
{
    public partial class DeviceTileViewModel:ObservableObject
    {
        public string Label { get; }
        [ObservableProperty] private DeviceTileStatus _status;
        [ObservableProperty] private string _statusText;
        [ObservableProperty] private string _value;
        [ObservableProperty] private string _detail;

        public DeviceTileViewModel(string label)
        {
            Label = label;
        }

        public void Set(DeviceTileStatus status, string statusText, string value, string detail)
        {
            // Assigns through the generated properties rather than the fields, so each change
            // raises its notification.
            Status = status; StatusText = statusText; Value = value; Detail = detail;
        }
    }
}
