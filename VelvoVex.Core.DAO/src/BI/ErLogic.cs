/*
 * Static helpers that turn counts and rates into ETriggerLevel values against ErKpiLevels
 * thresholds, and read settings through caches.
 */
using System;
using System.Collections.Generic;
using VelvoVex.Core.DAO.BI.Objects;
using VelvoVex.Core.DAO.Objects;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Core.DAO.Cache;

namespace VelvoVex.Core.DAO.BI;

public class ErLogic
{
    /// <summary>
    /// Throws InvalidOperationException if the cached settings have no FourWeekStartDate.
    /// </summary>
    public static DateTime GetMinDate(ISql sqlMain, int opId)
    {
        return ErOperatorSettingsCache.Get(sqlMain, opId).FourWeekStartDate!.Value;
    }


    /// <summary>
    /// The count must exceed Kpi strictly: with Kpi 5, a count of 5 gives none and 6 gives
    /// toSchemeManager. This and the two count checks below never return null.
    /// </summary>
    public static ETriggerLevel? CalcTriggerMsi(int count, ErKpiLevels level)
    {
        if (count > level.Kpi)
            return ETriggerLevel.toSchemeManager;

        return ETriggerLevel.none;

    }

    public static ETriggerLevel? CalcTriggerOdo(long count, ErKpiLevels level)
    {
        if (count > level.Kpi)
            return ETriggerLevel.toSchemeManager;

        return ETriggerLevel.none;

    }

    public static ETriggerLevel? CalcTriggerZero(long count, ErKpiLevels level)
    {
        if (count > level.Kpi)
            return ETriggerLevel.toSchemeManager;

        return ETriggerLevel.none;

    }




    /// <summary>
    /// A null rate or level gives null. Thresholds are tested from T1 down, so with Kpi 2, T3 3, T2
    /// 5 and T1 8, a rate of 4 gives toOperatorLow and 9 gives toSchemeManager. A rate above Kpi
    /// but below T3, such as 2.5, gives null.
    /// </summary>
    public static ETriggerLevel? CalcTrigger(decimal? rate, ErKpiLevels level)
    {
        if (rate == null)
            return null;

        if (level == null)
            return null;

        if (rate <= level.Kpi)
        {
            return ETriggerLevel.none;

        }

        if (rate >= level.T1)
        {
            return ETriggerLevel.toSchemeManager;
        }
        if (rate >= level.T2)
        {
            return ETriggerLevel.toOperatorHigh;
        }
        if (rate >= level.T3)
        {
            return ETriggerLevel.toOperatorLow;
        }

        return null;

    }

    public static List<SiteOpId> GetSiteComps(ISql sqlMain, string compCode, int opId)
    {
        return ErSettingsCache.Get(sqlMain, compCode).GetSites(opId);
    }

    public static string GetCompanyFromOperator(ISql sqlMain, int opID)
    {
        return ErOperatorSettingsCache.Get(sqlMain, opID).CompCode!;
    }

    public static string GetVelvoVexErId(ISql sqlMain)
    {
        return SqlRegistryCache.getValue(sqlMain, "er/rt/er_id");
    }
}
