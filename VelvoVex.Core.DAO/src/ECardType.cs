/*
 * Card kinds numbered implicitly 0 to 9 in declaration order, each with a Description equal to its
 * name, so inserting or reordering members shifts every later numeric value.
 */
using System.ComponentModel;

namespace VelvoVex.Core.DAO
{
    public enum ECardType
    {
        [Description("reserved")]
        reserved,
        [Description("driver")]
        driver,
        [Description("workshop")]
        workshop,
        [Description("control")]
        control,
        [Description("company")]
        company,
        [Description("manufacturing")]
        manufacturing,
        [Description("vehicle")]
        vehicle,
        [Description("motion")]
        motion,
        [Description("rfu")]
        rfu,
        [Description("unknown")]
        unknown
    }
}
