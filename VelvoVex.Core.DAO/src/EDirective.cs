/*
 * Directive scopes numbered implicitly 0 to 4, each carrying a Description text.
 */
using System.ComponentModel;

namespace VelvoVex.Core.DAO
{
    public enum EDirective
    {
        [Description("comp")]
        comp,
        [Description("member")]
        member,
        [Description("site")]
        site,
        [Description("vehicle")]
        vehicle,
        /// <summary>
        /// The Description is lua_script, which differs from the member name.
        /// </summary>
        [Description("lua_script")]
        luaScript
    }
}
