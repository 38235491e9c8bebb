/*
 * Holds rows of the site_er_audit table: a site key, an optional er_op_id and an
 * insert/update/delete marker, plus a row id and a time column. SelectList builds a SELECT with an
 * optional WHERE clause and reads the six columns in order into the private constructor, and
 * Select narrows that to one id. The only constructor is private, so instances come only from the
 * database.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;

namespace VelvoVex.Core.DAO.Objects
{


    [SqlName("site_er_audit")]
    public class SiteErAudit
    {

        /// <summary>
        /// Primary key, held as ulong and read with GetUInt64.
        /// </summary>
        [SqlName("id", PrimaryKey: true)]
        public ulong Id { get; private set; }

        [SqlName("t", false, true, false, true, false)]
        public System.DateTime T { get; private set; }

        /// <summary>
        /// Same mapping as in SiteAudit: EnumExtension turns EDml into its description text and
        /// back.
        /// </summary>
        [SqlName("dml")]
        public string _dml
        { get => EnumExtension.GetEnumDescription(this.Dml); set => this.Dml = (EDml)EnumExtension.Parse(typeof(EDml), value); }
        public EDml Dml { get; private set; }

        public enum EDml
        {

            [Description("insert")]
            insert,
            [Description("update")]
            update,
            [Description("delete")]
            delete
        }

        [SqlName("comp_code")]
        public string CompCode { get; private set; }

        [SqlName("site_no")]
        public int SiteNo { get; private set; }

        [SqlName("er_op_id")] public int? ErOpId { get; private set; }

        [DebuggerStepThrough]
        public override string ToString()
        {
            // T is left out; the five values fill {0} to {4}.
            return string.Format("[SiteErAudit Id='{0}' Dml='{1}' CompCode='{2}' SiteNo='{3}' ErOpId='{4}' ]", new object[] {this.Id,
            this.Dml,
            this.CompCode,
            this.SiteNo,
            this.ErOpId});
        }

        /// <summary>
        /// Parameter order matches the SELECT column list, and dml is parsed into EDml through
        /// _dml.
        /// </summary>
        private SiteErAudit(ulong id, System.DateTime t, string dml, string compCode, int siteNo, int? erOpId)
        {
            this.Id = id;
            this.T = t;
            this._dml = dml;
            this.CompCode = compCode;
            this.SiteNo = siteNo;
            this.ErOpId = erOpId;
        }

        public static SiteErAudit Select(ISql sql, int id)
        {
            // For id 42 the clause is "id = 42"; the id is formatted with ToString and joined
            // directly into the clause.
            var where = "id = " + id.ToString();
            var l = SiteErAudit.SelectList(sql, where);
            if(l.Count == 0) return null;
            return l[0];
        }

        public static List<SiteErAudit> SelectList(ISql sql, string where = null)
        {
            List<SiteErAudit> l = new List<SiteErAudit>();
            // Reads all rows when where is null or empty; otherwise where is appended unchanged
            // after WHERE.
            string query = "SELECT id, t, dml, comp_code, site_no, er_op_id FROM site_er_audit";
            if(!string.IsNullOrEmpty(where))
            {
                query += " WHERE " + where;
            }
            int ordinal = 0;
            using(var reader = sql.Exec(query))
            {
                while(reader.Read())
                {
                    ordinal = 0;
                    // Reads columns 0 to 5 in SELECT order, with the nullable getter for er_op_id.
                    SiteErAudit item = new SiteErAudit(reader.GetUInt64(ordinal++),reader.GetDateTime(ordinal++),reader.GetString(ordinal++),reader.GetString(ordinal++),reader.GetInt32(ordinal++),reader.GetInt32N(ordinal++));
                    l.Add(item);
                }
            }
            return l;
        }
    }
}
