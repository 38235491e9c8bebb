using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    // PageHitLog
    [SqlName("page_hit_log", ReadOnly: true)]
    public class PageHitLog
    {
        /// <summary>
        /// Primary key, but not marked auto-increment. Insert still reads LastInsertID into it.
        /// </summary>
        [SqlName("id", PrimaryKey: true, ReadOnly: true)]
        public int Id { get; private set; }


        [SqlName("t", CreatedTimeStamp: true)]
        public DateTime T { get; private set; }


        [SqlName("ip_address")]
        public string IpAddress { get; private set; }


        [SqlName("comment")]
        public string Comment { get; private set; }


        public override string ToString()
        {
            return $"[PageHitLog Id='{Id}' IpAddress='{IpAddress}' Comment='{Comment}' ]";
        }


        // Constructor for C# stuff.
        public PageHitLog()
        {
            // Pass-through.
        }

        // Constructor for C# stuff.
        public PageHitLog(int id)
        {
            // Sets only Id. T, IpAddress and Comment stay at their defaults until set by the
            // four-argument constructor.
            Id = id;
        }

        // Constructor for DAO only. NOT DAO if one of these is read-only.
        public PageHitLog(int id, DateTime t, string ipAddress, string comment)
        {
            // Parameter order matches the SELECT column list: id, t, ip_address, comment.
            Id = id;
            T = t;
            IpAddress = ipAddress;
            Comment = comment;
        }




        /// <summary>
        /// Created with "./_DotnetCli/VelvoVex.Foundation.Console.DbCrud/Program.cs".
        /// </summary>
        public string Update(ISql sql)
        {
            string q = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(q); // This throws an exception if there was an SQL error.

            return q;
        }

        /// <summary>
        /// Created with "./_DotnetCli/VelvoVex.Foundation.Console.DbCrud/Program.cs".
        /// </summary>
        public string Insert(ISql sql)
        {
            // The primary key is left out of the insert. Id is assigned afterwards from
            // LastInsertID.
            string q = SqlAtt.GetInsertQuery(this, includePrimaryKey: false, SqlAtt.EInsertOption.REGULAR);
            sql.ExecNon(q); // This throws an exception if there was an SQL error.

            this.Id = (int)sql.LastInsertID;

            return q;
        }


        /// <summary>
        /// This is a fairly standard "SELECT" method for the database table 'page_hit_log'.
        /// </summary>
        public static PageHitLog? Select(ISql sql, int id)
        {
            // id is an int, so it is joined into the WHERE text as a plain number.
            string where = "id = " + id;

            List<PageHitLog> list = SelectList(sql, where);

            if (list.Count == 0)
            {
                return null;
            }

            return list[0];
        }

        /// <summary>
        /// This is a fairly standard "SELECT" method for the database table 'page_hit_log'.
        /// Returns a list of 'PageHitLog' from the database.
        /// 
        /// The 'where' parameter does NOT contain the "WHERE" string.
        /// </summary>
        public static List<PageHitLog> SelectList(ISql sql, string? where = null)
        {
            List<PageHitLog> list = new List<PageHitLog>();

            string q = "SELECT id, t, ip_address, comment FROM page_hit_log";

            if (!string.IsNullOrEmpty(where))
            {
                q += " WHERE " + where;
            }

            #pragma warning disable CS0219 // Keeping this so the number of items in the constructor is consistent.
            // Reset to 0 for each row so the reader indices line up with the four selected
            // columns.
            int col = 0;
            #pragma warning restore CS0219

            using (IRtMySqlDataReader dr = sql.Exec(q))
            {
                while (dr.Read())
                {
                    col = 0;

                    PageHitLog results = new PageHitLog(
                        (dr.GetInt32(col++)), 
                        (dr.GetDateTime(col++)), 
                        (dr.GetString(col++)), 
                        (dr.GetString(col++)));

                    list.Add(results);
                }
            }

            return list;
        }
    }
}
