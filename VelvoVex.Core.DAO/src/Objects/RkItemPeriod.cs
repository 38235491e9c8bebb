/*
 * Maps rows of rk_item_period, keyed by item id and max period, to objects holding points and an
 * illegal flag. The two static selects read rows by fixed column positions into objects made with
 * the parameterless constructor and object initializers. Update and Insert pass this object to
 * SqlAtt, run the statement and return its text.
 */
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Text;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;


namespace VelvoVex.Core.DAO.Objects
{
	[SqlName("rk_item_period")]
	public class RkItemPeriod
	{
		[SqlName("item_id", PrimaryKey: true)]
		public int ItemId { get; private set; }
		/// <summary>
		/// Second part of the composite key with ItemId, stored as text.
		/// </summary>
		[SqlName("max_period", PrimaryKey: true)]
		public string MaxPeriod { get; private set; }
		[SqlName("points")]
        public decimal Points { get; private set; }
		[SqlName("illegal")]
        public bool Illegal { get; private set; }


        [DebuggerStepThrough]
        public override string ToString()
        {
            return $"[RkItemPeriod ItemId='{ItemId}' MaxPeriod='{MaxPeriod}' Points='{Points}' Illegal='{Illegal}' ]";
        }

        /// <summary>
        /// Used by the object initializers in the selects; the private setters are reachable there
        /// because that code runs inside the class.
        /// </summary>
        public RkItemPeriod() { }

        public RkItemPeriod(int itemId, string maxPeriod, decimal points, bool illegal)
        {
            ItemId = itemId;
            MaxPeriod = maxPeriod;
            Points = points;
            Illegal = illegal;
        }


        // #Region //--------------------------DbCrud Update Insert Methods----------------------------
        public string Update(ISql sql)
        {
            // Builds the statement from this object and runs it at once; the query text is
            // returned after it has executed.
            string query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }

        public string Insert(ISql sql)
        {
            string query = SqlAtt.GetInsertQuery(this, true);
            sql.ExecNon(query);
            return query;
        }
        // #End Region

        private static readonly string table = "rk_item_period";

// #Region //--------------------------DbCrud Select Methods----------------------------
        public static RkItemPeriod Select(ISql sql, int itemID, string maxPeriod)
        {
            // The item id is an int placed straight into the text, while the max period is escaped
            // with sql.Esc. Both key columns are fixed, so at most one row is expected.
            string query = $"SELECT item_id, max_period, points, illegal FROM {table} WHERE item_id = {itemID} and max_period = {sql.Esc(maxPeriod)}";
            List<RkItemPeriod> list = new List<RkItemPeriod>();  

            using(IRtMySqlDataReader reader = sql.Exec(query))
            {
                while(reader.Read())
                {
                    // Ordinals 0 to 3 follow the SELECT column order, so changing the column list
                    // means changing these indexes too.
                    list.Add(new RkItemPeriod
                    {
                        ItemId = reader.GetInt32(0),
                        MaxPeriod = reader.GetString(1),
                        Points = reader.GetDecimal(2),
                        Illegal = reader.GetBoolean(3),
                    });
                }
            }
            // When no row matches the key pair, the result is null.
            if (list.Count == 0) 
                return null;
            
            return list[0];
        }

        /// <summary>
        /// Returns every period row of one item, or an empty list when there are none.
        /// </summary>
        public static List<RkItemPeriod> SelectList(ISql sql, int itemID)
        {
            string query = $"SELECT item_id, max_period, points, illegal FROM {table} WHERE item_id = {itemID}";
            List<RkItemPeriod> list = new List<RkItemPeriod>();  

            using(IRtMySqlDataReader reader = sql.Exec(query))
            {
                while(reader.Read())
                {
                    list.Add(new RkItemPeriod
                    {
                        ItemId = reader.GetInt32(0),
                        MaxPeriod = reader.GetString(1),
                        Points = reader.GetDecimal(2),
                        Illegal = reader.GetBoolean(3),
                    });
                }
            }

            return list;
        }
// #End Region
    }
}
