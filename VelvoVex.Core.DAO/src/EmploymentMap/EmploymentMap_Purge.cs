/*
 * Deletes a member's employment map rows from four member-keyed tables and, when a driver id is
 * given, the driver's tg_data_map rows. Each deletion goes through Purge.CompleteDeletion_Chunked
 * with an archive connection.
 */
using System;
using System.Collections.Generic;
using VelvoVex.Core.DAO.AutoPurge;
using VelvoVex.Core.DAO.Objects;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.Lib;
using VelvoVex.Foundation.BaseException;

namespace VelvoVex.Core.DAO.EmploymentMap;

public static class EmploymentMap_Purge
{
    // ReSharper disable once IdentifierTypo
    private static readonly ETableName[] PurgeTables07 =
    {
        ETableName.tg_employ_map_p,
        ETableName.tg_employ_map_audit,
        ETableName.tg_employ_map_force,
        ETableName.tg_not_employ_map
    };

    /// <summary>
    /// When false, DoPurge returns null even on success; when true, it returns one entry for each
    /// deletion that produced a log.
    /// </summary>
    public static bool ReturnLogResults = false;

    /// <summary>
    /// Deletes existing Employment Map records
    /// </summary>
    public static List<ImAutoPurgeEntityPurgeLog> DoPurge(ISql sqlMain, ISql sqlPar, int memCode, int? dId)
    {
        List<ImAutoPurgeEntityPurgeLog> Do()
        {
            List<ImAutoPurgeEntityPurgeLog> results = ReturnLogResults ? new List<ImAutoPurgeEntityPurgeLog>() : null;
            string where = "mem_code = " + memCode;

            // The member tables use an archive connection opened from sqlPar, while tg_data_map
            // uses one opened from sqlMain.
            using (var sqlArch = Purge.OpenArchiveSql(sqlPar))
                foreach (ETableName tblName in PurgeTables07)
                {
                    var dbl = Purge.CompleteDeletion_Chunked(sqlMain, sqlArch, tblName, where);
                    if (results != null && dbl != null)
                        results.Add(dbl);
                }

            if (dId != null)
            {
                using (var sqlArch = Purge.OpenArchiveSql(sqlMain))
                {
                    where = "d_id = " + dId;
                    var dbl = Purge.CompleteDeletion_Chunked(sqlMain, sqlArch, ETableName.tg_data_map, where);
                    if (results != null && dbl != null)
                        results.Add(dbl);
                }
            }

            return results;
        }

        // Exceptions are recorded through RTException.AddException and swallowed, so callers get
        // null and carry on.
        try
        {
            return Do();
        }
        catch (Exception ex)
        {
            RTException.AddException(ex);
        }

        return null;
    }
}//cls
