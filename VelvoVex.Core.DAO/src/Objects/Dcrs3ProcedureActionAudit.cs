/*
 * Maps rows of dcrs3_procedure_action_audit to objects and back. The SqlName attributes let SqlAtt
 * build the UPDATE and INSERT text, while SelectList writes its own SELECT and reads columns by
 * position into the private constructor. The Dml enum is stored as text through _dml. Insert
 * writes the generated key back into Id, so later Update calls can target that row.
 */
using System;
using System.Collections.Generic;
using System.Text;

using VelvoVex.Data.DataClients.MySqlConnector;

using VelvoVex.Data.DataClients.Interface;


namespace VelvoVex.Core.DAO.Objects
{
	[SqlName("dcrs3_procedure_action_audit", false)]
	public class Dcrs3ProcedureActionAudit
	{
		[SqlName("id", PrimaryKey: true)]
		public int Id { get; private set; }

		/// <summary>
		/// Both constructors set T, but ToString leaves it out.
		/// </summary>
		[SqlName("t", false, true, false, true)]
		public DateTime T { get; private set; }

		/// <summary>
		/// Internal use to map to [EDML] enum, I: Insert, U: Update, D: Delete
		/// </summary>
		[SqlName("dml")]
		public string _dml
		{
			get
			{
				// Turns the enum into its description text, which is the value written to the dml
				// column.
				return this.Dml.GetEnumDescription();
			}
			set
			{
				// Parses the column text back into EDml. The database constructor assigns through
				// this setter, so each row read passes through this parse.
				this.Dml = (EDml)EnumExtension.Parse(typeof(EDml), value);
			}
		}

		/// <summary>
		/// To be used for all CRUD operation. I: Insert, U: Update, D: Delete
		/// </summary>
		public EDml Dml { get; private set; }
		[SqlName("action_id")]
		public int ActionId { get; private set; }

		[SqlName("procedure_template_id")]
		public int ProcedureTemplateId { get; private set; }

		[SqlName("profile_id")]
		public int ProfileId { get; private set; }

		[SqlName("action")]
		public string Action { get; private set; }

		[SqlName("created_user_code")]
		public int CreatedUserCode { get; private set; }

		[SqlName("deleted")]
		public bool Deleted { get; private set; }

		[SqlName("ordering")]
		public float Ordering { get; private set; }

		/// <summary>
		/// Get all fields as string
		/// </summary>
		public override string ToString()
		{
			return $"[Dcrs3ProcedureActionAudit Id='{Id}' Dml='{Dml}' ActionId='{ActionId}' ProcedureTemplateId='{ProcedureTemplateId}' ProfileId='{ProfileId}' Action='{Action}' CreatedUserCode='{CreatedUserCode}' Deleted='{Deleted}' Ordering='{Ordering}']";
		}

		#region Constructors
		/// <summary>
		/// Constructor WITHOUT required/non-admin fields
		/// </summary>
		public Dcrs3ProcedureActionAudit(EDml dml, int actionId, int procedureTemplateId, int profileId, string action, int createdUserCode, bool deleted, DateTime t, float ordering)
		{
			
			// Id stays 0 here until Insert assigns the generated key.
			this.Dml = dml;
			this.ActionId = actionId;
			this.ProcedureTemplateId = procedureTemplateId;
			this.ProfileId = profileId;
			this.Action = action;
			this.CreatedUserCode = createdUserCode;
			this.Deleted = deleted;
			this.T = t;
			this.Ordering = ordering;
		}

		/// <summary>
		/// Constructor used by DBMS
		/// </summary>
		private Dcrs3ProcedureActionAudit(int id, DateTime t, string dml, int actionId, int procedureTemplateId, int profileId, string action, int createdUserCode, bool deleted, float ordering)
		{
			this.Id = id;
			this.T = t;
			// Goes through _dml rather than Dml so the stored text is parsed into the enum.
			this._dml = dml;
			this.ActionId = actionId;
			this.ProcedureTemplateId = procedureTemplateId;
			this.ProfileId = profileId;
			this.Action = action;
			this.CreatedUserCode = createdUserCode;
			this.Deleted = deleted;
			this.Ordering = ordering;
		}
		#endregion

		#region SQL Builders
		public string Update(ISql sql)
		{
			// The generated query relies on Id as the primary key, so call this only after Insert
			// or Select has set it.
			string cmd = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(cmd);
			return cmd;
		}
		public string Insert(ISql sql)
		{
			string qry = SqlAtt.GetInsertQuery(this, false, SqlAtt.EInsertOption.EInsertOption_NORMAL);
			sql.ExecNon(qry);
			// Read straight after the INSERT runs, so the value is the key of this row, narrowed
			// to int.
			this.Id = (int)sql.LastInsertID;
			return qry;
		}

		/// <summary>
		/// Returns NULL if item not found
		/// </summary>
		public static Dcrs3ProcedureActionAudit Select(ISql sql, int id)
		{
			// The id is escaped through sql.Esc before it is joined into the condition.
			string where = "id = " + sql.Esc(id);
			var rs = SelectList(sql, where);
			if (rs.Count == 0)
				return null;

			// Only the first row is returned; a primary-key match yields at most one.
			return rs[0];
		}

		/// <summary>
		/// Get list of fully formed object of Dcrs3ProcedureActionAudit
		/// </summary>
		/// <param name="where">WHERE condition, without 'where' keyword</param>
		/// <returns>List of fully formed objects</returns>
		public static List<Dcrs3ProcedureActionAudit> SelectList(ISql sql, string where = null)
		{
			List<Dcrs3ProcedureActionAudit> ret = new List<Dcrs3ProcedureActionAudit>();

			string cmd = "SELECT id, t, dml, action_id, procedure_template_id, profile_id, action, created_user_code, deleted, ordering FROM dcrs3_procedure_action_audit";

			// A null or empty condition selects the whole table. The text is appended as is, so
			// any values in it must already be escaped, as Select does.
			if (!string.IsNullOrEmpty(where))
				cmd += " WHERE " + where;
			int col = 0;
			using (var rs = sql.Exec(cmd))
			{
				while (rs.Read())
				{
					// Resets col for each row. The Get calls must follow the SELECT column order
					// and the constructor parameters; for example, the third read is the dml
					// string.
					col = 0;
					var obj = new Dcrs3ProcedureActionAudit(

						rs.GetInt32(col++),
						rs.GetDateTime(col++),
						rs.GetString(col++),
						rs.GetInt32(col++),
						rs.GetInt32(col++),
						rs.GetInt32(col++),
						rs.GetString(col++),
						rs.GetInt32(col++),
						rs.GetBoolean(col++),
						rs.GetFloat(col++)
					);

					ret.Add(obj);
				}
			}
			// Returns an empty list when no rows match.
			return ret;
		}
		#endregion
	}
}
