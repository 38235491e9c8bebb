/*
 * Maps rows of tg_dh_relaxed_regs to TgDhRelaxedRegs objects. SqlAtt builds insert and update
 * statements from the attributed properties, while SelectList reads rows itself with a
 * hand-written column list and calls the private constructor directly. Select by id is just a
 * filter passed to SelectList, and nothing is cached. The reg_start and reg_end columns allow NULL
 * but are held as plain DateTime values.
 */
using System;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;
using System.Linq;
using System.Collections.Generic;

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// Table definition for: tg_dh_relaxed_regs
    /// </summary>
    [SqlNameAttribute("tg_dh_relaxed_regs", false, true, false, false, false)]
    public class TgDhRelaxedRegs : IDbCrud
    {
        #region [ Sql Table Fields/Columns ]

        /// <summary>
        /// <br/>PK Name: Id  Type: int
        /// </summary>
        [SqlNameAttribute("id", true, true, false, false, true)]
        public int Id { get; private set; }

        /// <summary>
        /// <br/>Based on SQL Field: `name_short` varchar(32)NOT NULL
        /// </summary>
        [SqlNameAttribute("name_short", false, true, false, false, false)]
        public string NameShort { get; set; }

        /// <summary>
        /// <br/>Based on SQL Field: `name_long` varchar(128)NOT NULL
        /// </summary>
        [SqlNameAttribute("name_long", false, true, false, false, false)]
        public string NameLong { get; set; }

        /// <summary>
        /// <br/>Based on SQL Field: `user_notes` text NOT NULL
        /// </summary>
        [SqlNameAttribute("user_notes", false, true, false, false, false)]
        public string UserNotes { get; set; }

        /// <summary>
        /// <br/>Based on SQL Field: `reg_url` varchar(255)NOT NULL
        /// </summary>
        [SqlNameAttribute("reg_url", false, true, false, false, false)]
        public string RegUrl { get; set; }

        /// <summary>
        /// <br/>Based on SQL Field: `reg_start` datetime NULL
        /// </summary>
        [SqlNameAttribute("reg_start", false, true, false, false, false)]
        public DateTime RegStart { get; set; }

        /// <summary>
        /// <br/>Based on SQL Field: `reg_end` datetime NULL
        /// </summary>
        [SqlNameAttribute("reg_end", false, true, false, false, false)]
        public DateTime RegEnd { get; set; }

        /// <summary>
        /// <br/>Based on SQL Field: `inf_list` text NOT NULL
        /// </summary>
        [SqlNameAttribute("inf_list", false, true, false, false, false)]
        public string InfList { get; set; }

        /// <summary>
        /// <br/>Based on SQL Field: `dh_const_override_json` text NULL
        /// </summary>
        [SqlNameAttribute("dh_const_override_json", false, true, false, false, false)]
        public string DhConstOverrideJson { get; set; }

        /// <summary>
        /// <br/>Based on SQL Field: `created` datetime NOT NULL ( default is: CURRENT_TIMESTAMP, auto_update: NO )
        /// </summary>
        [SqlNameAttribute("created", false, true, false, true, false)]
        public DateTime Created { get; private set; }

        #endregion

        #region [ General Methods ]

        /// <summary>
        /// Omits Created; dates are formatted through MyDt.
        /// </summary>
        public override string ToString()
        {
            return $"[TgDhRelaxedRegs Id='{Id}' NameShort='{NameShort}' NameLong='{NameLong}' UserNotes='{UserNotes}' RegUrl='{RegUrl}' RegStart='{RegStart.MyDt()}' RegEnd='{RegEnd.MyDt()}' InfList='{InfList}' DhConstOverrideJson='{DhConstOverrideJson}' ]";
        }

        public string ToString_PrimaryKey()
        {
            return $"[PK Id='{Id}' ]";
        }

        #endregion

        #region [ Constructor ]

        /// <summary>
        /// For new rows: Id stays 0 until Insert sets it, and Created, which has a private setter,
        /// is filled only for rows read back.
        /// </summary>
        public TgDhRelaxedRegs(string nameShort, string nameLong, string userNotes, string regUrl, DateTime regStart, DateTime regEnd, string infList, string dhConstOverrideJson)
        {
            NameShort = nameShort;
            NameLong = nameLong;
            UserNotes = userNotes;
            RegUrl = regUrl;
            RegStart = regStart;
            RegEnd = regEnd;
            InfList = infList;
            DhConstOverrideJson = dhConstOverrideJson;
        }

        /// <summary>
        /// Used only by SelectList to rebuild stored rows together with their id and created time.
        /// </summary>
        private TgDhRelaxedRegs(int id, string nameShort, string nameLong, string userNotes, string regUrl, DateTime regStart, DateTime regEnd, string infList, string dhConstOverrideJson, DateTime created)
        {
            Id = id;
            NameShort = nameShort;
            NameLong = nameLong;
            UserNotes = userNotes;
            RegUrl = regUrl;
            RegStart = regStart;
            RegEnd = regEnd;
            InfList = infList;
            DhConstOverrideJson = dhConstOverrideJson;
            Created = created;
        }

        #endregion

        #region [ DataBase Interface Methods ]

        /// <summary>
        /// Builds the update statement from the attributed properties, runs it and returns the
        /// executed SQL text.
        /// </summary>
        public string Update(ISql sql)
        {
            var query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }

        public string Insert(ISql sql)
        {
            return Insert(sql, SqlAtt.EInsertOption.InsertInto);
        }

        /// <summary>
        /// Id is taken from LastInsertID right after the insert runs, and cast to int.
        /// </summary>
        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            var query = SqlAtt.GetInsertQuery(this, false, insertOption);
            sql.ExecNon(query);
            Id = (int) sql.LastInsertID;
            return query;
        }

        #endregion

        #region [ Object Select Methods ]

        /// <summary>
        /// Filters on the bare column name id, which works because SelectList selects from this
        /// table alone with unqualified names; returns the first match or null.
        /// </summary>
        public static TgDhRelaxedRegs Select(ISql sql, int id)
        {
            var where = "id = " + sql.Esc(id);
            var l = SelectList(sql, where);
            if (l.Count == 0)
                return null;
            else 
                return l[0];
        }

        /// <summary>
        /// The where text is appended after WHERE as given, and column names in it must match the
        /// unqualified names of this select list. A null or empty where returns every row.
        /// </summary>
        public static List<TgDhRelaxedRegs> SelectList(ISql sql, string where = null)
        {
            var lst = new List<TgDhRelaxedRegs>();
            var query = "SELECT id, name_short, name_long, user_notes, reg_url, reg_start, reg_end, inf_list, dh_const_override_json, created FROM tg_dh_relaxed_regs";
            if (!string.IsNullOrEmpty(where))
                query += " WHERE " + where;

            int c = 0;

            using (var reader = sql.Exec(query))
            {
                while (reader.Read())
                {
                    // c is the ordinal of the next column and is reset for each row; C# evaluates
                    // arguments left to right, so each c++ steps through ordinals 0 to 9 in the
                    // order of the select list.
                    c = 0;
                    // For reg_start and reg_end, IsDBNull(c++) tests one ordinal and moves past
                    // it, so GetDateTime(c - 1) reads that same ordinal. Example: at reg_start c
                    // is 5, IsDBNull(5) leaves c at 6 and GetDateTime(5) runs; a NULL becomes
                    // default(DateTime), that is DateTime.MinValue.
                    var x = new TgDhRelaxedRegs(
                        reader.GetInt32(c++),
                        reader.GetString(c++),
                        reader.GetString(c++),
                        reader.GetString(c++),
                        reader.GetString(c++),
                        reader.IsDBNull(c++) ? default(DateTime) : reader.GetDateTime(c - 1),
                        reader.IsDBNull(c++) ? default(DateTime) : reader.GetDateTime(c - 1),
                        reader.GetString(c++),
                        reader.GetStringN(c++),
                        reader.GetDateTime(c++)
                    );
                    lst.Add(x);
                }
            }
            return lst;
        }

        #endregion

        #region [ Bulk Insert ]

        /// <summary>
        /// Sends the items as multi-row inserts; a null or empty sequence does nothing, and
        /// otherwise the sequence is enumerated twice, once by Count and once by the loop.
        /// </summary>
        public static void BulkInsert(ISql sql, IEnumerable<TgDhRelaxedRegs> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.InsertInto)
        {
            if (items == null || items.Count() == 0)
                return;

            var qry = new System.Text.StringBuilder();

            foreach (var item in items)
            {
                // Each batch starts with a header built from its first item; later rows are joined
                // with a comma.
                if (qry.Length == 0)
                    qry.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
                else
                    qry.Append(", ");

                qry.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
                // Once the text passes maxPacketSize minus 512, the batch is sent and the builder
                // emptied so the next item opens a new statement; since the check follows each
                // row, a batch can exceed that mark by one row.
                if (qry.Length > SqlAtt.maxPacketSize - 512)
                {
                    sql.ExecNon(qry);
                    qry.Length = 0;
                }
            }

            // Sends the last partial batch.
            if (qry.Length > 0)
                sql.ExecNon(qry);
        }
        #endregion
    }
}
