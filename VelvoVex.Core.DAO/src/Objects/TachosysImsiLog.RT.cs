/*
 * Maps tachosys_imsi_log, which records an imsi value against a serial number, to objects keyed by
 * an id that the database assigns. Insert writes the object and then copies the connection's last
 * insert id into Id, so Id matches the new row. SelectList reads rows by position through the
 * private constructor, and Select narrows it to one id. BulkInsert batches many rows into
 * multi-row INSERT statements and leaves the Id of each item unchanged.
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
	[SqlName("tachosys_imsi_log")]
	public class TachosysImsiLog : IDbCrud
	{
		[SqlName("id", true, true, false, false, true)]
		public int Id { get; private set; }
		[SqlName("serial_number")]
		public string SerialNumber { get; private set; }
		[SqlName("t", false, true, false, true, false)]
		public DateTime T { get; private set; }
		[SqlName("imsi")]
		public string Imsi { get; private set; }

		[DebuggerStepThrough]
		public override string ToString()
		{
			return $"[TachosysImsiLog Id='{Id}' SerialNumber='{SerialNumber}' Imsi='{Imsi}' ]";
		}

		[DebuggerStepThrough]
		public string ToString_PrimaryKey()
		{
			return $"[PK Id='{Id}' ]";
		}

		[DebuggerStepThrough]
		public TachosysImsiLog(string serialNumber, string imsi)
		{
			SerialNumber = serialNumber;
			Imsi = imsi;
		}

		[DebuggerStepThrough]
		private TachosysImsiLog(int id, string serialNumber, DateTime t, string imsi)
		{
			Id = id;
			SerialNumber = serialNumber;
			T = t;
			Imsi = imsi;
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
			// Passes false, which matches the includePrimaryKey default of BulkInsert, and then
			// reads the generated id back.
			var q = SqlAtt.GetInsertQuery(this, false, insertOption);
			sql.ExecNon(q);
			// Reads LastInsertID straight after ExecNon on the same sql, before any other
			// statement can run through it.
			this.Id = (int)sql.LastInsertID;
			return q;
		}

		[DebuggerStepThrough]
		public static TachosysImsiLog Select(ISql sql, int id)
		{
			string where = "id = " + sql.Esc(id);

			var itemList = SelectList(sql, where);
			if (itemList.Count == 0)
				return null;
			return itemList[0];
		}

		[DebuggerStepThrough]
		public static List<TachosysImsiLog> SelectList(ISql sql, string where = null)
		{
			List<TachosysImsiLog> itemList = new List<TachosysImsiLog>();

			var q = "SELECT id, serial_number, t, imsi FROM tachosys_imsi_log";
			if (!string.IsNullOrEmpty(where))
				q += " WHERE " + where;

			int col = 0;
			using (var dr = sql.Exec(q))
			{
				while (dr.Read())
				{
					col = 0;
					// imsi is the only column read with an N reader.
					var item = new TachosysImsiLog(
						dr.GetInt32(col++),
						dr.GetString(col++),
						dr.GetDateTime(col++),
						dr.GetStringN(col++));
					itemList.Add(item);
				}
			}

			return itemList;
		}

		[DebuggerStepThrough]
		public static void BulkInsert(ISql sql, IEnumerable<TachosysImsiLog> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.insert)
		{
			if (items == null || items.Count() == 0)
				return;

			StringBuilder sb = new StringBuilder();
			foreach (var item in items)
			{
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
			
			// Sends the rows that remain after the loop.
			if (sb.Length > 0)
			{
				sql.ExecNon(sb);
			}
		}
	}
}
