/*
 * Maps rows of the dcrs3_procedure_template_audit MySQL table to objects, and inserts, updates,
 * selects and bulk-inserts them through an ISql client. The SqlName attributes tag the table and
 * each column. The dml and proc_type columns are exposed twice: as enum properties for code, and
 * as string wrappers that convert to and from the enum description text. Reads send a fixed
 * qualified column list, and PopRec maps the results by ordinal position. A static per-type cache
 * keyed "PK_{id}" can be filled by Select or SelectList, and entries expire by age against a
 * MaxCacheAge obtained when the cache registers with AutoCache.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using MySqlConnector;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;





namespace VelvoVex.Core.DAO.Objects {
	[SqlName("dcrs3_procedure_template_audit", false, true, false, false, false)]
	public class Dcrs3ProcedureTemplateAudit : IDbCrud {


		[SqlName("proc_type", false, true, false, false, false)]
		public string _procType {
			// The getter yields the enum's description text for storage, and the setter parses
			// that text back into ProcType, so both properties always reflect one value.
			get { return ProcType.GetEnumDescription(); }
			set { ProcType = (EDcrs3ProcType)EnumExtension.Parse(typeof(EDcrs3ProcType), value); } }
		public EDcrs3ProcType ProcType {get; set;}


		/// <summary>
		/// Builds a row for inserting: Id and T are left at their defaults, and Insert fills Id
		/// from the connection afterwards.
		/// </summary>
		public Dcrs3ProcedureTemplateAudit(
				EDml 	dml
			, int 	procedureTemplateId
			, int 	profileId
			, string 	descript
			, string 	comment
			, EDcrs3ProcType 	procType
			, int?	 	trainIntent
			, int?	 	trainSchedule
			, bool	 	incidentRefReq			
		) {

			Dml	= dml;
			ProcedureTemplateId	= procedureTemplateId;
			ProfileId	= profileId;
			Descript	= descript;
			Comment	= comment;
			ProcType	= procType;
			TrainIntent	= trainIntent;
			TrainSchedule	= trainSchedule;
			IncidentRefReq	= incidentRefReq;
		}

		[SqlName("id", true, true, false, false, true)]
		public int Id {get; private set;}

		[SqlName("t", false, true, false, true, false)]
		public DateTime T {get; set;}

		[SqlName("dml", false, true, false, false, false)]
		public string _dml {
			// Same string-to-enum bridge as _procType, applied to Dml.
			get { return Dml.GetEnumDescription(); }
			set { Dml = (EDml)EnumExtension.Parse(typeof(EDml), value); } }
		public EDml Dml {get; set;}


		[SqlName("procedure_template_id", false, true, false, false, false)]
		public int ProcedureTemplateId {get; set;}

		[SqlName("profile_id", false, true, false, false, false)]
		public int ProfileId {get; set;}

		[SqlName("descript", false, true, false, false, false)]
		public string Descript {get; set;}

		[SqlName("comment", false, true, false, false, false)]
		public string Comment {get; set;}

		[SqlName("train_intent", false, true, false, false, false)]
		public int? TrainIntent {get; set;}

		[SqlName("train_schedule", false, true, false, false, false)]
		public int? TrainSchedule {get; set;}

		[SqlName("incident_ref_req", false, true, false, false, false)]
		public bool IncidentRefReq {get; set;}



		
		public string ToString_PrimaryKey() {
			return $"[PK Id='{Id}' ]";
		}
		
		
		public override string ToString() {
			return $"[Dcrs3ProcedureTemplateAudit Id='{Id}' Dml='{Dml}' ProcedureTemplateId='{ProcedureTemplateId}' ProfileId='{ProfileId}' Descript='{Descript}' Comment='{Comment}' ProcType='{ProcType}' TrainIntent='{TrainIntent}' TrainSchedule='{TrainSchedule}' IncidentRefReq='{IncidentRefReq}' ]";
		}

		/// <summary>
		/// Used only by PopRec. dml and procType arrive as raw column text and are assigned through
		/// the wrapper setters so they are parsed into the enum properties.
		/// </summary>
		private Dcrs3ProcedureTemplateAudit(			int id
			, DateTime	 	t
			, string 	dml
			, int 	procedureTemplateId
			, int 	profileId
			, string 	descript
			, string 	comment
			, string 	procType
			, int?	 	trainIntent
			, int?	 	trainSchedule
			, bool	 	incidentRefReq			
		) {

			Id	= id;
			T	= t;
			_dml	= dml;
			ProcedureTemplateId	= procedureTemplateId;
			ProfileId	= profileId;
			Descript	= descript;
			Comment	= comment;
			_procType	= procType;
			TrainIntent	= trainIntent;
			TrainSchedule	= trainSchedule;
			IncidentRefReq	= incidentRefReq;
		}

		/// <summary>
		/// SqlAtt builds the statement from the current property values; the executed SQL text is
		/// returned to the caller.
		/// </summary>
		public string Update(ISql sql) {
			string query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);
			return query;
		}

		public string Insert(ISql sql) {
			return Insert(sql, SqlAtt.EInsertOption.Normal);
		}

		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption) {
			string query = SqlAtt.GetInsertQuery(this, false, insertOption);
			sql.ExecNon(query);
			// Read straight after ExecNon on the same sql object so the generated key belongs to
			// this insert.
			Id = (int)sql.LastInsertID;
			return query;
		}

		/// <summary>
		/// Static, so one cache is shared by every caller of this type.
		/// </summary>
		private static readonly Cache _cache = new Cache();


		public static Dcrs3ProcedureTemplateAudit Select(ISql sql, int id, bool useCache = false) {

			// Use the cache
			if (useCache) {
				// Do we have this rec stored in our cache?
				string cacheKey = $"PK_{id}";
				var rec = _cache.Get(cacheKey);
				if (rec != null) {
					// Found it! Return it!
					return rec;
				}
				// On a miss or an expired entry, this recurses with useCache false to hit the
				// database, then stores the result. A null result is stored too, but Get cannot
				// tell it from a miss, so an absent id queries the database on every call.
				rec = Select(sql, id, false);
				_cache.Set(cacheKey, rec);
				return rec;
			}


			// The id goes through sql.Esc. Only the first row read is returned, and null is
			// returned when no row matches.
			string query = SelectFieldList + " WHERE " + SqlFieldNames.Id + " = " + sql.Esc(id);
			using (var reader = sql.Exec(query)) {
				// did we get one record?
				if (reader.Read()) {
					return PopRec(reader);
				}
			}

			return null;
		}


		public static List<Dcrs3ProcedureTemplateAudit> SelectList(ISql sql, string where = null, bool addResultToCache = false) {
			string query = SelectFieldList;
			// where is appended verbatim after WHERE, so any values in it must already be escaped;
			// null or empty selects every row.
			if (!string.IsNullOrEmpty(where)) {
				query += " WHERE " + where;
			}
			

			return SelectList_Int(sql, query, addResultToCache);
		}


		public static List<Dcrs3ProcedureTemplateAudit> SelectList_WithJoin(ISql sql, string join, string where = null, bool addResultToCache = false) {
			// The join text follows "JOIN " directly, so it must name the joined table and its ON
			// clause. The selected columns are table-qualified so they stay unambiguous, and their
			// order matches SelectFieldList.
			string query = "SELECT `dcrs3_procedure_template_audit`.`id`, `dcrs3_procedure_template_audit`.`t`, `dcrs3_procedure_template_audit`.`dml`, `dcrs3_procedure_template_audit`.`procedure_template_id`, `dcrs3_procedure_template_audit`.`profile_id`, `dcrs3_procedure_template_audit`.`descript`, `dcrs3_procedure_template_audit`.`comment`, `dcrs3_procedure_template_audit`.`proc_type`, `dcrs3_procedure_template_audit`.`train_intent`, `dcrs3_procedure_template_audit`.`train_schedule`, `dcrs3_procedure_template_audit`.`incident_ref_req` FROM `dcrs3_procedure_template_audit` JOIN " + join;
			if (!string.IsNullOrEmpty(where)) {
				query += " WHERE " + where;
			}

			return SelectList_Int(sql, query, addResultToCache);
		}

		private static List<Dcrs3ProcedureTemplateAudit> SelectList_Int(ISql sql, string query, bool addResultToCache) {
			var list = new List<Dcrs3ProcedureTemplateAudit>();
			using (var reader = sql.Exec(query)) {
				while (reader.Read()) {
					list.Add(PopRec(reader));
				}
			}

			// Should we add these records to the cache?
			if (addResultToCache) {
				// Each row is stored under its own Id key, replacing any existing entry and
				// restarting its age.
				foreach (var rec in list) {
					string cacheKey = $"PK_{rec.Id}";
					_cache.Set(cacheKey, rec);
				}
			}

			return list;
		}



		private static Dcrs3ProcedureTemplateAudit PopRec(IRtMySqlDataReader r) {

			// Ordinals follow SelectFieldList: 0 id, 1 t, 2 dml, through 10 incident_ref_req. The
			// nullable train_intent and train_schedule columns at 8 and 9 use GetInt32N.
			return new Dcrs3ProcedureTemplateAudit(r.GetInt32(0), r.GetDateTime(1), r.GetString(2), r.GetInt32(3), r.GetInt32(4), r.GetString(5), r.GetString(6), r.GetString(7), r.GetInt32N(8), r.GetInt32N(9), r.GetBoolean(10));
		}

		/// <summary>
		/// Rows are packed into multi-row INSERT statements. For three small items the buffer
		/// becomes header+row1, then ", "+row2, then ", "+row3, and is sent once at the end.
		/// </summary>
		public static void BulkInsert(ISql sql, IEnumerable<Dcrs3ProcedureTemplateAudit> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Normal) {
			if (items == null || items.Count() == 0) {
				return;
			}

			var sb = new StringBuilder();
			foreach (var item in items) {
					
				// An empty buffer means a new statement is starting, so it gets the INSERT header;
				// otherwise the row is appended after a comma separator.
				if (sb.Length == 0) {
					sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
				} else {
					sb.Append(", ");
				}
				sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

				// Check for a full query
				if (sb.Length > 1024 * 1023) {
					// We have time and room to flush!
					sql.ExecNon(sb);
					// The size check runs after appending, so a statement can pass 1,047,552
					// characters by one row. Clearing the buffer makes the next item start a new
					// header.
					sb.Length = 0;
				}
			}
			if (sb.Length > 0) {
				sql.ExecNon(sb);
			}
		}
		


		#region Cache

		/// <summary>
		/// Holds entries per key under a lock on the dictionary. Expired entries are set to null
		/// rather than removed, so keys stay present.
		/// </summary>
		private class Cache : IAutoCache {
			private readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();

			public Cache() {
				// AutoCache supplies the maximum age at construction.
				MaxCacheAge = AutoCache.RegisterCache(this);
			}

			public IEnumerable<ICacheRec> Items {
				get {
					// Returns a copy taken under the lock, so callers can enumerate it while other
					// threads change the cache; null slots of expired keys are copied as well.
					lock(_items) {
						var res = new List<ICacheRec>(_items.Count);
						foreach (var item in _items.Values) {
							res.Add(item);
						}
						return res;
					}
				}
			}

			public TimeSpan MaxCacheAge { get; set; }
			public string CacheTableName => "dcrs3_procedure_template_audit";

			public void Flush() {
				lock(_items) {
					_items.Clear();
				}
			}

			public int Count() {
				// Counts keys, including those whose entry was nulled on expiry, and reads without
				// taking the lock.
				return _items.Count();
			}

			public Dcrs3ProcedureTemplateAudit Get(string cacheKey) {
				lock(_items) {
					// Does this key exist at all?
					if (!_items.ContainsKey(cacheKey)) {
						return null;
					}

					// Is the value assigned or is it null?
					var cacheRec = _items[cacheKey];
					if (cacheRec == null) {
						// Return early
						return null;
					}

					// Is the cache rec old?
					if (cacheRec.Age < MaxCacheAge) {
						return cacheRec.Item;
					}

					// The cacheRec is too old!  Flush it
					_items[cacheKey] = null;
					return null;
				}
			}

			public void Set(string cacheKey, Dcrs3ProcedureTemplateAudit rec) {
				// The CacheRec is created before the lock, so its Created time is the time of the
				// call.
				var item = new CacheRec(cacheKey, rec);
				lock(_items) {
					if (!_items.ContainsKey(cacheKey)) {
						_items.Add(cacheKey, item);
						return;
					}
					_items[cacheKey] = item;
				}
			}

			public override string ToString() {
				return $"[Cache tableName='{CacheTableName}' items='{_items.Count}']";
			}
		}


		private class CacheRec : ICacheRec {

			public string CacheKey {get;private set;}
			public Dcrs3ProcedureTemplateAudit Item {get;private set;}
			public object ItemAsObject => Item;
			public DateTime Created {get;private set;}
			/// <summary>
			/// Computed on every read against the current UTC time, so an entry ages without any
			/// timer.
			/// </summary>
			public TimeSpan Age => DateTime.UtcNow - Created;

			public CacheRec(string cacheKey, Dcrs3ProcedureTemplateAudit rec) {
				CacheKey = cacheKey;
				Item = rec;
				Created = DateTime.UtcNow;
			}

			public override string ToString() {
				return $"[CacheItem created='{Created.MyDt()}' key='{CacheKey}']";
			}
		}

		#endregion

		/// <summary>
		/// Column order here must match the ordinals in PopRec.
		/// </summary>
		private const string SelectFieldList = "SELECT `dcrs3_procedure_template_audit`.`id`, `dcrs3_procedure_template_audit`.`t`, `dcrs3_procedure_template_audit`.`dml`, `dcrs3_procedure_template_audit`.`procedure_template_id`, `dcrs3_procedure_template_audit`.`profile_id`, `dcrs3_procedure_template_audit`.`descript`, `dcrs3_procedure_template_audit`.`comment`, `dcrs3_procedure_template_audit`.`proc_type`, `dcrs3_procedure_template_audit`.`train_intent`, `dcrs3_procedure_template_audit`.`train_schedule`, `dcrs3_procedure_template_audit`.`incident_ref_req` FROM `dcrs3_procedure_template_audit`";
		public static string SqlTableName => "`dcrs3_procedure_template_audit`";

		/// <summary>
		/// Table-qualified column names for building where and join text, e.g. SqlFieldNames.Id + "
		/// = " + sql.Esc(5).
		/// </summary>
		public static class SqlFieldNames {

			public static string Id => "`dcrs3_procedure_template_audit`.`id`";
			public static string T => "`dcrs3_procedure_template_audit`.`t`";
			public static string Dml => "`dcrs3_procedure_template_audit`.`dml`";
			public static string ProcedureTemplateId => "`dcrs3_procedure_template_audit`.`procedure_template_id`";
			public static string ProfileId => "`dcrs3_procedure_template_audit`.`profile_id`";
			public static string Descript => "`dcrs3_procedure_template_audit`.`descript`";
			public static string Comment => "`dcrs3_procedure_template_audit`.`comment`";
			public static string ProcType => "`dcrs3_procedure_template_audit`.`proc_type`";
			public static string TrainIntent => "`dcrs3_procedure_template_audit`.`train_intent`";
			public static string TrainSchedule => "`dcrs3_procedure_template_audit`.`train_schedule`";
			public static string IncidentRefReq => "`dcrs3_procedure_template_audit`.`incident_ref_req`";
		}
	}
}
