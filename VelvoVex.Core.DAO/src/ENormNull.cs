/*
 * Normalisation states numbered implicitly 0 to 4, each with a Description text; not_populated is
 * the default.
 */
using System.ComponentModel;

namespace VelvoVex.Core.DAO
{
    public enum ENormNull
    {
        [Description("not_populated")]
        not_populated,
        [Description("not_null")]
        not_null,
        [Description("no_metics")]
        no_metrics,
        [Description("stale_metrics")]
        stale_metrics,
        [Description("inconsistent_metrics")]
        inconsistent_metrics
    }
}
