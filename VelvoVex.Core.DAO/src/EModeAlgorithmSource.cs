/*
 * Sources of the algorithm choice, explicit values 0 to 3.
 */
namespace VelvoVex.Core.DAO
{
	public enum EModeAlgorithmSource
	{
		unknown = 0,
		calibration = 1,
		reg_no = 2,
		manual = 3
	}
}
