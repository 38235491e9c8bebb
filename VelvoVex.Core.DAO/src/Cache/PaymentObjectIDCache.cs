/*
 * Maps members and vehicles to their o_id in tg_payment_object. Lookups are cached in two
 * dictionaries, each guarded by its own lock. On a miss, the row is selected from the database
 * and, if allowed, inserted. Only non-null ids are cached, so a lookup made with createIfNotExists
 * false that finds nothing hits the database again on the next call. The clear methods empty one
 * dictionary each, so the following lookups reread from the table.
 */
using System.Collections.Generic;
using System.Linq;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Core.DAO.Cache
{
    public static class PaymentObjectIDCache
    {
        private static readonly Dictionary<int, int> _htMemberOid = new Dictionary<int,int>();
        private static readonly Dictionary<string, int> _htVehOid = new Dictionary<string, int>();

        /// <summary>
        /// Clears the member object id cache.
        /// </summary>
        public static void ClearMemberCache() {
            lock (_htMemberOid) {
                _htMemberOid.Clear();
            }
        }
        /// <summary>
        /// Member lookup; the database work runs inside the lock, so concurrent member lookups are
        /// serialised but cannot both insert a row for the same member from this process.
        /// </summary>
        public static int? GetObjectID(ISql sqlMain, int memCode, string compCode, bool createIfNotExists = true) {
            lock (_htMemberOid) {
                if (_htMemberOid.ContainsKey(memCode)) {
                    return _htMemberOid[memCode];
                } else {
                    int? ret = SelectInsertMemOid(sqlMain, memCode, compCode, createIfNotExists);
                    if (ret != null)
                        _htMemberOid.Add(memCode, ret.Value);
                    return ret;
                }
            }
        }

        private static int? SelectInsertMemOid(ISql sqlMain, int memCode, string compCode, bool createIfNotExists) {
            //Try to load the oId from the payment object
            string sql = "SELECT o_id FROM tg_payment_object WHERE o_type = 'member' AND mem_code = " + memCode;
            // A result of 0 is taken to mean there is no row for this member.
            int oId = sqlMain.ExecScInt(sql);

            //If there is no oId, then create it
            if (oId == 0) {
                if (!createIfNotExists)
                    return null;

                sql = "INSERT INTO tg_payment_object (o_type, mem_code, comp_code) VALUES ('member'," + memCode + "," + sqlMain.Esc(compCode) + ")";
                sqlMain.ExecNon(sql);
                // Uses the id generated by the insert just executed on the same connection.
                oId = (int)sqlMain.LastInsertID;
            }
            return oId;
        }

        public static void ClearVehicleCache() {
            lock (_htVehOid) {
                _htVehOid.Clear();
            }
        }
        public static int? GetObjectID(ISql sqlMain, string vehCode, string compCode, bool createIfNotExists = true) {
            lock (_htVehOid) {
                // The key joins both codes, for example company "AB" and vehicle "V1" give
                // "AB:V1", so equal vehicle codes in different companies are cached separately.
                string key = compCode + ":" + vehCode;
                if (_htVehOid.ContainsKey(key)) {
                    return _htVehOid[key];
                } else {
                    int? ret = SelectInsertVehOId(sqlMain, vehCode, compCode, createIfNotExists);
                    if (ret != null)
                        _htVehOid.Add(key, ret.Value);
                    return ret;
                }
            }
        }

        private static int? SelectInsertVehOId(ISql sqlMain, string vehCode, string compCode, bool createIfNotExists) {
            //Try to load the oId from the payment object
            string sql = "SELECT o_id FROM tg_payment_object WHERE o_type = 'vehicle' AND veh_code = " + sqlMain.Esc(vehCode) + " AND comp_code = " + sqlMain.Esc(compCode);
            // As for members, 0 is read as no matching row.
            int oId = sqlMain.ExecScInt(sql);

            //If there is no oId, then create it.
            if (oId == 0) {
                if (!createIfNotExists)
                    return null;

                sql = "INSERT INTO tg_payment_object (o_type,veh_code,comp_code) VALUES ('vehicle'," + sqlMain.Esc(vehCode) + "," + sqlMain.Esc(compCode) + ")";
                sqlMain.ExecNon(sql);
                // The new vehicle row is created with the given company code, matching the select
                // above, so a later select finds it.
                oId = (int)sqlMain.LastInsertID;
            }

            return oId;
        }
    }
}
