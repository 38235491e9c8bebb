/*
 * Holds the chosen theme and the effective theme, and signals when the effective one changes.
 */
using TMClientWPF.ViewModels.ViewModelResources;

namespace TMClientWPF.Service;

public interface IThemeService : IService
{
    AppTheme CurrentTheme { get; }
    AppTheme EffectiveTheme { get; }
    event System.EventHandler EffectiveThemeChanged;
    void SetTheme(AppTheme theme);
    void InitialiseTheme();
}
