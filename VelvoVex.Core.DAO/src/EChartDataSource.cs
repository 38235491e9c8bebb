/*
 * Chart data sources with explicit values 0 to 5; unknown is 3.
 */
namespace VelvoVex.Core.DAO
{
	public enum EChartDataSource
	{
		card_reader = 0,
		scanner = 1,
		file = 2,
		unknown = 3,
		bureau = 4,
		microlise = 5,
	}
}
