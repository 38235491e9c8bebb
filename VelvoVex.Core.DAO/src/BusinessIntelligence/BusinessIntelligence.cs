/*
 * Declares three enums; ESource and ELogic are byte-backed, and both give do_not_write the value
 * zero, which is their default.
 */
namespace VelvoVex.Core.DAO.BusinessIntelligence;

public enum ESource : byte
{
    do_not_write,
    chart,
    card,
    tg_vu_reconciliation
}

public enum ELogic : byte
{
    do_not_write,
    by_default,
    by_client,
    by_agency,
    tg_vu_reconciliation,
    by_vehicle
}


public enum EWorkAfterDrive
{
    miss,
    hit,
    hit_changed
}
