/*
 * Maps the fuel_supplier table and reads and writes its rows through an ISql connection.
 * SelectList runs a fixed four-column SELECT with an optional raw WHERE condition and fills
 * objects through the private constructor by column position. Select wraps it to fetch a single
 * rec_id. Every property except Created has a public setter and there are public constructors, so
 * callers can build a supplier, Insert it and later Update it.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects {
    [SqlName("fuel_supplier", false, true, false, false)]
    public class FuelSupplier {
        [SqlName("rec_id", true, true, false, false)]
        public int RecId { get; set; }

        [SqlName("name", false, true, false, false)]
        public string Name { get; set; }

        [SqlName("created", false, true, false, true)]
        public DateTime Created { get; private set; }

        [SqlName("comp_code", false, true, false, false)]
        public string CompCode { get; set; }

        // -------------------------------------------------------------------------
        // Overrides
        // -------------------------------------------------------------------------
        public override string ToString() {
            return String.Format("[FuelSupplier" +
                    " RecId='{0}'" +
                    " Name='{1}'" +
                    " CompCode='{2}'" +
                    " ]", RecId, Name, CompCode);
        }
        /// <summary>
        /// Every property stays at its default, RecId 0 and the strings null, until a caller sets
        /// them.
        /// </summary>
        public FuelSupplier() {
        }
        private FuelSupplier(int recId, string name, DateTime created, string compCode) {
            RecId = recId;
            Name = name;
            Created = created;
            CompCode = compCode;
        }

        /// <summary>
        /// RecId is not set here and stays 0.
        /// </summary>
        public FuelSupplier(string name, DateTime created, string compCode) {
            Name = name;
            Created = created;
            CompCode = compCode;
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
            // This passes true as the extra SqlAtt argument and, unlike FuelStory.Insert, does not
            // read LastInsertID back. RecId therefore keeps its earlier value, which is 0 for an
            // object built with the three-argument constructor.
            string q = SqlAtt.GetInsertQuery(this, true);
            sql.ExecNon(q);
            return q;
        }

        public static FuelSupplier? Select(ISql sql, int recId) {
            // For recId 5 this gives rec_id = 5. The first matching row is returned, or null if
            // there is none.
            string where = "rec_id = " + recId;
            List<FuelSupplier> list = SelectList(sql, where);
            if (list.Count == 0) {
                return null;
            }

            return list[0];
        }

        // -------------------------------------------------------------------------
        // List
        // -------------------------------------------------------------------------
        public static List<FuelSupplier> SelectList(ISql sql, string? where = null) {
            List<FuelSupplier> list = new List<FuelSupplier>();
            string query = @"SELECT rec_id, name, created, comp_code FROM fuel_supplier";
            // where is appended unchanged, so the caller must already have passed any string
            // values in it through sql.Esc.
            if (!String.IsNullOrEmpty(where)) {
                query += " WHERE " + where;
            }

            int i = 0;
            using (var r = sql.Exec(query)) {
                while (r.Read()) {
                    // Ordinals 0 to 3 follow rec_id, name, created and comp_code, the same order
                    // as the private constructor's parameters.
                    i = 0;
                    FuelSupplier l = new FuelSupplier(
                        r.GetInt32(i++),
                        r.GetString(i++),
                        r.GetDateTime(i++),
                        r.GetString(i++)
                        );
                    list.Add(l);
                }
            }
            return list;
        }
    }
}
