/*
 * Maps rows of tg_dynafleet_comp to TgDynafleetComp objects. Every read path builds a full query
 * over the same twelve columns and passes it to the private SelectList, which fills objects by
 * column position. Insert and Update get their text from SqlAtt using the object's current values.
 * Insert does not read back a generated id, so Id keeps the value given to the constructor.
 */
using MySqlConnector;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("tg_dynafleet_comp")]
    public class TgDynafleetComp
    {
        [SqlName("id")]
        public int Id { get; private set; }

        [SqlName("comp_code")]
        public string? CompCode { get; private set; }

        [SqlName("is_live")]
        public bool IsLive { get; set; }

        [SqlName("ftp_user")]
        public string? FtpUser { get; set; }

        [SqlName("ftp_pass")]
        public string? FtpPass { get; set; }

        [SqlName("last_run_t")]
        public DateTime? LastRunT { get; set; }

        [SqlName("last_all")]
        public int LastAll { get; set; }

        [SqlName("last_valid")]
        public int LastValid { get; set; }

        [SqlName("last_added")]
        public int LastAdded { get; set; }

        [SqlName("last_error")]
        public string? LastError { get; set; }

        [SqlName("created", ReadOnly: true)]
        public DateTime Created { get; private set; }

        [SqlName("updated", ReadOnly: true)]
        public DateTime Updated { get; private set; }

        /// <summary>
        /// Builds an object for a new row. The run counts, LastRunT, LastError and the read-only
        /// timestamps stay at their defaults until a row is read back.
        /// </summary>
        public TgDynafleetComp(int id, string compCode, bool isLive, string? ftpUser, string? ftpPass)
        {
            Id = id;
            CompCode = compCode;
            IsLive = isLive;
            FtpUser = ftpUser;
            FtpPass = ftpPass;
        }

        /// <summary>
        /// Called only by SelectList. LastAll, LastValid and LastAdded are not parameters here and
        /// are set afterwards through an object initializer.
        /// </summary>
        private TgDynafleetComp(int id, string compCode, bool isLive, string? ftpUser, string? ftpPass, DateTime? lastRunT, string? lastError, DateTime created, DateTime updated)
        {
            Id = id;
            CompCode = compCode;
            IsLive = isLive;
            FtpUser = ftpUser;
            FtpPass = ftpPass;
            LastRunT = lastRunT;
            LastError = lastError;
            Created = created;
            Updated = updated;
        }

        public override string ToString()
        {
            // Prints only the id, comp code, live flag, FTP user and last run time, and writes the
            // text "null" when the user or the last run time is missing.
            return string.Format("[TgDynafleetComp id='{0}' comp='{1}' live='{2}' user='{3}' lastRun='{4}' ]", Id, CompCode, IsLive, FtpUser == null ? "null" : FtpUser, LastRunT == null ? "null" : LastRunT.MyDt());
        }

        public void Insert(ISql sqlMain)
        {
            // The statement runs without reading LastInsertID afterwards, unlike Update's
            // counterpart inserts that store a new key.
            string query = SqlAtt.GetInsertQuery(this, true, SqlAtt.EInsertOption.Normal);
            sqlMain.ExecNon(query);
        }

        public void Update(ISql sqlMain)
        {
            string query = SqlAtt.GetUpdateQuery(this);
            sqlMain.ExecNon(query);
        }

        public static int SelectMaxID(ISql sqlMain)
        {
            // The subquery picks the row with the highest id; an empty table gives 0.
            string query = "SELECT id, comp_code, is_live, ftp_user, ftp_pass, last_run_t, last_error, created, updated, last_all, last_valid, last_added FROM tg_dynafleet_comp WHERE id = (SELECT MAX(id) FROM tg_dynafleet_comp)";
            var result = SelectList(sqlMain, query);
            return result.FirstOrDefault()?.Id ?? 0;
        }

        public static List<TgDynafleetComp> SelectAll(ISql sqlMain)
        {
            // Rows come back ordered by comp_code rather than by id.
            string query = "SELECT id, comp_code, is_live, ftp_user, ftp_pass, last_run_t, last_error, created, updated, last_all, last_valid, last_added FROM tg_dynafleet_comp ORDER BY comp_code";
            return SelectList(sqlMain, query);
        }

        public static TgDynafleetComp? Select(ISql sqlMain, int id)
        {
            string query = "SELECT id, comp_code, is_live, ftp_user, ftp_pass, last_run_t, last_error, created, updated, last_all, last_valid, last_added FROM tg_dynafleet_comp WHERE id = " + id;
            // Returns null when no row has this id.
            return SelectList(sqlMain, query).FirstOrDefault();
        }

        /// <summary>
        /// Takes a full query rather than a WHERE fragment. That query must return the twelve columns
        /// at positions 0 to 11, in the order read below.
        /// </summary>
        private static List<TgDynafleetComp> SelectList(ISql sqlMain, string query)
        {
            var list = new List<TgDynafleetComp>();
            using (var reader = sqlMain.Exec(query))
            {
                while (reader.Read())
                {
                    // Columns 3, 4 and 6 are checked with IsDBNull so that a NULL becomes a null
                    // string. Column 5 uses GetDateTimeN for the nullable run time, while created
                    // and updated at positions 7 and 8 are read as plain DateTime.
                    TgDynafleetComp comp = new TgDynafleetComp(reader.GetInt32(0), reader.GetString(1), reader.GetBoolean(2), reader.IsDBNull(3) ? null : reader.GetString(3), reader.IsDBNull(4) ? null : reader.GetString(4), reader.GetDateTimeN(5), reader.IsDBNull(6) ? null : reader.GetString(6), reader.GetDateTime(7), reader.GetDateTime(8))
                    {
                        LastAll = reader.GetInt32(9),
                        LastValid = reader.GetInt32(10),
                        LastAdded = reader.GetInt32(11)
                    };
                    list.Add(comp);
                }
            }
            return list;
        }

    }
}
