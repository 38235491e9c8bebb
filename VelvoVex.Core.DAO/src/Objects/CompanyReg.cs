using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System.Diagnostics;
using System.Text;

namespace VelvoVex.Core.DAO.Objects
{
	/// <summary>
	/// company_reg is a key value table containing all registry data for a specific company, such
	/// as TMC Encryption key.  This allows a company to add registry data at run time without changing
	/// the table structure.
	/// </summary>
	[SqlName("company_reg")]
	public class CompanyReg : IDbCrud
	{
		/// <summary>
		/// comp_code and key_name together identify a row. Select filters on both, and
		/// ToString_PrimaryKey prints both.
		/// </summary>
		[SqlName("comp_code", true, true, false, false, false)]
		public string CompCode { get; private set; }

		[SqlName("key_name", true, true, false, false, false)]
		public string KeyName { get; private set; }
		
		[SqlName("value")]
		public string Value { get; set; }
		
		[SqlName("user_mem_code")]
		public int? UserMemCode { get; set; }
		
		[SqlName("created")]
		public DateTime Created { get; private set; }
		
		[SqlName("updated", false, true, false, true, false)]
		public DateTime Updated { get; private set; }

		[DebuggerStepThrough]
		public override string ToString() {
			return $"[CompanyReg CompCode='{CompCode}' KeyName='{KeyName}' Value='{Value}' UserMemCode='{UserMemCode}' Created='{Created.MyDt()}' ]";
		}
		[DebuggerStepThrough]
		public string ToString_PrimaryKey() {
			return $"[PK CompCode='{CompCode}' KeyName='{KeyName}' ]";
		}

		/// <summary>
		/// Updated is left at default(DateTime) here. Only rows read back through SelectList carry
		/// the stored value.
		/// </summary>
		[DebuggerStepThrough]
		public CompanyReg(string compCode, string keyName, string value, int? userMemCode, DateTime created)
		{
			CompCode = compCode;
			KeyName = keyName;
			Value = value;
			UserMemCode = userMemCode;
			Created = created;
		}


		#region Constructor every column
		[DebuggerStepThrough]
		private CompanyReg (string compCode, string keyName, string value, int? userMemCode, DateTime created, DateTime updated)
		{
			CompCode = compCode;
			KeyName = keyName;
			Value = value;
			UserMemCode = userMemCode;
			Created = created;
			Updated = updated;
		}
		#endregion

		/// <summary>
		/// Update a CompanyReg object back to the database (MySQL) using a data connection (sql), including all database fields.
		/// Returns the query executed.
		/// </summary>
		[DebuggerStepThrough]
		public string Update(ISql sql)
		{
			string query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);
			return query;
		}

		/// <summary>
		/// Insert a CompanyReg object back to the database (MySQL) using a data connection (sql), including all database fields.
		/// Returns the query executed.
		/// </summary>
		[DebuggerStepThrough]
		public string Insert(ISql sql)
		{
			return Insert(sql, SqlAtt.EInsertOption.Standard);
		}

		/// <summary>
		/// Insert a CompanyReg object back to the database (MySQL) using a data connection (sql), including all database fields.
		/// Returns the query executed.
		/// </summary>
		[DebuggerStepThrough]
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
		{
			// The key is supplied by the caller rather than generated, so the primary key columns
			// are always written.
			string query = SqlAtt.GetInsertQuery(this, includePrimaryKey: true, insertOption);
			sql.ExecNon(query);
			return query;
		}

		/// <summary>
		/// Select a single CompanyReg from the database (MySQL) using a data connection (sql) and a WHERE clause.
		/// </summary>
		[DebuggerStepThrough]
		public static CompanyReg Select(ISql sql, string compCode, string keyName)
		{
			string where = "comp_code = " + sql.Esc(compCode) + " AND key_name = " + sql.Esc(keyName);
			List<CompanyReg> items = SelectList(sql, where: where);
			if(items.Count == 0) {
				return null;
			}
			return items[0];
		}

		/// <summary>
		/// Select a list of CompanyReg from the database (MySQL) using a data connection (sql) and a WHERE clause.
		/// </summary>
		[DebuggerStepThrough]
		public static List<CompanyReg> SelectList(ISql sql, string where = null)
		{
			List<CompanyReg> items = new List<CompanyReg>();

			// The column order here must match the constructor arguments read below by position.
			// Adding a column means changing both.
			string query = "SELECT comp_code, key_name, value, user_mem_code, created, updated FROM company_reg";
			if(!string.IsNullOrEmpty(where)) {
				// where is appended verbatim, so callers must escape any values themselves, as
				// Select does with sql.Esc.
				query += " WHERE " + where;
			}

			int o = 0;
			using(var r = sql.Exec(query)) {
				while(r.Read()) {
					o = 0;
					CompanyReg reg = new CompanyReg(
						r.GetString(o++),		// comp_code
						r.GetString(o++),		// key_name
						r.GetStringN(o++),		// value
						r.GetInt32N(o++),		// user_mem_code
						r.GetDateTime(o++),		// created
						r.GetDateTime(o++)		// updated
					);
					items.Add(reg);
				}
			}
			return items;
		}

		[DebuggerStepThrough]
		public static void BulkInsert(ISql sql, IEnumerable<CompanyReg> items, bool includePrimaryKey = true,
			SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Standard)
		{
			// Null or empty input sends no statement.
			if (items == null || items.Count() == 0) {
				return;
			}

			StringBuilder sb = new();

			foreach (CompanyReg reg in items) {
				// Append HEADER if this is the first row.  If not, use a comma to append the extra row.
				if(sb.Length == 0) {
					sb.Append(SqlAtt.GetInsertHeader(reg, includePrimaryKey, insertOption));
				} else {
					sb.Append(", ");
				}

				sb.Append(SqlAtt.GetInsertRow(reg, includePrimaryKey));

				// 1MB limit for insert statements.
				if (sb.Length > 1047552) {
					// 1047552 is 1048576 minus 1024, i.e. 1 MiB less 1 KiB. The size is checked
					// only after a row is appended, so a block can pass that size by one row
					// before it is sent. Clearing sb makes the next row start a fresh INSERT
					// header.
					sql.ExecNon(sb);
					sb.Length = 0;
				}
			}

			// Execute last insert block, if we have queries appended to it.
			if (sb.Length > 0) {
				sql.ExecNon(sb);
			}
		}
	} // class CompanyReg
} // ns
