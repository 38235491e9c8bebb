/*
 * Maps rows of the dcrs3_comp table, keyed by a company code and holding an optional default
 * profile id and a rebuild flag. The caller supplies the key in the public constructor and Insert
 * writes it as given. Select and SelectList read rows through a private constructor whose
 * parameters follow the query's column order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects {
    [SqlName("dcrs3_comp", false, true, false, false, false)]
    public class Dcrs3Comp : IDbCrud {
        /// <summary>
        /// Key text built from CompCode alone, the only column marked as primary key.
        /// </summary>
        public string ToString_PrimaryKey() {
            return string.Format("[PK CompCode='{0}']", this.CompCode);
        }

        [SqlName("comp_code", true, true, false, false, false)]
        public string CompCode { get; private set; }

        [SqlName("default_profile_id", false, true, false, false, false)]
        public Int32? DefaultProfileId { get; set; }

        [SqlName("rebuild_manual_infringements", false, true, false, false, false)]
        public bool RebuildManualInfringements { get; set; }

        /// <summary>
        /// Created and Updated come only from reads; new objects keep DateTime's default until
        /// reloaded.
        /// </summary>
        [SqlName("created", false, true, false, true, false)]
        public DateTime Created { get; private set; }

        [SqlName("updated", false, true, false, true, false)]
        public DateTime Updated { get; private set; }

        [DebuggerStepThrough]
        public override string ToString() {
            return string.Format("[Dcrs3Comp CompCode = '{0}' DefaultProfileId='{1}' RebuildManualInfringements='{2}']", this.CompCode, this.DefaultProfileId, this.RebuildManualInfringements);
        }

        [DebuggerStepThrough]
        public Dcrs3Comp(
                string compCode,
                Int32? defaultProfileId,
                bool rebuildManualInfringements) {
            this.CompCode = compCode;
            this.DefaultProfileId = defaultProfileId;
            this.RebuildManualInfringements = rebuildManualInfringements;
        }

        [DebuggerStepThrough]
        private Dcrs3Comp(string compCode, Int32? defaultProfileId, DateTime created, DateTime updated, bool rebuildManualInfringements) {
            this.CompCode = compCode;
            this.DefaultProfileId = defaultProfileId;
            this.Created = created;
            this.Updated = updated;
            this.RebuildManualInfringements = rebuildManualInfringements;
        }

        [DebuggerStepThrough]
        public string Update(ISql sql) {
            string q = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(q);
            return q;
        }

        /// <summary>
        /// Unlike the other Insert methods here, which pass false and copy LastInsertID into their
        /// id, this one passes true and leaves CompCode as the caller set it.
        /// </summary>
        [DebuggerStepThrough]
        public string Insert(ISql sql) {
            string q = SqlAtt.GetInsertQuery(this, true, SqlAtt.EInsertOption.normal);
            sql.ExecNon(q);
            return q;
        }

        /// <summary>
        /// The code goes through sql.Esc; the first matching row is returned, or null when none
        /// match.
        /// </summary>
        [DebuggerStepThrough]
        public static Dcrs3Comp Select(ISql sql, string compCode) {
            string @where = "comp_code = " + sql.Esc(compCode);
            var list = SelectList(sql, @where);
            if(list.Count == 0)
                return null;
            else
                return list[0];
        }

        [DebuggerStepThrough]
        public static List<Dcrs3Comp> SelectList(ISql sql, string where = null) {
            var list = new List<Dcrs3Comp>();
            // Column order differs from the public constructor: created and updated sit between
            // default_profile_id and rebuild_manual_infringements, matching the private
            // constructor's parameters.
            string query = "SELECT comp_code, default_profile_id, created, updated, rebuild_manual_infringements FROM dcrs3_comp";
            if(!string.IsNullOrEmpty(where)) {
                query = query + " WHERE " + where;
            }
            int i = 0;
            using(var r = sql.Exec(query)) {
                while(r.Read()) {
                    // The index resets for each row, so every row reads columns 0 to 4 from the
                    // start.
                    i = 0;
                    var rec = new Dcrs3Comp(r.GetString(i++), r.GetInt32N(i++), r.GetDateTime(i++), r.GetDateTime(i++), r.GetBoolean(i++));
                    list.Add(rec);
                }
            }
            return list;
        }

    }
}
