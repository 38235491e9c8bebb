/*
 * Maps rows of tmp_test_blob_text to objects, each a database-generated id with a label, binary
 * data and a creation time. Insert leaves the id out of the statement and then stores
 * LastInsertID, so the instance learns its new key. SelectList reads the data column with GetBlob.
 * BulkInsert batches rows without the key by default, and it does not write the generated ids back
 * into the objects.
 */
using System;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;
using System.Collections.Generic;
using System.Linq;

namespace VelvoVex.Core.DAO.Objects
{
	#region Class TmpTestBlobText
	[SqlName("tmp_test_blob_text")]
	public class TmpTestBlobText : IDbCrud
	{
		#region Attributes
		/// <summary>
		/// Stays 0 on new objects until Insert stores the generated key or SelectList loads it.
		/// </summary>
		[SqlName("id", true, true, default, default, true)]
		public int Id { get; private set; }

		[SqlName("label")]
		public string Label { get; private set; }

		[SqlName("data")]
		public byte[] Data { get; private set; }

		[SqlName("created", false, true, false, true)]
		public DateTime Created { get; private set; }
		#endregion

		#region Constructor
		public TmpTestBlobText (string label, byte[] data)
		{
			Label = label;
			Data = data;
		}

		private TmpTestBlobText (int id, string label, byte[] data, DateTime created)
		{
			Id = id;
			Label = label;
			Data = data;
			Created = created;
		}
		#endregion

		#region ToString
		public override string ToString () {
			// Shows Data as space-separated two-digit hex bytes; for example, bytes 10 and 255
			// render as "0A FF".
			return $"[TmpTestBlobText Id='{Id}' Label='{Label}' Data='{string.Join(" ", Data.Select(x => string.Format("{0:X2}",x)).ToArray())}' ]";
		}

		public string ToString_PrimaryKey () {
			return $"[PK Id='{Id}' ]";
		}
		#endregion

		#region Update & Insert
		// Update
		public string Update (ISql sql) {
			var query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);
			return query;
		}

		// Insert Default
		public string Insert (ISql sql) {
			return this.Insert(sql, SqlAtt.EInsertOption.NONE);
		}

		// Insert
		public string Insert (ISql sql, SqlAtt.EInsertOption insertOption) {
			// Passing false leaves the id out, so the database assigns it.
			var query = SqlAtt.GetInsertQuery(this, false, insertOption);
			sql.ExecNon(query);
			
			// Reads the key right after the insert on the same ISql, before any other statement
			// runs, and narrows it to int.
			Id = (int)sql.LastInsertID;
			
			return query;
		}
		#endregion

		#region Select
		// Select
		public static TmpTestBlobText Select (ISql sql, int id) {
			var where = $"id = {sql.Esc(id)}";
			var items = SelectList(sql, where);
			if (items.Count == 0)
				return null;
			return items[0];
		}

		// List
		public static List<TmpTestBlobText> SelectList (ISql sql, string where = null) {
			var list = new List<TmpTestBlobText>();
			var query = "SELECT id, label, data, created FROM tmp_test_blob_text";
			
			if (!string.IsNullOrEmpty(where)) {
				query += " WHERE " + where;
			}
			
			int i = 0;
			using(var reader = sql.Exec(query))
				while(reader.Read())
				{
					i = 0;
					// The third column is binary, so it is read with GetBlob rather than
					// GetString.
					TmpTestBlobText item = new TmpTestBlobText(
						reader.GetInt32(i++),
						reader.GetString(i++),
						reader.GetBlob(i++),
						reader.GetDateTime(i++)
					);
					list.Add(item);
				}
			return list;
		}
		#endregion

		#region Bulk Insert
		/// <summary>
		/// includePrimaryKey defaults to false so the database assigns the ids; the Id of each item
		/// stays 0 after the call.
		/// </summary>
		public static void BulkInsert(ISql sql, IEnumerable<TmpTestBlobText> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.NONE)
		{
			if (items == null || items.Count() == 0)
				return;
			
			var sb = new System.Text.StringBuilder();
			foreach(var item in items) {
				if (sb.Length == 0) {
					sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
				}
				else {
					sb.Append(", ");
				}
				sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
				
				// Flushes once the buffer passes 1047552 characters and starts a new statement
				// with the next item.
				if (sb.Length > 1047552) { // 1MB
					sql.ExecNon(sb);
					sb.Length = 0;
				}
			}
			if (sb.Length > 0) {
				sql.ExecNon(sb);
			}
		}
		#endregion
	}
	#endregion
}
