/*
 * Maps one day of a member's employment map in tg_employ_map_p, keyed by mem_code and t together,
 * and writes many such rows in a few statements. BulkInsert joins rows into multi-row INSERT
 * statements, using SqlAtt to build the header and each row. It sends each statement before it
 * grows past SqlAtt.maxPacketSize.
 */
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// A day on a member's employment map in tg_employ_map_p, as BuildEmploymentMap_Default writes
    /// it and TgEmployMap.GetMap reads it back.
    /// </summary>
    [SqlName("tg_employ_map_p")]
    public class TgEmployMapP
    {
        [SqlName("mem_code", PrimaryKey: true)]
        public int MemCode { get; private set; }

        [SqlName("t", PrimaryKey: true)]
        public DateTime T { get; private set; }

        [SqlName("is_set")]
        public bool IsSet { get; private set; }

        [SqlName("source")]
        public string Source { get; private set; }

        [SqlName("logic")]
        public string Logic { get; private set; }

        public TgEmployMapP(int memCode, DateTime t, bool isSet, string source, string logic)
        {
            MemCode = memCode;
            T = t;
            IsSet = isSet;
            Source = source;
            Logic = logic;
        }

        public override string ToString()
        {
            return $"[TgEmployMapP MemCode='{MemCode}' T='{T.MyDt()}' IsSet='{IsSet}' Source='{Source}' Logic='{Logic}' ]";
        }

        /// <summary>
        /// A null or empty sequence sends nothing. Each statement starts with the header for its
        /// first row and adds later rows after a comma. Once the text passes SqlAtt.maxPacketSize
        /// less 64 KiB (65,536 characters), it is sent and cleared. The check comes after a row is
        /// added, so a statement can pass the threshold by one row, and the margin leaves room for
        /// that row.
        /// </summary>
        public static void BulkInsert(ISql sql, IEnumerable<TgEmployMapP> items, bool includePrimaryKey = true, SqlAtt.EInsertOption insertOption = default(SqlAtt.EInsertOption))
        {
            if (items == null || !items.Any())
                return;
            var cmd = new StringBuilder();
            foreach (var item in items)
            {
                if (cmd.Length == 0)
                    cmd.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
                else
                    cmd.Append(", ");
                cmd.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
                if (cmd.Length > SqlAtt.maxPacketSize - 64 * 1024)
                {
                    sql.ExecNon(cmd);
                    // Clearing the builder makes the next row write a header again, because a
                    // header is written only when the builder is empty.
                    cmd.Length = 0;
                }
            }
            if (cmd.Length > 0)
                sql.ExecNon(cmd);
        }
    }
}
