/*
 * Algorithm choices with explicit values 0 to 3; default is ec2002.
 */
namespace VelvoVex.Core.DAO
{
	public enum EModeAlgorithm
	{
		ec2002 = 0,
		ec2011 = 1,
		unknown = 2,
        testPassThrough = 3,
	}
}
