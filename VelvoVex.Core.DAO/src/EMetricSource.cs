/*
 * Metric origins numbered implicitly 0 to 4, each with a snake_case Description; metric_item is
 * the default.
 */
using System.ComponentModel;

namespace VelvoVex.Core.DAO
{
    public enum EMetricSource
    {
        [Description("metric_item")]
        metric_item,
        [Description("user")]
        user,
        [Description("period_table")]
        period_table,
        [Description("enum_table")]
        enum_table,
        [Description("manual_inf_enum")]
        manual_inf_enum
    }
}
