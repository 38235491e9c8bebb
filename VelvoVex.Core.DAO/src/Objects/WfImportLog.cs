/*
 * Maps rows of the wf_import_log table to objects and back: each holds a company code, a driver
 * number, a member code, a MinT to MaxT time span and two optional record counts. New entries are
 * built with the public constructor and stored with Insert, which copies the database-assigned id
 * into RecId. Stored rows are loaded with SelectList, and Select narrows that to one id. Update
 * and Insert return the SQL they ran.
 */
using MySqlConnector;
using System;
using System.Collections.Generic;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects {
	[SqlName("wf_import_log")]
	public class WfImportLog {
		[SqlName("rec_id", PrimaryKey: true)]
		public Int32 RecId { get; private set; }
	
		[SqlName("comp_code")]
		public String CompCode { get; private set; }
	
		[SqlName("wf_driver_no")]
		public String WfDriverNo { get; private set; }
	
		[SqlName("mem_code")]
		public Int32 MemCode { get; private set; }
	
		[SqlName("min_t")]
		public DateTime MinT { get; private set; }
	
		[SqlName("max_t")]
		public DateTime MaxT { get; private set; }
	
		[SqlName("wtd_recs")]
		public Int32? WtdRecs { get; private set; }
	
		[SqlName("tl_recs")]
		public Int32? TlRecs { get; private set; }
	
		[SqlName("created", ReadOnly: true)]
		public DateTime Created { get; private set; }
	
		public override String ToString() {
			return $"[WfImportLog RecId='{RecId}' CompCode='{CompCode}' WfDriverNo='{WfDriverNo}' MemCode='{MemCode}' MinT='{MinT.MyDt()}' MaxT='{MaxT.MyDt()}' WtdRecs='{WtdRecs}' TlRecs='{TlRecs}' ]";
		}
	
		///<summary>
		///For constructing an object BEFORE it is inserted. This allows us to query the object for its values before it exists.
		///This is useful when creating other objects that need the information that this object will have when it is inserted.
		///</summary>
		public WfImportLog(String compCode, String wfDriverNo, Int32 memCode, DateTime minT, DateTime maxT, Int32? wtdRecs, Int32? tlRecs) {
			// RecId stays 0 until Insert reads the generated key. Created is left as
			// DateTime.MinValue because the column is read-only here, so only objects loaded
			// through SelectList carry the stored time.
			this.RecId = 0;
			this.CompCode = compCode;
			this.WfDriverNo = wfDriverNo;
			this.MemCode = memCode;
			this.MinT = minT;
			this.MaxT = maxT;
			this.WtdRecs = wtdRecs;
			this.TlRecs = tlRecs;
			this.Created = new DateTime();
		}
	
		private WfImportLog(Int32 recId, String compCode, String wfDriverNo, Int32 memCode, DateTime minT, DateTime maxT, Int32? wtdRecs, Int32? tlRecs, DateTime created) {
			this.RecId = recId;
			this.CompCode = compCode;
			this.WfDriverNo = wfDriverNo;
			this.MemCode = memCode;
			this.MinT = minT;
			this.MaxT = maxT;
			this.WtdRecs = wtdRecs;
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
			// The key is read after ExecNon, so RecId reflects the row this call just added.
			this.RecId = (int)sql.LastInsertID;
			return query;
		}

		public static WfImportLog Select(ISql sql, Int32 recId) {
			// Returns null when no row matches, and the first row if several do.
			List<WfImportLog> list = SelectList(sql, $"rec_id = {sql.Esc(recId)}");
			if (list.Count == 0) return null;
			return list[0];
		}

		public static List<WfImportLog> SelectList(ISql sql, string where = null) {
			List<WfImportLog> list = new List<WfImportLog>();
			string query = "SELECT rec_id, comp_code, wf_driver_no, mem_code, min_t, max_t, wtd_recs, tl_recs, created FROM wf_import_log";
			// A null or empty filter selects every row. Any other text is appended unchanged after
			// WHERE, so callers escape their own values, as Select does with sql.Esc.
			if (!string.IsNullOrEmpty(where)) query += $" WHERE {where}";
			
			int index;
	
			using (var reader = sql.Exec(query)) {
				while (reader.Read()) {
					index = 0;
					// Columns are read by position, so the SELECT column order must match the
					// private constructor's parameter order. The two count columns use GetInt32N
					// so that they fill the Int32? parameters.
					WfImportLog obj = new WfImportLog(
						reader.GetInt32 (index++), 
						reader.GetString(index++), 
						reader.GetString(index++), 
						reader.GetInt32 (index++), 
						reader.GetDateTime(index++), 
						reader.GetDateTime(index++), 
						reader.GetInt32N(index++), 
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
