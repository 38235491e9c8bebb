/*
 * Maps the gws_comp table, which holds contact details per company code, and reads and writes its
 * rows through an ISql connection. SelectList runs a fixed eight-column SELECT with an optional
 * raw WHERE and builds objects through the full constructor by column position. Select looks up
 * rows by escaped company code. Insert comes in two forms: one uses the caller's connection, and
 * the other opens its own through SqlConnections.OpenMain and disposes it when done. No column
 * carries a true first SqlName flag, and no generated key is read back.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects {
    [SqlName("gws_comp", false, true, false, false)]
    public class GwsComp {
        /// <summary>
        /// comp_code is the column Select filters on. It is typed non-nullable, while the contact
        /// fields are nullable.
        /// </summary>
        [SqlName("comp_code", false, true, false, false)]
        public string CompCode { get; private set; }

        [SqlName("support_contact", false, true, false, false)]
        public string? SupportContact { get; private set; }

        [SqlName("position", false, true, false, false)]
        public string? Position { get; private set; }

        [SqlName("email", false, true, false, false)]
        public string? Email { get; private set; }

        [SqlName("phone", false, true, false, false)]
        public string? Phone { get; private set; }

        [SqlName("notes", false, true, false, false)]
        public string? Notes { get; private set; }

        [SqlName("created", false, true, false, true)]
        public DateTime Created { get; private set; }

        [SqlName("updated", false, true, false, true)]
        public DateTime Updated { get; private set; }

        // -------------------------------------------------------------------------
        // Overrides
        // -------------------------------------------------------------------------
        public override string ToString() {
            // Only the company code and contact fields are printed; Created and Updated are left
            // out.
            return String.Format("[GwsComp" +
                    " CompCode='{0}'" +
                    " SupportContact='{1}'" +
                    " Position='{2}'" +
                    " Email='{3}'" +
                    " Phone='{4}'" +
                    " Notes='{5}'" +
                    " ]", CompCode, SupportContact, Position, Email, Phone, Notes);
        }

        // Blank
        public GwsComp() {
        }

        // Select
        public GwsComp(string compCode, string supportContact, string? position, string? email, string? phone, string? notes, DateTime created, DateTime updated) {
            CompCode = compCode;
            SupportContact = supportContact;
            Position = position;
            Email = email;
            Phone = phone;
            Notes = notes;
            Created = created;
            Updated = updated;
        }

        /// <summary>
        /// This matches the Select constructor without the timestamps, so Created and Updated stay
        /// at default(DateTime).
        /// </summary>
        public GwsComp(string compCode, string supportContact, string? position, string? email, string? phone, string? notes) {
            CompCode = compCode;
            SupportContact = supportContact;
            Position = position;
            Email = email;
            Phone = phone;
            Notes = notes;
        }

        // -------------------------------------------------------------------------
        // Update
        // -------------------------------------------------------------------------
        public string Update(ISql sql) {
            string q = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(q);
            return q;
        }

        // -------------------------------------------------------------------------
        // Insert
        // -------------------------------------------------------------------------
        public string Insert(ISql sql) {
            string q = SqlAtt.GetInsertQuery(this);
            sql.ExecNon(q);
            return q;
        }

        /// <summary>
        /// It opens its own connection, runs the same insert as Insert(ISql) and returns the query.
        /// The using block disposes the connection on return and when ExecNon throws.
        /// </summary>
        public string Insert() {
            using (var sql = SqlConnections.OpenMain()) {
                string q = SqlAtt.GetInsertQuery(this);
                sql.ExecNon(q);
                return q;
            }
        }

        public static GwsComp? Select(ISql sql, string comp, int projID) {
            // comp goes through sql.Esc. gws_comp has no project column, so projID does not filter.
            string where = string.Format(@"comp_code = {0}", sql.Esc(comp));
            // Only the first row with this code is returned, and any further rows with the same
            // code are ignored.
            List<GwsComp> list = SelectList(sql, where);
            if (list.Count == 0) {
                return null;
            }

            return list[0];
        }

        // -------------------------------------------------------------------------
        // List
        // -------------------------------------------------------------------------
        public static List<GwsComp> SelectList(ISql sql, string? where = null) {
            List<GwsComp> list = new List<GwsComp>();
            string query = @"SELECT comp_code, support_contact, position, email, phone, notes, created, updated FROM gws_comp";
            if (!String.IsNullOrEmpty(where)) {
                // where is added verbatim, so string values in it must already have gone through
                // sql.Esc. Null or empty selects every row.
                query += " WHERE " + where;
            }

            int i = 0;
            using (var r = sql.Exec(query)) {
                while (r.Read()) {
                    // Ordinals 0 to 7 follow the SELECT list. Position, email, phone and notes are
                    // read with GetStringN into the nullable properties, while comp_code and
                    // support_contact use GetString.
                    i = 0;
                    GwsComp l = new GwsComp(
                        r.GetString(i++),
                        r.GetString(i++),
                        r.GetStringN(i++),
                        r.GetStringN(i++),
                        r.GetStringN(i++),
                        r.GetStringN(i++),
                        r.GetDateTime(i++),
                        r.GetDateTime(i++)
                    );
                    list.Add(l);
                }
            }

            return list;
        }
    }
}
