/*
 * Maps the gws_proj table, one row per project with an integer project_id, and reads and writes
 * its rows through an ISql connection. SelectList runs a fixed SELECT with an optional raw WHERE
 * and builds objects through the seven-argument constructor by column position. Select loads one
 * project by id. Insert(ISql) stores the generated project_id back on the object, while the
 * parameterless Insert opens its own connection through SqlConnections.OpenMain and does not.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects {
    [SqlName("gws_proj", false, true, false, false)]
    public class GwsProj {
        /// <summary>
        /// ProjectId is set by SelectList, by the id-only constructor, or by Insert(ISql) from
        /// LastInsertID. It is 0 on an object built with the four-argument constructor until one of
        /// these sets it.
        /// </summary>
        [SqlName("project_id", true, true, false, false)]
        public int ProjectId { get; private set; }

        [SqlName("comp_code", false, true, false, false)]
        public string CompCode { get; private set; }

        [SqlName("project_name", false, true, false, false)]
        public string? ProjectName { get; private set; }

        [SqlName("start_date", false, true, false, false)]
        public DateTime? StartDate { get; private set; }

        [SqlName("end_date", false, true, false, false)]
        public DateTime? EndDate { get; private set; }

        [SqlName("created", false, true, false, true)]
        public DateTime Created { get; private set; }

        [SqlName("updated", false, true, false, true)]
        public DateTime Updated { get; private set; }

        // -------------------------------------------------------------------------
        // Overrides
        // -------------------------------------------------------------------------
        public override string ToString() {
            // CompCode, Created and Updated are not printed. The nullable dates go through MyDt.
            return String.Format("[GwsProj" +
                    " ProjectId='{0}'" +
                    " ProjectName='{1}'" +
                    " StartDate='{2}'" +
                    " EndDate='{3}'" +
                    " ]", ProjectId, ProjectName, StartDate.MyDt(), EndDate.MyDt());
        }

        // Blank + Insert autonumber
        public GwsProj() {
        }

        /// <summary>
        /// Only ProjectId is set, and every other property keeps its default value.
        /// </summary>
        public GwsProj(int projectId) {
            ProjectId = projectId;
        }

        // Select
        public GwsProj(int projectId, string? projectName, string compCode, DateTime? startDate, DateTime? endDate, DateTime created, DateTime updated) {
            // The parameters put project_name before comp_code, which matches the SELECT list
            // rather than the property order, and SelectList relies on that.
            ProjectId = projectId;
            ProjectName = projectName;
            StartDate = startDate;
            EndDate = endDate;
            Created = created;
            Updated = updated;

            CompCode = compCode;
        }

        /// <summary>
        /// For a new project, ProjectId, Created and Updated keep their defaults.
        /// </summary>
        public GwsProj(string? projectName, string compCode, DateTime? startDate, DateTime? endDate) {
            ProjectName = projectName;
            StartDate = startDate;
            EndDate = endDate;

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
            string q = SqlAtt.GetInsertQuery(this);
            sql.ExecNon(q);
            // The connection's last generated id is copied into ProjectId, so the object refers to
            // its new row.
            ProjectId = (int)sql.LastInsertID;
            return q;
        }

        /// <summary>
        /// It opens and disposes its own connection. ProjectId is not updated from the inserted
        /// row, so it keeps its earlier value.
        /// </summary>
        public string Insert() {
            using (var sql = SqlConnections.OpenMain()) {
                string q = SqlAtt.GetInsertQuery(this);
                sql.ExecNon(q);
                return q;
            }
        }

        public static GwsProj? Select(ISql sql, int id) {
            // For id 12 the query ends in WHERE project_id = 12. No match returns null, and
            // several matches return only the first.
            string where = "project_id = " + id;
            List<GwsProj> list = SelectList(sql, where);
            if (list.Count == 0) {
                return null;
            }

            return list[0];
        }

        // -------------------------------------------------------------------------
        // List
        // -------------------------------------------------------------------------
        public static List<GwsProj> SelectList(ISql sql, string? where = null) {
            List<GwsProj> list = new List<GwsProj>();
            string query = @"SELECT project_id, project_name, comp_code, start_date, end_date, created, updated FROM gws_proj";
            if (!String.IsNullOrEmpty(where)) {
                query += " WHERE " + where;
            }

            int i = 0;
            using (var r = sql.Exec(query)) {
                while (r.Read()) {
                    // Ordinals 0 to 6 follow the SELECT list. project_name uses GetStringN and
                    // start_date and end_date use GetDateTimeN, because they feed nullable
                    // properties.
                    i = 0;
                    GwsProj l = new GwsProj(
                        r.GetInt32(i++),
                        r.GetStringN(i++),
                        r.GetString(i++),
                        r.GetDateTimeN(i++),
                        r.GetDateTimeN(i++),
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
