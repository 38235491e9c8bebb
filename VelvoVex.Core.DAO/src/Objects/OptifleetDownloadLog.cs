using System.ComponentModel;
using System.Text;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// Keyed on Filename, not Id. Select and ToString_PrimaryKey both look rows up by filename,
    /// while Id is only an auto-increment value filled in after Insert.
    /// </summary>
    [SqlName("optifleet_download_log", ReadOnly: true)]
    public class OptifleetDownloadLog : IDbCrud
    {
        [SqlName("id", ReadOnly: true, AutoIncrement: true)]
        public int Id { get; private set; }


        [SqlName("optifleet_comp_id")]
        public int OptifleetCompId { get; set; }


        [SqlName("comp_code")]
        public string CompCode { get; set; }


        [SqlName("t", CreatedTimeStamp: true)]
        public DateTime T { get; set; }


        [SqlName("download_id")]
        public string DownloadId { get; set; }


        [SqlName("download_t")]
        public DateTime DownloadT { get; set; }


        public enum EDownloadType
        {
            [Description("driver")]
            driver, 
            [Description("vu")]
            vu, 
        }


        /// <summary>
        /// Maps the download_type text column to the enum. The getter writes the Description text.
        /// Here each Description matches its member name, so both spell the same word.
        /// </summary>
        [SqlName("download_type")]
        public string _downloadType
        { 
            get => EnumExtension.GetEnumDescription(DownloadType);
            set => DownloadType = (EDownloadType)EnumExtension.Parse(typeof(EDownloadType), value);
        }

        /// <summary>
        /// Only this enum form is assigned by the public constructor. The string form above exists
        /// for the SQL mapping and the reader.
        /// </summary>
        public EDownloadType DownloadType { get; set; }


        [SqlName("filename", PrimaryKey: true)]
        public string Filename { get; set; }


        public override string ToString()
        {
            return $"[OptifleetDownloadLog Id='{Id}' OptifleetCompId='{OptifleetCompId}' CompCode='{CompCode}' DownloadId='{DownloadId}' DownloadT='{DownloadT.MyDt()}' DownloadType='{DownloadType}' Filename='{Filename}' ]";
        }

        public string ToString_PrimaryKey()
        {
            return $"[PK  Filename='{Filename}' ]";
        }


        // Constructor for C# stuff.
        public OptifleetDownloadLog(int optifleetCompId, string compCode, string downloadId, DateTime downloadT, EDownloadType downloadType, string filename)
        {
            // Id and T are left at their defaults. Id is filled in only by Insert, and T only when
            // a row is read back.
            OptifleetCompId = optifleetCompId;
            CompCode = compCode;
            DownloadId = downloadId;
            DownloadT = downloadT;
            DownloadType = downloadType;
            Filename = filename;
        }

        // Constructor for DAO only. NOT DAO if one of these is read-only.
        private OptifleetDownloadLog(int id, int optifleetCompId, string compCode, DateTime t, string downloadId, DateTime downloadT, string downloadType, string filename)
        {
            // Parameter order follows the SELECT column list in SelectList. Reordering either
            // without the other shifts every value into the wrong field.
            Id = id;
            OptifleetCompId = optifleetCompId;
            CompCode = compCode;
            T = t;
            DownloadId = downloadId;
            DownloadT = downloadT;
            // Goes through the string property so the column text is parsed into DownloadType.
            _downloadType = downloadType;
            Filename = filename;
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
            return Insert(sql, SqlAtt.EInsertOption.REGULAR);
        }

        /// <summary>
        /// Created with "./_DotnetCli/VelvoVex.Foundation.Console.DbCrud/Program.cs".
        /// </summary>
        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            string q = SqlAtt.GetInsertQuery(this, includePrimaryKey: true, insertOption);
            sql.ExecNon(q); // This throws an exception if there was an SQL error.

            // Must come right after ExecNon on the same ISql, so LastInsertID refers to the row
            // just inserted.
            this.Id = (int)sql.LastInsertID;

            return q;
        }


        /// <summary>
        /// This is a fairly standard "SELECT" method for the database table 'optifleet_download_log'.
        /// </summary>
        public static OptifleetDownloadLog? Select(ISql sql, string filename)
        {
            // The filename is passed through sql.Esc before being joined into the WHERE text.
            string where = "filename = " + sql.Esc(filename);

            List<OptifleetDownloadLog> list = SelectList(sql, where);

            if (list.Count == 0)
            {
                return null;
            }

            // With no ORDER BY, if several rows share a filename, which one comes first is left to
            // the server.
            return list[0];
        }


        /// <summary>
        /// This is a fairly standard "SELECT" method for the database table 'optifleet_download_log'.
        /// Returns a list of 'OptifleetDownloadLog' from the database.
        /// 
        /// The 'where' parameter does NOT contain the "WHERE" string.
        /// </summary>
        public static List<OptifleetDownloadLog> SelectList(ISql sql, string? where = null)
        {
            List<OptifleetDownloadLog> list = new List<OptifleetDownloadLog>();

            string q = "SELECT id, optifleet_comp_id, comp_code, t, download_id, download_t, download_type, filename FROM optifleet_download_log";

            if (!string.IsNullOrEmpty(where))
            {
                q += " WHERE " + where;
            }

            #pragma warning disable CS0219 // Keeping this so the number of items in the constructor is consistent.
            // Declared once and reset to 0 for every row, so each constructor call reads columns 0
            // to 7 in order.
            int col = 0;
            #pragma warning restore CS0219

            using (IRtMySqlDataReader dr = sql.Exec(q))
            {
                while (dr.Read())
                {
                    col = 0;

                    OptifleetDownloadLog results = new OptifleetDownloadLog(
                        (dr.GetInt32(col++)), 
                        (dr.GetInt32(col++)), 
                        (dr.GetString(col++)), 
                        (dr.GetDateTime(col++)), 
                        (dr.GetString(col++)), 
                        (dr.GetDateTime(col++)), 
                        (dr.GetString(col++)), 
                        (dr.GetStringN(col++)));

                    list.Add(results);
                }
            }

            return list;
        }


        /// <summary>
        /// Created with "./_DotnetCli/VelvoVex.Foundation.Console.DbCrud/Program.cs".
        /// 
        /// NOTE: MySQL has a max-query-size called 'max_allowed_packet' - "1048576".
        /// Cannot seem to find how to obtain this value in MySqlConnector.  It contains the value 
        /// "16777216", which is probably unrelated.  There is a method in 'PublicMethods' class called 
        /// 'GetVariable("max_allowed_packet")'. 
        /// </summary>
        public static void BulkInsert(ISql sql, IEnumerable<OptifleetDownloadLog> items, bool includePrimaryKey = true, 
                SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.REGULAR)
        {
            // Null or empty input does nothing. Count() walks the sequence once before the loop
            // walks it again.
            if (items == null || items.Count() == 0) return;

            // 1,048,576 - 1,024 = 1,047,552 characters of SQL text. The check runs after a row is
            // appended, so a sent statement can go past this by up to one row.
            int MAX_SIZE = SqlAtt.maxPacketSize - 1024; // 1,023 KB.

            StringBuilder sb = new StringBuilder();

            foreach (OptifleetDownloadLog item in items)
            {
                // Each batch starts with the INSERT header. Every later row in the same batch is
                // joined with ", ".
                if (sb.Length == 0)
                {
                    sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
                }
                else
                {
                    sb.Append(", ");
                }

                sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

                if (sb.Length > MAX_SIZE)
                {
                    sql.ExecNon(sb);
                    // Clearing the builder makes the next item start a fresh statement with its
                    // own header.
                    sb.Length = 0;
                }
            }

            // Sends the last partial batch, which never reached MAX_SIZE.
            if (sb.Length > 0)
            {
                sql.ExecNon(sb);
            }
        }
    }
}
