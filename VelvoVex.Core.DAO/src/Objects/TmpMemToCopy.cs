/*
 * Maps rows of tmp_mem_to_copy to objects holding a member code, a company code and a creation
 * time. Insert always runs with the IGNORE option. Select and SelectList follow the same read
 * pattern as the other table classes, but there is no bulk insert.
 */
using System;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;
using System.Collections.Generic;

namespace VelvoVex.Core.DAO.Objects
{
	#region Class TmpMemToCopy
	[SqlName("tmp_mem_to_copy")]
	public class TmpMemToCopy
	{
		#region Attributes
		[SqlName("mem_code", true)]
		public int MemCode { get; private set; }

		[SqlName("comp_code")]
		public string CompCode { get; private set; }

		[SqlName("created", false, true, false, true)]
		public DateTime Created { get; private set; }
		#endregion

		#region Constructor
		/// <summary>
		/// Leaves every property at its default; since the setters are private, values come only
		/// from the other constructor or from SelectList.
		/// </summary>
		public TmpMemToCopy ()
		{
		}

		public TmpMemToCopy (int memCode, string compCode, DateTime created)
		{
			MemCode = memCode;
			CompCode = compCode;
			Created = created;
		}
		#endregion

		#region ToString
		public override string ToString () {
			return $"[TmpMemToCopy MemCode='{MemCode}' CompCode='{CompCode}' ]";
		}
		#endregion

		#region Update & Insert
		// Update
		public string Update (ISql sql) {
			var query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);
			return query;
		}

		// Insert
		public string Insert (ISql sql) {
			// Always uses IGNORE, whatever the caller wants.
			var query = SqlAtt.GetInsertQuery(this, true, SqlAtt.EInsertOption.IGNORE);
			sql.ExecNon(query);
			return query;
		}
		#endregion

		#region Select
		// Select
		public static TmpMemToCopy Select (ISql sql, int memCode) {
			// An int formats as plain digits, so it is placed in the condition without sql.Esc.
			var where = $"mem_code = {memCode}";
			var items = SelectList(sql, where);
			if (items.Count == 0)
				return null;
			return items[0];
		}

		// List
		public static List<TmpMemToCopy> SelectList (ISql sql, string where = null) {
			var list = new List<TmpMemToCopy>();
			var query = "SELECT mem_code, comp_code, created FROM tmp_mem_to_copy";
			
			if (!string.IsNullOrEmpty(where)) {
				query += " WHERE " + where;
			}
			
			int i = 0;
			using(var reader = sql.Exec(query))
				while(reader.Read())
				{
					// The read order must match the SELECT list: mem_code, comp_code, created.
					i = 0;
					TmpMemToCopy item = new TmpMemToCopy(
						reader.GetInt32(i++),
						reader.GetString(i++),
						reader.GetDateTime(i++)
					);
					list.Add(item);
				}
			return list;
		}
		#endregion
	}
	#endregion
}
