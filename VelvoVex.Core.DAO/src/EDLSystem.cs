/*
 * Download systems with explicit values 0 to 2; default is tachosys.
 */
namespace VelvoVex.Core.DAO
{
	public enum EDLSystem
	{
		tachosys = 0,
		tm_client = 1,
		rd2 = 2,
	}
}
