/*
 * Maps rows of the fuel_story table to objects and reads and writes them through an ISql
 * connection. Properties have private setters and the constructor is private, so SelectList is the
 * only place instances are made. SelectList runs a fixed SELECT, adds an optional raw WHERE
 * condition and reads each row by column position. Select narrows this to one rec_id and returns
 * the first match or null. Insert and Update build their SQL with SqlAtt from the object, run it
 * and return the query text, and Insert then copies the generated key back into RecId.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects {
    [SqlName("fuel_story", false, true, false, false)]
    public class FuelStory {
        /// <summary>
        /// rec_id is the only column here whose first SqlName flag is true. It is the column Select
        /// filters on and the one Insert refills from the generated key.
        /// </summary>
        [SqlName("rec_id", true, true, false, false)]
        public int RecId { get; private set; }

        [SqlName("comp_code", false, true, false, false)]
        public string CompCode { get; private set; }

        [SqlName("veh_code", false, true, false, false)]
        public string VehCode { get; private set; }

        [SqlName("t", false, true, false, false)]
        public DateTime T { get; private set; }

        [SqlName("supplier", false, true, false, false)]
        public int Supplier { get; private set; }

        [SqlName("fuel_type", false, true, false, false)]
        public int FuelType { get; private set; }

        [SqlName("quantity", false, true, false, false)]
        public decimal Quantity { get; private set; }

        /// <summary>
        /// This is the only nullable column in the class, and SelectList reads it with GetInt64N
        /// rather than a plain reader.
        /// </summary>
        [SqlName("tg_story", false, true, false, false)]
        public long? TgStory { get; private set; }

        [SqlName("created", false, true, false, true)]
        public DateTime Created { get; private set; }

        [SqlName("tg_story_match", false, true, false, false)]
        public bool TgStoryMatch { get; private set; }

        // -------------------------------------------------------------------------
        // Overrides
        // -------------------------------------------------------------------------
        public override string ToString() {
            // Every column except created is listed. T is written through MyDt, while the other
            // values use their default formatting.
            return String.Format("[FuelStory" +
                    " RecId='{0}'" +
                    " CompCode='{1}'" +
                    " VehCode='{2}'" +
                    " T='{3}'" +
                    " Supplier='{4}'" +
                    " FuelType='{5}'" +
                    " Quantity='{6}'" +
                    " TgStory='{7}'" +
                    " TgStoryMatch='{8}'" +
                    " ]", RecId, CompCode, VehCode, T.MyDt(), Supplier, FuelType, Quantity, TgStory, TgStoryMatch);
        }

        /// <summary>
        /// The constructor is private, so rows can only come from SelectList. Its arguments follow
        /// the SELECT column order, which SelectList depends on.
        /// </summary>
        private FuelStory(int recId, string compCode, string vehCode, DateTime t, int supplier, int fuelType, decimal quantity, long? tgStory, DateTime created, bool tgStoryMatch) {
            RecId = recId;
            CompCode = compCode;
            VehCode = vehCode;
            T = t;
            Supplier = supplier;
            FuelType = fuelType;
            Quantity = quantity;
            TgStory = tgStory;
            Created = created;
            TgStoryMatch = tgStoryMatch;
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
            // RecId is overwritten with the key the connection reports for this insert, so the
            // object carries the id of its new row.
            this.RecId = (int)sql.LastInsertID;
            return q;
        }

        public static FuelStory? Select(ISql sql, int recId) {
            // recId is an int, so the condition is plain text. For 42 it reads rec_id = 42, and
            // the final query ends in WHERE rec_id = 42.
            string where = "rec_id = " + recId;
            List<FuelStory> list = SelectList(sql, where);
            // No match gives null. If several rows match, only the first one returned by the
            // reader is kept.
            if (list.Count == 0) {
                return null;
            }

            return list[0];
        }

        // -------------------------------------------------------------------------
        // List
        // -------------------------------------------------------------------------
        public static List<FuelStory> SelectList(ISql sql, string? where = null) {
            List<FuelStory> list = new List<FuelStory>();
            string query = @"SELECT rec_id, comp_code, veh_code, t, supplier, fuel_type, quantity, tg_story, created, tg_story_match FROM fuel_story";
            // where is added verbatim after WHERE, so it must be a complete SQL condition with any
            // string values already passed through sql.Esc. A null or empty where returns every
            // row.
            if (!String.IsNullOrEmpty(where)) {
                query += " WHERE " + where;
            }

            int i = 0;
            using (var r = sql.Exec(query)) {
                while (r.Read()) {
                    // The column index restarts for each row. The reader calls below use ordinals
                    // 0 to 9 in the exact order of the SELECT list, so adding or reordering a
                    // column means changing both.
                    i = 0;
                    FuelStory l = new FuelStory(
                        r.GetInt32(i++),
                        r.GetString(i++),
                        r.GetString(i++),
                        r.GetDateTime(i++),
                        r.GetInt32(i++),
                        r.GetInt32(i++),
                        r.GetDecimal(i++),
                        r.GetInt64N(i++),
                        r.GetDateTime(i++),
                        r.GetBoolean(i++)
                        );
                    list.Add(l);
                }
            }
            return list;
        }
    }
}
