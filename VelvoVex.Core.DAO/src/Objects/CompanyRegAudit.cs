using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System.ComponentModel;
using System.Diagnostics;
using System.Text;

namespace VelvoVex.Core.DAO.Objects
{
	/// <summary>
	/// An audit table to record what changes were made to the company_reg table.
	/// </summary>
	[SqlName("company_reg_audit")]
	public class CompanyRegAudit : IDbCrud
	{
		/// <summary>
		/// Rows of this class are only read through SelectList. There is no public constructor, and
		/// Update and Insert always throw.
		/// </summary>
		[SqlName("audit_id", true, true, false, false, true)]
		public int AuditId { get; private set; }
		
		[SqlName("t", false, true, false, true, false)]
		public DateTime T { get; private set; }

		/// <summary>
		/// _dml is the column-mapped form of Dml. Reading gives the enum's Description text, and
		/// writing parses stored text back into Dml, so each Description must equal a value the dml
		/// column holds.
		/// </summary>
		[SqlName("dml")]
		public string _dml { 
			get {
				return Dml.GetEnumDescription();
			} set {
				Dml = (EDml) typeof(EDml).Parse(value);
			} 
		}
		public EDml Dml { get; private set; }
		
		[SqlName("comp_code")]
		public string CompCode { get; private set; }
		
		[SqlName("key_name")]
		public string KeyName { get; private set; }
		
		[SqlName("value")]
		public string Value { get; private set; }
		
		[SqlName("user_mem_code")]
		public int? UserMemCode { get; private set; }
		
		[SqlName("mysql_user")]
		public string MysqlUser { get; private set; }

		[DebuggerStepThrough]
		public override string ToString() {
			return $"[CompanyRegAudit AuditId='{AuditId}' Dml='{Dml}' CompCode='{CompCode}' KeyName='{KeyName}' Value='{Value}' UserMemCode='{UserMemCode}' MysqlUser='{MysqlUser}' ]";
		}
		[DebuggerStepThrough]
		public string ToString_PrimaryKey() {
			return $"[PK AuditId='{AuditId}' ]";
		}


		#region Constructor every column
		[DebuggerStepThrough]
		private CompanyRegAudit (int auditId, DateTime t, string dml, string compCode, string keyName, string value, int? userMemCode, string mysqlUser)
		{
			AuditId = auditId;
			T = t;
			// This goes through _dml so the stored text is parsed into Dml.
			_dml = dml;
			CompCode = compCode;
			KeyName = keyName;
			Value = value;
			UserMemCode = userMemCode;
			MysqlUser = mysqlUser;
		}
		#endregion

		/// <summary>
		/// Update a CompanyRegAudit object back to the database (MySQL) using a data connection (sql), including all database fields.
		/// Returns the query executed.
		/// </summary>
		/// <exception cref="Exception">
		/// Cannot UPDATE, this table is read-only.
		/// </exception>
		[DebuggerStepThrough]
		public string Update(ISql sql)
		{
			// This always throws, so audit rows are never changed through this class.
			throw new Exception("Cannot UPDATE, this table is read-only.");
		}

		/// <summary>
		/// Insert a CompanyRegAudit object back to the database (MySQL) using a data connection (sql), including all database fields.
		/// Returns the query executed.
		/// </summary>
		/// <exception cref="Exception">
		/// Cannot INSERT, this table is read-only.
		/// </exception>
		[DebuggerStepThrough]
		public string Insert(ISql sql)
		{
			throw new Exception("Cannot INSERT, this table is read-only.");
		}

		/// <summary>
		/// Select a single CompanyRegAudit from the database (MySQL) using a data connection (sql) and a WHERE clause.
		/// </summary>
		[DebuggerStepThrough]
		public static CompanyRegAudit Select(ISql sql, int auditId)
		{
			// audit_id alone identifies a row, as ToString_PrimaryKey shows.
			string where = "audit_id = " + sql.Esc(auditId);
			List<CompanyRegAudit> items = SelectList(sql, where: where);
			if(items.Count == 0) {
				return null;
			}
			return items[0];
		}

		/// <summary>
		/// Select a list of CompanyRegAudit from the database (MySQL) using a data connection (sql) and a WHERE clause.
		/// </summary>
		[DebuggerStepThrough]
		public static List<CompanyRegAudit> SelectList(ISql sql, string where = null)
		{
			List<CompanyRegAudit> items = new List<CompanyRegAudit>();

			string query = "SELECT audit_id, t, dml, comp_code, key_name, value, user_mem_code, mysql_user FROM company_reg_audit";
			if(!string.IsNullOrEmpty(where)) {
				query += " WHERE " + where;
			}

			int o = 0;
			using(var r = sql.Exec(query)) {
				while(r.Read()) {
					// o is reset for each row so every row reads columns 0 to 7 in SELECT order.
					o = 0;
					CompanyRegAudit reg = new CompanyRegAudit(
						r.GetInt32(o++),		// audit_id
						r.GetDateTime(o++),		// t
						r.GetString(o++),		// dml
						r.GetString(o++),		// comp_code
						r.GetString(o++),		// key_name
						r.GetStringN(o++),		// value
						r.GetInt32N(o++),		// user_mem_code
						r.GetString(o++)		// mysql_user
					);
					items.Add(reg);
				}
			}
			return items;
		}
		#region Parse Enum
		/// <summary>
		/// Renaming a Description changes which stored dml text maps to each member.
		/// </summary>
		public enum EDml
		{
			[Description("insert")]
			insert,
			[Description("update")]
			update,
			[Description("delete")]
			delete,
		}
		#endregion


	} // class CompanyRegAudit
} // ns
