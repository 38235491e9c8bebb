/*
 * Defines a design-time settings view model that passes null for each of its fourteen
 * dependencies, and a named settings section whose IsSelected change raises notifications.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace TMClientWPF.ViewModels
{
    internal class SettingsViewModelDT() : SettingsViewModel(null!, null!, null!, null!, null!, null!, null!, null!, null!, null!, null!, null!, null!, null!)
    {
    }

    public partial class SettingsSection : ObservableObject
    {
        public string Name { get; }

        [ObservableProperty] private bool _isSelected;

        public SettingsSection(string name)
        {
            Name = name;
        }
    }
}
