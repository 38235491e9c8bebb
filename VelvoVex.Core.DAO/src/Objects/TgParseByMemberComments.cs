/*
 * Maps rows of the tg_parse_by_member_comments table, each pairing a log id and member code with a
 * comment text. The public constructors build a new row, the second one formatting its comment
 * with String.Format. Insert and Update hand the object to SqlAtt to build the SQL, and Insert
 * then stores the new id. Select and SelectList read rows back through the private constructor, in
 * a fixed column order.
 */
using System;
using System.Collections.Generic;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("tg_parse_by_member_comments", false, true, false, false, false)]
    public class TgParseByMemberComments
    {
        [SqlName("id", true, true, false, false, false)]
        public long Id { get; private set; }

        [SqlName("log_id")]
        public UInt64 LogId { get; private set; }

        [SqlName("mem_code")]
        public int MemCode { get; private set; }

        /// <summary>
        /// Neither public constructor sets T, so it stays default(DateTime) unless the row was
        /// loaded.
        /// </summary>
        [SqlName("t", false, true, false, true)]
        public DateTime T { get; private set; }

        [SqlName("comment")]
        public string Comment { get; private set; }

        public override string ToString()
        {
            return String.Format(
                "[TgParseByMemberComments Id='{0}' LogId='{1}' MemCode='{2}' Comment='{3}']",
                this.Id, this.LogId, this.MemCode, this.Comment);
        }

        public TgParseByMemberComments(UInt64 logId, int memCode, string comment)
        {
            this.LogId = logId;
            this.MemCode = memCode;
            this.Comment = comment;
        }

        /// <summary>
        /// The comment text is formatted once, here; for example, format "x={0}" with arg 5 stores
        /// "x=5".
        /// </summary>
        public TgParseByMemberComments(UInt64 logId, int memCode, string format, params object[] args)
        {
            this.LogId = logId;
            this.MemCode = memCode;
            this.Comment = String.Format(format, args);
        }

        private TgParseByMemberComments(long id, UInt64 logId, int memCode, DateTime t, string comment)
        {
            this.Id = id;
            this.LogId = logId;
            this.MemCode = memCode;
            this.T = t;
            this.Comment = comment;
        }

        public string Update(ISql sql)
        {
            string q = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(q);
            return q;
        }

        public string Insert(ISql sql)
        {
            string q = SqlAtt.GetInsertQuery(this, false, SqlAtt.EInsertOption.None);
            sql.ExecNon(q);

            // The id the database assigned is read back right after the insert on the same ISql.
            this.Id = sql.LastInsertID;
            return q;
        }

        public static TgParseByMemberComments Select(ISql sql, int id)
        {
            // Builds a where clause for SelectList and returns the first row found, or null when
            // nothing matches.
            string where = "id = " + id;
            List<TgParseByMemberComments> recList = SelectList(sql, where);
            if (recList.Count == 0)
                return null;
            
            return recList[0];
        }

        public static List<TgParseByMemberComments> SelectList(ISql sql, string where = null)
        {
            var result = new List<TgParseByMemberComments>();

            string q = "SELECT id, log_id, mem_code, t, comment FROM tg_parse_by_member_comments";
            if (!String.IsNullOrEmpty(where))
                q = q + " WHERE " + where;

            int recno = 0;
            using (IRtMySqlDataReader r = sql.Exec(q))
            {
                while(r.Read())
                {
                    // The ordinal counter is reset for each row. C# evaluates arguments left to
                    // right, so the increments read columns 0 to 4 in the order the SELECT lists
                    // them.
                    recno = 0;
                    TgParseByMemberComments rec = new TgParseByMemberComments(r.GetInt64(recno++), r.GetUInt64(recno++), r.GetInt32(recno++), r.GetDateTime(recno++), r.GetStringN(recno++));
                    result.Add(rec);
                }
            }

            return result;
        }
    }
}
