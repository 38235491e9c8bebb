/*
 * Caches, per payment object and week Monday, the fact that an ER child payment row exists, so
 * repeated checks skip the database. Only positive answers are stored, so a week not yet charged
 * is queried again each time and a row inserted later is still seen. The lock also covers the
 * query, so lookups run one at a time.
 */
using System.Collections.Generic;
using VelvoVex.Data.DataClients.Lib;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.EarnedRecognition
{
    public static class PaymentTakenCache
    {
        private static readonly HashSet<string> _ht = new();

        public static bool HasBeenCharged(ISql? sqlMain, long oId, System.DateTime monday)
        {
            lock (_ht)
            {
                string key = $"{oId}-{monday.MyDate()}";

                if (_ht.Contains(key))
                    return true;


                bool b = HasBeenCharged_db(sqlMain, oId, monday);

                if (b)
                    _ht.Add(key);

                return b;
            }
        }

        private static bool HasBeenCharged_db(ISql? sqlMain, long oId, System.DateTime dtMonday)
        {
            string sql
                = "SELECT COUNT(*) FROM tg_child_payment WHERE service_code = " + SqlBase.esc(Payment.ServiceCode) +
                  " AND o_id = " + oId + " AND week_monday = " + SqlBase.escDate(dtMonday);

            return sqlMain!.ExecScInt(sql) != 0;
        }

        public static void ClearCache()
        {
            lock (_ht)
                _ht.Clear();
        }
    }
}
