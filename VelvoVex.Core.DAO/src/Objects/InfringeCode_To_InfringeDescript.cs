/*
 * Turns an infringement code into an English description and keeps each answer in _cache. Get_Db
 * tries several tables in a fixed order and returns the first non-empty description. When all of
 * them fail, the code itself is returned as its description and is recorded in UnknownCodes.
 */
using System.Collections.Generic;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.Lib;

namespace VelvoVex.Core.DAO.Objects
{
    public static class InfringeCode_To_InfringeDescript
    {
        private static readonly Dictionary<string, string> _cache = new Dictionary<string, string>();
        public static readonly HashSet<string> UnknownCodes = new HashSet<string>();

        public static string Get(ISql sqlMain, string code)
        {
            lock (_cache)
            {
                // Entries never expire, and on a failed lookup the code text itself is cached, so
                // later changes to the description tables are not seen by this process.
                if (_cache.ContainsKey(code))
                    return _cache[code];
                // else
                string x = Get_Db(sqlMain, code);
                _cache.Add(code, x);
                return x;
            }
        }

        private static string Get_Db(ISql sqlMain, string code)
        {
            if (UnknownCodes.Contains(code))    // don't search if we have failed before
                return code;
            string sqlSel;

            // 17-may-2023 NEW STANDARD infringe code lookup 
            sqlSel = "SELECT descript FROM tg_infg_list_ml_07 WHERE lan = 'ENG' AND code = " +  SqlBase.esc(code);
            string val = sqlMain.ExecScString(sqlSel);
            if (!string.IsNullOrEmpty(val))
                return val;

            sqlSel = "SELECT descript FROM wtd_infg_list_ml WHERE code = "+ SqlBase.esc(code) + " AND lan = 'ENG'";
            val = sqlMain.ExecScString(sqlSel);
            if (!string.IsNullOrEmpty(val))
                return val;

            // ------------------------------
            // tg_chart_infringe codes have prefix AT_
            if (code.StartsWith("AT_"))
            {
                // The AT_ prefix is stripped, so AT_12 looks up rec_id 12.
                string shortCode = code.Substring(3);
                sqlSel = "SELECT short_desc FROM tg_chart_infringe_ml WHERE rec_id = " + SqlBase.esc(shortCode) + " AND lan = 'ENG'";
                val = sqlMain.ExecScString(sqlSel);
                if (!string.IsNullOrEmpty(val))
                    return val;
            }

            // Codes longer than two characters are split into a two-character prefix and the rest;
            // for example, AB123 queries prefix AB with code 123.
            if (code.Length > 2)
            {   // warning codes 
                string prefix = code.Substring(0, 2);
                string subCode = code.Substring(2);
                sqlSel = "SELECT descript FROM tg_manual_inf_warn WHERE code_prefix = " + SqlBase.esc(prefix) + " AND code = " + SqlBase.esc(subCode);
                val = sqlMain.ExecScString(sqlSel);
                if (!string.IsNullOrEmpty(val))
                    return val;
            }
            // Records the miss so callers can read the codes that failed from UnknownCodes.
            if (!UnknownCodes.Contains(code))
                UnknownCodes.Add(code);
            return code;
        }
    }
}
