/*
 * Caches rk_payment records per member and week Monday. HasBeenCharged reads through the cache and
 * stores only records that exist. The two setters patch the cached record, if there is one, and
 * then write the same column to the database. All access shares one lock, so a setter and a read
 * of the same key cannot interleave.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Core.DAO.Objects;

namespace VelvoVex.Core.DAO.Cache
{
    public static class PaymentTakenCache
    {
        private static readonly Dictionary<string, RkPayment> _ht = new Dictionary<string, RkPayment>();

        public static void SetProvidence(ISql sqlMain, int memCode, DateTime monday, EPaymentProvenance provenance) {
            lock (_ht) {
                string key = Key(memCode, monday);
                if (_ht.ContainsKey(key))
                    _ht[key].Provenance = provenance;

                // The enum is written as its numeric value.
                string sql = "UPDATE rk_payment SET provenance = " + ((ulong)provenance) + " WHERE mem_code = " + memCode + " AND week_monday = " + sqlMain.EscDate(monday);
                sqlMain.ExecNon(sql);
            }
        }

        public static void SetProfileArray(ISql sqlMain, int memCode, DateTime monday, List<int> profileIdItems) {
            lock (_ht) {
                string key = Key(memCode, monday);

                //Combine '1,2,3'
                string s = string.Join(",", profileIdItems.Select(x => x.ToString()).ToArray());

                if (_ht.ContainsKey(key))
                    _ht[key].ProfileList = s;

                string sql = "UPDATE rk_payment SET profile_list = " + sqlMain.Esc(s) + " WHERE mem_code = " + memCode + " AND week_monday = " + sqlMain.EscDate(monday);
                sqlMain.ExecNon(sql);
            }
        }

        private static string Key(int memCode, DateTime monday) {
            // The Monday is formatted with MyDate, so two DateTime values it formats alike share
            // one entry.
            return string.Format("{0}-{1}", memCode, monday.MyDate());
        }

        public static RkPayment HasBeenCharged(ISql sqlMain, int memCode, DateTime monday) {
            lock (_ht) {
                string key = Key(memCode, monday);
                if (_ht.ContainsKey(key)) {
                    return _ht[key];
                }
                else {
                    RkPayment p = RkPayment.Select(sqlMain, memCode, monday);
                    // Null is not cached, so a week with no payment is queried again on every
                    // call.
                    if (p != null)
                        _ht.Add(key, p);
                    return p;
                }
            }
        }

        public static void ClearCache() {
            lock (_ht) {
                _ht.Clear();
            }
        }
    }
}
