namespace VelvoVex.Data.DataClients.MySqlConnector;

/// <summary>
/// A class for managing cached object.
/// </summary>
/// <typeparam name="T">The cached type.</typeparam>
internal class AutoCacheRec<T>
{
    /// <summary>
    /// Has no members, so constructing it has no effect.
    /// </summary>
    public AutoCacheRec()
    {
    }
}
