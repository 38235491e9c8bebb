/*
 * Mitigation kinds 0 to 2; none is the default zero value.
 */
using System.ComponentModel;

namespace VelvoVex.Core.DAO
{
    public enum EMitigationAction
    {
        [Description("none")]
        none,
        [Description("points")]
        points,
        [Description("percent")]
        percent,
    }
}
