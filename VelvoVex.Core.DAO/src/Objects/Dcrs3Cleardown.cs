/*
 * Maps rows of the dcrs3_cleardown table, holding a company code, a start time, user and comment
 * text, an optional site number and four item counters, to objects whose properties only
 * constructors and Insert can set. The public constructor builds a new row for Insert, which
 * stores the generated id back on the object. SelectList reads rows through a private constructor
 * that also takes id, created and updated, and Select narrows SelectList to one id. No cache is
 * kept.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects {
    [SqlName("dcrs3_cleardown", false, true, false, false, false)]
    public class Dcrs3Cleardown {
        [SqlName("id", true, true, false, false, false)]
        public Int32 Id { get; private set; }

        [SqlName("comp_code", false, true, false, false, false)]
        public string CompCode { get; private set; }

        [SqlName("t_start", false, true, false, false, false)]
        public DateTime TStart { get; private set; }

        [SqlName("cmdb_user", false, true, false, false, false)]
        public string CmdbUser { get; private set; }

        [SqlName("cmdb_comment", false, true, false, false, false)]
        public string CmdbComment { get; private set; }

        [SqlName("site_no", false, true, false, false, false)]
        public Int32? SiteNo { get; private set; }

        [SqlName("items_pending", false, true, false, false, false)]
        public Int32 ItemsPending { get; private set; }

        [SqlName("items_running", false, true, false, false, false)]
        public Int32 ItemsRunning { get; private set; }

        [SqlName("items_success", false, true, false, false, false)]
        public Int32 ItemsSuccess { get; private set; }

        [SqlName("items_fail", false, true, false, false, false)]
        public Int32 ItemsFail { get; private set; }

        /// <summary>
        /// Created and Updated are set only when a row is read; a newly constructed object holds
        /// DateTime's default value in both.
        /// </summary>
        [SqlName("created", false, true, false, true, false)]
        public DateTime Created { get; private set; }

        [SqlName("updated", false, true, false, true, false)]
        public DateTime Updated { get; private set; }

        [DebuggerStepThrough]
        public override string ToString() {
            return string.Format("[Dcrs3Cleardown Id='{0}' CompCode='{1}' TStart='{2}' CmdbUser='{3}' CmdbComment='{4}' SiteNo='{5}' ItemsPending='{6}' ItemsRunning='{7}' ItemsSuccess='{8}' ItemsFail='{9}' ]", this.Id, this.CompCode, this.TStart.MyDt(), this.CmdbUser, this.CmdbComment, this.SiteNo, this.ItemsPending, this.ItemsRunning, this.ItemsSuccess, this.ItemsFail);
        }

        /// <summary>
        /// Creates a row for Insert; Id stays 0 until Insert reads the last insert id.
        /// </summary>
        [DebuggerStepThrough]
        public Dcrs3Cleardown(
                string compCode,
                DateTime tStart,
                string cmdbUser,
                string cmdbComment,
                Int32? siteNo,
                Int32 itemsPending,
                Int32 itemsRunning,
                Int32 itemsSuccess,
                Int32 itemsFail) {
            this.CompCode = compCode;
            this.TStart = tStart;
            this.CmdbUser = cmdbUser;
            this.CmdbComment = cmdbComment;
            this.SiteNo = siteNo;
            this.ItemsPending = itemsPending;
            this.ItemsRunning = itemsRunning;
            this.ItemsSuccess = itemsSuccess;
            this.ItemsFail = itemsFail;
        }

        [DebuggerStepThrough]
        private Dcrs3Cleardown(Int32 id, string compCode, DateTime tStart, string cmdbUser, string cmdbComment, Int32? siteNo, Int32 itemsPending, Int32 itemsRunning, Int32 itemsSuccess, Int32 itemsFail, DateTime created, DateTime updated) {
            this.Id = id;
            this.CompCode = compCode;
            this.TStart = tStart;
            this.CmdbUser = cmdbUser;
            this.CmdbComment = cmdbComment;
            this.SiteNo = siteNo;
            this.ItemsPending = itemsPending;
            this.ItemsRunning = itemsRunning;
            this.ItemsSuccess = itemsSuccess;
            this.ItemsFail = itemsFail;
            this.Created = created;
            this.Updated = updated;
        }

        [DebuggerStepThrough]
        public string Update(ISql sql) {
            string q = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(q);
            return q;
        }

        [DebuggerStepThrough]
        public string Insert(ISql sql) {
            string q = SqlAtt.GetInsertQuery(this, false, SqlAtt.EInsertOption.normal);
            sql.ExecNon(q);
            this.Id = (int) sql.LastInsertID;
            return q;
        }

        /// <summary>
        /// Builds an unqualified id condition with sql.Esc and returns the first row SelectList
        /// finds, or null when none match.
        /// </summary>
        [DebuggerStepThrough]
        public static Dcrs3Cleardown Select(ISql sql, int id) {
            string where = "id = " + sql.Esc(id);
            var list = Dcrs3Cleardown.SelectList(sql, where);
            if(list.Count == 0)
                return null;
            else
                return list[0];
        }

        [DebuggerStepThrough]
        public static List<Dcrs3Cleardown> SelectList(ISql sql, string where = null) {
            var list = new List<Dcrs3Cleardown>();
            // Reader positions follow this column list, id at 0 through updated at 11, which is
            // also the parameter order of the private constructor.
            string query = "SELECT id, comp_code, t_start, cmdb_user, cmdb_comment, site_no, items_pending, items_running, items_success, items_fail, created, updated FROM dcrs3_cleardown";
            if(!string.IsNullOrEmpty(where)) {
                query = query + " WHERE " + where;
            }
            int i = 0;
            using(var r = sql.Exec(query)) {
                while(r.Read()) {
                    // The index restarts at 0 for each row, so the twelve getters read columns 0
                    // to 11 in order; cmdb_user, cmdb_comment and site_no use the nullable
                    // getters.
                    i = 0;
                    var rec = new Dcrs3Cleardown(r.GetInt32(i++), r.GetString(i++), r.GetDateTime(i++), r.GetStringN(i++), r.GetStringN(i++), r.GetInt32N(i++), r.GetInt32(i++), r.GetInt32(i++), r.GetInt32(i++), r.GetInt32(i++), r.GetDateTime(i++), r.GetDateTime(i++));
                    list.Add(rec);
                }
            }
            return list;
        }
    }
}
