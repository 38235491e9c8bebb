/*
 * Gives TgTgmMemberUndeleted its access to tg_tgm_member_undeleted. SelectList runs a fixed SELECT
 * and builds each object through the private constructor by column position, and Select narrows
 * that to one id. Insert lets the database assign id and copies the generated value back.
 * BulkInsert packs many rows into multi-row INSERT statements, sending a statement whenever the
 * text grows past a size limit.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace VelvoVex.Core.DAO.Objects
{
    public partial class TgTgmMemberUndeleted
    {
        /// <summary>
        /// Called by SelectList with one row's values, in the same order as the SELECT columns.
        /// </summary>
        private TgTgmMemberUndeleted(
            int id,
            string compCode,
            int memCode,
            int siteCode,
            UInt64 tgmId,
            DateTime uploadT,
            bool acknowledged,
            int? acknowledgedUser,
            DateTime? acknowledgedT,
            DateTime created,
            DateTime updated)
        {
            this.Id = id;
            this.CompCode = compCode;
            this.MemCode = memCode;
            this.SiteCode = siteCode;
            this.TgmId = tgmId;
            this.UploadT = uploadT;
            this.Acknowledged = acknowledged;
            this.AcknowledgedUser = acknowledgedUser;
            this.AcknowledgedT = acknowledgedT;
            this.Created = created;
            this.Updated = updated;
        }

        /// <summary>Update this item in database.</summary>
        public string Update(ISql sql)
        {
            string query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }

        /// <summary>Insert this item into database.</summary>
        public string Insert(ISql sql)
        {
            return Insert(sql, SqlAtt.EInsertOption.Regular);
        }

        /// <summary>Insert this item into database with the given insert option.</summary>
        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            // The id column is left out so the database generates it, and insertOption is passed
            // through to SqlAtt unchanged.
            string query = SqlAtt.GetInsertQuery(this, includePrimaryKey: false, insertOption: insertOption);
            sql.ExecNon(query);

            // set the autoincrement ID back
            this.Id = (int)sql.LastInsertID;

            return query;
        }

        /// <summary>
        /// <para>Selects TgTgmMemberUndeleted object corresponding to a given primary key. Returns null if object not found in database.</para>
        /// <para>Parameters: sql: a MySQL class implementing ISql, id::Id.</para>
        /// </summary>
        public static TgTgmMemberUndeleted Select(ISql sql, int id)
        {
            // build the where
            string where = "id = " + sql.Esc(id);

            // return from database
            List<TgTgmMemberUndeleted> result = SelectList(sql, where);

            // check and return
            if (result.Count == 0) return null;
            return result[0];
        }


        /// <summary>Selects a list of TgTgmMemberUndeleted objects according to a given WHERE conditon.</summary>
        public static List<TgTgmMemberUndeleted> SelectList(ISql sql, string where = null)
        {
            List<TgTgmMemberUndeleted> result = new List<TgTgmMemberUndeleted>();

            // prepare the query
            string query = "SELECT id, comp_code, mem_code, site_code, tgm_id, upload_t, acknowledged, acknowledged_user, acknowledged_t, created, updated FROM tg_tgm_member_undeleted";

            if (!string.IsNullOrEmpty(where))
                query += " WHERE " + where;

            // i counts column positions and restarts at 0 for each row, so the constructor
            // arguments must follow the SELECT column order. For example, tgm_id is column 4 and
            // is read with GetUInt64.
            int i = 0;

            // get and process data
            using (IRtMySqlDataReader reader = sql.Exec(query))
            {
                while (reader.Read())
                {
                    i = 0;
                    TgTgmMemberUndeleted item = new(
                        id: reader.GetInt32(i++),
                        compCode: reader.GetString(i++),
                        memCode: reader.GetInt32(i++),
                        siteCode: reader.GetInt32(i++),
                        tgmId: reader.GetUInt64(i++),
                        uploadT: reader.GetDateTime(i++),
                        acknowledged: reader.GetBoolean(i++),
                        acknowledgedUser: reader.GetInt32N(i++),
                        acknowledgedT: reader.GetDateTimeN(i++),
                        created: reader.GetDateTime(i++),
                        updated: reader.GetDateTime(i++)
                    );
                    result.Add(item);
                }
            }
            return result;
        }

        /// <summary>
        /// Unlike Insert, this does not copy generated ids back into the items. includePrimaryKey
        /// defaults to false, so ids are left to the database.
        /// </summary>
        public static void BulkInsert(ISql sql, IEnumerable<TgTgmMemberUndeleted> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Regular)
        {
            // Count() walks the sequence once before the loop walks it again; a null or empty
            // sequence sends nothing.
            if (items == null || items.Count() == 0)
                return;

            StringBuilder sb = new StringBuilder();
            foreach (TgTgmMemberUndeleted item in items)
            {
                // header
                if (sb.Length == 0)
                {
                    // The first row of every batch gets the INSERT header, and later rows are
                    // joined with a comma into one multi-row statement.
                    sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey: includePrimaryKey, insertOption: insertOption));
                }
                else
                    sb.Append(", ");

                // row
                sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey: includePrimaryKey));

                // execute, if bulk insert too big
                if (sb.Length > 1047552)
                {
                    // The size check runs after a row is appended, so a batch can pass the limit
                    // by one row. Clearing the builder makes the next item start a new header.
                    sql.ExecNon(sb);
                    sb.Length = 0;
                }
            }
            // Sends the final partial batch if any row is left in the builder.
            if (sb.Length > 0)
                sql.ExecNon(sb);
        }
    }
}
