/*
 * Maps er_site_lnk rows to objects whose setters are private, and runs their reads and writes
 * through an ISql connection. Insert, Update and BulkInsert turn instances into SQL via SqlAtt and
 * execute it; reads go through SelectList, which Select narrows to one composite key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
	[SqlName("er_site_lnk")]
	public class ErSiteLnk : IDbCrud
	{
		/// <summary>
		/// CompCodeSite, SiteNo and OpId together form the composite key; ToString_PrimaryKey and
		/// Select use exactly these three.
		/// </summary>
		[SqlName("comp_code_site", PrimaryKey: true)]
		public string CompCodeSite{ get; private set;} 
		
		[SqlName("site_no", PrimaryKey: true)]
		public int SiteNo{ get; private set;} 
		
		[SqlName("comp_code_op_id")]
		public string CompCodeOpId{ get; private set;} 
		
		[SqlName("op_id", PrimaryKey: true)]
		public int OpId{ get; private set;} 
		
		[SqlName("mem_code_user")]
		public int? MemCodeUser{ get; private set;} 
		
		[SqlName("created", ReadOnly: true)]
		public DateTime Created{ get; private set;} 
		
		[SqlName("rt_user")]
		public string RtUser{ get; private set;} 
		
		[SqlName("customer_name")]
		public string CustomerName{ get; private set;} 
		
		[SqlName("customer_email")]
		public string CustomerEmail{ get; private set;} 
		
		public override string ToString()
		{
			return $"[ErSiteLnk CompCodeSite='{CompCodeSite}' SiteNo='{SiteNo}' CompCodeOpId='{CompCodeOpId}' OpId='{OpId}' MemCodeUser='{MemCodeUser}' RtUser='{RtUser}' CustomerName='{CustomerName}' CustomerEmail='{CustomerEmail}' ]";
		}
		
		public string ToString_PrimaryKey()
		{
			return $"[PK CompCodeSite='{CompCodeSite}' SiteNo='{SiteNo}' OpId='{OpId}' ]";
		}
		
		/// <summary>
		/// Created is not a parameter here; it stays at DateTime's default and is filled only by
		/// the private constructor used when reading rows.
		/// </summary>
		public ErSiteLnk(string compCodeSite, int siteNo, string compCodeOpId, int opId, int? memCodeUser, string rtUser, string customerName, string customerEmail) {
			CompCodeSite = compCodeSite;
			SiteNo = siteNo;
			CompCodeOpId = compCodeOpId;
			OpId = opId;
			MemCodeUser = memCodeUser;
			RtUser = rtUser;
			CustomerName = customerName;
			CustomerEmail = customerEmail;		}
		
		private ErSiteLnk(string compCodeSite, int siteNo, string compCodeOpId, int opId, int? memCodeUser, DateTime created, string rtUser, string customerName, string customerEmail) {
			CompCodeSite = compCodeSite;
			SiteNo = siteNo;
			CompCodeOpId = compCodeOpId;
			OpId = opId;
			MemCodeUser = memCodeUser;
			Created = created;
			RtUser = rtUser;
			CustomerName = customerName;
			CustomerEmail = customerEmail;		}
		
		public string Update(ISql sql)
		{
			var query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);
			return query;
		}
		
		public string Insert(ISql sql)
		{
			return Insert(sql, SqlAtt.EInsertOption.Normal);
		}

		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
		{
			// The key columns are included because all three key values come from the caller's
			// constructor arguments.
			var query = SqlAtt.GetInsertQuery(this, includePrimaryKey: true, insertOption: insertOption);
			sql.ExecNon(query);
			return query;
		}
		
		public static ErSiteLnk Select(ISql sql, string compCodeSite, int siteNo, int opId)
		{
			// Each key value goes through sql.Esc before concatenation; no match gives null, and
			// if several match only the first is returned.
			var where = string.Concat("comp_code_site = ", sql.Esc(compCodeSite), " AND site_no = ", sql.Esc(siteNo), " AND op_id = ", sql.Esc(opId));
			var list = SelectList(sql, where);
			if(list.Count == 0) return null;
			return list[0];
		}

		public static List<ErSiteLnk> SelectList(ISql sql, string where = null)
		{
			List<ErSiteLnk> res = new List<ErSiteLnk>();
			string query = "SELECT comp_code_site, site_no, comp_code_op_id, op_id, mem_code_user, created, rt_user, customer_name, customer_email FROM er_site_lnk";
			if(!string.IsNullOrEmpty(where)) query += " WHERE " + where;
			int fieldIndex = 0;
			// OPTIMIZATION - FieldIndexer https://stackoverflow.com/questions/16366394/idatareader-getordinal-for-named-columns-fails-without-try-catch
			// Using manual method to avoid overhead of GetOrdinal, which isn't resilient to missing fields
			using(var dr = sql.Exec(query))
			{
				while(dr.Read())
				{
					// fieldIndex is reset per row and advanced inside the argument list; C#
					// evaluates arguments left to right, so the nth argument reads ordinal n and
					// the SELECT column order must match the private constructor's parameter
					// order. Only mem_code_user is read as nullable.
					fieldIndex = 0;
					ErSiteLnk it = new ErSiteLnk(dr.GetString(fieldIndex++), dr.GetInt32(fieldIndex++), dr.GetString(fieldIndex++), dr.GetInt32(fieldIndex++), dr.GetInt32N(fieldIndex++), dr.GetDateTime(fieldIndex++), dr.GetString(fieldIndex++), dr.GetString(fieldIndex++), dr.GetString(fieldIndex++));
					res.Add(it);
				}
			}
			return res;
		}
		
		public static void BulkInsert(ISql sql, IEnumerable<ErSiteLnk> items, bool includePrimaryKey = true, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Normal)
		{
			if(items == null || items.Count() == 0) return;
			StringBuilder sb = new StringBuilder();
			foreach(var item in items)
			{
				// An empty builder means a new statement is starting, either the first row or the
				// first row after a flush, so it gets the INSERT header instead of a comma.
				if(sb.Length == 0) // First
					sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
				else
					sb.Append(", ");
				// The size check runs after the row is appended, so a statement can pass the
				// threshold by one row. Example: with three rows and the threshold crossed after
				// row two, the first statement holds header, row 1, row 2 and the second, sent
				// after the loop, holds header, row 3.
				sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
				// Stay below max_allowed_packet (1024 * 1024)
				//   https://dev.mysql.com/doc/refman/8.0/en/packet-too-large.html
				if(sb.Length > SqlAtt.maxPacketSize-1024)
				{
					sql.ExecNon(sb);
					sb.Length = 0;
				}
			}
			if(sb.Length > 0)
			{
				sql.ExecNon(sb);
			}
		}
	}
}
