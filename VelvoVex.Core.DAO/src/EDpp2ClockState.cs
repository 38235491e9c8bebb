/*
 * Byte-backed clock states 0 to 4; Undefined is the default.
 */
namespace VelvoVex.Core.DAO
{
	public enum EDpp2ClockState : byte
	{
		Undefined = 0,
		EndDuty = 1,
		StartDuty = 2,
		StartBreak = 3,
		EndBreak = 4,
	}
}
