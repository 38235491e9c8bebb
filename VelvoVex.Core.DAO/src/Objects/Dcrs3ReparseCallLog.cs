// $Id$

namespace VelvoVex.Core.DAO.Objects
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;
	using System.Diagnostics;
	using VelvoVex.Data.DataClients.Interface;
	using VelvoVex.Data.DataClients.MySqlConnector;

	/// <summary>
	/// Data Access Object class for the Dcrs3ReparseCallLog table.
	/// </summary>
	/// <remarks>
	/// All DAO classes are generated automatically by DaoCsGenerator.
	/// Do not modify this class manually!
	/// <para>GUID of generator configuration: '9134aecc-f835-474d-ac17-4ca1d0dfe3fc'</para>
	/// </remarks>
	[ SqlName( "dcrs3_reparse_call_log" ) ]
	public class Dcrs3ReparseCallLog : IDbCrud
	{

		/// <summary>
		/// Column order here fixes the ordinals read in PopRec (0 = id through 13 = created) and
		/// the order of the private constructor's parameters. The copies of this list in Select and
		/// SelectList_WithJoin must keep the same order.
		/// </summary>
		private const string SelectFieldList = "SELECT `dcrs3_reparse_call_log`.`id`, `dcrs3_reparse_call_log`.`mem_code`, `dcrs3_reparse_call_log`.`comp_code`, `dcrs3_reparse_call_log`.`t_start_passed`, `dcrs3_reparse_call_log`.`t_start_used`, `dcrs3_reparse_call_log`.`start_pointer`, `dcrs3_reparse_call_log`.`ws_queue_id`, `dcrs3_reparse_call_log`.`reparse_trigger`, `dcrs3_reparse_call_log`.`reparse_state`, `dcrs3_reparse_call_log`.`error_message`, `dcrs3_reparse_call_log`.`error_trace`, `dcrs3_reparse_call_log`.`orig_table`, `dcrs3_reparse_call_log`.`orig_id`, `dcrs3_reparse_call_log`.`created` FROM `dcrs3_reparse_call_log`";

		/// <summary>
		/// Represents MySQL field 'id' and datatype 'int(11)'
		/// </summary>
		/// <remarks>
		/// Member of PRIMARY KEY
		/// <para>Read only</para>
		/// </remarks>
		[ SqlName( "id", true, true, false, false, true ) ]
		public int Id { get; private set; }


		/// <summary>
		/// Represents MySQL field 'mem_code' and datatype 'int(11)'
		/// </summary>
		/// <remarks>
		/// Reference to membership.id
		/// </remarks>
		[ SqlName( "mem_code") ]
		public int MemCode
		{
			get;
			set;
		}

		/// <summary>
		/// Represents MySQL field 'comp_code' and datatype 'varchar(36)'
		/// </summary>
		/// <remarks>
		/// Metainfo - identifier of the group of processing
		/// </remarks>
		[ SqlName( "comp_code") ]
		public string CompCode
		{
			get;
			set;
		}

		/// <summary>
		/// Represents MySQL field 't_start_passed' and datatype 'datetime'
		/// </summary>
		/// <remarks>
		/// Time when calls gone live
		/// </remarks>
		[ SqlName( "t_start_passed") ]
		public DateTime TStartPassed
		{
			get;
			set;
		}

		/// <summary>
		/// Represents MySQL field 't_start_used' and datatype 'datetime'
		/// </summary>
		/// <remarks>
		/// Time when account began it's processing.
		/// </remarks>
		[ SqlName( "t_start_used") ]
		public DateTime? TStartUsed
		{
			get;
			set;
		}

		/// <summary>
		/// Represents MySQL field 'start_pointer' and datatype 'varchar(255)'
		/// </summary>
		/// <remarks>
		/// Manual start selector start pointer name (this name cannot contains '/', '\\', ':', '.' and '-' characters)
		/// </remarks>
		[ SqlName( "start_pointer") ]
		public string StartPointer
		{
			get;
			set;
		}

		/// <summary>
		/// Represents MySQL field 'ws_queue_id' and datatype 'bigint(20)'
		/// </summary>
		/// <remarks>
		/// Id of the queue item or NULL if no item (no driver card block to parse).
		/// </remarks>
		[ SqlName( "ws_queue_id") ]
		public long? WsQueueId
		{
			get;
			set;
		}

		/// <summary>
		/// Represents MySQL field 'reparse_trigger' and datatype 'varchar(32)'
		/// </summary>
		/// <remarks>
		/// TachoImportBatch - batch import trigger,
		/// TachoImportFile - single received file from plugin trigger
		/// </remarks>
		[ SqlName( "reparse_trigger") ]
		public string _reparseTrigger
		{
			get
			{
				// The column holds the enum member's description text, not its number.
				// ReparseTrigger has no SqlName, so only this string form is read and written.
				return EnumExtension.GetEnumDescription(this.ReparseTrigger);
			}
			set
			{
				// Rows are loaded through this setter, so the stored text must parse back to an
				// EDcrs3ReparseTrigger member.
				this.ReparseTrigger = (EDcrs3ReparseTrigger) EnumExtension.Parse(typeof(EDcrs3ReparseTrigger),value);
			}
		}

		public EDcrs3ReparseTrigger ReparseTrigger { get; set; }

		/// <summary>
		/// Represents MySQL field 'reparse_state' and datatype 'varchar(32)'
		/// </summary>
		/// <remarks>
		/// Processing result log
		/// </remarks>
		[ SqlName( "reparse_state") ]
		public string _reparseState
		{
			get
			{
				// Same text mapping as _reparseTrigger, for EReparseState.
				return EnumExtension.GetEnumDescription(this.ReparseState);
			}
			set
			{
				this.ReparseState = (EReparseState) EnumExtension.Parse(typeof(EReparseState),value);
			}
		}

		public EReparseState ReparseState { get; set; }

		/// <summary>
		/// Represents MySQL field 'error_message' and datatype 'text'
		/// </summary>
		[ SqlName( "error_message") ]
		public string ErrorMessage
		{
			get;
			set;
		}

		/// <summary>
		/// Represents MySQL field 'error_trace' and datatype 'text'
		/// </summary>
		[ SqlName( "error_trace") ]
		public string ErrorTrace
		{
			get;
			set;
		}

		/// <summary>
		/// Represents MySQL field 'orig_table' and datatype 'varchar(60)'
		/// </summary>
		[ SqlName( "orig_table") ]
		public string OrigTable
		{
			get;
			set;
		}

		/// <summary>
		/// Represents MySQL field 'orig_id' and datatype 'bigint(20)'
		/// </summary>
		[ SqlName( "orig_id") ]
		public long? OrigId
		{
			get;
			set;
		}

		/// <summary>
		/// Represents MySQL field 'created' and datatype 'timestamp'
		/// </summary>
		/// <remarks>
		/// Automatic TIMESTAMP update after each row update
		/// <para>Read only</para>
		/// </remarks>
		[ SqlName( "created", false, true, false, true) ]
		public DateTime Created { get; set; }


		/// <summary>
		/// Returns a string that represents only primary key fields of the current object.
		/// </summary>
		[ DebuggerStepThrough ]
		public string ToString_PrimaryKey()
		{
			return String.Format( "[PK Id='{0}' ]", Id );
		}

		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		[ DebuggerStepThrough ]
		public override string ToString()
		{
			return String.Format( "[Dcrs3ReparseCallLog Id='{0}' MemCode='{1}' CompCode='{2}' TStartPassed='{3}' TStartUsed='{4}' StartPointer='{5}' WsQueueId='{6}' ReparseTrigger='{7}' ReparseState='{8}' ErrorMessage='{9}' ErrorTrace='{10}' OrigTable='{11}' OrigId='{12}' ]", Id, MemCode, CompCode, TStartPassed.MyDt(), TStartUsed.MyDt(), StartPointer, WsQueueId, ReparseTrigger, ReparseState, ErrorMessage, ErrorTrace, OrigTable, OrigId);
		}

		/// <summary>
		/// Creates and returns a new Dcrs3ReparseCallLog object.
		/// </summary>
		[ DebuggerStepThrough ]
		public Dcrs3ReparseCallLog(
			int memCode,
			string compCode,
			DateTime tStartPassed,
			DateTime? tStartUsed,
			string startPointer,
			long? wsQueueId,
			EDcrs3ReparseTrigger reparseTrigger,
			EReparseState reparseState,
			string errorMessage,
			string errorTrace,
			string origTable,
			long? origId)
		{
			this.MemCode = memCode;
			this.CompCode = compCode;
			this.TStartPassed = tStartPassed;
			this.TStartUsed = tStartUsed;
			this.StartPointer = startPointer;
			this.WsQueueId = wsQueueId;
			this.ReparseTrigger = reparseTrigger;
			this.ReparseState = reparseState;
			this.ErrorMessage = errorMessage;
			this.ErrorTrace = errorTrace;
			this.OrigTable = origTable;
			this.OrigId = origId;
		}

		/// <summary>
		/// Creates and returns a new Dcrs3ReparseCallLog object.
		/// </summary>
		[ DebuggerStepThrough ]
		private Dcrs3ReparseCallLog(
			int p_Id,
			int p_MemCode,
			string p_CompCode,
			DateTime p_TStartPassed,
			DateTime? p_TStartUsed,
			string p_StartPointer,
			long? p_WsQueueId,
			string p_ReparseTrigger,
			string p_ReparseState,
			string p_ErrorMessage,
			string p_ErrorTrace,
			string p_OrigTable,
			long? p_OrigId,
			DateTime p_Created)
		{
			this.Id = p_Id;
			this.MemCode = p_MemCode;
			this.CompCode = p_CompCode;
			this.TStartPassed = p_TStartPassed;
			this.TStartUsed = p_TStartUsed;
			this.StartPointer = p_StartPointer;
			this.WsQueueId = p_WsQueueId;
			// Assigned through the string properties so the column text is parsed into the enum
			// values.
			this._reparseTrigger = p_ReparseTrigger;
			this._reparseState = p_ReparseState;
			this.ErrorMessage = p_ErrorMessage;
			this.ErrorTrace = p_ErrorTrace;
			this.OrigTable = p_OrigTable;
			this.OrigId = p_OrigId;
			this.Created = p_Created;
		}

		/// <summary>
		/// Updates the current instance in database.
		/// </summary>
		[ DebuggerStepThrough ]
		public string Update(ISql sql)
		{
			string query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);
			return query;
		}

		/// <summary>
		/// Inserts the current instance into its associated database table.
		/// </summary>
		[ DebuggerStepThrough ]
		public string Insert(ISql sql)
		{
			// Defaults to the Ignore insert option; use the overload to choose another.
			return this.Insert(sql, SqlAtt.EInsertOption.Ignore);
		}

		/// <summary>
		/// Inserts the current instance into its associated database table using selected insert option.
		/// </summary>
		[ DebuggerStepThrough ]
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
		{
			string query = SqlAtt.GetInsertQuery(this, false, insertOption);
			sql.ExecNon(query);
			// The generated id is read back through the same ISql right after the insert and
			// narrowed to int to match the int(11) column.
			this.Id = (int) sql.LastInsertID;
			return query;
		}

		/// <summary>
		/// Selects a recird with specified keys from database and returns initialized object.
		/// If no record matches the keys, null is returned.
		/// </summary>
		[ DebuggerStepThrough ]
		public static Dcrs3ReparseCallLog Select(ISql sql, int id, bool useCache = false)
		{
			// The cache path calls Select without useCache, so the lookup does not recurse. Keys
			// have the form PK_{id}, e.g. PK_42, the same keys SelectList_Int writes.
			if (useCache)
			{
				string cacheKey = string.Format("PK_{0}", id);
				var rec = _cache.Get(cacheKey);
				if (rec != null)
					return rec;
				rec = Select(sql, id);
				// A missing row is stored as a null item. Get returns null for it, so each later
				// call for that id still queries the database.
				_cache.Set(cacheKey, rec);
				return rec;
			}
			string query = "SELECT `dcrs3_reparse_call_log`.`id`, `dcrs3_reparse_call_log`.`mem_code`, `dcrs3_reparse_call_log`.`comp_code`, `dcrs3_reparse_call_log`.`t_start_passed`, `dcrs3_reparse_call_log`.`t_start_used`, `dcrs3_reparse_call_log`.`start_pointer`, `dcrs3_reparse_call_log`.`ws_queue_id`, `dcrs3_reparse_call_log`.`reparse_trigger`, `dcrs3_reparse_call_log`.`reparse_state`, `dcrs3_reparse_call_log`.`error_message`, `dcrs3_reparse_call_log`.`error_trace`, `dcrs3_reparse_call_log`.`orig_table`, `dcrs3_reparse_call_log`.`orig_id`, `dcrs3_reparse_call_log`.`created` FROM `dcrs3_reparse_call_log`";
			query += " WHERE `dcrs3_reparse_call_log`.`id` = " + sql.Esc(id);
			using ( IRtMySqlDataReader r = sql.Exec(query) )
			{
				if (r.Read())
				{
					return PopRec(r);
				}
			}
			return null;
		}

		/// <summary>
		/// Selects all records from database matching the given criteria.
		/// </summary>
		[ DebuggerStepThrough ]
		public static List<Dcrs3ReparseCallLog> SelectList(ISql sql, string where = null, bool addResultToCache = false )
		{
			string query = SelectFieldList;
			// The where text is appended as given. Any values in it must already be escaped, for
			// example with sql.Esc.
			if (!string.IsNullOrEmpty(where))
				query += " WHERE " + where;
			return SelectList_Int(sql, query, addResultToCache);
		}

		/// <summary>
		/// Selects all records from database matching the given criteria.
		/// </summary>
		[ DebuggerStepThrough ]
		public static List<Dcrs3ReparseCallLog> SelectList_WithJoin(ISql sql, string join, string where = null, bool addResultToCache = false )
		{
			// join is inserted after JOIN as given and must carry its own table and ON clause.
			// Every selected column is qualified with this table, so joined columns cannot shift
			// the ordinals PopRec reads.
			string query = "SELECT `dcrs3_reparse_call_log`.`id`, `dcrs3_reparse_call_log`.`mem_code`, `dcrs3_reparse_call_log`.`comp_code`, `dcrs3_reparse_call_log`.`t_start_passed`, `dcrs3_reparse_call_log`.`t_start_used`, `dcrs3_reparse_call_log`.`start_pointer`, `dcrs3_reparse_call_log`.`ws_queue_id`, `dcrs3_reparse_call_log`.`reparse_trigger`, `dcrs3_reparse_call_log`.`reparse_state`, `dcrs3_reparse_call_log`.`error_message`, `dcrs3_reparse_call_log`.`error_trace`, `dcrs3_reparse_call_log`.`orig_table`, `dcrs3_reparse_call_log`.`orig_id`, `dcrs3_reparse_call_log`.`created` FROM `dcrs3_reparse_call_log` JOIN " + join;
			if (!string.IsNullOrEmpty(where))
				query += " WHERE " + where;
			return SelectList_Int(sql, query, addResultToCache);
		}

		private static List<Dcrs3ReparseCallLog> SelectList_Int(ISql sql, string query, bool addResultToCache)
		{
			List<Dcrs3ReparseCallLog> list = new List<Dcrs3ReparseCallLog>();
			using (IRtMySqlDataReader r = sql.Exec(query) )
			{
				while (r.Read())
				{
					list.Add(PopRec(r) );
				}
			}
			// Caching runs after the reader is disposed. Each row overwrites any entry for its id
			// and restarts that entry's age.
			if (addResultToCache)
			{
				foreach (var rec in list)
				{
					string cacheKey = string.Format("PK_{0}", rec.Id);
					_cache.Set(cacheKey, rec);
				}
			}
			return list;
		}

		private static Dcrs3ReparseCallLog PopRec(IRtMySqlDataReader r)
		{
			// Ordinals follow SelectFieldList. The two enum columns are passed as text and parsed
			// by the private constructor.
			return new Dcrs3ReparseCallLog(
				r.GetInt32(0) , 
				r.GetInt32(1) , 
				r.GetString(2) , 
				r.GetDateTime(3) , 
				r.GetDateTimeN(4) , 
				r.GetString(5) , 
				r.GetInt64N(6) , 
				r.GetString(7) , 
				r.GetString(8) , 
				r.GetString(9) , 
				r.GetString(10) , 
				r.GetStringN(11) , 
				r.GetInt64N(12) , 
				r.GetDateTime(13) 
			);
		}

		/// <summary>
		/// Saves specified items into database.
		/// </summary>
		[ DebuggerStepThrough ]
		public static void BulkInsert(ISql sql, IEnumerable<Dcrs3ReparseCallLog> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Ignore)
		{
			// Null or empty input sends nothing. Count() and the loop each enumerate items, so a
			// lazy sequence is evaluated twice.
			if (items == null || items.Count() == 0)
				return;

			var queryPrefix = new StringBuilder();
			foreach (var item in items)
			{
				// An empty builder marks the start of a statement. That row gets the INSERT
				// header, and later rows get a comma separator.
				if (queryPrefix.Length == 0)
				{
					queryPrefix.Append(SqlAtt.GetInsertHeader(item,includePrimaryKey, insertOption));
				}
				else
				{
					queryPrefix.Append(", ");
				}
				queryPrefix.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

				//Delimit batch to 1MB
				if (queryPrefix.Length > 1047552)
				{
					// The limit is 1048576 − 1024 = 1047552 characters, counted as UTF-16 chars
					// and not bytes. The check runs after a row is appended, so a sent statement
					// can exceed the limit by up to one row. Clearing the builder makes the next
					// item open a new statement with its own header.
					sql.ExecNon(queryPrefix);
					queryPrefix.Length = 0;
				}
			}

			//process remaining items
			if (queryPrefix.Length > 0)
			{
				// Sends the last partial statement. It is skipped when the final row has just
				// triggered a flush.
				sql.ExecNon(queryPrefix);
			}
		}

		/// <summary>
		/// Returns sql table name.
		/// This value is defined in SqlNameAttribute on class named Dcrs3ReparseCallLog
		/// </summary>
		public static string SqlTableName
		{
			get
			{
				return "`dcrs3_reparse_call_log`";
			}
		}

		#region Cache

		/// <summary>
		/// One cache per process, shared by every thread. Get, Set, Flush and Items lock on _items.
		/// </summary>
		private static readonly Cache _cache = new Cache();

		class Cache : IAutoCache
		{

			private readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();

			public Cache()
			{
				// The maximum age comes from registering with AutoCache.
				this.MaxCacheAge = AutoCache.RegisterCache(this);
			}

			#region IAutoCache members

			public IEnumerable<ICacheRec> Items
			{
				get
				{
					// Returns a copy taken under the lock, so callers can enumerate while other
					// threads change the cache. Aged entries hold null values, so the copy can
					// contain nulls.
					lock (_items)
					{
						var list = new List<ICacheRec>(_items.Count);
						foreach (var v in _items.Values)
						{
							list.Add(v);
						}
						return list;
					}
				}
			}

			public TimeSpan MaxCacheAge { get; set; }
			public string CacheTableName => "dcrs3_reparse_call_log";
			public void Flush()
			{
				lock (_items)
				{
					_items.Clear();
				}
			}

			public int Count()
			{
				// Reads the count without the lock. The count includes aged entries whose value
				// has been set to null.
				return _items.Count();
			}

			#endregion

			public Dcrs3ReparseCallLog Get(string cacheKey)
			{
				lock (_items)
				{
					if (!_items.ContainsKey(cacheKey))
						return null;

					var cacheRecord = _items[cacheKey];
					// The value is null once the entry has aged out.
					if (cacheRecord != null)
					{
						// Age is measured in UTC from the last Set. An entry exactly MaxCacheAge
						// old counts as expired, and a zero MaxCacheAge means nothing is ever
						// returned.
						if (cacheRecord.Age < MaxCacheAge)
							return cacheRecord.Item;
						
						// The nulled key stays in the dictionary until Flush or a new Set for it.
						_items[cacheKey] = null; // remove aged item; can't remove here due to 'lock acquire' because of collision with foreach eration
					}
				}
				return null;
			}

			public void Set(string cacheKey, Dcrs3ReparseCallLog rec)
			{
				// The record is built, and its timestamp taken, before the lock is acquired.
				var cacheRec = new CacheRec(cacheKey, rec);
				lock (_items)
				{
					if (!_items.ContainsKey(cacheKey))
					{
						_items.Add(cacheKey, cacheRec);
					}
					else
					{
						// Replacing an entry restarts its age.
						_items[cacheKey] = cacheRec;
					}
				}
			}

			public override string ToString()
			{
				return string.Format("[Cache tableName='{0}' items='{1}']", this.CacheTableName, _items.Count);
			}

		}

		class CacheRec : ICacheRec
		{
			public  string CacheKey { get; private set; }
			public  Dcrs3ReparseCallLog Item { get; private set; }
			public  object ItemAsObject => Item;

			public  DateTime Created { get; private set; }
			/// <summary>
			/// Both sides use UtcNow, so local clock changes such as daylight saving do not alter
			/// the age.
			/// </summary>
			public  TimeSpan Age => DateTime.UtcNow - this.Created;

			public CacheRec(string cacheKey, Dcrs3ReparseCallLog rec)
			{
				this.CacheKey = cacheKey;
				this.Item = rec;
				this.Created = DateTime.UtcNow;
			}

			public override string ToString()
			{
				return string.Format("[CacheItem created='{0}' key='{1}']", Created.MyDt(), CacheKey);
			}
		}

		#endregion

		/// <summary>
		/// Provides SQL formatted names of all fields in table Dcrs3ReparseCallLog.
		/// </summary>
		public static class SqlFieldNames
		{
			/// <summary>
			/// SQL formatted name of the field Id.
			/// </summary>
			public static string Id
			{
				get
				{
					return "`dcrs3_reparse_call_log`.`id`";
				}
			}

			/// <summary>
			/// SQL formatted name of the field MemCode.
			/// </summary>
			public static string MemCode
			{
				get
				{
					return "`dcrs3_reparse_call_log`.`mem_code`";
				}
			}

			/// <summary>
			/// SQL formatted name of the field CompCode.
			/// </summary>
			public static string CompCode
			{
				get
				{
					return "`dcrs3_reparse_call_log`.`comp_code`";
				}
			}

			/// <summary>
			/// SQL formatted name of the field TStartPassed.
			/// </summary>
			public static string TStartPassed
			{
				get
				{
					return "`dcrs3_reparse_call_log`.`t_start_passed`";
				}
			}

			/// <summary>
			/// SQL formatted name of the field TStartUsed.
			/// </summary>
			public static string TStartUsed
			{
				get
				{
					return "`dcrs3_reparse_call_log`.`t_start_used`";
				}
			}

			/// <summary>
			/// SQL formatted name of the field StartPointer.
			/// </summary>
			public static string StartPointer
			{
				get
				{
					return "`dcrs3_reparse_call_log`.`start_pointer`";
				}
			}

			/// <summary>
			/// SQL formatted name of the field WsQueueId.
			/// </summary>
			public static string WsQueueId
			{
				get
				{
					return "`dcrs3_reparse_call_log`.`ws_queue_id`";
				}
			}

			/// <summary>
			/// SQL formatted name of the field ReparseTrigger.
			/// </summary>
			public static string ReparseTrigger
			{
				get
				{
					return "`dcrs3_reparse_call_log`.`reparse_trigger`";
				}
			}

			/// <summary>
			/// SQL formatted name of the field ReparseState.
			/// </summary>
			public static string ReparseState
			{
				get
				{
					return "`dcrs3_reparse_call_log`.`reparse_state`";
				}
			}

			/// <summary>
			/// SQL formatted name of the field ErrorMessage.
			/// </summary>
			public static string ErrorMessage
			{
				get
				{
					return "`dcrs3_reparse_call_log`.`error_message`";
				}
			}

			/// <summary>
			/// SQL formatted name of the field ErrorTrace.
			/// </summary>
			public static string ErrorTrace
			{
				get
				{
					return "`dcrs3_reparse_call_log`.`error_trace`";
				}
			}

			/// <summary>
			/// SQL formatted name of the field OrigTable.
			/// </summary>
			public static string OrigTable
			{
				get
				{
					return "`dcrs3_reparse_call_log`.`orig_table`";
				}
			}

			/// <summary>
			/// SQL formatted name of the field OrigId.
			/// </summary>
			public static string OrigId
			{
				get
				{
					return "`dcrs3_reparse_call_log`.`orig_id`";
				}
			}

			/// <summary>
			/// SQL formatted name of the field Created.
			/// </summary>
			public static string Created
			{
				get
				{
					return "`dcrs3_reparse_call_log`.`created`";
				}
			}

		}

	}
}
