using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Core.DAO.Helpers;

/// <summary>
/// The one IRepoSingleton the table classes select through. It hands each call, with its cache
/// flag, to the selector the class passes in.
/// </summary>
public sealed class RepoSingleton : IRepoSingleton
{
    public static RepoSingleton Instance { get; } = new RepoSingleton();

    private RepoSingleton() { }

    public TResult InjectSelect<TResult>(Func<ISql, object, bool, TResult> selector, ISql sql, object id, bool useCache = false)
    {
        return selector(sql, id, useCache);
    }

    public IEnumerable<TResult> InjectSelectList<TResult>(Func<ISql, string, bool, IEnumerable<TResult>> selector, ISql sql, string @where, bool addToCache = false)
    {
        return selector(sql, @where, addToCache);
    }
}
