/*
 * Infringement rule sets with explicit values 0 to 6, each carrying a Description equal to its
 * name.
 */
using System.ComponentModel;

namespace VelvoVex.Core.DAO
{
	public enum EInfringType
	{
        [Description("wtd")]
        wtd = 0,
		[Description("uk_domestic")]
		uk_domestic = 1,
		[Description("ec_dh")]
		ec_dh = 2,
		[Description("uk_domestic_psv")]
		uk_domestic_psv = 3,
		[Description("chart")]
		chart = 4,
        [Description("manual")]
        manual = 5,
		[Description("predrive")]
		predrive = 6,
	}
}
