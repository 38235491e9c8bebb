/*
 * Maps the ge_company table, keyed by the string comp_code, and reads and writes its rows through
 * an ISql connection. SelectList runs a fixed three-column SELECT with an optional raw WHERE and
 * builds each object by column position. Select looks up a single company by code. Insert and
 * Update take their SQL from SqlAtt, run it and return the query text.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects {
    [SqlName("ge_company", false, true, false, false)]
    public class GeCompany {
        /// <summary>
        /// The key is text, so any condition on it must go through sql.Esc, as Select does.
        /// </summary>
        [SqlName("comp_code", true, true, false, false)]
        public string CompCode { get; private set; }

        [SqlName("description", false, true, false, false)]
        public string Description { get; private set; }

        [SqlName("created", false, true, false, false)]
        public DateTime Created { get; private set; }

        // -------------------------------------------------------------------------
        // Overrides
        // -------------------------------------------------------------------------
        public override string ToString() {
            return String.Format("[GeCompany" +
                    " CompCode='{0}'" +
                    " Description='{1}'" +
                    " Created='{2}'" +
                    " ]", CompCode, Description, Created.MyDt());
        }

        /// <summary>
        /// This is the only constructor. SelectList and callers creating a company both pass all
        /// three values, including Created.
        /// </summary>
        public GeCompany(string compCode, string description, DateTime created) {
            CompCode = compCode;
            Description = description;
            Created = created;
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
            // No key is read back, because comp_code is set by the caller before the insert.
            string q = SqlAtt.GetInsertQuery(this);
            sql.ExecNon(q);
            return q;
        }

        public static GeCompany? Select(ISql sql, string compCode) {
            // The code goes through sql.Esc before it joins the condition, so callers pass the raw
            // code.
            string where = @"comp_code = " + sql.Esc(compCode);
            List<GeCompany> list = SelectList(sql, where);
            if (list.Count == 0) {
                return null;
            }

            return list[0];
        }

        // -------------------------------------------------------------------------
        // List
        // -------------------------------------------------------------------------
        public static List<GeCompany> SelectList(ISql sql, string? where = null) {
            List<GeCompany> list = new List<GeCompany>();
            string query = @"SELECT comp_code, description, created FROM ge_company";
            if (!String.IsNullOrEmpty(where)) {
                // where is appended verbatim, so it must be a full condition with string values
                // already escaped. Null or empty returns all companies.
                query += " WHERE " + where;
            }

            int i = 0;
            using (var r = sql.Exec(query)) {
                while (r.Read()) {
                    // Ordinals 0 to 2 follow comp_code, description and created, the constructor's
                    // parameter order.
                    i = 0;
                    GeCompany l = new GeCompany(
                        r.GetString(i++),
                        r.GetString(i++),
                        r.GetDateTime(i++)
                        );
                    list.Add(l);
                }
            }
            return list;
        }
    }
}
