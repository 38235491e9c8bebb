/*
 * Maps rows of rk_leger_type_external_error_lnk, each pairing a ledger type id with an external
 * error id, to objects and back. SqlAtt builds the update and insert SQL from the SqlName
 * attributes, and the SQL text is returned after it runs on the given ISql. Reads go through a
 * fixed column list, and bulk writes are split into chunks below a packet-size threshold. Single
 * lookups use both ids, the two columns marked as primary key.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
[SqlName ("rk_leger_type_external_error_lnk")]
public class RkLegerTypeExternalErrorLnk : IDbCrud
{

	#region Properties

	[SqlName("ledger_type_id", PrimaryKey: true)]
	public long LedgerTypeId { get; set; }

	[SqlName("external_error_id", PrimaryKey: true)]
	public int ExternalErrorId { get; set; }

	/// <summary>
	/// Only the private constructor used by SelectList fills this; the public constructor leaves it
	/// at default(DateTime).
	/// </summary>
	[SqlName("created", ReadOnly: true)]
	public DateTime Created { get; set; }

	#endregion

	public override string ToString()
	{
		return $"[RkLegerTypeExternalErrorLnk LedgerTypeId='{LedgerTypeId}' ExternalErrorId='{ExternalErrorId}' ]";
	}

	/// <summary>
	/// ToString that prints only the Primary Key
	/// </summary>
	public string ToString_PrimaryKey()
	{
		return $"[PK LedgerTypeId='{LedgerTypeId}' ExternalErrorId='{ExternalErrorId}' ]";
	}

	/// <summary>
	/// New
	/// </summary>
	public RkLegerTypeExternalErrorLnk(long ledgerTypeId, int externalErrorId)
	{
		LedgerTypeId = ledgerTypeId;
		ExternalErrorId = externalErrorId;
	}

	/// <summary>
	/// Select
	/// </summary>
	RkLegerTypeExternalErrorLnk(long ledgerTypeId, int externalErrorId, DateTime created)
	{
		LedgerTypeId = ledgerTypeId;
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
		// Delegates with DoNothing, matching BulkInsert's default option.
		return Insert(sql, SqlAtt.EInsertOption.DoNothing);
	}

	/// <summary>
	/// Insert(ISql sql, SqlAtt.EInsertOption) 
	/// </summary>
	public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
	{
		// true includes both key columns, since the caller supplies the two ids.
		string query = SqlAtt.GetInsertQuery(this, true, insertOption);
		sql.ExecNon(query);
		
		return query;
	}

	#endregion

	#region Static

	/// <summary>
	/// Select
	/// </summary>
	public static RkLegerTypeExternalErrorLnk Select(ISql sql, long ledgerTypeId, int externalErrorId)
	{
		// Escapes both ids with sql.Esc and returns the first matching row, or null if none is
		// read.
		string where = "ledger_type_id = " + sql.Esc(ledgerTypeId)
							   + " AND external_error_id = " + sql.Esc(externalErrorId);
		var list = SelectList(sql, where);
		if (list.Count == 0) return null;
		return list[0];
	}

	const string ListQuery = @"SELECT ledger_type_id, external_error_id, created FROM rk_leger_type_external_error_lnk";

	/// <summary>
	/// SelectList
	/// </summary>
	public static List<RkLegerTypeExternalErrorLnk> SelectList(ISql sql, string where = null)
	{
		var list = new List<RkLegerTypeExternalErrorLnk>();
		string query = ListQuery;
		// A null or empty where selects every row; otherwise it is added verbatim after " WHERE ".
		if (!String.IsNullOrEmpty(where))
			query += " WHERE " + where;
		int count = 0;
		using (var rdr = sql.Exec(query))
			while (rdr.Read())
			{
				// count starts again at 0 for each row, so the three reads line up with
				// ListQuery's columns at ordinals 0 to 2.
				count = 0;
				var r = new RkLegerTypeExternalErrorLnk(rdr.GetInt64(count++), rdr.GetInt32(count++), rdr.GetDateTime(count++));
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
	public static void BulkInsert(ISql sql, IEnumerable<RkLegerTypeExternalErrorLnk> items, bool includePrimaryKey = true, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.DoNothing)
	{
		// Nothing is sent when items is null or empty.
		if (items == null || items.Count() == 0) return;


		var sb = new System.Text.StringBuilder();
		foreach (RkLegerTypeExternalErrorLnk item in items)
		{
			// An empty buffer, at the start or after a flush, gets the insert header first, so
			// each executed chunk is a full statement; otherwise ", " separates rows.
			if (sb.Length == 0)
				sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
			else
				sb.Append(", ");
			sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

			// Tested after appending, so a chunk may run past the threshold by up to one row's
			// length before it is sent.
			if (sb.Length > SqlAtt.maxPacketSize - 1024)
			//flush at 1024*1024-1024, hoping for a typically less than 1KB row to write
			{
				sql.ExecNon(sb);
				sb.Length = 0; //clear
			}
		}
		// Executes the final partial chunk, if any rows remain.
		if (sb.Length > 0) sql.ExecNon(sb);
	}
	#endregion
}
} // Objects
