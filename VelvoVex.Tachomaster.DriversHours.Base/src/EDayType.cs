/*
 * Grades a day normal, extended or over limit; upper-case names alias these.
 */
namespace VelvoVex.Tachomaster.DriversHours.Base
{
	public enum EDayType : uint
	{
		normal,
		extended,
		overlimit,
		NORMAL = normal,
		EXTENDED = extended,
		EXCEEDED = overlimit
	}
}
