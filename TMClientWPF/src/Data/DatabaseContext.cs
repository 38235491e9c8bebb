using System.Linq.Expressions;
using SQLite;
using TMClientWPF.Models;
using TMClientWPF.Service;

namespace TMClientWPF.Data;

/// <summary>
/// The client's local SQLite database (DirectoryService's Data\TMClientDB.db3) through sqlite-net.
/// Every table the client keeps is created when the context is made.
/// </summary>
public class DatabaseContext
{
    private static readonly Type[] TableTypes =
    [
        typeof(TgCardImg), typeof(TgCardEmployMap), typeof(ActivityEntry), typeof(AppPreferences),
        typeof(KioskSession), typeof(KioskSecret), typeof(KioskPinVerifier), typeof(KioskRegisterSnapshot),
        typeof(KioskVisitorSignIn), typeof(KioskVisitorSignOut), typeof(RegisterOutboxEvent),
    ];

    private readonly SQLiteAsyncConnection _connection;

    public DatabaseContext(IPreferencesService preferencesService, IDirectoryService directoryService)
    {
        // Dates are stored as ticks, which the retention rules compare against.
        _connection = new SQLiteAsyncConnection(directoryService.GetDatabaseFilePath(), storeDateTimeAsTicks: true);
        _connection.CreateTablesAsync(CreateFlags.None, TableTypes).GetAwaiter().GetResult();
    }

    public IEnumerable<T> GetAll<T>() where T : new() => GetAllAsync<T>().GetAwaiter().GetResult();

    public async Task<IEnumerable<T>> GetAllAsync<T>() where T : new()
        => await _connection.Table<T>().ToListAsync().ConfigureAwait(false);

    public async Task<bool> AddItemAsync<T>(T item) => await _connection.InsertAsync(item).ConfigureAwait(false) > 0;

    /// <summary>Adds the row, in place of any row it shares a unique index or primary key with.</summary>
    public async Task<bool> AddOrReplaceItemAsync<T>(T item) => await _connection.InsertOrReplaceAsync(item).ConfigureAwait(false) > 0;

    public async Task<bool> UpdateItemAsync<T>(T item) => await _connection.UpdateAsync(item).ConfigureAwait(false) > 0;

    public async Task<bool> DeleteItemAsync<T>(T item) => await _connection.DeleteAsync(item).ConfigureAwait(false) > 0;

    public async Task<bool> DeleteItemByKeyAsync<T>(object key) where T : new()
        => await _connection.DeleteAsync<T>(key).ConfigureAwait(false) > 0;

    public Task<int> DeleteWhereAsync<T>(Expression<Func<T, bool>> predicate) where T : new()
        => _connection.Table<T>().DeleteAsync(predicate);

    public Task<int> DeleteAllAsync<T>() where T : new() => _connection.DeleteAllAsync<T>();

    public Task<List<T>> WhereAsync<T>(Expression<Func<T, bool>> predicate) where T : new()
        => _connection.Table<T>().Where(predicate).ToListAsync();

    public Task<int> CountAsync<T>(Expression<Func<T, bool>> predicate) where T : new()
        => _connection.Table<T>().CountAsync(predicate);

    /// <summary>Deletes the rows whose <paramref name="ageProperty"/> column is below <paramref name="cutoff"/>; returns how many.</summary>
    public async Task<int> DeleteOlderThanAsync<T>(string ageProperty, long cutoff) where T : new()
    {
        TableMapping map = await _connection.GetMappingAsync<T>().ConfigureAwait(false);
        string column = map.FindColumnWithPropertyName(ageProperty).Name;
        return await _connection.ExecuteAsync($"DELETE FROM \"{map.TableName}\" WHERE \"{column}\" < ?", cutoff).ConfigureAwait(false);
    }

    /// <summary>
    /// Empties every table, except register changes not yet sent: those stay to be delivered.
    /// Returns the number of rows kept.
    /// </summary>
    public async Task<int> TruncateAllTablesAsync()
    {
        foreach (Type type in TableTypes.Where(t => t != typeof(RegisterOutboxEvent)))
        {
            await _connection.DeleteAllAsync(await _connection.GetMappingAsync(type).ConfigureAwait(false)).ConfigureAwait(false);
        }
        string pending = RegisterOutboxStatus.Pending.ToString();
        await DeleteWhereAsync<RegisterOutboxEvent>(r => r.Status != pending).ConfigureAwait(false);
        return await CountAsync<RegisterOutboxEvent>(r => r.Status == pending).ConfigureAwait(false);
    }
}
