/*
 * Maps rows of the rt_mail_text table to RtMailText objects in the same pattern as RtMail, with
 * attribute-built update and insert queries and a positional reader for selects. RtMail carries a
 * nullable text_id column of the same name.
 */
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Lib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace VelvoVex.Core.DAO.Objects
{
	[SqlName("rt_mail_text")]
	public class RtMailText
	{
		/// <summary>	Gets the identifier of the text. </summary>
		[SqlName("text_id", PrimaryKey: true)]
		public uint TextId { get; private set; }

		/// <summary>	Gets the content of the text. </summary>
		[SqlName("text_content")]
		public string TextContent { get; private set; }

		/// <summary>	Gets the token. </summary>
		[SqlName("token")]
		public string Token { get; private set; }

		/// <summary>	Gets the vars. </summary>
		[SqlName("vars")]
		public string Vars { get; private set; }

		public override string ToString()
		{
			return $"[RtMailText TextId='{TextId}' TextContent='{TextContent}' Token='{Token}' Vars='{Vars}' ]";
		}

		public string ToString_PrimaryKey()
		{
			return $"[PK TextId='{TextId}' ]";
		}

		/// <summary>
		/// Builds an unstored record; TextId stays 0 until Insert sets it.
		/// </summary>
		public RtMailText(string textContent, string token, string vars)
		{
			TextContent = textContent;
			Token = token;
			Vars = vars;
		}

		private RtMailText(uint textId, string textContent, string token, string vars)
		{
			TextId = textId;
			TextContent = textContent;
			Token = token;
			Vars = vars;
		}

		public string Update(Sql sql)
		{
			var q = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(q);
			return q;
		}

		public string Insert(Sql sql)
		{
			// Unlike RtMail, this has no overload that takes an insert option.
			var q = SqlAtt.GetInsertQuery(this);
			sql.ExecNon(q);
			// Overwrites TextId with the id the connection reports for the last insert.
			this.TextId = (UInt32) sql.LastInsertID;
			return q;
		}

		static public RtMailText Select(Sql sql, UInt32 textId)
		{
			var q = $"text_id = {SqlBase.esc(textId)}";
			var recs = SelectList(sql, q);
			if (recs.Count == 0) return null;
			return recs[0];
		}

		static public List<RtMailText> SelectList(Sql sql, string where = null)
		{
			var result = new List<RtMailText>();
			// Field order must match the private constructor, which receives the values by index.
			var q = "SELECT text_id, text_content, token, vars FROM rt_mail_text";
			if (!string.IsNullOrEmpty(where))
				q += $" WHERE {where}";
			int fc = 0;
			using (var r = sql.Exec(q))
			{
				while (r.Read())
				{
					// Resets the index per row so each record reads from column 0.
					fc = 0;
					var rec = new RtMailText(
						r.GetUInt32(fc++) // text_id
						, r.GetString(fc++) // text_content
						, r.GetString(fc++) // token
						, r.GetString(fc++) // vars
						);
					result.Add(rec);
				}
			}
			return result;
		}

		/// <summary>
		/// Batches rows into multi-row inserts the same way RtMail.BulkInsert does, with no insert
		/// option.
		/// </summary>
		public static void BulkInsert(Sql sqlPar, IEnumerable<RtMailText> items, bool includePrimaryKey = false)
		{
			if (items == null || items.Count() == 0)
				return;

			StringBuilder sb = new StringBuilder();
			foreach (var item in items)
			{
				if (sb.Length == 0)
					sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey));
				else
					sb.Append(", ");
				sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

				// The size is checked after each appended row; on crossing 1047552 characters the
				// batch is sent and a new header starts with the next item.
				if (sb.Length > 1047552) // under 1M (it's unclear what really the limit is)
				{
					sqlPar.ExecNon(sb);
					sb.Length = 0;   // reset builder
				}
			}

			if (sb.Length > 0)
				sqlPar.ExecNon(sb);
		}
	} // class
} // namespace
