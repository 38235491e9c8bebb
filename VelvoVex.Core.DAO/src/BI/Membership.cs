using System;
using System.Collections.Generic;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.Lib;

namespace VelvoVex.Core.DAO.BI;

public static class Membership
{
    /// <summary>
    /// Pairs already checked in this process. After the first call, a pair costs no further
    /// queries.
    /// </summary>
    private static readonly HashSet<string> _htCheckedMembership = new HashSet<string>();

    public static void CheckMembership(ISql sqlMain, string compCode, string serviceCode)
    {
        var key = compCode + serviceCode;
        // NOTE: Assume client cant get their membership status without the company membership record,
        // So if we have successfully checked the existance of their membership before, no need to
        // constantly do so. But just in case, created it again if it does not exist. (0 is really an
        // error situation as a company/service will not be online).
        if (_htCheckedMembership.Contains(key))
            return;
        // The key is recorded before the query. If the query or insert throws, this pair is not
        // tried again in this process.
        _htCheckedMembership.Add(key);

        if (sqlMain.ExecScInt("SELECT COUNT(*) FROM membership WHERE comp_code = " + 
                              SqlBase.esc(compCode) + " AND service_code = " + SqlBase.esc(serviceCode) + " AND country_code = 'GBR'") != 0)
        {
            return;
        }

        // Creates a live, 'foc' GBR membership. mem_from uses the local date, while created and
        // demo_expiry use the database's NOW().
        sqlMain.ExecNon("INSERT INTO membership (comp_code, service_code, country_code, membership_status, mem_from, created, demo_expiry, payment_method) VALUES " +
                        "(" + SqlBase.esc(compCode) + "," + SqlBase.esc(serviceCode) + ",'GBR','live','" + DateTime.Now.ToString("yyyy-MM-dd") + "',NOW(),NOW(),'foc')");
    }
}
