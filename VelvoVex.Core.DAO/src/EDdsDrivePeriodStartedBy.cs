/*
 * Drive-period origins with explicit values 0 to 6; default is at_first_drive.
 */
namespace VelvoVex.Core.DAO
{
	public enum EDdsDrivePeriodStartedBy
	{
		at_first_drive = 0,
		near_first_drive = 1,
		from_card = 2,
		from_tml_as_null = 3,
		from_tml_as_stale = 4,
		cont_metric_reset = 5,
        stoneridge_start = 6,
    }
}
