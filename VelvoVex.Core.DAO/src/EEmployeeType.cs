/*
 * Employment kinds numbered implicitly 0 to 2; permanent is the default.
 */
using System.ComponentModel;

namespace VelvoVex.Core.DAO
{
    public enum EEmployeeType
    {
        [Description("permanent")]
        permanent,
        [Description("casual")]
        casual,
        [Description("agency")]
        agency
    }
}
