/*
 * Reads the Windows theme and raises an event on changes while listening.
 */
using TMClientWPF.ViewModels.ViewModelResources;

namespace TMClientWPF.Service;

public interface ISystemThemeService : IService
{
    event EventHandler WindowsThemeChanged;
    AppTheme GetWindowsTheme();
    void StartListening();
    void StopListening();
}
