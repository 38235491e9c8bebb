/*
 * Maps one row of the employment table to an object and reads and writes it through an ISql
 * connection. SelectList reads rows in a fixed column order into the private constructor, and
 * Select(id) returns its first match. The public constructor builds a row that Insert or
 * BulkInsert writes, with Insert then taking the new Id. The prov column is held as EProv, an enum
 * from RtEyesightExamHist, and exchanged with the database as its Description text.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using MySqlConnector;
using System.Xml.Serialization;


using VelvoVex.Data.DataClients.Lib;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

using static VelvoVex.Data.DataClients.MySqlConnector.EnumExtension;

namespace VelvoVex.Core.DAO.Objects
{
    using EProv = VelvoVex.Core.DAO.Objects.RtEyesightExamHist.EProv;
	// =================== Table employment ===================
	
	[SqlName("employment", false, true, false, false, false)]
	public class Employment
		: IDbCrud
	{
		// -------------------- Database Columns ------------------
		[SqlName("id", true, true, false, false, true)]
		public int Id { get; private set; }
		/// <summary>
		/// MemCode, Deleted, FinishDate, Prov and DoNotParse have private setters, so only a
		/// constructor sets them; Parsed, ParseOut and the other dates can be changed before
		/// Update.
		/// </summary>
		[SqlName("mem_code", false, true, false, false, false)]
		public int MemCode { get; private set; }
		[SqlName("creation_date", false, true, false, false, false)]
		public DateTime CreationDate { get; set; }
		[SqlName("deleted", false, true, false, false, false)]
		public bool Deleted { get; private set; }
		[SqlName("start_date", false, true, false, false, false)]
		public DateTime? StartDate { get; set; }
		[SqlName("start_date_presentation", false, true, false, false, false)]
		public DateTime? StartDatePresentation { get; set; }
		[SqlName("finish_date", false, true, false, false, false)]
		public DateTime? FinishDate { get; private set; }
		[SqlName("prov", false, true, false, false, false)]
		public string _prov { get { return this.Prov.GetEnumDescription(); } set { this.Prov = (EProv)EnumExtension.Parse(typeof(EProv), value); } }
		public EProv Prov { get; private set; }
		[SqlName("do_not_parse", false, true, false, false, false)]
		public bool? DoNotParse { get; private set; }
		[SqlName("parsed", false, true, false, false, false)]
		public bool? Parsed { get; set; }
		[SqlName("parse_out", false, true, false, false, false)]
		public string ParseOut { get; set; }
		/// <summary>
		/// Created is filled only when a row is read back; objects from the public constructor keep
		/// the default value.
		/// </summary>
		[SqlName("created", false, true, false, true, false)]
		public DateTime Created { get; private set; }

		// -------------------- Constructors ------------------
		public override string ToString()
			=> $"[Employment Id='{this.Id}' MemCode='{this.MemCode}' CreationDate='{this.CreationDate.MyDate()}'" +
				$" Deleted='{this.Deleted}' StartDate='{this.StartDate.MyDate()}' StartDatePresentation='{this.StartDatePresentation.MyDate()}'" +
				$" FinishDate='{this.FinishDate.MyDate()}' Prov='{this.Prov}' DoNotParse='{this.DoNotParse}' Parsed='{this.Parsed}' ParseOut='{this.ParseOut}' ]";

		public string ToString_PrimaryKey()
			=> $"[PK Id='{this.Id}' ]";

		public Employment
		(
			int memCode
			, DateTime creationDate
			, bool deleted
			, DateTime? startDate
			, DateTime? startDatePresentation
			, DateTime? finishDate
			, EProv prov
			, bool? doNotParse
			, bool? parsed
			, string parseOut
		)
		{
			this.MemCode = memCode;
			this.CreationDate = creationDate;
			this.Deleted = deleted;
			this.StartDate = startDate;
			this.StartDatePresentation = startDatePresentation;
			this.FinishDate = finishDate;
			this.Prov = prov;
			this.DoNotParse = doNotParse;
			this.Parsed = parsed;
			this.ParseOut = parseOut;
		}

		/// <summary>
		/// Used only by SelectList; prov arrives as text and is parsed through _prov.
		/// </summary>
		private Employment
		(
			int id
			, int memCode
			, DateTime creationDate
			, bool deleted
			, DateTime? startDate
			, DateTime? startDatePresentation
			, DateTime? finishDate
			, string prov
			, bool? doNotParse
			, bool? parsed
			, string parseOut
			, DateTime created
		)
		{
			this.Id = id;
			this.MemCode = memCode;
			this.CreationDate = creationDate;
			this.Deleted = deleted;
			this.StartDate = startDate;
			this.StartDatePresentation = startDatePresentation;
			this.FinishDate = finishDate;
			this._prov = prov;
			this.DoNotParse = doNotParse;
			this.Parsed = parsed;
			this.ParseOut = parseOut;
			this.Created = created;
		}

		/// <summary>Updates database with values of this after the last select or update</summary>
		public string Update(ISql sql)
		{
			// The query text from SqlAtt is executed and then also returned to the caller.
			string query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);
			return query;
		}

		/// <summary>Insert values of this into database</summary>
		public string Insert(ISql sql)
			=> this.Insert(sql, SqlAtt.EInsertOption.Normal);

		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
		{
			string query = SqlAtt.GetInsertQuery(this, false, insertOption);
			sql.ExecNon(query);
			// The connection's LastInsertID is cast to int and stored, so the object can later be
			// updated or reselected by Id.
			this.Id = (int)sql.LastInsertID;
			return query;
		}

		/// <summary>
		/// Delegates to SelectList with an escaped id filter and returns the first row, or null
		/// when none matches.
		/// </summary>
		public static Employment Select(ISql sql, int id)
		{
			string where = "id = " + sql.Esc(id);
			List<Employment> results = SelectList(sql, where);
			if (results.Count == 0)
				return null;

			return results[0];
		}

		public static List<Employment> SelectList(ISql sql, string where = null)
		{
			List<Employment> ans = new List<Employment>();
			// The reader ordinals below follow this column order, and nullable columns use the
			// N-suffixed getters; columns, getters and the private constructor's parameters must
			// change together.
			string query = "SELECT id, mem_code, creation_date, deleted, start_date, start_date_presentation, finish_date, prov, do_not_parse, parsed, parse_out, created FROM employment";
			if (!String.IsNullOrEmpty(where))
				query += $" WHERE {where}";
			int i = 0;
			using (IRtMySqlDataReader r = sql.Exec(query))
				while (r.Read())
				{
					// The ordinal counter is reset per row so each row starts at column 0.
					i = 0;
					Employment employment = new Employment
					(
						r.GetInt32(i++)
						, r.GetInt32(i++)
						, r.GetDateTime(i++)
						, r.GetBoolean(i++)
						, r.GetDateTimeN(i++)
						, r.GetDateTimeN(i++)
						, r.GetDateTimeN(i++)
						, r.GetString(i++)
						, r.GetBooleanN(i++)
						, r.GetBooleanN(i++)
						, r.GetString(i++)
						, r.GetDateTime(i++)
					);
					ans.Add(employment);
				}
			return ans;
		}

		
		////////////////////////////////////////
		//   static helpers
		////////////////////////////////////////

		public static void BulkInsert(ISql sql, IEnumerable<Employment> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Normal)
		{
			// Count() walks the sequence once before it is enumerated again below; null or empty
			// input sends no statement.
			if (items == null || items.Count() == 0)
				return;

			StringBuilder query = new StringBuilder();
			foreach (Object item in items)
			{
				if (query.Length == 0)
					query.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
				else
					query.Append(", ");

				query.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
				// After a row pushes the text past 983,040 characters (1 MiB minus 64 KiB), it is
				// run and cleared, and the next row opens a new header from GetInsertHeader.
				if (query.Length > 1024L * 1024 - 64 * 1024)
				{
					sql.ExecNon(query);
					query.Length = 0;
				}
			}
			if (query.Length > 0)
				sql.ExecNon(query);
		}

	} // class Employment
	// ================= End Table employment ==================
}
