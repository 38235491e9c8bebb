/*
 * Declares two plain enums, EDbSystem listing database systems and ETableName listing table names,
 * each numbered from zero in declaration order.
 */
namespace VelvoVex.Core.DAO.AutoPurge;

public enum EDbSystem
{
    dbms04,
    dbms05,
    dbms06,
    dbms07,
    dbmsNdb
}

public enum ETableName
{
    member_day_site,
    tg_data_map,
    tg_employ_map_p,
    tg_employ_map_audit,
    tg_employ_map_force,
    tg_infringe,
    tg_not_employ_map,
    tg_not_employ_map_audit,
    tg_story_p,
    tg_tml_story
}
