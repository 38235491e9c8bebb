/*
 * Infringement categories numbered implicitly 0 to 8 in declaration order, each with a Description
 * equal to its name.
 */
using System.ComponentModel;

namespace VelvoVex.Core.DAO
{
    public enum EInfrType
    {
        [Description("band1")]
        band1,
        [Description("band2")]
        band2,
        [Description("band3")]
        band3,
        [Description("band4")]
        band4,
        [Description("overall")]
        overall,
        [Description("wtd")]
        wtd,
        [Description("msi")]
        msi,
		/// <summary>
		/// odo and ro come last as 7 and 8; inserting members before them changes their numbers.
		/// </summary>
		[Description("odo")]
		odo,
        [Description("ro")]
		ro
	}
}
