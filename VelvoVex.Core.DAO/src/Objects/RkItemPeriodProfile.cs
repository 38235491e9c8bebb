/*
 * Maps rows of rk_item_period_profile, which has the same columns as rk_item_period plus
 * profile_id as part of a three-part key. Objects have public setters, and the selects build them
 * with the parameterless constructor and object initializers. Select fetches one row using all
 * three key parts. One SelectList overload fetches by item and profile, the other by profile
 * alone. Update and Insert pass this object to SqlAtt, run the statement and return its text.
 */
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Text;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

#nullable enable
namespace VelvoVex.Core.DAO.Objects
{
	[SqlName("rk_item_period_profile")]
	public class RkItemPeriodProfile
	{
		/// <summary>
		/// First of three key parts. Every setter is public, so callers can change key values on an
		/// object before Update or Insert.
		/// </summary>
		[SqlName("profile_id", PrimaryKey: true)]
        public int ProfileId { get; set; }
		[SqlName("item_id", PrimaryKey: true)]
        public int ItemId { get; set; }
		[SqlName("max_period", PrimaryKey: true)]
        public string MaxPeriod { get; set; }
		[SqlName("points")]
        public decimal Points { get; set; }
		[SqlName("illegal")]
        public bool Illegal { get; set; }


        [DebuggerStepThrough]
        public override string ToString()
        {
            return $"[RkItemPeriodProfile ProfileId='{ProfileId}' ItemId='{ItemId}' MaxPeriod='{MaxPeriod}' Points='{Points}' Illegal='{Illegal}' ]";
        }

        /// <summary>
        /// Needed by the object initializers in the selects; MaxPeriod stays null until the
        /// initializer assigns it.
        /// </summary>
        public RkItemPeriodProfile() { }

        public RkItemPeriodProfile(int profileId, int itemId, string maxPeriod, decimal points, bool illegal)
        {
            ProfileId = profileId;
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

        private static readonly string table = "rk_item_period_profile";

// #Region //--------------------------DbCrud Select Methods----------------------------
        public static RkItemPeriodProfile? Select(ISql sqlMain, int itemID, int profileID, string maxPeriod)
        {
            // The arguments come item first and profile second, which is not the key order of the
            // table. Both ints go straight into the text, while maxPeriod is escaped. Example:
            // Select(sql, 12, 3, p) filters item_id 12 and profile_id 3.
            string query = $"SELECT profile_id, item_id, max_period, points, illegal FROM {table} WHERE item_id = {itemID} and profile_id = {profileID} and max_period = {sqlMain.Esc(maxPeriod)}";
            List<RkItemPeriodProfile> list = new List<RkItemPeriodProfile>();  

            using(IRtMySqlDataReader reader = sqlMain.Exec(query))
            {
                while(reader.Read())
                {
                    // Ordinals follow the SELECT list: 0 profile_id, 1 item_id, 2 max_period, 3
                    // points, 4 illegal.
                    list.Add(new RkItemPeriodProfile{ 
                        ProfileId = reader.GetInt32(0),
                        ItemId = reader.GetInt32(1),
                        MaxPeriod = reader.GetString(2),
                        Points = reader.GetDecimal(3),
                        Illegal = reader.GetBoolean(4),
                    });
                }
            }
            // When no row matches, this returns null, as the nullable return type allows.
            if (list.Count == 0) 
                return null;
            
            return list[0];
        }

        /// <summary>
        /// The item id comes before the profile id, as in Select. Swapping the two ints still
        /// compiles but queries a different pair.
        /// </summary>
        public static List<RkItemPeriodProfile> SelectList(ISql sql, int itemID, int profileID)
        {
            string query = $"SELECT profile_id, item_id, max_period, points, illegal FROM {table} WHERE item_id = {itemID} and profile_id = {profileID}";
            List<RkItemPeriodProfile> list = new List<RkItemPeriodProfile>();  

            using(IRtMySqlDataReader reader = sql.Exec(query))
            {
                while(reader.Read())
                {
                    list.Add(new RkItemPeriodProfile{ 
                        ProfileId = reader.GetInt32(0),
                        ItemId = reader.GetInt32(1),
                        MaxPeriod = reader.GetString(2),
                        Points = reader.GetDecimal(3),
                        Illegal = reader.GetBoolean(4),
                    });

                }
            }
            return list;
        }
        /// <summary>
        /// Only the number of arguments sets this apart from the overload above. A single int
        /// returns every row of that profile, across all items and periods.
        /// </summary>
        public static List<RkItemPeriodProfile> SelectList(ISql sql, int profileID)
        {
            string query = $"SELECT profile_id, item_id, max_period, points, illegal FROM {table} WHERE profile_id = {profileID}";
            List<RkItemPeriodProfile> list = new List<RkItemPeriodProfile>();  

            using(IRtMySqlDataReader reader = sql.Exec(query))
            {
                while(reader.Read())
                {
                    list.Add(new RkItemPeriodProfile{ 
                        ProfileId = reader.GetInt32(0),
                        ItemId = reader.GetInt32(1),
                        MaxPeriod = reader.GetString(2),
                        Points = reader.GetDecimal(3),
                        Illegal = reader.GetBoolean(4),
                    });
                }
            }
            return list;
        }
// #End Region
    }
}
