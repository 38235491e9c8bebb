/*
 * Maps rows of the rk_leger_item_external_error_lnk table, each pairing a ledger item id with an
 * external error id, to objects and back. Instance methods have SqlAtt build SQL from the SqlName
 * attributes, run it on the given ISql and return the SQL text. Static methods either read rows
 * through a fixed column list or write many rows in size-limited batches. A single row is looked
 * up by both ids together, which the attributes mark as a two-part primary key.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
[SqlName ("rk_leger_item_external_error_lnk")]
public class RkLegerItemExternalErrorLnk : IDbCrud
{

	#region Properties

	[SqlName("ledger_item_id", PrimaryKey: true)]
	public long LedgerItemId { get; set; }

	[SqlName("external_error_id", PrimaryKey: true)]
	public int ExternalErrorId { get; set; }

	/// <summary>
	/// Marked ReadOnly and set only by the private constructor that SelectList uses; objects made
	/// with the public constructor keep default(DateTime) here.
	/// </summary>
	[SqlName("created", ReadOnly: true)]
	public DateTime Created { get; set; }

	#endregion

	public override string ToString()
	{
		return $"[RkLegerItemExternalErrorLnk LedgerItemId='{LedgerItemId}' ExternalErrorId='{ExternalErrorId}' ]";
	}

	/// <summary>
	/// ToString that prints only the Primary Key
	/// </summary>
	public string ToString_PrimaryKey()
	{
		return $"[PK LedgerItemId='{LedgerItemId}' ExternalErrorId='{ExternalErrorId}' ]";
	}

	/// <summary>
	/// New
	/// </summary>
	public RkLegerItemExternalErrorLnk(long ledgerItemId, int externalErrorId)
	{
		LedgerItemId = ledgerItemId;
		ExternalErrorId = externalErrorId;
	}

	/// <summary>
	/// Select
	/// </summary>
	RkLegerItemExternalErrorLnk(long ledgerItemId, int externalErrorId, DateTime created)
	{
		LedgerItemId = ledgerItemId;
		ExternalErrorId = externalErrorId;
		Created = created;
	}

	#region Command

	/// <summary>
	/// Update
	/// </summary>
	public string Update(ISql sql)
	{
		string where = SqlAtt.GetUpdateQuery(this);
		sql.ExecNon(where);
		return where;
	}

	/// <summary>
	/// Insert() 
	/// </summary>
	public string Insert(ISql sql)
	{
		// Uses DoNothing as the insert option, the same default that BulkInsert takes.
		return Insert(sql, SqlAtt.EInsertOption.DoNothing);
	}

	/// <summary>
	/// Insert(ISql sql, SqlAtt.EInsertOption) 
	/// </summary>
	public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
	{
		// Passes true so both key columns are written; the ids come from the caller rather than
		// from the database.
		string query = SqlAtt.GetInsertQuery(this, true, insertOption);
		sql.ExecNon(query);
		
		return query;
	}

	#endregion

	#region Static

	/// <summary>
	/// Select
	/// </summary>
	public static RkLegerItemExternalErrorLnk Select(ISql sql, long ledgerItemId, int externalErrorId)
	{
		// Both ids go through sql.Esc. The first row read is returned, or null when no row
		// matches.
		string where = "ledger_item_id = " + sql.Esc(ledgerItemId)
							   + " AND external_error_id = " + sql.Esc(externalErrorId);
		var list = SelectList(sql, where);
		if (list.Count == 0) return null;
		return list[0];
	}

	const string ListQuery = @"SELECT ledger_item_id, external_error_id, created FROM rk_leger_item_external_error_lnk";

	/// <summary>
	/// SelectList
	/// </summary>
	public static List<RkLegerItemExternalErrorLnk> SelectList(ISql sql, string where = null)
	{
		var list = new List<RkLegerItemExternalErrorLnk>();
		string query = ListQuery;
		// The where text is appended as given after " WHERE "; null or empty reads the whole
		// table.
		if (!String.IsNullOrEmpty(where))
			query += " WHERE " + where;
		int count = 0;
		using (var rdr = sql.Exec(query))
			while (rdr.Read())
			{
				// Resetting count for each row makes the reads use ordinals 0, 1 and 2, which must
				// stay in ListQuery's column order.
				count = 0;
				var r = new RkLegerItemExternalErrorLnk(rdr.GetInt64(count++), rdr.GetInt32(count++), rdr.GetDateTime(count++));
				list.Add(r);
			}
		return list;
	}

	/// <summary>
	/// Splits the insert into chunks to avoid the length limit for query strings 
	/// </summary>
	/// <param name="sql"></param>
	/// <param name="items"></param>
	/// <param name="includePrimaryKey">Set to false if id auto increments</param>
	public static void BulkInsert(ISql sql, IEnumerable<RkLegerItemExternalErrorLnk> items, bool includePrimaryKey = true, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.DoNothing)
	{
		// A null or empty sequence returns without touching the database.
		if (items == null || items.Count() == 0) return;


		var sb = new System.Text.StringBuilder();
		foreach (RkLegerItemExternalErrorLnk item in items)
		{
			// A chunk starts with the insert header whenever the buffer is empty, including right
			// after a flush, so each chunk sent is a whole statement. Later rows are joined with
			// ", ". For three small rows the buffer holds header+row1, then ", "+row2, then ",
			// "+row3, and the single ExecNon after the loop sends it.
			if (sb.Length == 0)
				sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
			else
				sb.Append(", ");
			sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

			// The check runs after the row is appended, so a chunk can pass the threshold by the
			// size of that last row.
			if (sb.Length > SqlAtt.maxPacketSize - 1024)
			//flush at 1024*1024-1024, hoping for a typically less than 1KB row to write
			{
				sql.ExecNon(sb);
				sb.Length = 0; //clear
			}
		}
		// Sends the rows still left after the last flush.
		if (sb.Length > 0) sql.ExecNon(sb);
	}
	#endregion
}
} // Objects
