/*
 * Loads, for one mem code, the is_set flag of each tg_employ_map_p row whose time is at or after
 * dtStart, keyed by that time.
 */
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Core.DAO.Objects
{
    public class TgEmployMap
    {
        public DateTime T { get; private set; }
        public bool IsSet { get; private set; }

        public static Dictionary<DateTime, bool> GetMap(ISql sqlPar, int memCode, DateTime dtStart)
        {
            Dictionary<DateTime, bool> map = new Dictionary<DateTime, bool>();
            string query = "SELECT t, is_set FROM tg_employ_map_p WHERE mem_code = " + memCode + " AND t >= " + sqlPar.Esc(dtStart);
            using (var reader = sqlPar.Exec(query))
            {
                while (reader.Read())
                {
                    DateTime t = reader.GetDateTime(0);
                    // When several rows share the same time, only the first one the reader returns
                    // is kept.
                    if (!map.ContainsKey(t))
                        map.Add(t, reader.GetBoolean(1));
                }
            }
            return map;
        }
    }
}
