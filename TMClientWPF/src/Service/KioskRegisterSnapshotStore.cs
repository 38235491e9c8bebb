/*
 * Keeps one register snapshot per key in the local database and reads it back for a given company;
 * DeleteOtherCompaniesAsync purges rows left by any other company code.
 */
using TMClientWPF.Models;

namespace TMClientWPF.Service;

public class KioskRegisterSnapshotStore : IKioskRegisterSnapshotStore, IService
{
    private readonly IDatabaseService _databaseService;

    public KioskRegisterSnapshotStore(IDatabaseService databaseService)
    {
        _databaseService = databaseService;
    }

    /// <summary>
    /// Replaces rather than updates: the row with this Key is removed first, whatever its CompCode,
    /// and then the new snapshot is added.
    /// </summary>
    public async Task SaveAsync(KioskRegisterSnapshot snapshot)
    {
        await _databaseService.Database.DeleteItemByKeyAsync<KioskRegisterSnapshot>(snapshot.Key).ConfigureAwait(false);
        await _databaseService.Database.AddItemAsync(snapshot).ConfigureAwait(false);
    }

    /// <summary>
    /// Returns null when no row matches both key and compCode.
    /// </summary>
    public async Task<KioskRegisterSnapshot?> LoadAsync(string key, string compCode)
    {
        var rows = await _databaseService.Database
            .WhereAsync<KioskRegisterSnapshot>(s => s.Key == key && s.CompCode == compCode)
            .ConfigureAwait(false);
        return rows.FirstOrDefault();
    }

    public Task<int> DeleteOtherCompaniesAsync(string compCode)
    {
        return _databaseService.Database.DeleteWhereAsync<KioskRegisterSnapshot>(s => s.CompCode != compCode);
    }
}
