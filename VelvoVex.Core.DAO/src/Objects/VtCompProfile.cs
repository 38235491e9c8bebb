/*
 * Maps rows of the vt_comp_profile table, keyed by comp_code, to objects and back. Reads go
 * through SelectList, which runs a SELECT, reads each row's columns by position and builds an
 * object with the private constructor; Select narrows this to one key. Writes pass the object to
 * SqlAtt for the SQL text and run that text through ISql.ExecNon. Unlike the auto-numbered tables,
 * the key here comes from the caller through the constructor.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital;

namespace VelvoVex.Core.DAO.Objects
{
	//================================================================================
	//==== Class Definition
	//================================================================================
	[SqlName("vt_comp_profile", false, true, false, false, false)]
	public class VtCompProfile : IDbCrud
	{
		//PD
		[SqlName("comp_code", true, true, false, false, false)]
		public String CompCode { get; private set; }

		[SqlName("profile_name", false, true, false, false, false)]
		public String ProfileName { get; set; }

		/// <summary>
		/// Created and Updated are set only by the private constructor, so an object made with the
		/// public constructor holds default(DateTime) in both until it is read back with Select or
		/// SelectList.
		/// </summary>
		[SqlName("created", false, true, false, true, false)]
		public DateTime Created { get; private set; }

		[SqlName("updated", false, true, false, true, false)]
		public DateTime Updated { get; private set; }

		//ToString
		[DebuggerStepThrough]
		public override String ToString()
		{
			return $"[VtCompProfile CompCode='{CompCode}' ProfileName='{ProfileName}' ]";
		}

		[DebuggerStepThrough]
		public String ToString_PrimaryKey()
		{
			return $"[PK CompCode='{CompCode}' ]";
		}

		//CTOR
		[DebuggerStepThrough]
		public VtCompProfile(String compCode, String profileName)
		{
			CompCode = compCode;
			ProfileName = profileName;
		}
		//CTOR
		[DebuggerStepThrough]
		private VtCompProfile(String compCode, String profileName,
			DateTime created, DateTime updated)
		{
			CompCode = compCode;
			ProfileName = profileName;
			Created = created;
			Updated = updated;
		}

		//Update
		[DebuggerStepThrough]
		public String Update(ISql sql)
		{
			var query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);
			return query;
		}

		//Insert
		[DebuggerStepThrough]
		public String Insert(ISql sql)
		{
			return Insert(sql, SqlAtt.EInsertOption.INSERT);
		}
		//Insert (insert option)
		[DebuggerStepThrough]
		public String Insert(ISql sql, SqlAtt.EInsertOption insertOption)
		{
			// The second argument is true here, and no key is read back afterwards, because
			// CompCode is already set by the caller.
			var query = SqlAtt.GetInsertQuery(this, true, insertOption);
			sql.ExecNon(query);
			return query;
		}

		//Select
		[DebuggerStepThrough]
		public static VtCompProfile? Select(ISql sql, String compCode)
		{
			// Esc turns the code into a literal before it is joined into the condition, because
			// SelectList adds the condition to the query unchanged.
			String where = "comp_code = " + sql.Esc(compCode);
			var list = SelectList(sql, where);
			if (list.Count == 0) return null;
			return list[0];
		}

		//SelectList
		[DebuggerStepThrough]
		public static List<VtCompProfile> SelectList(ISql sql, String where = null)
		{
			var list = new List<VtCompProfile>();

			// Rows are read by position, so this column order must match the private constructor's
			// parameter order.
			String query = "SELECT comp_code, profile_name, created, updated FROM vt_comp_profile";
			if (!String.IsNullOrEmpty(where))
			{
				query += " WHERE " + where;
			}

			Int32 cnt = 0;
			using (var dr = sql.Exec(query))
			{
				while (dr.Read())
				{
					cnt = 0;
					var o = new VtCompProfile(
						dr.GetString(cnt++),
						dr.GetString(cnt++),
						dr.GetDateTime(cnt++),
						dr.GetDateTime(cnt++)
					);
					list.Add(o);
				}
			}

			return list;
		}

		//BulkInsert
		[DebuggerStepThrough]
		public static void BulkInsert(
			ISql sql, IEnumerable<VtCompProfile> items,
			Boolean includePrimaryKey = true,
			SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.INSERT)
		{
			// Null or empty input does nothing. The sequence is enumerated once by Count() and
			// again by the loop.
			if (items == null || items.Count() == 0) return;

			var sb = new StringBuilder();

			foreach (var o in items)
			{
				if (sb.Length == 0)
				{
					sb.Append(SqlAtt.GetInsertHeader(o, includePrimaryKey, insertOption));
				}
				else
				{
					sb.Append(", ");
				}
				sb.Append(SqlAtt.GetInsertRow(o, includePrimaryKey));

				// Rows build up into one multi-row INSERT, and the header is written only while
				// the buffer is empty. Past 1047552 characters the text is executed and cleared,
				// so the next item starts a new statement with its own header. For example, a
				// buffer at 1,047,500 that gains a 100-character row reaches 1,047,600 and is
				// sent, so a batch can pass the limit by up to one row.
				if (sb.Length > 1047552)
				{
					sql.ExecNon(sb);
					sb.Length = 0;
				}
			}

			if (sb.Length > 0)
				sql.ExecNon(sb);
		}
	}
}
