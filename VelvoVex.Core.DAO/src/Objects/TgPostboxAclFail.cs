/*
 * Maps rows of tg_postbox_acl_fail, which pair a time T and two company codes with an error
 * message and a tally. ErrorMessage is kept as an enum in memory and as the enum's Description
 * text in the table; _errorMessage converts between the two, and only that property carries a
 * column mark. SelectList reads rows with a running column index, and Select builds a filter on T,
 * both codes and the error text and returns the first match. Insert and Update get their SQL from
 * SqlAtt, and no cache is used.
 */
namespace VelvoVex.Core.DAO.Objects {
    using VelvoVex.Data.DataClients.Interface;
    using VelvoVex.Data.DataClients.MySqlConnector;
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Text;
    using System.Collections.Generic;

    [SqlNameAttribute("tg_postbox_acl_fail", false, true, false, false, false)]
    public class TgPostboxAclFail {
        [SqlNameAttribute("t", true, true, false, false, false)]
        public DateTime T { get; private set; }
        [SqlNameAttribute("comp_code_from", true, true, false, false, false)]
        public string CompCodeFrom { get; private set; }
        [SqlNameAttribute("comp_code_to", true, true, false, false, false)]
        public string CompCodeTo { get; private set; }

        /// <summary>
        /// The getter gives the member's Description, so permissionDenied is written as
        /// "permission_denied"; the setter parses such text back into the enum with
        /// EnumExtension.Parse.
        /// </summary>
        [SqlNameAttribute("error_message", true, true, false, false, false)]
        public string _errorMessage {
            get { return this.ErrorMessage.GetEnumDescription(); }
            set { this.ErrorMessage = (EErrorMessage)EnumExtension.Parse(typeof(EErrorMessage), value); }
        }

        public EErrorMessage ErrorMessage { get; private set; }
        
        [SqlNameAttribute("tally", false, true, false, false, false)]
        public int Tally { get; set; }

        [SqlNameAttribute("created", false, true, false, true, false)]
        public DateTime Created { get; private set; }


        /// <summary>
        /// Each member's Description must equal the text stored in the table, since both writes and
        /// Select's filter use it.
        /// </summary>
        public enum EErrorMessage {
            [Description("permission_denied")]
            permissionDenied,
        }

        [DebuggerStepThrough]
        public override string ToString() {
            return string.Format("[TgPostboxAclFail T='{0}' CompCodeFrom='{1}' CompCodeTo='{2}' ErrorMessage='{3}' Tally='{4}' ]",
                this.T.MyDate(),
                this.CompCodeFrom,
                this.CompCodeTo,
                this.ErrorMessage,
                this.Tally);
        }

        [DebuggerStepThrough]
        public TgPostboxAclFail(DateTime t, string compCodeFrom, string compCodeTo, EErrorMessage errorMessage, int tally) {
            T = t;
            this.CompCodeFrom = compCodeFrom;
            this.CompCodeTo = compCodeTo;
            this.ErrorMessage = errorMessage;
            this.Tally = tally;
        }

        /// <summary>
        /// Sets the error through _errorMessage so the stored text is parsed into the enum.
        /// </summary>
        [DebuggerStepThrough]
        private TgPostboxAclFail(DateTime t, string compCodeFrom, string compCodeTo, string errorMessage, int tally, DateTime created) {
            T = t;
            this.CompCodeFrom = compCodeFrom;
            this.CompCodeTo = compCodeTo;
            this._errorMessage = errorMessage;
            this.Tally = tally;
            this.Created = created;
        }

        [DebuggerStepThrough]
        public string Update(ISql sql) {
            string q = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(q);
            return q;
        }

        [DebuggerStepThrough]
        public string Insert(ISql sql) {
            // No id is read back after the insert; this type maps no Id column.
            string q = SqlAtt.GetInsertQuery(this, true, SqlAtt.EInsertOption.Normal);
            sql.ExecNon(q);
            return q;
        }

        [DebuggerStepThrough]
        public static TgPostboxAclFail Select(ISql sql, DateTime t, string compCodeFrom, string compCodeTo, EErrorMessage errorMessage) {
            // T is escaped with EscDate and the texts with Esc; the error is matched by its
            // Description text, not its enum name.
            string where = "t = " + sql.EscDate(t) + " AND comp_code_from = " + sql.Esc(compCodeFrom) + " AND comp_code_to = " + sql.Esc(compCodeTo) + " AND error_message = " + sql.Esc(errorMessage.GetEnumDescription());
            List<TgPostboxAclFail> recs = TgPostboxAclFail.SelectList(sql, where);
            // No match gives null; with several matches, only the first is returned.
            if(recs.Count == 0) { return null; }
            return recs[0];
        }

        [DebuggerStepThrough]
        public static List<TgPostboxAclFail> SelectList(ISql sql, string where = null) {
            List<TgPostboxAclFail> list = new List<TgPostboxAclFail>();

            string query = "SELECT t, comp_code_from, comp_code_to, error_message, tally, created FROM tg_postbox_acl_fail";
            if(!string.IsNullOrEmpty(where)) { query += " WHERE " + where; }
            int ic = 0;
            using(IRtMySqlDataReader r = sql.Exec(query)) {
                while(r.Read()) {
                    // ic starts again at 0 for each row. C# evaluates arguments left to right, so
                    // the reads take indexes 0 to 5 in select-list order.
                    ic = 0;
                    TgPostboxAclFail rec = new TgPostboxAclFail(
                        r.GetDateTime(ic++),
                        r.GetString(ic++),
                        r.GetString(ic++),
                        r.GetString(ic++),
                        r.GetInt32(ic++),
                        r.GetDateTime(ic++));
                    list.Add(rec);
                }//next record
            }//end using
            return list;
        }

    }
}
