/*
 * Maps rows of the im_forti_adc table to read-only objects and loads or saves them through an ISql
 * connection. New objects come from the public constructor and are saved with Insert, which copies
 * the generated key into Id. Reads go through SelectList, whose column order must match the
 * private constructor's parameters, and Select narrows that to a single id.
 */
namespace VelvoVex.Core.DAO.Objects
{
    using VelvoVex.Data.DataClients.Interface;
    using VelvoVex.Data.DataClients.MySqlConnector;
    using System.Diagnostics;
    [SqlName("im_forti_adc", false, true)]
    public class ImFortiAdc
    {
        [SqlName("id", true, true)]
        public int Id { get; private set; }
        /// <summary>
        /// Only set when a row is read; objects built with the public constructor keep the default
        /// value.
        /// </summary>
        [SqlName("t", false, true, false, true)]
        public DateTime T { get; private set; }
        [SqlName("serial", false, true)]
        public string Serial { get; private set; }
        [SqlName("uptime_sec", false, true)]
        public int UptimeSec { get; private set; }
        [SqlName("cpu_percent", false, true)]
        public decimal CpuPercent { get; private set; }
        [SqlName("memory_percent", false, true)]
        public decimal MemoryPercent { get; private set; }
        [SqlName("memory_free_kb", false, true)]
        public int MemoryFreeKb { get;  private set; }
        [SqlName("log_disk_percent", false, true)]
        public decimal LogDiskPercent { get; private set; }
        [SqlName("sys_load_percent", false, true)]
        public decimal SysLoadPercent { get; private set; }
        [SqlName("ch_sum_1", false, true)]
        public string ChSum1 { get; private set; }
        [SqlName("ch_sum_2", false, true)]
        public string ChSum2 { get; private set; }
        [DebuggerStepThrough]
        public override string ToString()
        {
            // T is not part of this text.
            return string.Format("[ImFortiAdc Id='{0}' Serial='{1}' UptimeSec='{2}' CpuPercent='{3}' MemoryPercent='{4}' MemoryFreeKb='{5}' LogDiskPercent='{6}' SysLoadPercent='{7}' ChSum1='{8}' ChSum2='{9}' ]", Id, Serial, UptimeSec, CpuPercent, MemoryPercent, MemoryFreeKb, LogDiskPercent, SysLoadPercent, ChSum1, ChSum2);
        }
        /// <summary>
        /// Leaves Id at 0 and T at its default until the object is saved or read.
        /// </summary>
        [DebuggerStepThrough]
        public ImFortiAdc(string serial, int uptimeSec, decimal cpuPercent, decimal memoryPercent, int memoryFreeKb, decimal logDiskPercent, decimal sysLoadPercent, string chSum1, string chSum2)
        {
            Serial = serial;
            UptimeSec = uptimeSec;
            CpuPercent = cpuPercent;
            MemoryPercent = memoryPercent;
            MemoryFreeKb = memoryFreeKb;
            LogDiskPercent = logDiskPercent;
            SysLoadPercent = sysLoadPercent;
            ChSum1 = chSum1;
            ChSum2 = chSum2;
        }
        /// <summary>
        /// Called only by SelectList, with arguments in the order of its SELECT columns.
        /// </summary>
        [DebuggerStepThrough]
        private ImFortiAdc(int id, DateTime t, string serial, int uptimeSec, decimal cpuPercent, decimal memoryPercent, int memoryFreeKb, decimal logDiskPercent, decimal sysLoadPercent, string chSum1, string chSum2)
        {
            Id = id;
            T = t;
            Serial = serial;
            UptimeSec = uptimeSec;
            CpuPercent = cpuPercent;
            MemoryPercent = memoryPercent;
            MemoryFreeKb = memoryFreeKb;
            LogDiskPercent = logDiskPercent;
            SysLoadPercent = sysLoadPercent;
            ChSum1 = chSum1;
            ChSum2 = chSum2;
        }
        [DebuggerStepThrough]
        public string Update(ISql sql)
        {
            string query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }
        [DebuggerStepThrough]
        public string Insert(ISql sql)
        {
            string query = SqlAtt.GetInsertQuery(this, false, SqlAtt.EInsertOption.Default);
            sql.ExecNon(query);
            // Copies the key the connection reports for this INSERT, narrowed to int, so it must
            // run right after ExecNon on the same ISql.
            Id = (int)sql.LastInsertID;
            return query;
        }
        [DebuggerStepThrough]
        public static ImFortiAdc Select(ISql sql, int id)
        {
            // Reuses SelectList with an escaped id filter; when several rows match, only the first
            // is returned.
            string where = "id = " + sql.Esc(id);
            var items = SelectList(sql, where);
            if (items.Count == 0) return null;
            return items[0];
        }
        [DebuggerStepThrough]
        public static List<ImFortiAdc> SelectList(ISql sql, string where = null)
        {
            List<ImFortiAdc> items = new List<ImFortiAdc>();
            string query = "SELECT id, t, serial, uptime_sec, cpu_percent, memory_percent, memory_free_kb, log_disk_percent, sys_load_percent, ch_sum_1, ch_sum_2 FROM im_forti_adc";
            // The where text is appended unescaped, so callers must escape values in it.
            if (string.IsNullOrEmpty(where) == false) query = query + " WHERE " + where;
            int n = 0;
            using (IRtMySqlDataReader rdr = sql.Exec(query))
            {
                while (rdr.Read())
                {
                    // The column counter restarts for each row so every row is read from index 0
                    // through 10.
                    n = 0;
                    // The increments run left to right, pairing each reader call with the next
                    // column in the SELECT list above.
                    ImFortiAdc item = new ImFortiAdc(rdr.GetInt32(n++), rdr.GetDateTime(n++), rdr.GetString(n++), rdr.GetInt32(n++), rdr.GetDecimal(n++), rdr.GetDecimal(n++), rdr.GetInt32(n++), rdr.GetDecimal(n++), rdr.GetDecimal(n++), rdr.GetString(n++), rdr.GetString(n++));
                    items.Add(item);
                }
            }
            return items;
        }
    }
}
