/*
 * Says whether XML input is given as a file name or as text.
 */
namespace VelvoVex.Tachomaster.DriversHours.Base
{
	public enum EXmlType
	{
		filename,
		text
	}
}
