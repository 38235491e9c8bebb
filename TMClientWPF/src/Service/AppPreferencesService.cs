/*
 * Loads and changes the app preferences row, creating it with defaults when none exists. Every
 * read and every read-modify-write runs under one semaphore, so an update cannot interleave with
 * another load or update, and two first-use callers cannot both insert a row.
 */
using TMClientWPF.Models;

namespace TMClientWPF.Service;

/// <summary>
/// The app's own preferences, kept in the single row of the AppPreferences table; a new row with the
/// defaults is added on first use.
/// </summary>
public class AppPreferencesService : IAppPreferencesService
{
    private readonly IDatabaseService _databaseService;
    private readonly SemaphoreSlim _lock = new(1, 1);

    public AppPreferencesService(IDatabaseService databaseService)
    {
        _databaseService = databaseService;
    }

    /// <summary>
    /// Blocks the caller until the async load finishes; the awaits inside use
    /// ConfigureAwait(false), so they do not need the caller's thread to continue.
    /// </summary>
    public AppPreferences Load() => LoadAsync().GetAwaiter().GetResult();

    public async Task<AppPreferences> LoadAsync()
    {
        await _lock.WaitAsync().ConfigureAwait(false);
        try
        {
            return await LoadOrCreateAsync().ConfigureAwait(false);
        }
        finally
        {
            _lock.Release();
        }
    }

    public async Task UpdateAsync(Action<AppPreferences> change)
    {
        await _lock.WaitAsync().ConfigureAwait(false);
        try
        {
            AppPreferences prefs = await LoadOrCreateAsync().ConfigureAwait(false);
            // The change runs while the lock is held, and the semaphore is not reentrant, so the
            // change must not call back into this service or it waits forever.
            change(prefs);
            await _databaseService.Database.UpdateItemAsync(prefs).ConfigureAwait(false);
        }
        finally
        {
            _lock.Release();
        }
    }

    private async Task<AppPreferences> LoadOrCreateAsync()
    {
        // Only the first row counts; any further rows are ignored.
        AppPreferences? prefs = (await _databaseService.Database.GetAllAsync<AppPreferences>().ConfigureAwait(false)).FirstOrDefault();
        if (prefs == null)
        {
            prefs = new AppPreferences();
            await _databaseService.Database.AddItemAsync(prefs).ConfigureAwait(false);
        }
        return prefs;
    }
}
