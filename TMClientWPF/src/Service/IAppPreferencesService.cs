/*
 * Contract for loading the app preferences and applying a change to them.
 */
using TMClientWPF.Models;

namespace TMClientWPF.Service;

public interface IAppPreferencesService : IService
{
    AppPreferences Load();
    Task<AppPreferences> LoadAsync();
    Task UpdateAsync(Action<AppPreferences> change);
}
