using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.Lib;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VelvoVex.Core.DAO.Objects
{
    public class UniqueStoryTime
    {
        private static readonly TimeSpan _ts1sec = TimeSpan.FromSeconds(1);
        private static readonly HashSet<string> _htTgStoryTime = new HashSet<string>();

        public int MemCode { get; private set; }
        public ERecType RecType { get; private set; }
        public DateTime Dt { get; private set; }

        private UniqueStoryTime(int memCode, ERecType recType, DateTime dt)
        {
            MemCode = memCode;
            RecType = recType;
            Dt = dt;
        }
        private string key
        {
            get { return string.Format("{0}-{1}-{2}", MemCode, RecType, Dt.ToString("yyyy-MM-dd HH:mm:ss")); }
        }
        public override string ToString()
        {
            return $"[UniqueNoteTime memCode='{MemCode}' recType='{RecType}' dt='{Dt.MyDt()}']";
        }

        /// <summary>
        /// Reserves a UniqueStoryTime.
        /// Use with all life events in the system.
        /// </summary>
        public static DateTime FindUniqueTime(ISql sqlPar, ERecType recType, DateTime dt, int memCode)
        {
            // The lock makes each check-and-reserve atomic within the process; the database query
            // also catches seconds taken earlier.
            lock (_htTgStoryTime)
            {
                // Stepping back one second lets the first loop candidate be dt itself, e.g.
                // 10:00:05 first, then 10:00:06.
                dt -= _ts1sec;
                while (true)
                {
                    dt += _ts1sec;
                    var id = new UniqueStoryTime(memCode, recType, dt);
                    if (!_htTgStoryTime.Contains(id.key))
                    {
                        // A second stays reserved even when the database already holds it, and
                        // entries are never removed, so this process never offers it again.
                        _htTgStoryTime.Add(id.key);

                        if (0 == sqlPar.ExecScLong($"SELECT rec_id FROM tg_story_p WHERE mem_code = {memCode} AND rec_type = '{recType}' AND t = " + SqlBase.esc(dt)))
                            break;
                    }
                }
                return dt;
            }
        }

        /// <summary>
        /// Find unique time for all geofence related events
        /// FULT / LAT / AVB / HALT / YELLOW CARD / YELLOW CLEAR / RED CARD / RED CLEAR / DSTA
        /// Geofence event and all his neighbour, with t-1s => those events have 1s diff between each other.
        /// Limit the search to 1 min
        /// </summary>
        public static DateTime FindUniqueTimeForGeofence(ISql sqlPar, DateTime dt, int memCode)
        {
            // Removes whole seconds but keeps milliseconds: for 10:15:42 the window is 10:15:00 to
            // 10:16:00, counting events of every type.
            var dt1 = dt.AddSeconds(-dt.Second);
            var where = "mem_code = " + memCode + " AND t >= " + SqlBase.esc(dt1) + " AND t <= " + SqlBase.esc(dt1.AddMinutes(1));
            var frs = TgStoryP.SelectList(sqlPar, where).OrderBy(x => x.T);

            if (frs.Count() != 0)
            {
                // With earliest event 10:15:20 and dt 10:15:42, this returns 10:15:19.
                if (dt >= frs.FirstOrDefault().T)
                {
                    return frs.FirstOrDefault().T.AddSeconds(-1);
                }
                else
                {
                    return dt;
                }
            }
            return dt;
        }
    }
}
