/*
 * Maps one row of dynafleet_download_log to an object and reads and writes it through an ISql
 * connection. SelectList reads rows in a fixed column order into the private constructor, and
 * Select(id) returns the first of those rows. New rows are built with the public constructor and
 * written either by Insert, which then takes the new Id, or in batches by BulkInsert. The download
 * type is held as an enum in code and stored as its Description text in the column.
 */
using System;
using System.ComponentModel;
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
	// =================== Table dynafleet_download_log ===================
	
	[SqlName("dynafleet_download_log", false, true, false, false, false)]
	public class DynafleetDownloadLog
		: IDbCrud
	{
		// -------------------- Database Columns ------------------
		[SqlName("id", true, true, false, false, true)]
		public int Id { get; private set; }
		[SqlName("dynafleet_comp_id", false, true, false, false, false)]
		public int DynafleetCompId { get; set; }
		[SqlName("comp_code", false, true, false, false, false)]
		public string CompCode { get; set; }
		[SqlName("t", false, true, false, true, false)]
		public DateTime T { get; private set; }
		[SqlName("download_id", false, true, false, false, false)]
		public string DownloadId { get; set; }
		[SqlName("download_t", false, true, false, false, false)]
		public DateTime DownloadT { get; set; }
		[SqlName("download_type", false, true, false, false, false)]
		public string _downloadType { get { return this.DownloadType.GetEnumDescription(); } set { this.DownloadType = (EDownloadType)EnumExtension.Parse(typeof(EDownloadType), value); } }
		public EDownloadType DownloadType { get; set; }
		[SqlName("filename", false, true, false, false, false)]
		public string Filename { get; set; }

		// -------------------- Constructors ------------------
		public override string ToString()
			=> $"[DynafleetDownloadLog Id='{this.Id}' DynafleetCompId='{this.DynafleetCompId}' CompCode='{this.CompCode}'" +
				$" DownloadId='{this.DownloadId}' DownloadT='{this.DownloadT.MyDt()}' DownloadType='{this.DownloadType}' Filename='{this.Filename}' ]";

		public string ToString_PrimaryKey()
			=> $"[PK Id='{this.Id}' ]";

		public enum EDownloadType : int
		{
			[Description("driver")]
			driver = 0,
			[Description("vu")]
			vu = 1,

		}

		/// <summary>
		/// Builds a row not yet stored: Id stays 0 until Insert sets it, and T is only filled when
		/// a row is read back through SelectList.
		/// </summary>
		public DynafleetDownloadLog
		(
			int dynafleetCompId
			, string compCode
			, string downloadId
			, DateTime downloadT
			, EDownloadType downloadType
			, string filename
		)
		{
			this.DynafleetCompId = dynafleetCompId;
			this.CompCode = compCode;
			this.DownloadId = downloadId;
			this.DownloadT = downloadT;
			this.DownloadType = downloadType;
			this.Filename = filename;
		}

		/// <summary>
		/// Used only by SelectList; downloadType arrives as column text and goes through
		/// _downloadType to be parsed into the enum.
		/// </summary>
		private DynafleetDownloadLog
		(
			int id
			, int dynafleetCompId
			, string compCode
			, DateTime t
			, string downloadId
			, DateTime downloadT
			, string downloadType
			, string filename
		)
		{
			this.Id = id;
			this.DynafleetCompId = dynafleetCompId;
			this.CompCode = compCode;
			this.T = t;
			this.DownloadId = downloadId;
			this.DownloadT = downloadT;
			this._downloadType = downloadType;
			this.Filename = filename;
		}

		/// <summary>Updates database with values of this after the last select or update</summary>
		public string Update(ISql sql)
		{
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
			// LastInsertID from the connection is cast to int, so this object carries the key the
			// database gave the new row and can be updated or reselected by it.
			this.Id = (int)sql.LastInsertID;
			return query;
		}

		public static DynafleetDownloadLog Select(ISql sql, int id)
		{
			string where = "id = " + sql.Esc(id);
			List<DynafleetDownloadLog> results = SelectList(sql, where);
			if (results.Count == 0)
				return null;

			return results[0];
		}

		/// <summary>
		/// The where text is appended after WHERE unchanged, and the reader ordinals below follow
		/// the SELECT's column order, so adding a column means changing the query, the getters and
		/// the private constructor together.
		/// </summary>
		public static List<DynafleetDownloadLog> SelectList(ISql sql, string where = null)
		{
			List<DynafleetDownloadLog> ans = new List<DynafleetDownloadLog>();
			string query = "SELECT id, dynafleet_comp_id, comp_code, t, download_id, download_t, download_type, filename FROM dynafleet_download_log";
			if (!String.IsNullOrEmpty(where))
				query += $" WHERE {where}";
			int i = 0;
			using (IRtMySqlDataReader r = sql.Exec(query))
				while (r.Read())
				{
					// The ordinal counter is reset for every row so each row starts reading at
					// column 0.
					i = 0;
					DynafleetDownloadLog dynafleetDownloadLog = new DynafleetDownloadLog
					(
						r.GetInt32(i++)
						, r.GetInt32(i++)
						, r.GetString(i++)
						, r.GetDateTime(i++)
						, r.GetString(i++)
						, r.GetDateTime(i++)
						, r.GetString(i++)
						, r.GetStringN(i++)
					);
					ans.Add(dynafleetDownloadLog);
				}
			return ans;
		}

		
		////////////////////////////////////////
		//   static helpers
		////////////////////////////////////////

		public static void BulkInsert(ISql sql, IEnumerable<DynafleetDownloadLog> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Normal)
		{
			// Count() walks the whole sequence once before the loop enumerates it again; null or
			// empty input sends no statement.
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
				// Once the text passes 1024*1024 - 64*1024 = 983,040 characters it is executed and
				// cleared, and the next item starts a fresh header from GetInsertHeader, so one
				// call can run several statements.
				if (query.Length > 1024L * 1024 - 64 * 1024)
				{
					sql.ExecNon(query);
					query.Length = 0;
				}
			}
			if (query.Length > 0)
				sql.ExecNon(query);
		}

	} // class DynafleetDownloadLog
	// ================= End Table dynafleet_download_log ==================
}
