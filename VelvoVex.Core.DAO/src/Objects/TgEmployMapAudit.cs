using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// A change to a member's employment map in tg_employ_map_audit: the day (t_employ), when it
    /// was written (t), how (dml) and whether the day was set.
    /// </summary>
    [SqlName("tg_employ_map_audit")]
    public class TgEmployMapAudit
    {
        [SqlName("id", PrimaryKey: true, AutoIncrement: true)]
        public int Id { get; private set; }

        [SqlName("t")]
        public DateTime T { get; private set; }

        [SqlName("dml")]
        public string _dml
        {
            get => Dml.GetEnumDescription();
            private set => Dml = (EDml)EnumExtension.Parse(typeof(EDml), value);
        }

        public EDml Dml { get; private set; }

        [SqlName("mem_code")]
        public int MemCode { get; private set; }

        [SqlName("t_employ")]
        public DateTime TEmploy { get; private set; }

        [SqlName("is_set")]
        public bool IsSet { get; private set; }

        /// <summary>
        /// Whole days between the employment day and the day the change was written.
        /// </summary>
        public int WriteLatency_Days => (T.Date - TEmploy.Date).Days;

        public override string ToString()
        {
            return $"[TgEmployMapAudit Id='{Id}' T='{T.MyDt()}' Dml='{Dml}' MemCode='{MemCode}' TEmploy='{TEmploy.MyDate()}' IsSet='{IsSet}' ]";
        }

        /// <summary>
        /// where is raw SQL after WHERE; callers escape its values. Rows are read from the table on
        /// every call; nothing is cached here whatever addResultToCache says.
        /// </summary>
        public static List<TgEmployMapAudit> SelectList(ISql sql, string where = null, bool addResultToCache = false)
        {
            var items = new List<TgEmployMapAudit>();
            string query = "SELECT id, t, dml, mem_code, t_employ, is_set FROM tg_employ_map_audit";
            if (!string.IsNullOrEmpty(where)) { query += " WHERE " + where; }
            using (IRtMySqlDataReader reader = sql.Exec(query))
            {
                while (reader.Read())
                {
                    items.Add(new TgEmployMapAudit
                    {
                        Id = reader.GetInt32(0),
                        T = reader.GetDateTime(1),
                        _dml = reader.GetString(2),
                        MemCode = reader.GetInt32(3),
                        TEmploy = reader.GetDateTime(4),
                        IsSet = reader.GetBoolean(5),
                    });
                }
            }
            return items;
        }
    }
}
