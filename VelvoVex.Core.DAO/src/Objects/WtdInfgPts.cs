/*
 * Holds the points value for one code within one comp_code, the two key columns of wtd_infg_pts,
 * and reads and writes it through ISql. Update and the Insert overloads let SqlAtt build a
 * statement from the SqlName attributes and execute it, while SelectList and Select read rows by
 * column position. BulkInsert joins many objects into multi-row INSERT statements and sends them
 * in batches bounded by text length.
 */
using VelvoVex.Data.DataClients.Interface;
using System;
using System.Collections.Generic;
using VelvoVex.Data.DataClients.MySqlConnector;

using System.Diagnostics;
using System.Linq;
using System.Text;

namespace VelvoVex.Core.DAO.Objects
{
	/// <summary>
	/// Point per infringement
	/// </summary>
	[SqlName("wtd_infg_pts", false, true, false, false, false)]
	public class WtdInfgPts : IDbCrud
	{		
		/// <summary>
		/// code and comp_code both carry the first flag and together form the key Select matches
		/// on.
		/// </summary>
		[SqlName("code", true, true, false, false, false)]
		public string Code { get; private set; }
		
		[SqlName("comp_code", true, true, false, false, false)]
		public string CompCode { get; private set; }
		
		[SqlName("pts", false, true, false, false, false)]
		public decimal Pts { get; set; }

		[DebuggerStepThrough]
		public override string ToString()
		{
			return
			        $"[WtdInfgPts" +
			        $" Code='{Code}'" +
			        $" CompCode='{CompCode}'" +
			        $" Pts='{Pts}'" +
			        $" ]";
		}
	
		/// <summary>
		/// Prints the two key columns alone, e.g. "[PK Code='X' CompCode='Y' ]".
		/// </summary>
		[DebuggerStepThrough]
		public string ToString_PrimaryKey()
		{
			return
			        $"[PK" +
			        $" Code='{Code}'" +
			        $" CompCode='{CompCode}'" +
			        $" ]";
		}
	
		#region " Constructor "
	
		[DebuggerStepThrough]
		public WtdInfgPts(string code, string compCode, decimal pts)
		{
			this.Code = code;
			this.CompCode = compCode;
			this.Pts = pts;
		}
	
		#endregion // Constructor
		
		#region " Update "
	
		/// <returns>Update SQL</returns>
		[DebuggerStepThrough]
		public string Update(ISql sql)
		{
			var sqlString = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(sqlString);
			return sqlString;
		}
	
		#endregion // Update
	
		#region " Insert "
	
		/// <returns>Insert SQL</returns>
		[DebuggerStepThrough]
		public string Insert(ISql sql)
		{
			// Uses a plain INSERT; the second overload takes any other SqlAtt.EInsertOption.
			return Insert(sql, SqlAtt.EInsertOption.INSERT);
		}
	
		/// <returns>Insert SQL</returns>
		[DebuggerStepThrough]
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
		{
			// The statement text is returned after ExecNon runs it.
			var sqlString = SqlAtt.GetInsertQuery(this, true, insertOption);
			sql.ExecNon(sqlString);
			return sqlString;
		}
	
		#endregion // Insert
	
		#region " Select "
	
		#region " Select(sql, key, ...) "
		
		/// <summary>
		/// Select by object key: WHERE code = ? AND comp_code = ?
		/// </summary>
		/// <returns>WtdInfgPts or NULL if not found</returns>
		[DebuggerStepThrough]
		public static WtdInfgPts Select(ISql sql, string code, string compCode)
		{
			// Both key values are escaped with sql.Esc; a missing row gives null, otherwise the
			// first row read is returned.
			var where = $"code = {sql.Esc(code)} AND comp_code = {sql.Esc(compCode)}";
			var list = SelectList(sql, where);
			if (list.Count == 0)
				return null;
			return list[0];
		}
		
		#endregion // Select(sql, key, ...)
		
		#region " Select(SELECT ...) "
		
		/// <summary>
		/// SELECT any WtdInfgPts object
		/// </summary>
		/// <returns>List of WtdInfgPts</returns>
		[DebuggerStepThrough]
		public static List<WtdInfgPts> SelectList(ISql sql, string where = null)
		{
			var list = new List<WtdInfgPts>();
			// Column order matches the three reads below and the constructor's parameters; where
			// is appended unchanged.
			var q = "SELECT code, comp_code, pts FROM wtd_infg_pts";
			if (!string.IsNullOrEmpty(where))
				q += $" WHERE {where}";
			int i;
			using (var reader = sql.Exec(q))
			{
				while (reader.Read())
				{
					i = 0;
					var d = new WtdInfgPts(
                        reader.GetString(i++),
                        reader.GetString(i++),
                        reader.GetDecimal(i++)
                    );
					list.Add(d);
				}
			}
			return list;
		}
		
		#endregion // Select(SELECT ...)
	
		#endregion // Select
	
		/// <summary>
		/// BULK insert in blocks of 1024kb
		/// </summary>
		[DebuggerStepThrough]
		public static void BulkInsert(ISql sql, IEnumerable<WtdInfgPts> items, bool includePrimaryKey = true, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.INSERT)
		{
			// Null or empty input returns before any SQL is sent; Count() walks items once here
			// and foreach walks it again, so a lazily built sequence is evaluated twice.
			if (items == null || items.Count() == 0)
				return;
			var val = new StringBuilder();
			foreach (var item in items)
			{
				// header
				if (val.Length == 0)
					val.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
				// item
				else
					val.Append(", ");
				// Each item adds one row; the header is written before the first row of each batch
				// because val is empty then, and later rows are joined by ", ".
				val.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
				// exceeds 1MB, insert rows so far
				if (val.Length > (1024 - 1) * 1024)
				{
					// The limit is (1024 - 1) * 1024 = 1,047,552 characters, checked after each
					// row, so a batch can pass it by up to one row; it counts StringBuilder
					// characters, not bytes.
					sql.ExecNon(val);
					// Clearing val makes the next item start a fresh statement with its own
					// header.
					val.Length = 0;
				}
			}
			// Sends the last partial batch; with three short items and no batch reaching the
			// limit, this is the only statement run.
			if (val.Length > 0)
				sql.ExecNon(val);
		}
	}
}
