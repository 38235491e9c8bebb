/*
 * Originating unit kinds with explicit values 0 to 4, each with a Description text.
 */
using System.ComponentModel;

namespace VelvoVex.Core.DAO
{
	public enum EOrigUnit
	{
		[Description("digiDL")]
		digiDL = 0,
		[Description("falcon")]
		falcon = 1,
		[Description("vt")]
		vt = 2,
		[Description("card")]
		card = 3,
		[Description("dot")]
		dot = 4
	}
}
