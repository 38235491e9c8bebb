/*
 * Maps the gws_proj_log table, timestamped activity entries linked to a project_id, and reads and
 * writes them through an ISql connection. SelectList runs a fixed SELECT with an optional raw
 * WHERE and builds entries by column position. Select fetches one entry by its id. Insert(ISql)
 * writes the row and copies the generated id back, while the parameterless Insert uses its own
 * connection from SqlConnections.OpenMain and leaves Id as it was.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects {

    [SqlName("gws_proj_log", false, true, false, false)]
    public class GwsProjLog {
        /// <summary>
        /// This is the key column. It is 0 on an entry built with the three-argument constructor
        /// until Insert(ISql) sets it.
        /// </summary>
        [SqlName("id", true, true, false, false)]
        public int Id { get; private set; }

        [SqlName("t", false, true, false, false)]
        public DateTime T { get; private set; }

        /// <summary>
        /// The value is stored as given, and nothing in this class checks it against gws_proj.
        /// </summary>
        [SqlName("project_id", false, true, false, false)]
        public int ProjectId { get; private set; }

        [SqlName("activity", false, true, false, false)]
        public string? Activity { get; private set; }

        [SqlName("created", false, true, false, true)]
        public DateTime Created { get; private set; }

        [SqlName("updated", false, true, false, true)]
        public DateTime Updated { get; private set; }

        // -------------------------------------------------------------------------
        // Overrides
        // -------------------------------------------------------------------------
        public override string ToString() {
            // Created and Updated are left out of the text, and T goes through MyDt.
            return String.Format("[GwsProjLog" +
                    " Id='{0}'" +
                    " T='{1}'" +
                    " ProjectId='{2}'" +
                    " Activity='{3}'" +
                    " ]", Id, T.MyDt(), ProjectId, Activity);
        }

        // Blank + Insert autonumber
        public GwsProjLog() {
        }

        /// <summary>
        /// Only Id is set, and the rest stay at their defaults.
        /// </summary>
        public GwsProjLog(int id) {
            Id = id;
        }

        // Select
        public GwsProjLog(int id, DateTime t, int projectId, string? activity, DateTime created, DateTime updated) {
            Id = id;
            T = t;
            ProjectId = projectId;
            Activity = activity;
            Created = created;
            Updated = updated;
        }

        /// <summary>
        /// For a new entry, Id, Created and Updated keep their defaults.
        /// </summary>
        public GwsProjLog(DateTime t, int projectId, string? activity) {
            T = t;
            ProjectId = projectId;
            Activity = activity;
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
            // The connection's last generated id is cast to int, so the object carries the id of
            // the row just written.
            Id = (int)sql.LastInsertID;
            return q;
        }

        /// <summary>
        /// The using block disposes the connection on return or exception. Id is not read back
        /// here.
        /// </summary>
        public string Insert() {
            using (var sql = SqlConnections.OpenMain()) {
                string q = SqlAtt.GetInsertQuery(this);
                sql.ExecNon(q);
                return q;
            }
        }

        public static GwsProjLog? Select(ISql sql, int id) {
            // For id 8 this gives id = 8. Only the first matching row is returned, or null if none
            // matches.
            string where = "id = " + id;
            List<GwsProjLog> list = SelectList(sql, where);
            if (list.Count == 0) {
                return null;
            }

            return list[0];
        }

        // -------------------------------------------------------------------------
        // List
        // -------------------------------------------------------------------------
        public static List<GwsProjLog> SelectList(ISql sql, string? where = null) {
            List<GwsProjLog> list = new List<GwsProjLog>();
            string query = @"SELECT id, t, project_id, activity, created, updated FROM gws_proj_log";
            if (!String.IsNullOrEmpty(where)) {
                // where is appended verbatim, so it must be a complete condition with any strings
                // already escaped through sql.Esc.
                query += " WHERE " + where;
            }

            int i = 0;
            using (var r = sql.Exec(query)) {
                while (r.Read()) {
                    // Ordinals 0 to 5 follow id, t, project_id, activity, created and updated, the
                    // Select constructor's order. Only activity uses GetStringN.
                    i = 0;
                    GwsProjLog l = new GwsProjLog(
                        r.GetInt32(i++),
                        r.GetDateTime(i++),
                        r.GetInt32(i++),
                        r.GetStringN(i++),
                        r.GetDateTime(i++),
                        r.GetDateTime(i++)
                        );
                    list.Add(l);
                }
            }

            return list;
        }
    }
}
