/*
 * Maps rows of the cpc_training_intent table to objects and back: SqlName attributes on the
 * properties let SqlAtt build insert and update statements, while the select methods read columns
 * by position through PopRec. Select fetches one row by id, and SelectList and SelectList_WithJoin
 * fetch many; all of them end in PopRec, and the list methods go through SelectList_Int. A private
 * static Cache shared by every instance holds records under "PK_{id}" keys. Select fills it when
 * useCache is set, and the list selects fill it when addResultToCache is set. An entry stops being
 * returned once its age reaches MaxCacheAge, which comes from AutoCache when the cache registers.
 * BulkInsert packs many rows into multi-row INSERT statements and flushes each one before it nears
 * the packet limit.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
	/////////////////////// Start DB Object ///////////////////////
	[SqlName("cpc_training_intent", false, true, false)]
	public class CpcTrainingIntent : IDbCrud
	{
		/// <summary>
		/// PopRec reads these columns by index 0 to 10 in exactly this order, so adding or
		/// reordering a column means changing PopRec too, along with the copy of this list in
		/// SelectList_WithJoin.
		/// </summary>
		const string SelectFieldList = "SELECT `cpc_training_intent`.`id`, `cpc_training_intent`.`comp_code`, `cpc_training_intent`.`course_id`, `cpc_training_intent`.`mem_code`, `cpc_training_intent`.`mem_code_creator`, `cpc_training_intent`.`comment`, `cpc_training_intent`.`deleted`, `cpc_training_intent`.`dcrs3_procedure_item`, `cpc_training_intent`.`meta`, `cpc_training_intent`.`created`, `cpc_training_intent`.`updated` FROM `cpc_training_intent`";

		/// <summary>
		/// The setter is private, so Id is set only by the row constructor or by Insert from
		/// LastInsertID; an object made with the public constructor keeps 0 until it is inserted.
		/// </summary>
		[SqlName("id", true, true, false, false, true)]
		public int Id { get; private set; } // Pk. 

		[SqlName("comp_code", false, true, false)]
		public string CompCode { get; set;  }

		[SqlName("course_id", false, true, false)]
		public int CourseId { get; set;  }

		[SqlName("mem_code", false, true, false)]
		public int? MemCode { get; set;  }

		[SqlName("mem_code_creator", false, true, false)]
		public int? MemCodeCreator { get; set; }

		[SqlName("comment", false, true, false)]
		public string Comment { get; set;  }

		[SqlName("deleted", false, true, false)]
		public int Deleted { get; set;  }

		[SqlName("dcrs3_procedure_item", false, true, false)]
		public int? Dcrs3ProcedureItem { get; set;  }

		[SqlName("meta", false, true, false)]
		public string Meta { get; set;  }

		/// <summary>
		/// Neither the public constructor nor any other code here sets Created or Updated; they
		/// keep the DateTime default unless the object was read from the database.
		/// </summary>
		[SqlName("created", false, true, false, true)]
		public DateTime Created { get; set;  }

		[SqlName("updated", false, true, false, true)]
		public DateTime Updated { get; set;  }


		[DebuggerStepThrough]
		public string ToString_PrimaryKey()
		{
			return String.Format("[PK Id='{0}' ]", Id);
		}

		[DebuggerStepThrough]
		public override string ToString()
		{
			return String.Format("[CpcTrainingIntent Id='{0}' CompCode='{1}' CourseId='{2}' MemCode='{3}' MemCodeCreator='{4}' Comment='{5}' Deleted='{6}' Dcrs3ProcedureItem='{7}' Meta='{8}' ]", Id, CompCode, CourseId, MemCode, MemCodeCreator, Comment, Deleted, Dcrs3ProcedureItem, Meta);
		}

		/// <summary>
		/// Builds a row that is not yet stored; Id, Created and Updated stay at their defaults.
		/// </summary>
		[DebuggerStepThrough]
		public CpcTrainingIntent(string compCode, int courseId, int? memCode, int? memCodeCreator, string comment, int deleted, int? dcrs3ProcedureItem, string meta)
		{
			CompCode = compCode;
			CourseId = courseId;
			MemCode = memCode;
			MemCodeCreator = memCodeCreator;
			Comment = comment;
			Deleted = deleted;
			Dcrs3ProcedureItem = dcrs3ProcedureItem;
			Meta = meta;
		}


		/// <summary>
		/// Only PopRec calls this, to rebuild a record from a read row including its key and
		/// timestamps.
		/// </summary>
		[DebuggerStepThrough]
		private CpcTrainingIntent(int id, string compCode, int courseId, int? memCode, int? memCodeCreator, string comment, int deleted, int? dcrs3ProcedureItem, string meta, DateTime created, DateTime updated)
		{
			Id = id;
			CompCode = compCode;
			CourseId = courseId;
			MemCode = memCode;
			MemCodeCreator = memCodeCreator;
			Comment = comment;
			Deleted = deleted;
			Dcrs3ProcedureItem = dcrs3ProcedureItem;
			Meta = meta;
			Created = created;
			Updated = updated;
		}

		[DebuggerStepThrough]
		public string Update(ISql sql)
		{
			// The statement is built from the attributed properties and is returned after it runs
			// as well as being executed.
			string query = SqlAtt.GetUpdateQuery( this );
			sql.ExecNon(query );
			return query;
		}

		[DebuggerStepThrough]
		public string Insert(ISql sql)
		{
			return Insert(sql, SqlAtt.EInsertOption.Normal);
		}

		[DebuggerStepThrough]
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
		{
			string query = SqlAtt.GetInsertQuery(this, false, insertOption);
			sql.ExecNon(query);
			// LastInsertID is read straight after the insert so it belongs to this row; it is
			// narrowed to int.
			Id = (int)sql.LastInsertID;
			return query;
		}

		private static readonly CpcTrainingIntent.Cache _cache = new CpcTrainingIntent.Cache();


		/// <summary>
		/// For example, Select(sql, 5, true) called twice within MaxCacheAge queries the database
		/// once and serves the second call from the "PK_5" entry. When no row exists, null is
		/// stored, and Get returns null for it, so each later call queries again.
		/// </summary>
		[DebuggerStepThrough]
		public static CpcTrainingIntent Select(ISql sql, int id, bool useCache = false)
		{ 
			if (useCache == true)
			{ 
				var cacheKey = $"PK_{id}";
				var result = _cache.Get(cacheKey);
				if (result != null)
					return result;
			
				result = Select(sql, id, false);
				_cache.Set(cacheKey, result);
				return result;
			}
			string query = CpcTrainingIntent.SelectFieldList;
			// The id is passed through sql.Esc before it is concatenated into the query.
			query += " WHERE `cpc_training_intent`.`id` = " + sql.Esc(id) + "";

			using (var r = sql.Exec(query))
			{ 
				if (r.Read())
					return PopRec(r);
			}
			return null;
		}

		/// <summary>
		/// where is raw SQL placed after WHERE; a null or empty value selects every row of the
		/// table.
		/// </summary>
		[DebuggerStepThrough]
		public static List<CpcTrainingIntent> SelectList(ISql sql, string where = null, bool addResultToCache = false)
		{ 
			string query = CpcTrainingIntent.SelectFieldList;
			if (string.IsNullOrEmpty(where) == false)
                query = $"{query} WHERE {where}";
			return SelectList_Int(sql, query, addResultToCache);
		}

		[DebuggerStepThrough]
		public static List<CpcTrainingIntent> SelectList_WithJoin(ISql sql, string join, string where = null, bool addResultToCache = false)
		{
			// join is inserted verbatim after JOIN, so it must carry the joined table and its ON
			// condition.
			string query = "SELECT `cpc_training_intent`.`id`, `cpc_training_intent`.`comp_code`, `cpc_training_intent`.`course_id`, `cpc_training_intent`.`mem_code`, `cpc_training_intent`.`mem_code_creator`, `cpc_training_intent`.`comment`, `cpc_training_intent`.`deleted`, `cpc_training_intent`.`dcrs3_procedure_item`, `cpc_training_intent`.`meta`, `cpc_training_intent`.`created`, `cpc_training_intent`.`updated` FROM `cpc_training_intent` JOIN " + join + "";
			if (string.IsNullOrEmpty(where) == false)
                query = $"{query} WHERE {where}";
			return SelectList_Int(sql, query, addResultToCache);
		}

		private static List<CpcTrainingIntent> SelectList_Int(ISql sql, string query, bool addResultToCache)
		{ 
			var results = new List<CpcTrainingIntent>();
			using (var r = sql.Exec(query))
			{ 
				while (r.Read())
					results.Add(PopRec(r));
			}

			// Each row is cached under the same "PK_{id}" key Select uses, so a later Select with
			// useCache can be served from these results.
			if (addResultToCache == true)
			{ 
				foreach (var item in results)
				{
					var cacheKey = $"PK_{item.Id}";
					_cache.Set(cacheKey, item);
				}
			}

			return results;
		}

		private static CpcTrainingIntent PopRec(IRtMySqlDataReader r)
		{ 
			// The indexes match SelectFieldList. The N-suffixed readers are used for the columns
			// whose properties are nullable or are strings that may be null.
			return new CpcTrainingIntent(r.GetInt32(0), r.GetString(1), r.GetInt32(2), r.GetInt32N(3), r.GetInt32N(4), r.GetStringN(5), r.GetInt32(6), r.GetInt32N(7), r.GetStringN(8), r.GetDateTime(9), r.GetDateTime(10));
		}

		[DebuggerStepThrough]
		public static void BulkInsert(ISql sql, IEnumerable<CpcTrainingIntent> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Normal)
		{ 
			// Count() walks the sequence once before the loop walks it again; null or empty input
			// does nothing.
			if ((items == null) || (items.Count() == 0))
				return;

			StringBuilder query = new StringBuilder();
			foreach (var item in items)
			{
				// The header is written only while the builder is empty, that is at the start and
				// after each flush, so every batch sent is a complete INSERT with its rows
				// separated by ", ".
				if (query.Length == 0)
				{ 
					query.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
				}
				else 
				{ 
					query.Append(", ");
				}
				query.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

				//always split into smaller sections
				if (query.Length > SqlAtt.maxPacketSize - (1 << 10))
				{
					sql.ExecNon(query);
					query.Length = 0;
				}
			}
			if (query.Length > 0)
			{ 
				sql.ExecNon(query);
			}
		}

		/// <summary>The actual name of the table in the database. Please use this property instead of hard coding the table name.</summary> 
		public static string SqlTableName { get { return "`cpc_training_intent`"; } }

		class Cache : IAutoCache
		{
			readonly Dictionary<string, CpcTrainingIntent.CacheRec> _items = new Dictionary<string, CpcTrainingIntent.CacheRec>();

			public Cache() //called once at initial time.
			{ 
				// The single static instance registers itself with AutoCache once and takes its
				// expiry age from the value returned.
				MaxCacheAge = AutoCache.RegisterCache(this);
			}

			public IEnumerable<ICacheRec> Items
			{ 
				get
				{ 
					lock (_items)
					{ 
						// Returns a copy made under the lock, so a caller can enumerate it while
						// other threads call Set or Get; it may hold null entries left by expired
						// records.
						var items = new List<ICacheRec>(_items.Count);
						foreach (var item in _items.Values)
							items.Add(item);
						return items;
					}
				}
			}

			public TimeSpan MaxCacheAge { get; set; }

			public string CacheTableName { get { return "cpc_training_intent"; } }

			public void Flush()
			{ 
				lock (_items)
				{ 
					_items.Clear();
				}
			}

			public int Count()
			{ 
				// The count includes keys whose record Get has replaced with null after expiry.
				return _items.Count();
			}

			public CpcTrainingIntent Get(string cacheKey)
			{ 
				lock (_items)
				{ 
					if (_items.ContainsKey(cacheKey) == false)
						return null;

					var rec = _items[cacheKey];
					if (rec == null)
						return null;
					// A record younger than MaxCacheAge is returned. An older one has its entry
					// set to null, keeping the key, and null is returned so the caller reloads
					// from the database.
					if (rec.Age < MaxCacheAge)
						return rec.Item;
					_items[cacheKey] = null;
					return null;
				}
			}

			public void Set(string cacheKey, CpcTrainingIntent rec)
			{ 
				// The record is stamped with the current time before the lock is taken. Setting an
				// existing key replaces its record and so restarts its age.
				var newItem = new CpcTrainingIntent.CacheRec(cacheKey, rec);
				lock (_items)
				{ 
					if (_items.ContainsKey(cacheKey) == false)
					{ 
						_items.Add(cacheKey, newItem);
					}
					else 
					{ 
						_items[cacheKey] = newItem;
					}
				}
			}

			public override string ToString()
			{ 
				return $"[Cache tableName='{CacheTableName}' items='{_items.Count}']";
			}
		}

		class CacheRec : ICacheRec
		{ 
			public string CacheKey { get; private set; }

			public CpcTrainingIntent Item { get; private set; }

			public object ItemAsObject { get { return Item; } }

			public DateTime Created { get; private set; }

			/// <summary>
			/// Age is measured in UTC on both sides, so it is not affected by local clock changes.
			/// </summary>
			public TimeSpan Age { get { return DateTime.UtcNow - Created; } }
		 
			public CacheRec(string cacheKey, CpcTrainingIntent rec)
			{ 
				CacheKey = cacheKey;
				Item = rec;
				Created = DateTime.UtcNow;
			}

			public override string ToString()
			{
				return $"[CacheItem created='{Created.MyDt()}' key='{CacheKey}']";
			}
		}


		/// <summary>
		/// Fully qualified, backtick-quoted column names for writing the where and join strings
		/// passed to SelectList and SelectList_WithJoin.
		/// </summary>
		public static class SqlFieldNames
		{
			public static string Id { get { return "`cpc_training_intent`.`id`"; } }
			public static string CompCode { get { return "`cpc_training_intent`.`comp_code`"; } }
			public static string CourseId { get { return "`cpc_training_intent`.`course_id`"; } }
			public static string MemCode { get { return "`cpc_training_intent`.`mem_code`"; } }
			public static string MemCodeCreator { get { return "`cpc_training_intent`.`mem_code_creator`"; } }
			public static string Comment { get { return "`cpc_training_intent`.`comment`"; } }
			public static string Deleted { get { return "`cpc_training_intent`.`deleted`"; } }
			public static string Dcrs3ProcedureItem { get { return "`cpc_training_intent`.`dcrs3_procedure_item`"; } }
			public static string Meta { get { return "`cpc_training_intent`.`meta`"; } }
			public static string Created { get { return "`cpc_training_intent`.`created`"; } }
			public static string Updated { get { return "`cpc_training_intent`.`updated`"; } }
		}
	}
	/////////////////////// End DB Object ///////////////////////
}
