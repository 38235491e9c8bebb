/*
 * Maps rows of the dcrs3_procedure_action table to Dcrs3ProcedureAction objects, writing them with
 * SQL that SqlAtt builds from the attributes and reading them with a hand-written query. Every
 * property has a private setter, so the constructors fix the values, and Update writes them back
 * as they are. Select narrows SelectList to one id, and SelectList maps each row by position onto
 * the private constructor. No cache is kept.
 */
using System;
using System.Collections.Generic;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("dcrs3_procedure_action")]
    public class Dcrs3ProcedureAction
    {
        #region Member Variables
        /// <summary>
        /// Marked as the primary key but not as auto-increment. Insert still sets it from the
        /// connection's last insert id, and a new object holds 0 until then.
        /// </summary>
        [SqlName("id", PrimaryKey: true)]
        public Int32 Id { get; private set; }

        [SqlName("profile_id")]
        public Int32 ProfileId { get; private set; }

        [SqlName("procedure_template_id")]
        public Int32 ProcedureTemplateId { get; private set; }

        [SqlName("action")]
        public string Action { get; private set; }

        [SqlName("created_user_code")]
        public int CreatedUserCode { get; private set; }

        [SqlName("deleted")]
        public bool Deleted { get; private set; }

        [SqlName("ordering")]
        public float Ordering { get; private set; }

        [SqlName("created", ReadOnly: true, CreatedTimeStamp: true)]
        public DateTime Created { get; private set; }

        [SqlName("updated", ReadOnly: true, CreatedTimeStamp: true)]
        public DateTime Updated { get; private set; }
        #endregion

        #region ToString
        public override string ToString()
        {
            return string.Format(@"[Dcrs3ProcedureAction Id='{0}' ProfileId='{1}' ProcedureTemplateId='{2}' Action='{3}' CreatedUserCode='{4}' Deleted='{5}' Ordering='{6}']", Id, ProfileId, ProcedureTemplateId, Action, CreatedUserCode, Deleted, Ordering);
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Creates a record for insertion; Id, Created and Updated keep their defaults.
        /// </summary>
        public Dcrs3ProcedureAction(Int32 profileId, Int32 procedureTemplateId, string action, int createdUserCode, bool deleted, float orderinig)
        {
            this.ProfileId = profileId;
            this.ProcedureTemplateId = procedureTemplateId;
            this.Action = action;
            this.CreatedUserCode = createdUserCode;
            this.Deleted = deleted;
            this.Ordering = orderinig;
        }

        /// <summary>
        /// Parameters follow the column order of the SelectList query, with created and updated
        /// before ordering, which differs from the property order.
        /// </summary>
        private Dcrs3ProcedureAction(Int32 id, Int32 profileId, Int32 procedureTemplateId, string action, int createdUserCode, bool deleted, DateTime created, DateTime updated, float ordering)
        {
            this.Id = id;
            this.ProfileId = profileId;
            this.ProcedureTemplateId = procedureTemplateId;
            this.Action = action;
            this.CreatedUserCode = createdUserCode;
            this.Deleted = deleted;
            this.Created = created;
            this.Updated = updated;
            this.Ordering = ordering;
        }
        #endregion

        #region Update
        /// <summary>
        /// Because every setter is private, this writes the values the object was built with.
        /// </summary>
        public string Update(ISql sql)
        {
            string q = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(q);
            return q;
        }
        #endregion

        #region Insert
        public string Insert(ISql sql)
        {
            string q = SqlAtt.GetInsertQuery(this, false, SqlAtt.EInsertOption.None);
            sql.ExecNon(q);
            this.Id = (Int32)sql.LastInsertID;
            return q;
        }
        #endregion

        #region Select
        /// <summary>
        /// Passes an escaped id condition to SelectList and returns the first match, or null when
        /// no row matches.
        /// </summary>
        public static Dcrs3ProcedureAction Select(ISql sql, int id)
        {
            string query = "id = " + sql.Esc(id);
            var res = SelectList(sql, query);

            if (res.Count == 0)
            {
                return null;
            }
            else
            {
                return res[0];
            }
        }

        /// <summary>
        /// The where text is placed verbatim after WHERE. A null or empty value returns every row,
        /// including rows with deleted set.
        /// </summary>
        public static List<Dcrs3ProcedureAction> SelectList(ISql sql, string where = null)
        {
            var res = new List<Dcrs3ProcedureAction>();
            // Unqualified column names. Their order must match the private constructor's
            // parameters, because rows are read by position.
            string query = "SELECT id, profile_id, procedure_template_id, action, created_user_code, deleted, created, updated, ordering FROM dcrs3_procedure_action";
            if (!string.IsNullOrEmpty(where))
            {
                query += " WHERE " + where;
            }

            int f = 0;
            using (var reader = sql.Exec(query))
            {
                while (reader.Read())
                {

                    // Reset for each row. C# evaluates arguments left to right, so f++ yields
                    // ordinals 0 through 8 in the query's column order.
                    f = 0;
                    var rr = new Dcrs3ProcedureAction(
                          reader.GetInt32(f++)
                        , reader.GetInt32(f++)
                        , reader.GetInt32(f++)
                        , reader.GetString(f++)
                        , reader.GetInt32(f++)
                        , reader.GetBoolean(f++)
                        , reader.GetDateTime(f++)
                        , reader.GetDateTime(f++)
                        , reader.GetFloat(f++)
                        );
                    res.Add(rr);
                }
            }

            return res;
        }
        #endregion
    }
}
