/*
 * Inclusion states with explicit values 0 to 3; include is the default.
 */
namespace VelvoVex.Core.DAO
{
	public enum ELastCardReadingState
	{
		include = 0,
		long_term_absence = 1,
		not_driver = 2,
		agency_exclude = 3
	}
}
