using System;
using System.Linq;
using VelvoVex.Core.DAO.Objects;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
// ReSharper disable MemberCanBePrivate.Global

namespace VelvoVex.Core.DAO.EarnedRecognition
{
    /// <summary>
    ///     Determine if a member has driven an ER governed vehicle.
    ///     We need to know if there are ER qualifying vehicles driven by this member.
    /// </summary>
    public class MemberDrivenERVehicle
    {
        /// <summary>
        ///     A member has driven a vehicle with a rule set, within the period containing the given date.
        /// </summary>
        public static bool IsVehicleWithRule(ISql? sqlMain, int memCode, string compCode, DateTime dtAny)
        {
            // This opens the company's own connection for the driven-vehicle lookup and disposes
            // of it afterwards. Rule sets are still read through sqlMain.
            using (ISql sqlPar = SqlConnections.OpenPar(sqlMain!, compCode))
                return IsVehicleWithRule(sqlMain, sqlPar, memCode, compCode, dtAny);
        }

        public static bool IsVehicleWithRule(ISql? sqlMain, ISql? sqlPar, int memCode, string compCode, DateTime dtAny)
        {
            // Searches the whole period containing dtAny, from its first day to the last second of
            // its last day.
            ErPeriod ep = ErPeriod.GetErPeriod_ContaingDate(dtAny);
            DateTime dtPStart = ep.PStart;
            DateTime dtPEnd = ep.PEnd_DateTime;

            var vehCodes =
                TgVehicleDriven.GetVehicles(sqlPar, memCode, dtPStart, dtPEnd);

            // Stops at the first vehicle that has a rule set. A null or empty vehicle list gives
            // false.
            if (vehCodes != null && vehCodes.Count() > 0)
                foreach (string veh in vehCodes)
                    if (VehRuleSetCache.IsVehicleRuleSet(sqlMain!, compCode, veh))
                        return true;

            return false;
        }
    }
}
