/*
 * Says whether compensation is for a day or week rest; toBeQualified equals weekRest.
 */
namespace VelvoVex.Tachomaster.DriversHours.Base
{
	public enum ERestCompensationType : uint
	{
		unused,
		dayRest,
		weekRest,
		toBeQualified = weekRest
	}
}
