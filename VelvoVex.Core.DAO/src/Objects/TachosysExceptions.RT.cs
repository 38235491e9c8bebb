/*
 * Maps the tachosys_exceptions table, keyed by serial_number plus t, to objects that can be read,
 * inserted one at a time or inserted in batches. New objects come from the public constructor and
 * are written by Insert, which gets the statement text from SqlAtt and executes it. Rows read back
 * go through SelectList and the private constructor, which also fills T. BulkInsert joins many
 * rows into multi-row INSERT statements and starts a new statement whenever the text nears the
 * packet limit. Update and Insert return the SQL they ran.
 */
using MySqlConnector;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.Linq;

namespace VelvoVex.Core.DAO.Objects
{
	[SqlName("tachosys_exceptions")]
	public class TachosysExceptions : IDbCrud
	{
		[SqlName("serial_number", true)]
		public string SerialNumber { get; private set; }
		[SqlName("t", true, true, false, true, false)]
		public DateTime T { get; private set; }
		[SqlName("server")]
		public string Server { get; private set; }
		[SqlName("message")]
		public string Message { get; private set; }
		[SqlName("stack")]
		public string Stack { get; private set; }

		[DebuggerStepThrough]
		public override string ToString()
		{
			return $"[TachosysExceptions SerialNumber='{SerialNumber}' Server='{Server}' Message='{Message}' Stack='{Stack}' ]";
		}

		[DebuggerStepThrough]
		public string ToString_PrimaryKey()
		{
			return $"[PK SerialNumber='{SerialNumber}' T='{T.MyDt()}' ]";
		}

		[DebuggerStepThrough]
		public TachosysExceptions(string serialNumber, string server, string message, string stack)
		{
			SerialNumber = serialNumber;
			Server = server;
			Message = message;
			Stack = stack;
		}

		[DebuggerStepThrough]
		private TachosysExceptions(string serialNumber, DateTime t, string server, string message, string stack)
		{
			SerialNumber = serialNumber;
			T = t;
			Server = server;
			Message = message;
			Stack = stack;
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
			return Insert(sql, SqlAtt.EInsertOption.insert);
		}

		[DebuggerStepThrough]
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
		{
			// Passes true, which matches the includePrimaryKey default of BulkInsert.
			var q = SqlAtt.GetInsertQuery(this, true, insertOption);
			sql.ExecNon(q);
			return q;
		}

		[DebuggerStepThrough]
		public static TachosysExceptions Select(ISql sql, string serialNumber, DateTime t)
		{
			// Both key parts are escaped, and t must match the stored value exactly for a row to
			// be found.
			string where = "serial_number = " + sql.Esc(serialNumber) + " AND t = " + sql.Esc(t);

			var itemList = SelectList(sql, where);
			if (itemList.Count == 0)
				return null;
			return itemList[0];
		}

		[DebuggerStepThrough]
		public static List<TachosysExceptions> SelectList(ISql sql, string where = null)
		{
			List<TachosysExceptions> itemList = new List<TachosysExceptions>();

			var q = "SELECT serial_number, t, server, message, stack FROM tachosys_exceptions";
			if (!string.IsNullOrEmpty(where))
				q += " WHERE " + where;

			int col = 0;
			using (var dr = sql.Exec(q))
			{
				while (dr.Read())
				{
					col = 0;
					var item = new TachosysExceptions(
						dr.GetString(col++),
						dr.GetDateTime(col++),
						dr.GetString(col++),
						dr.GetString(col++),
						dr.GetString(col++));
					itemList.Add(item);
				}
			}

			return itemList;
		}

		[DebuggerStepThrough]
		public static void BulkInsert(ISql sql, IEnumerable<TachosysExceptions> items, bool includePrimaryKey = true, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.insert)
		{
			// Null or empty input runs no statement.
			if (items == null || items.Count() == 0)
				return;

			StringBuilder sb = new StringBuilder();
			foreach (var item in items)
			{
				// An empty builder means a new statement is starting, so it gets the INSERT
				// header; later rows are joined with a comma.
				if (sb.Length == 0)
				{
					sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
				}
				else
					sb.Append(", ");

				sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

				// max packet 1,048,576
				if (sb.Length > 1_047_552)
				{
					sql.ExecNon(sb);
					sb.Length = 0;
				}
			}
			
			// Sends the rows left after the loop, or the whole batch if it never reached the
			// limit.
			if (sb.Length > 0)
			{
				sql.ExecNon(sb);
			}
		}
	}
}
