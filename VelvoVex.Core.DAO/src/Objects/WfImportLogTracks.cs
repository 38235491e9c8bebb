/*
 * Maps rows of the wf_import_log_tracks table, where each row holds a company code, a vehicle
 * code, a MinT to MaxT span and an optional record count. The public constructor builds an unsaved
 * object. Insert writes it and then sets RecId from the database's generated key. SelectList reads
 * rows matching an optional raw WHERE clause, and Select picks one by id. The Update and Insert
 * methods both return the query text they executed.
 */
using MySqlConnector;
using System;
using System.Collections.Generic;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects {
	[SqlName("wf_import_log_tracks")]
	public class WfImportLogTracks {
		[SqlName("rec_id", PrimaryKey: true)]
		public Int32 RecId { get; private set; }
	
		[SqlName("comp_code")]
		public String CompCode { get; private set; }
	
		[SqlName("veh_code")]
		public String VehCode { get; private set; }
	
		[SqlName("min_t")]
		public DateTime MinT { get; private set; }
	
		[SqlName("max_t")]
		public DateTime MaxT { get; private set; }
	
		[SqlName("tl_recs")]
		public Int32? TlRecs { get; private set; }
	
		[SqlName("created", ReadOnly: true)]
		public DateTime Created { get; private set; }
	
		public override String ToString() {
			return $"[WfImportLogTracks RecId='{RecId}' CompCode='{CompCode}' VehCode='{VehCode}' MinT='{MinT.MyDt()}' MaxT='{MaxT.MyDt()}' TlRecs='{TlRecs}' ]";
		}
	
		///<summary>
		///For constructing an object BEFORE it is inserted. This allows us to query the object for its values before it exists.
		///This is useful when creating other objects that need the information that this object will have when it is inserted.
		///</summary>
		public WfImportLogTracks(String compCode, String vehCode, DateTime minT, DateTime maxT, Int32? tlRecs) {
			// RecId is 0 and Created is DateTime.MinValue until the row is inserted and read back.
			// Created is marked read-only, so the database supplies it.
			this.RecId = 0;
			this.CompCode = compCode;
			this.VehCode = vehCode;
			this.MinT = minT;
			this.MaxT = maxT;
			this.TlRecs = tlRecs;
			this.Created = new DateTime();
		}
	
		private WfImportLogTracks(Int32 recId, String compCode, String vehCode, DateTime minT, DateTime maxT, Int32? tlRecs, DateTime created) {
			this.RecId = recId;
			this.CompCode = compCode;
			this.VehCode = vehCode;
			this.MinT = minT;
			this.MaxT = maxT;
			this.TlRecs = tlRecs;
			this.Created = created;
		}

		#region SqlAtt Simple Methods

		public String Update(ISql sql) {
			String query = this.GetUpdateQuery();
			sql.ExecNon(query);
			return query;
		}

		public String Insert(ISql sql) {
			String query = this.GetInsertQuery(false, SqlAtt.EInsertOption.None);
			sql.ExecNon(query);
			// This must come after ExecNon; read any earlier, LastInsertID would not refer to this
			// row.
			this.RecId = (int)sql.LastInsertID;
			return query;
		}

		public static WfImportLogTracks Select(ISql sql, Int32 recId) {
			List<WfImportLogTracks> list = SelectList(sql, $"rec_id = {sql.Esc(recId)}");
			// If the id is not found the result is null, not an exception.
			if (list.Count == 0) return null;
			return list[0];
		}

		public static List<WfImportLogTracks> SelectList(ISql sql, string where = null) {
			List<WfImportLogTracks> list = new List<WfImportLogTracks>();
			string query = "SELECT rec_id, comp_code, veh_code, min_t, max_t, tl_recs, created FROM wf_import_log_tracks";
			// Omitting the filter returns the whole table. A filter is inserted as raw SQL after
			// WHERE.
			if (!string.IsNullOrEmpty(where)) query += $" WHERE {where}";
			
			int index;
	
			using (var reader = sql.Exec(query)) {
				while (reader.Read()) {
					index = 0;
					// The readers take columns by index in SELECT order: rec_id, comp_code,
					// veh_code, min_t, max_t, tl_recs, created. Reordering either list without the
					// other would mismatch the constructor arguments.
					WfImportLogTracks obj = new WfImportLogTracks(
						reader.GetInt32 (index++), 
						reader.GetString(index++), 
						reader.GetString(index++), 
						reader.GetDateTime(index++), 
						reader.GetDateTime(index++), 
						reader.GetInt32N(index++), 
						reader.GetDateTime(index++)
					);
					list.Add(obj);
				}
			}
			return list;
		}

		#endregion
	}
}
