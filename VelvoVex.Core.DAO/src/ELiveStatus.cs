/*
 * Service states numbered implicitly; live is 0 and the default.
 */
using System.ComponentModel;

namespace VelvoVex.Core.DAO
{
    public enum ELiveStatus
    {
        [Description("live")]
        live,
        [Description("maintenance")]
        maintenance
    }
}
