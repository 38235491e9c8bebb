/*
 * Maps rows of the ws_queue table to WsQueue objects and back. Instances come either from the
 * public constructor, which leaves Id and T unset, or from PopRec, which reads a row by column
 * position and passes it to the private constructor; Select, SelectList and SelectList_WithJoin
 * all go through PopRec. Insert, Update and BulkInsert hand the object to SqlAtt to build the SQL
 * and then run it on the passed ISql. Select with useCache and SelectList_Int with
 * addResultToCache share one static Cache, keyed "PK_" plus the id. Its entries are served only
 * while they are younger than the MaxCacheAge returned by AutoCache.RegisterCache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace VelvoVex.Core.DAO.Objects
{

	/// <summary>
	/// Each mapped property carries a SqlNameAttribute that names its column; Id and T are the only
	/// properties whose flag values differ from the rest.
	/// </summary>
	[SqlNameAttribute("ws_queue", false, true, false, false, false)]
	public class WsQueue: IDbCrud
	{

#region Fields

		#region Id 

		/// <summary>
		/// Primary key.
		/// </summary>
		[SqlNameAttribute("id", true, true, false, false, true)]
		public ulong Id { get; private set; }

		#endregion

		#region P 

		[SqlNameAttribute("p", false, true, false, false, false)]
		public SByte P { get; set; }

		#endregion

		#region Stage 

		/// <summary>
		/// The Description text of each member is the value written to and read from the stage
		/// column; _stage converts between that text and the enum.
		/// </summary>
		public enum EStage
		{
			[Description("pending")]
			pending,
			[Description("committed")]
			committed,
			[Description("running")]
			running,
			[Description("dead")]
			dead,
		}

		/// <summary>
		/// Column-facing form of Stage with no storage of its own: reading returns the Description
		/// of the current Stage, and writing parses the text back into EStage through
		/// EnumExtension.Parse, so both properties always show one value.
		/// </summary>
		[SqlNameAttribute("stage", false, true, false, false, false)]
		public string _stage
		{
			get { return Stage.GetEnumDescription();}
			set { Stage = (WsQueue.EStage)VelvoVex.Data.DataClients.MySqlConnector.EnumExtension.Parse(typeof(EStage), value); }
		}

		/// <summary>
		/// Holds the stage in code; it has no column attribute and reaches the database only
		/// through _stage.
		/// </summary>
		public EStage Stage { get; set; }

		#endregion

		#region T 

		/// <summary>
		/// Set only by the private constructor from column 3; an object made with the public
		/// constructor keeps the default DateTime until it is read back, and ToString leaves T out.
		/// </summary>
		[SqlNameAttribute("t", false, true, false, true, false)]
		public DateTime T { get; set; }

		#endregion

		#region PType 

		[SqlNameAttribute("p_type", false, true, false, false, false)]
		public string PType { get; set; }

		#endregion

		#region Hash 

		[SqlNameAttribute("hash", false, true, false, false, false)]
		public string Hash { get; set; }

		#endregion

		#region ImgId 

		[SqlNameAttribute("img_id", false, true, false, false, false)]
		public ulong ImgId { get; set; }

		#endregion

		#region Rrid 

		[SqlNameAttribute("rrid", false, true, false, false, false)]
		public int Rrid { get; set; }

		#endregion

		#region CompCode 

		[SqlNameAttribute("comp_code", false, true, false, false, false)]
		public string CompCode { get; set; }

		#endregion

		#region MemCode 

		[SqlNameAttribute("mem_code", false, true, false, false, false)]
		public int MemCode { get; set; }

		#endregion

		#region VehCode 

		[SqlNameAttribute("veh_code", false, true, false, false, false)]
		public string VehCode { get; set; }

		#endregion

		#region CardNo 

		[SqlNameAttribute("card_no", false, true, false, false, false)]
		public string CardNo { get; set; }

		#endregion

		#region DtStart 

		[SqlNameAttribute("dt_start", false, true, false, false, false)]
		public DateTime? DtStart { get; set; }

		#endregion

		#region TsMove 

		[SqlNameAttribute("ts_move", false, true, false, false, false)]
		public int TsMove { get; set; }

		#endregion

		#region Site 

		[SqlNameAttribute("site", false, true, false, false, false)]
		public int Site { get; set; }

		#endregion

		#region Foc 

		[SqlNameAttribute("foc", false, true, false, false, false)]
		public bool Foc { get; set; }

		#endregion

		#region DbHost 

		[SqlNameAttribute("db_host", false, true, false, false, false)]
		public string DbHost { get; set; }

		#endregion

		#region Attempt 

		[SqlNameAttribute("attempt", false, true, false, false, false)]
		public Byte Attempt { get; set; }

		#endregion

		#region ClientId 

		[SqlNameAttribute("client_id", false, true, false, false, false)]
		public int? ClientId { get; set; }

		#endregion
#endregion

#region Constructor for Primary Key

		/// <summary>
		/// Formats the key alone; Id 42 gives "[PK Id='42' ]".
		/// </summary>
		public string ToString_PrimaryKey()
		{
			return string.Format("[PK Id='{0}' ]", Id);
		}

#endregion

#region Public ToString based on all fields inc Primary Key

		public override string ToString()
		{
			// Lists every field except T; DtStart is formatted through MyDt.
			return string.Format("[WsQueue Id='{0}' P='{1}' Stage='{2}' PType='{3}' Hash='{4}' ImgId='{5}' Rrid='{6}' CompCode='{7}' MemCode='{8}' VehCode='{9}' CardNo='{10}' DtStart='{11}' TsMove='{12}' Site='{13}' Foc='{14}' DbHost='{15}' Attempt='{16}' ClientId='{17}' ]", Id, P, Stage, PType, Hash, ImgId, Rrid, CompCode, MemCode, VehCode, CardNo, DtStart.MyDt(), TsMove, Site, Foc, DbHost, Attempt, ClientId);
		}

#endregion

#region Public constructor

		/// <summary>
		///	id is automatically generated. 
		/// </summary>
		public WsQueue(SByte p, EStage stage, string pType, string hash, ulong imgId, int rrid, string compCode, int memCode, string vehCode, string cardNo, DateTime? dtStart, int tsMove, int site, bool foc, string dbHost, Byte attempt, int? clientId)
		{
			// Id stays 0 until Insert assigns it from the database.
			P = p;
			Stage = stage;
			PType = pType;
			Hash = hash;
			ImgId = imgId;
			Rrid = rrid;
			CompCode = compCode;
			MemCode = memCode;
			VehCode = vehCode;
			CardNo = cardNo;
			DtStart = dtStart;
			TsMove = tsMove;
			Site = site;
			Foc = foc;
			DbHost = dbHost;
			Attempt = attempt;
			ClientId = clientId;
		}

		/// <summary>
		/// Called only by PopRec; it takes the stage as stored text and routes it through _stage,
		/// so the enum is parsed from the column value.
		/// </summary>
		private WsQueue(ulong id, SByte p, string stage, DateTime t, string pType, string hash, ulong imgId, int rrid, string compCode, int memCode, string vehCode, string cardNo, DateTime? dtStart, int tsMove, int site, bool foc, string dbHost, Byte attempt, int? clientId)
		{
			Id = id;
			P = p;
			_stage = stage;
			T = t;
			PType = pType;
			Hash = hash;
			ImgId = imgId;
			Rrid = rrid;
			CompCode = compCode;
			MemCode = memCode;
			VehCode = vehCode;
			CardNo = cardNo;
			DtStart = dtStart;
			TsMove = tsMove;
			Site = site;
			Foc = foc;
			DbHost = dbHost;
			Attempt = attempt;
			ClientId = clientId;
		}

#endregion

#region Update

		/// <summary>
		///	Updates existing database record with non-primary key fields. Returns sql for debugging purposes.
		/// </summary>
		public string Update(ISql sql)
		{
			// SqlAtt builds the UPDATE from the attributed properties of this instance; the same
			// text is run and then returned.
			string query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);
			return query;
		}

#endregion

#region Insert

		/// <summary>
		/// All fields are inserted into new database record. Primary Key field is updated. Returns sql for debugging purposes.
		/// </summary>
		public string Insert(ISql sql)
		{
			// Delegates with EInsertOption.Normal.
			return Insert(sql, SqlAtt.EInsertOption.Normal);
		}

		/// <summary>
		/// All fields are inserted into new database record using the specified option. Primary Key field is updated. Returns sql for debugging purposes.
		/// </summary>
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
		{
			string query = SqlAtt.GetInsertQuery(this, false, insertOption);
			sql.ExecNon(query);
			// LastInsertID is read from the same ISql right after ExecNon; this and the private
			// constructor are the only places Id is set.
			Id = (ulong)(sql.LastInsertID);
			return query;
		}

#endregion

		// maintains a cache of objects retrieved with the 'useCache' param, plus objects added with the 'addResultToCache' param
		private static readonly Cache _cache = new Cache();

		// an instance of this class is created for _cache object
		private class Cache : IAutoCache
		{
			/// <summary>
			/// Maps keys such as "PK_42" to records; after expiry a key holds null instead of being
			/// removed. Items, Flush, Get and Set all lock this dictionary.
			/// </summary>
			private readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();

			public Cache()
			{
				// Registering hands this instance to AutoCache and takes back the age limit that
				// Get compares against.
				MaxCacheAge = AutoCache.RegisterCache(this);
			}

			//============== interface implementations ================//

			public IEnumerable<ICacheRec> Items
			{
				get
				{
					lock (_items)
					{
						// Copies the records into a new list while the lock is held, so callers
						// can enumerate the copy without holding the lock.
						List<ICacheRec> items = new List<ICacheRec>(_items.Count);
						foreach (CacheRec rec in _items.Values)
						{
							items.Add(rec);
						}
						return items;
					}
				}
			}

			public TimeSpan MaxCacheAge { get; set; }

			public string CacheTableName => "ws_queue";

			//============== public implementations ================//

			public void Flush()
			{
				lock (_items)
				{
					_items.Clear();
				}
			}

			public int Count()
			{
				return _items.Count();
			}

			public WsQueue Get(string cacheKey)
			{
				lock(_items)
				{
					// A missing key and a key cleared by an earlier expiry both yield null.
					if (!_items.ContainsKey(cacheKey)) return null;

					CacheRec rec = _items[cacheKey];

					if (rec == null) return null;

					// if expired then discard item
					if (rec.Age < MaxCacheAge)
					{
						// With a 5-minute limit, a record stored 4 minutes ago is returned, while
						// one stored 6 minutes ago is cleared and null is returned.
						return rec.Item;
					}

					//else remove item
					_items[cacheKey] = null;
					// The slot is set to null rather than removed, so the next Get for this key is
					// caught by the null check above.
					return null;
				}
			}

			public void Set(string cacheKey, WsQueue rec)
			{
				// The record is built before the lock is taken, and its Created time starts the
				// age that Get uses; setting an existing key replaces the record and restarts its
				// age.
				CacheRec cacheRec = new CacheRec(cacheKey, rec);

				lock(_items)
				{
					if (!_items.ContainsKey(cacheKey))
					{
						_items.Add(cacheKey, cacheRec);
					}
					else
					{
						_items[cacheKey] = cacheRec;
					}
				}
			}

			public override string ToString() => $"[Cache tableName='{CacheTableName}' items='{_items.Count}']";
		}

		// an instance of this class is created for each cache object
		private class CacheRec : ICacheRec
		{
			public string CacheKey { get; private set; }
			public WsQueue Item { get; private set; }

			//============== interface implementations ================//

			public object ItemAsObject => Item;
			public DateTime Created { get; private set; }
			/// <summary>
			/// Measured against UtcNow, the same clock used for the stamp taken in the constructor.
			/// </summary>
			public TimeSpan Age => DateTime.UtcNow - Created;

			public CacheRec(string cacheKey, WsQueue rec)
			{
				CacheKey = cacheKey;
				Item = rec;
				Created = DateTime.UtcNow;
			}

			public override string ToString() => $"[CacheItem created='{Created.MyDt()}' key='{CacheKey}']";
		}

#region SELECT methods

		public static WsQueue Select(ISql sql, ulong id, bool useCache = false)
		{

			// ============ use cache? ============== //
			if (useCache)
			{
				// The key format matches SelectList_Int, so records cached by either path are
				// shared; id 42 gives "PK_42".
				string key = $"PK_{id}";
				WsQueue rec = _cache.Get(key);
				if (rec != null)
				{
					return rec;
				}

				// On a miss, the uncached path runs and its result is stored even when it is null;
				// a stored null Item sends later cached calls for that id back to the database.
				rec = Select(sql, id, false);
				_cache.Set(key, rec);
				return rec;
			}

			// ============ normal select ============== //
			string query = "SELECT `ws_queue`.`id`, `ws_queue`.`p`, `ws_queue`.`stage`, `ws_queue`.`t`, `ws_queue`.`p_type`, `ws_queue`.`hash`, `ws_queue`.`img_id`, `ws_queue`.`rrid`, `ws_queue`.`comp_code`, `ws_queue`.`mem_code`, `ws_queue`.`veh_code`, `ws_queue`.`card_no`, `ws_queue`.`dt_start`, `ws_queue`.`ts_move`, `ws_queue`.`site`, `ws_queue`.`foc`, `ws_queue`.`db_host`, `ws_queue`.`attempt`, `ws_queue`.`client_id` FROM `ws_queue` WHERE `ws_queue`.`id` = " + sql.Esc(id);
			// Only the first row is read and mapped; when there is no row the method returns null.
			using (var r = sql.Exec(query))
			{
				if (r.Read())
					return PopRec(r);
			}
			return null;
		}

		public static List<WsQueue> SelectList(ISql sql, string where = null, bool addResultToCache = false)
		{
			// where is appended after WHERE exactly as given, so it must already be valid, escaped
			// SQL; null or empty selects the whole table.
			string query = SelectFieldList;
			if (!string.IsNullOrEmpty(where))
			{
				query += " WHERE " + where;
			}
			return SelectList_Int(sql, query, addResultToCache);
		}

		public static List<WsQueue> SelectList_WithJoin(ISql sql, string join, string where = null, bool addResultToCache = false)
		{
			// The join text follows JOIN exactly as given; the columns stay qualified with
			// ws_queue, so only this table's fields are mapped.
			string query = "SELECT `ws_queue`.`id`, `ws_queue`.`p`, `ws_queue`.`stage`, `ws_queue`.`t`, `ws_queue`.`p_type`, `ws_queue`.`hash`, `ws_queue`.`img_id`, `ws_queue`.`rrid`, `ws_queue`.`comp_code`, `ws_queue`.`mem_code`, `ws_queue`.`veh_code`, `ws_queue`.`card_no`, `ws_queue`.`dt_start`, `ws_queue`.`ts_move`, `ws_queue`.`site`, `ws_queue`.`foc`, `ws_queue`.`db_host`, `ws_queue`.`attempt`, `ws_queue`.`client_id` FROM `ws_queue` JOIN " + join;
			if (!string.IsNullOrEmpty(where))
			{
				query += " WHERE " + where;
			}
			return SelectList_Int(sql, query, addResultToCache);
		}

		private static List<WsQueue> SelectList_Int(ISql sql, string query, bool addResultToCache)
		{
			var items = new List<WsQueue>();
			// All rows are read and the reader is disposed before any caching happens.
			using (var r = sql.Exec(query))
			{
				while (r.Read())
				{
					items.Add(PopRec(r));
				}
			}

			// ========== do we want to add the result to the cache object? ============ //
			if (addResultToCache)
			{
				foreach (WsQueue item in items)
				{
					// Each result overwrites any cached record under the same key and restarts its
					// age.
					string key = $"PK_{item.Id}";
					_cache.Set(key, item);
				}
			}

			return items;
		}

		private static WsQueue PopRec(IRtMySqlDataReader r)
		{
			// Ordinals 0 to 18 must follow the column order of SelectFieldList and the two inline
			// SELECT strings; dt_start and client_id use the nullable getters.
			return new WsQueue(r.GetUInt64(0), r.GetSByte(1), r.GetString(2), r.GetDateTime(3), r.GetString(4), r.GetString(5), r.GetUInt64(6), r.GetInt32(7), r.GetString(8), r.GetInt32(9), r.GetString(10), r.GetString(11), r.GetDateTimeN(12), r.GetInt32(13), r.GetInt32(14), r.GetBoolean(15), r.GetString(16), r.GetByte(17), r.GetInt32N(18));
		}

		public static string SqlTableName => "`ws_queue`";

		/// <summary>
		/// Used by SelectList; SelectList_WithJoin appends JOIN to the same column list written out
		/// inline.
		/// </summary>
		private const string SelectFieldList = "SELECT `ws_queue`.`id`, `ws_queue`.`p`, `ws_queue`.`stage`, `ws_queue`.`t`, `ws_queue`.`p_type`, `ws_queue`.`hash`, `ws_queue`.`img_id`, `ws_queue`.`rrid`, `ws_queue`.`comp_code`, `ws_queue`.`mem_code`, `ws_queue`.`veh_code`, `ws_queue`.`card_no`, `ws_queue`.`dt_start`, `ws_queue`.`ts_move`, `ws_queue`.`site`, `ws_queue`.`foc`, `ws_queue`.`db_host`, `ws_queue`.`attempt`, `ws_queue`.`client_id` FROM `ws_queue`";

		/// <summary>
		/// Qualified, quoted column names for building the where or join clauses passed to
		/// SelectList and SelectList_WithJoin.
		/// </summary>
		public static class SqlFieldNames
		{
			public static string Id => "`ws_queue`.`id`";
			public static string P => "`ws_queue`.`p`";
			public static string Stage => "`ws_queue`.`stage`";
			public static string T => "`ws_queue`.`t`";
			public static string PType => "`ws_queue`.`p_type`";
			public static string Hash => "`ws_queue`.`hash`";
			public static string ImgId => "`ws_queue`.`img_id`";
			public static string Rrid => "`ws_queue`.`rrid`";
			public static string CompCode => "`ws_queue`.`comp_code`";
			public static string MemCode => "`ws_queue`.`mem_code`";
			public static string VehCode => "`ws_queue`.`veh_code`";
			public static string CardNo => "`ws_queue`.`card_no`";
			public static string DtStart => "`ws_queue`.`dt_start`";
			public static string TsMove => "`ws_queue`.`ts_move`";
			public static string Site => "`ws_queue`.`site`";
			public static string Foc => "`ws_queue`.`foc`";
			public static string DbHost => "`ws_queue`.`db_host`";
			public static string Attempt => "`ws_queue`.`attempt`";
			public static string ClientId => "`ws_queue`.`client_id`";
		}
#endregion

#region BulkInsert

		/// <summary>
		/// Bulk insert records. Only fields that are non-autoincrement and non primary key are included. Use a connection that uses CLIENT_MULTI_STATEMENTS when inserting large number of records.
		/// </summary>
		public static void BulkInsert(ISql sql, IEnumerable<WsQueue> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Normal)
		{
			// Count() enumerates items once before the loop enumerates them again.
			if (items == null || items.Count() == 0) return;

			StringBuilder query = new StringBuilder();
			foreach (WsQueue rec in items)
			{
				// An empty builder marks the start of a batch, so the first record of each batch
				// writes the INSERT header and every later record writes a comma and then its row.
				if (query.Length == 0)
				{
					query.Append(SqlAtt.GetInsertHeader(rec, includePrimaryKey, insertOption));
				}
				else
				{
					query.Append(", ");
				}
				query.Append(SqlAtt.GetInsertRow(rec, includePrimaryKey));

				// After a row is appended, a batch longer than 1,047,552 characters (1,024 short
				// of 1,048,576) is run and the builder is cleared, so the next record opens a new
				// statement.
				if (query.Length > 1047552)
				{
					sql.ExecNon(query);
					query.Length = 0;
				}
			}

			// Runs the last, partly filled batch.
			if (query.Length > 0)
			{
				sql.ExecNon(query);
			}
		}

#endregion

	}
}
