/*
 * Declares IRepoSingleton, whose two methods each take a selector delegate together with the ISql,
 * the id or where clause, and the cache flag to pass to it, and return the selector's result type.
 */
using VelvoVex.Data.DataClients.Interface;
using System.Collections.Concurrent;

namespace VelvoVex.Core.DAO.Helpers;

public interface IRepoSingleton
{
    TResult InjectSelect<TResult>(Func<VelvoVex.Data.DataClients.Interface.ISql, object, bool, TResult> selector, VelvoVex.Data.DataClients.Interface.ISql sql, object id, bool useCache);
    IEnumerable<TResult> InjectSelectList<TResult>(Func<VelvoVex.Data.DataClients.Interface.ISql, string, bool, IEnumerable<TResult>> selector, ISql sql, string @where, bool addToCache);
}
