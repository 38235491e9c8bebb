/*
 * Image locations 0 to 2; Descriptions use hyphenated text such as dbms-04 for dbms04.
 */
using System.ComponentModel;

namespace VelvoVex.Core.DAO
{
    public enum EImgLocation
    {
        [Description("dbms-04")]
        dbms04,
        [Description("dbms-05")]
        dbms05,
        [Description("deleted")]
        deleted
    }
}
