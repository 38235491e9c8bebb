/*
 * Maps the fuel_type table, whose rows are identified by the pair of columns supplier and
 * fuel_type, and reads and writes them through an ISql connection. SelectList runs a fixed SELECT
 * with an optional raw WHERE and builds objects by column position. Select filters on both key
 * columns and returns the first match or null. Insert and Update get their SQL from SqlAtt, run it
 * and return the query text.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects {
    [SqlName("fuel_type", false, true, false, false)]
    public class FuelType {

        /// <summary>
        /// Both supplier and fuel_type carry a true first flag, which makes this the only
        /// two-column key among these tables. Insert reads no id back.
        /// </summary>
        [SqlName("supplier", true, true, false, false)]
        public int Supplier { get; set; }

        /// <summary>
        /// The property is named FuelTypeId, while the column and the label in ToString are
        /// fuel_type.
        /// </summary>
        [SqlName("fuel_type", true, true, false, false)]
        public int FuelTypeId { get; set; }

        [SqlName("name", false, true, false, false)]
        public string Name { get; set; }

        [SqlName("created", false, true, false, true)]
        public DateTime Created { get; private set; }

        public override string ToString() {
            return String.Format("[FuelType" +
                    " Supplier='{0}'" +
                    " FuelType='{1}'" +
                    " Name='{2}'" +
                    " ]", Supplier, FuelTypeId, Name);
        }
        public FuelType() { }
        public FuelType(int supplier, int fuelType, string name, DateTime created) {
            Supplier = supplier;
            FuelTypeId = fuelType;
            Name = name;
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
            string q = SqlAtt.GetInsertQuery(this, true);
            sql.ExecNon(q);
            return q;
        }

        public static FuelType? Select(ISql sql, int supplier, int fuelType) {
            // Both values are ints, so they are formatted straight into the condition. Supplier 3
            // and fuelType 7 give supplier = 3 AND fuel_type = 7.
            string where = $"supplier = {supplier} AND fuel_type = {fuelType}";
            List<FuelType> list = SelectList(sql, where);
            if (list.Count == 0) {
                return null;
            }

            return list[0];
        }

        // -------------------------------------------------------------------------
        // List
        // -------------------------------------------------------------------------
        public static List<FuelType> SelectList(ISql sql, string? where = null) {
            List<FuelType> list = new List<FuelType>();
            string query = @"SELECT supplier, fuel_type, name, created FROM fuel_type";
            if (!String.IsNullOrEmpty(where)) {
                query += " WHERE " + where;
            }

            int i = 0;
            using (var r = sql.Exec(query)) {
                while (r.Read()) {
                    // Ordinals 0 to 3 match the SELECT order supplier, fuel_type, name, created,
                    // which is also the public constructor's parameter order.
                    i = 0;
                    FuelType l = new FuelType(
                        r.GetInt32(i++),
                        r.GetInt32(i++),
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
