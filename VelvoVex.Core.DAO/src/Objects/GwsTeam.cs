using MySqlConnector;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;
using System;
using System.Collections.Generic;

namespace VelvoVex.Core.DAO.Objects
{
#pragma warning disable CS1591
    /// <summary>
    /// Class to manage table gws_team.<br/>
    /// </summary>
    [SqlName("gws_team")]
    public class GwsTeam // TBL: gws_team
    {
        /// <summary>
        /// Property for table column project_id.<br/>
        /// </summary>
        [SqlName("project_id")]
        public int ProjectId { get; private set; }

        /// <summary>
        /// Property for table column stake_holder.<br/>
        /// </summary>
        [SqlName("stake_holder")]
        public string StakeHolder { get; private set; }

        /// <summary>
        /// Property for table column position.<br/>
        /// </summary>
        [SqlName("position")]
        public string Position { get; private set; }

        /// <summary>
        /// Property for table column email.<br/>
        /// </summary>
        [SqlName("email")]
        public string Email { get; private set; }

        /// <summary>
        /// Property for table column phone.<br/>
        /// </summary>
        [SqlName("phone")]
        public string Phone { get; private set; }

        /// <summary>
        /// Property for table column notes.<br/>
        /// </summary>
        [SqlName("notes")]
        public string Notes { get; private set; }

        /// <summary>
        /// Property for table column created.<br/>
        /// </summary>
        [SqlName("created", ReadOnly: true)]
        public DateTime Created { get; private set; }

        /// <summary>
        /// Property for table column updated.<br/>
        /// </summary>
        [SqlName("updated", ReadOnly: true)]
        public DateTime Updated { get; private set; }

        /// <summary>
        /// ToString is overriden to provide useful debugging information.
        /// </summary>
        /// <returns>A string of the most useful information about this data instance.</returns>
        public override string ToString()
        {
            return $"[GwsTeam ProjectId='{ProjectId}' StakeHolder='{StakeHolder}' Position='{Position}' Email='{Email}' Phone='{Phone}' Notes='{Notes}' ]";
        }

        /// <summary>
        /// Default constructor for GwsTeam class.
        /// </summary>
        public GwsTeam()
        {
        }

        /// <summary>
        /// Full constructor for GwsTeam class.
        /// </summary>
        public GwsTeam(int projectId, string stakeHolder, string position, string email, string phone, string notes, DateTime created, DateTime updated)
        {
            this.ProjectId = projectId;
            this.StakeHolder = stakeHolder;
            this.Position = position;
            this.Email = email;
            this.Phone = phone;
            this.Notes = notes;
            this.Created = created;
            this.Updated = updated;
        }
        /// <summary>
        /// Constructor; for creating a new element to be sent to the database.
        /// </summary>
        public GwsTeam(int projectId, string stakeHolder, string position, string email, string phone, string notes)
        {
            // Created and Updated are marked forceCanInsert: false, so this constructor leaves
            // them at default(DateTime).
            this.ProjectId = projectId;
            this.StakeHolder = stakeHolder;
            this.Position = position;
            this.Email = email;
            this.Phone = phone;
            this.Notes = notes;
        }

        /// <summary>
        /// Attempt to perform a standard update on the database for this record.
        /// </summary>
        /// <param name="sql">An open sql connection to execute this DAO against.</param>
        /// <returns>The sql query executed.</returns>
        public string Update(ISql sql)
        {
            string q = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(q);
            return q;
        }

        /// <summary>
        /// Attempt to perform a standard insert on the database for this record.
        /// </summary>
        /// <returns>The sql query executed.</returns>
        public string Insert(ISql sql)
        {
            string q = SqlAtt.GetInsertQuery(this); // VariableCanInsert Applied
            sql.ExecNon(q);
            return q;
        }

        /// <summary>
        /// Attempt to perform a standard insert on the database for this record.
        /// </summary>
        /// <returns>The sql query executed.</returns>
        public string Insert() { using (var sql = SqlConnections.OpenMain()) { return Insert(sql); } }

        /// <summary>
        /// Attempt to select this element in the database and return a single element list of GwsTeam.
        /// </summary>
        public static GwsTeam? Select(ISql sql, int id, string stakeHolder)
        {
            // The id is an int and is interpolated as is, while the stake holder goes through
            // sql.Esc; together they pick the row, and only the first match is returned, or null
            // when nothing matches.
            string where = $"project_id = {id} and stake_holder = {sql.Esc(stakeHolder)}";
            List<GwsTeam> l = SelectList(sql, where);
            if (l.Count == 0) { return null; }
            return l[0];
        }

        /// <summary>
        /// The where text is appended after WHERE unchanged, so any values in it must already be
        /// escaped by the caller; null or empty returns every row in gws_team.
        /// </summary>
        public static List<GwsTeam> SelectList(ISql sql, string ?where = null)
        {
            List<GwsTeam> l = new List<GwsTeam>();
            // The column order here must match the full constructor's parameter order, because the
            // rows are read by position.
            string q = "SELECT project_id, stake_holder, position, email, phone, notes, created, updated FROM gws_team";
            if (!string.IsNullOrEmpty(where)) { q += " WHERE " + where; }
            int col = 0;
            using (var r = sql.Exec(q))
            {
                while(r.Read())
                {
                    // The position counter restarts for every row, so each record reads columns 0
                    // to 7.
                    col = 0;
                    // stake_holder is read with GetString, the other text columns with GetStringN,
                    // and created and updated must be present as DateTime values.
                    GwsTeam rec = new GwsTeam(r.GetInt32(col++), r.GetString(col++), r.GetStringN(col++), r.GetStringN(col++), r.GetStringN(col++), r.GetStringN(col++), r.GetDateTime(col++), r.GetDateTime(col++));
                    l.Add(rec);
                }
            }
            return l;
        }

    } // End of Class GwsTeam
#pragma warning restore CS1591
} // End of Namespace
