/*
 * Maintenance kinds numbered implicitly; planned is 0 and the default.
 */
using System.ComponentModel;

namespace VelvoVex.Core.DAO
{
    public enum EMaintenanceType
    {
        [Description("planned")]
        planned,
        [Description("emergency")]
        emergency
    }
}
