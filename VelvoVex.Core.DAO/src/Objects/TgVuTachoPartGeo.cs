/*
 * Maps one row of the tg_vu_tacho_part_geo table to an object and moves it to and from the
 * database through an ISql connection. A new row starts from the public constructor with Id left
 * at 0. Insert writes it and copies the connection's last insert id into Id. Rows read back come
 * through SelectList, which fills every column, Created included, through the private constructor.
 * Only the two count properties have public setters, so after construction or selection they are
 * the only values a caller can change. BulkInsert writes many objects as multi-row INSERT
 * statements split by size.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;


namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("tg_vu_tacho_part_geo", false, true, false)]
    public class TgVuTachoPartGeo : IDbCrud
    {

        [SqlName("id", true, true, false, false, true)] 
        public uint Id { get; private set; }
        
        [SqlName("part_no")] 
        public string PartNo { get; private set; }
        
        [SqlName("software_version")] 
        public string SoftwareVersion { get; private set; }
        
        [SqlName("count_between_zero_and_negative_one", false, true)]
        public int CountBetweenZeroAndNegativeOne { get; set; }
        
        [SqlName("count_other", false, true)]
        public int CountOther { get; set; }

        [SqlName("created", false, true, false, true)]
        public DateTime Created { get; private set; }


        /// <summary>
        /// Created is left out of this text.
        /// </summary>
        public override string ToString() {
            return $"[TgVuTachoPartGeo Id='{Id}' PartNo='{PartNo}' SoftwareVersion='{SoftwareVersion}' CountBetweenZeroAndNegativeOne='{CountBetweenZeroAndNegativeOne}' CountOther='{CountOther}' ]";
        }

        public string ToString_PrimaryKey() {
            return $"[PK Id='{Id}' ]";
        }


        #region ======= Constructors ==========================================================

        /// <summary>
        /// Id stays 0 and Created keeps DateTime's default until Insert or a select supplies them.
        /// </summary>
        public TgVuTachoPartGeo(
            string partNo,
            string softwareVersion,
            int countBetweenZeroAndNegativeOne,
            int countOther
        ) {
            this.PartNo = partNo;
            this.SoftwareVersion = softwareVersion;
            this.CountBetweenZeroAndNegativeOne = countBetweenZeroAndNegativeOne;
            this.CountOther = countOther;
        }

        /// <summary>
        /// SelectList is the only caller; it passes every column, including Id and Created, in the
        /// order they are read.
        /// </summary>
        private TgVuTachoPartGeo(
            uint id, 
            string partNo,
            string softwareVersion,
            int countBetweenZeroAndNegativeOne,
            int countOther,
            DateTime created
        ) {
            this.Id = id;
            this.PartNo = partNo;
            this.SoftwareVersion = softwareVersion;
            this.CountBetweenZeroAndNegativeOne = countBetweenZeroAndNegativeOne;
            this.CountOther = countOther;
            this.Created = created;
        }
        #endregion ===================================================================


        #region ======= Methods ===================================================

        /// <summary>
        /// Returns the query text that was executed.
        /// </summary>
        public string Update(ISql sql) {
            string q = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(q);
            return q;
        }

        public string Insert(ISql sql) {
            return Insert(sql, SqlAtt.EInsertOption.Insert);
        }

        /// <summary>
        /// Id is taken from the connection's LastInsertID, read just after ExecNon and cast to
        /// uint.
        /// </summary>
        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption) {
            string q = SqlAtt.GetInsertQuery(this, false, insertOption);
            sql.ExecNon(q);
            this.Id = (uint)sql.LastInsertID;

            return q;
        }


        public static TgVuTachoPartGeo Select(ISql sql, uint id) {
            // The id goes through sql.Esc before it is put into the WHERE text; an id with no row
            // gives null.
            var where = $"id = { sql.Esc(id)}"; 
            var list = SelectList(sql, where);
            if (list.Count == 0)
                return null;
            else
                return list[0];
        }
        
                    
        /// <summary>
        /// The query has no ORDER BY, so if several rows share the software version, the database
        /// decides which one comes first and is returned; no match gives null.
        /// </summary>
        public static TgVuTachoPartGeo Select(ISql sql, string softwareVersion) {
            var where = $"software_version = { sql.Esc(softwareVersion)}"; 
            var list = SelectList(sql, where);
            if (list.Count == 0)
                return null;
            else
                return list[0];
        }


        /// <summary>
        /// The where text is appended verbatim after WHERE, so values inside it should go through
        /// sql.Esc as the Select overloads do; a null or empty where returns every row.
        /// </summary>
        public static List<TgVuTachoPartGeo> SelectList(ISql sql, string where = null) {
            var list = new List<TgVuTachoPartGeo>();
            var q = "SELECT id, part_no, software_version, count_between_zero_and_negative_one, count_other, created " +
                    $"FROM tg_vu_tacho_part_geo";
            if (!string.IsNullOrEmpty(where))
                q += $" WHERE {where}";

            var i = 0;
            // Columns are read by position, so the SELECT list order must match the order of the
            // reader calls below; i is reset to 0 for each row.
            using (var r = sql.Exec(q)) {
                while (r.Read()) {
                    i = 0;
                    var o = new TgVuTachoPartGeo(
                        id: r.GetUInt32(i++),
                        partNo: r.GetString(i++),
                        softwareVersion: r.GetString(i++),
                        countBetweenZeroAndNegativeOne: r.GetInt32(i++),
                        countOther: r.GetInt32(i++),
                        created: r.GetDateTime(i++)
                    );
                    list.Add(o);
                }
            }

            return list;
        }
        
        
        public static void BulkInsert(ISql sql, IEnumerable<TgVuTachoPartGeo> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Insert){
            // A null or empty sequence sends nothing to the database.
            if(items == null || items.Count() == 0)
                return;

            var q = new StringBuilder();
            foreach (var item in items) {
                // An empty buffer means a new statement, so it gets the insert header; later rows
                // are joined with commas.
                if (q.Length == 0)
                    q.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
                else
                    q.Append(", ");
                
                q.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
                // The limit is 1024 * 1023 = 1,047,552 characters and is checked after each row,
                // so a statement can pass it by one row. The statement then runs and the buffer is
                // cleared, so the next item opens a fresh header. Example: if the limit is passed
                // after row 2 of 3, one statement holds rows 1 and 2 and a second holds row 3.
                if(q.Length > 1024 * 1023)
                {
                    sql.ExecNon(q);
                    q.Length = 0;
                }
            }
            // Sends whatever rows remain since the last flush.
            if (q.Length > 0)
                sql.ExecNon(q);
        }
        #endregion ///// END OF Methods //////////////////////////////////////////////////////

    } // END OF class TgVuTachoPartGeo
}
