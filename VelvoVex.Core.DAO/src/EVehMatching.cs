/*
 * Declares EVehMatching, where by_comp is 0 and therefore the default, and by_veh is 1.
 */
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Core.DAO;

public enum EVehMatching
{
    by_comp,
    by_veh
}
