/*
 * Stores text error messages in rk_external_error, where the database supplies id and created. A
 * new object carries only ErrorString. Insert runs the SqlAtt insert and then copies LastInsertID
 * into Id. The two Select overloads look up a row by id or by exact error text through SelectList,
 * returning the first match or null. BulkInsert groups many objects into multi-row insert
 * statements and runs one whenever the text grows past about one megabyte.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;
using System.Diagnostics;


namespace VelvoVex.Core.DAO.Objects
{
	[SqlName("rk_external_error", false, true, false, false, false)]
	public class RkExternalError : IDbCrud
	{
		[SqlName("id", true, true, false, false, true)]
		public int Id { get; private set; }

		[SqlName("error_string", false, true, false, false, false)]
		public string ErrorString { get; private set; }

		[SqlName("created", false, true, false, true, false)]
		public DateTime Created { get; private set; }

		[DebuggerStepThrough]
		public override string ToString()
		{
			return string.Format("[RkExternalError Id='{0}' ErrorString='{1}' ]", Id, ErrorString);
		}

		[DebuggerStepThrough]
		public string ToString_PrimaryKey()
		{
			return string.Format("[PK Id='{0}' ]", Id);
		}

		/// <summary>
		/// Id stays 0 and Created stays DateTime.MinValue until the row is inserted or read back.
		/// </summary>
		[DebuggerStepThrough]
		public RkExternalError(string errorString)
		{
			ErrorString = errorString;
		}

		[DebuggerStepThrough]
		private RkExternalError(int id, string errorString, DateTime created)
		{
			Id = id;
			ErrorString = errorString;
			Created = created;
		}

		[DebuggerStepThrough]
		public string Update(ISql sql)
		{
			var q = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(q);
			return q;
		}

		[DebuggerStepThrough]
		public string Insert(ISql sql)
		{
			return Insert(sql, SqlAtt.EInsertOption.standard);
		}

		[DebuggerStepThrough]
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
		{
			// Passing false leaves Id out of the statement. The id the database generated is then
			// read back and cast to int.
			var q = SqlAtt.GetInsertQuery(this, false, insertOption);
			sql.ExecNon(q);
			Id = (int)sql.LastInsertID;
			return q;
		}

		[DebuggerStepThrough]
		public static RkExternalError Select(ISql sql, int id)
		{
			// Esc prepares the value for the WHERE text. This overload and the errorString
			// overload both return the first row when several rows match.
			var where = @"id = " + sql.Esc(id);
			var list = SelectList(sql, where);
			if (list.Count == 0)
			{
				return null;
			}
			else
			{
				return list[0];
			}
		}

		[DebuggerStepThrough]
		public static RkExternalError Select(ISql sql, string errorString)
		{
			var where = @"error_string = " + sql.Esc(errorString);
			var list = SelectList(sql, where);
			if (list.Count == 0)
			{
				return null;
			}
			else
			{
				return list[0];
			}
		}

		[DebuggerStepThrough]
		public static List<RkExternalError> SelectList(ISql sql, string where = null)
		{
			var ret = new List<RkExternalError>();

			string q = @"SELECT id, error_string, created FROM rk_external_error";

			if (!string.IsNullOrEmpty(where))
			{
				q += @" WHERE " + where;
			}

			int i = 0;
			using (var mdr = sql.Exec(q))
			{
				while (mdr.Read())
				{
					i = 0;

					var item = new RkExternalError(mdr.GetInt32(i++), mdr.GetString(i++), mdr.GetDateTime(i++));
					ret.Add(item);
				}
			}

			return ret;
		}

		[DebuggerStepThrough]
		public static void BulkInsert(ISql sql, IEnumerable<RkExternalError> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.standard)
		{
			// Count() enumerates items once here, and the loop below enumerates them a second
			// time.
			if (items == null || items.Count() == 0)
			{
				return;
			}

			var q = new StringBuilder();

			// Unlike Insert, BulkInsert never sets Id on the items.
			foreach (var item in items)
			{
				if (q.Length == 0) // Then we start a new query:
				{
					q.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
				}
				else // we add a comma, if we are continuing to append:
				{
					q.Append(", ");
				}

				// And we start appending from there:

				q.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

				// Here is where we insert accumulated query when its big enough:
				if (q.Length > 1023 * 1024)
				{
					// The size check runs after a row is appended, so a statement can pass 1023 *
					// 1024 = 1,047,552 characters by up to one row. With rows of about 400
					// characters, a statement is run roughly every 2,600 rows.
					sql.ExecNon(q);
					// Clearing the builder makes the next item start a fresh header instead of a
					// comma.
					q.Length = 0;
				}
			}

			// And finally we write the remaining insertions:
			if (q.Length > 0)
			{
				sql.ExecNon(q);
			}
		}
	}
}
