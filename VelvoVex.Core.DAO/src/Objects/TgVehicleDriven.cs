/*
 * Lists each distinct vehicle code a member has tg_vu_log rows for within a time window, reading
 * the first column of every returned row into a list.
 */
using System;
using System.Collections.Generic;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.Lib;

namespace VelvoVex.Core.DAO.Objects
{


    public static class TgVehicleDriven
    {
        public static IEnumerable<string> GetVehicles(ISql sqlPar, int memCode, DateTime dtStart, DateTime dtEnd)
        {
            if (sqlPar == null)
            {
                throw new Exception("sqlPar is null.");
            }

            // BETWEEN includes both end times; memCode is an int and goes in unescaped, while the
            // dates pass through SqlBase.esc.
            string query = string.Format("SELECT DISTINCT veh_code FROM tg_vu_log WHERE mem_code = {0} AND t BETWEEN {1} AND {2}", memCode, SqlBase.esc(dtStart), SqlBase.esc(dtEnd));
            var data = new List<string>();
            // The reader is disposed before returning, so the caller gets a fully filled list,
            // which is empty if no rows matched.
            using (var reader = sqlPar.Exec(query))
            {
                while (reader.Read())
                {
                    string vehCode = reader.GetString(0);
                    data.Add(vehCode);
                }
            }
            return data;
        }
    }
}
