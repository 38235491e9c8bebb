/*
 * Maps rows of the tg_img_meta MySQL table to TgImgMeta objects and back, with enum-backed columns
 * kept as strings in the database. Reads use hand-written SELECT text whose column order must
 * match the ordinals PopRec reads, and PopRec builds each object through the private constructor.
 * Writes build their SQL from the SqlName attributes through SqlAtt and run it on the caller's
 * ISql. A private static Cache is shared by every caller in the process. It holds records under
 * keys of the form PK_{id}, is filled by Select with useCache and by list queries that ask for
 * caching, and ages entries against a MaxCacheAge returned by AutoCache when the cache registers.
 */
namespace VelvoVex.Core.DAO.Objects
{
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Diagnostics;
	using VelvoVex.Data.DataClients.Interface;
	using VelvoVex.Data.DataClients.MySqlConnector;
	using System;
	using System.Text;
	using System.Linq;

	/// <summary>
	/// One record of tg_img_meta. An object made by a public constructor has Id 0 and a default
	/// Created until Insert assigns Id from the server, while objects from queries carry every
	/// column.
	/// </summary>
	[SqlName("tg_img_meta", false, true, false, false, false)]
	public class TgImgMeta : IDbCrud
	{
		/// <summary>
		/// Column list used by SelectList. The same text is repeated inside Select and
		/// SelectList_WithJoin, and all three must keep the order PopRec reads by ordinal, from 0
		/// for id to 32 for created.
		/// </summary>
		private const string SelectFieldList = "SELECT `tg_img_meta`.`id`, `tg_img_meta`.`tg_card_img_id`, `tg_img_meta`.`tg_microlise_id`, `tg_img_meta`.`tg_postbox_id`, `tg_img_meta`.`at_chart_id`, `tg_img_meta`.`t_upload`, `tg_img_meta`.`t_read`, `tg_img_meta`.`parse_state`, `tg_img_meta`.`img_type`, `tg_img_meta`.`img_size`, `tg_img_meta`.`img_entity_code`, `tg_img_meta`.`tm_interface`, `tg_img_meta`.`device_type`, `tg_img_meta`.`device_name`, `tg_img_meta`.`device_serial`, `tg_img_meta`.`file_name`, `tg_img_meta`.`client_id`, `tg_img_meta`.`kiosk_mode`, `tg_img_meta`.`api_name`, `tg_img_meta`.`api_vendor`, `tg_img_meta`.`api_account`, `tg_img_meta`.`api_reference`, `tg_img_meta`.`upload_comp_code`, `tg_img_meta`.`upload_mem_code`, `tg_img_meta`.`upload_veh_code`, `tg_img_meta`.`ip_addr`, `tg_img_meta`.`upload_server`, `tg_img_meta`.`t_start_data`, `tg_img_meta`.`t_end_data`, `tg_img_meta`.`t_start_new_data`, `tg_img_meta`.`generation`, `tg_img_meta`.`member_state`, `tg_img_meta`.`created` FROM `tg_img_meta`";

		/// <summary>
		/// Shorter public constructor that passes null as the last argument of the full one, so
		/// MemberState starts null.
		/// </summary>
		public TgImgMeta(long? tgCardImgId, long? tgMicroliseId, long? tgPostboxId, long? atChartId, DateTime? tUpload, DateTime? tRead, EParseState parseState, EImgType imgType, int? imgSize, string imgEntityCode, ETmInterface tmInterface, EDeviceType deviceType, string deviceName, string deviceSerial, string fileName, int? clientId, bool? kioskMode, string apiName, string apiVendor, string apiAccount, string apiReference, string uploadCompCode, int? uploadMemCode, string uploadVehCode, string ipAddr, string uploadServer, DateTime? tStartData, DateTime? tEndData, DateTime? tStartNewData, byte? generation) : this(tgCardImgId, tgMicroliseId, tgPostboxId, atChartId, tUpload, tRead, parseState, imgType, imgSize, imgEntityCode, tmInterface, deviceType, deviceName, deviceSerial, fileName, clientId, kioskMode, apiName, apiVendor, apiAccount, apiReference, uploadCompCode, uploadMemCode, uploadVehCode, ipAddr, uploadServer, tStartData, tEndData, tStartNewData, generation, null)
		{}

		[DebuggerStepThrough]
		public static TgImgMeta Select_CardImgId(ISql sql, long id)
		{
			// The escaped id is appended to the clause that SelectList places after WHERE.
			string where = "tg_card_img_id = " + sql.Esc(id);
			List<TgImgMeta> recs = SelectList(sql, where, false);
			// Returns the first matching row, or null when none match. The query has no ORDER BY,
			// so if several rows share this id, the database decides which one comes first.
			return recs.Count == 0 ? null : recs[0];
		}

		/// <summary>
		/// Same lookup pattern as Select_CardImgId, keyed on tg_microlise_id.
		/// </summary>
		[DebuggerStepThrough]
		public static TgImgMeta Select_TgMicrolise(ISql sql, long id)
		{
			string where = "tg_microlise_id = " + sql.Esc(id);
			// addResultToCache is false, so these single-row lookups never fill the cache.
			List<TgImgMeta> recs = SelectList(sql, where, false);
			return recs.Count == 0 ? null : recs[0];
		}

		/// <summary>
		/// Same lookup pattern, keyed on tg_postbox_id.
		/// </summary>
		[DebuggerStepThrough]
		public static TgImgMeta Select_TgPostbox(ISql sql, long id)
		{
			string where = "tg_postbox_id = " + sql.Esc(id);
			List<TgImgMeta> recs = SelectList(sql, where, false);
			return recs.Count == 0 ? null : recs[0];
		}

		/// <summary>
		/// Same lookup pattern, keyed on at_chart_id.
		/// </summary>
		[DebuggerStepThrough]
		public static TgImgMeta Select_AtChart(ISql sql, long id)
		{
			string where = "at_chart_id = " + sql.Esc(id);
			List<TgImgMeta> recs = SelectList(sql, where, false);
			return recs.Count == 0 ? null : recs[0];
		}

		/// <summary>
		/// Primary key. Its setter is private, so it is set only from a database row or by Insert
		/// after the row is written.
		/// </summary>
		[SqlName("id", true, true, false,  false, true)]
		public long Id { get; private set; }


		[SqlName("tg_card_img_id", false, true, false,  false, false)]
		public long? TgCardImgId { get; set; }


		[SqlName("tg_microlise_id", false, true, false,  false, false)]
		public long? TgMicroliseId { get; set; }


		[SqlName("tg_postbox_id", false, true, false,  false, false)]
		public long? TgPostboxId { get; set; }


		[SqlName("at_chart_id", false, true, false,  false, false)]
		public long? AtChartId { get; set; }


		[SqlName("t_upload", false, true, false, false, false)]
		public DateTime? TUpload { get; set; }


		[SqlName("t_read", false, true, false, false, false)]
		public DateTime? TRead { get; set; }


		/// <summary>
		/// String form of ParseState mapped to the parse_state column. Reading goes through
		/// GetEnumDescription and writing through EnumExtension.Parse, so the column and the enum
		/// are one stored value.
		/// </summary>
		[SqlName("parse_state", false, true, false, false, false)]
		public string _parseState { 
			get { return ParseState.GetEnumDescription(); }
			set { ParseState = (EParseState) EnumExtension.Parse(typeof(EParseState), value); }
		}

		/// <summary>
		/// The enum the rest of the code works with. It has no SqlName, so only _parseState is
		/// mapped to a column.
		/// </summary>
		public EParseState ParseState { get; set; }


		/// <summary>
		/// String form of ImgType for the img_type column, converted the same way as _parseState.
		/// </summary>
		[SqlName("img_type", false, true, false, false, false)]
		public string _imgType { 
			get { return ImgType.GetEnumDescription(); }
			set { ImgType = (EImgType) EnumExtension.Parse(typeof(EImgType), value); }
		}

		public EImgType ImgType { get; set; }


		[SqlName("img_size", false, true, false, false, false)]
		public int? ImgSize { get; set; }


		[SqlName("img_entity_code", false, true, false, false, false)]
		public string ImgEntityCode { get; set; }


		/// <summary>
		/// String form of TmInterface for the tm_interface column, converted the same way as
		/// _parseState.
		/// </summary>
		[SqlName("tm_interface", false, true, false, false, false)]
		public string _tmInterface { 
			get { return TmInterface.GetEnumDescription(); }
			set { TmInterface = (ETmInterface) EnumExtension.Parse(typeof(ETmInterface), value); }
		}

		public ETmInterface TmInterface { get; set; }


		/// <summary>
		/// String form of DeviceType for the device_type column, converted the same way as
		/// _parseState.
		/// </summary>
		[SqlName("device_type", false, true, false, false, false)]
		public string _deviceType { 
			get { return DeviceType.GetEnumDescription(); }
			set { DeviceType = (EDeviceType) EnumExtension.Parse(typeof(EDeviceType), value); }
		}

		public EDeviceType DeviceType { get; set; }


		[SqlName("device_name", false, true, false, false, false)]
		public string DeviceName { get; set; }


		[SqlName("device_serial", false, true, false, false, false)]
		public string DeviceSerial { get; set; }


		[SqlName("file_name", false, true, false, false, false)]
		public string FileName { get; set; }


		[SqlName("client_id", false, true, false, false, false)]
		public int? ClientId { get; set; }


		[SqlName("kiosk_mode", false, true, false, false, false)]
		public bool? KioskMode { get; set; }


		[SqlName("api_name", false, true, false, false, false)]
		public string ApiName { get; set; }


		[SqlName("api_vendor", false, true, false, false, false)]
		public string ApiVendor { get; set; }


		[SqlName("api_account", false, true, false, false, false)]
		public string ApiAccount { get; set; }


		[SqlName("api_reference", false, true, false, false, false)]
		public string ApiReference { get; set; }


		[SqlName("upload_comp_code", false, true, false, false, false)]
		public string UploadCompCode { get; set; }


		[SqlName("upload_mem_code", false, true, false, false, false)]
		public int? UploadMemCode { get; set; }


		[SqlName("upload_veh_code", false, true, false, false, false)]
		public string UploadVehCode { get; set; }


		[SqlName("ip_addr", false, true, false, false, false)]
		public string IpAddr { get; set; }


		[SqlName("upload_server", false, true, false, false, false)]
		public string UploadServer { get; set; }


		[SqlName("t_start_data", false, true, false, false, false)]
		public DateTime? TStartData { get; set; }


		[SqlName("t_end_data", false, true, false, false, false)]
		public DateTime? TEndData { get; set; }


		[SqlName("t_start_new_data", false, true, false, false, false)]
		public DateTime? TStartNewData { get; set; }


		[SqlName("generation", false, true, false, false, false)]
		public byte? Generation { get; set; }


		/// <summary>
		/// Set only by the full public constructor or from a database row. The shorter constructor
		/// leaves it null.
		/// </summary>
		[SqlName("member_state", false, true, false, false, false)]
		public byte? MemberState { get; set; }


		/// <summary>
		/// Not taken by either public constructor, so a new object holds default(DateTime) here
		/// until it is read back from the table.
		/// </summary>
		[SqlName("created", false, true, false, true, false)]
		public DateTime Created { get; set; }


		[DebuggerStepThrough]
		public string ToString_PrimaryKey()
		{
			// Identifies the record by Id alone. For example, Id 7 gives [PK Id='7' ].
			return string.Format("[PK Id='{0}' ]", Id);
		}

		[DebuggerStepThrough]
		public override string ToString()
		{
			return string.Format("[TgImgMeta Id='{0}' TgCardImgId='{1}' TgMicroliseId='{2}' TgPostboxId='{3}' AtChartId='{4}' TUpload='{5}' TRead='{6}' ParseState='{7}' ImgType='{8}' ImgSize='{9}' ImgEntityCode='{10}' TmInterface='{11}' DeviceType='{12}' DeviceName='{13}' DeviceSerial='{14}' FileName='{15}' ClientId='{16}' KioskMode='{17}' ApiName='{18}' ApiVendor='{19}' ApiAccount='{20}' ApiReference='{21}' UploadCompCode='{22}' UploadMemCode='{23}' UploadVehCode='{24}' IpAddr='{25}' UploadServer='{26}' TStartData='{27}' TEndData='{28}' TStartNewData='{29}' Generation='{30}' MemberState='{31}' ]", Id, TgCardImgId, TgMicroliseId, TgPostboxId, AtChartId, TUpload.MyDt(), TRead.MyDt(), ParseState, ImgType, ImgSize, ImgEntityCode, TmInterface, DeviceType, DeviceName, DeviceSerial, FileName, ClientId, KioskMode, ApiName, ApiVendor, ApiAccount, ApiReference, UploadCompCode, UploadMemCode, UploadVehCode, IpAddr, UploadServer, TStartData.MyDt(), TEndData.MyDt(), TStartNewData.MyDt(), Generation, MemberState);
		}

		/// <summary>
		/// Full public constructor for new records. Enum arguments go straight to the enum
		/// properties, and Id and Created stay at their defaults.
		/// </summary>
		[DebuggerStepThrough]
		public TgImgMeta(long? tgCardImgId, long? tgMicroliseId, long? tgPostboxId, long? atChartId, DateTime? tUpload, DateTime? tRead, EParseState parseState, EImgType imgType, int? imgSize, string imgEntityCode, ETmInterface tmInterface, EDeviceType deviceType, string deviceName, string deviceSerial, string fileName, int? clientId, bool? kioskMode, string apiName, string apiVendor, string apiAccount, string apiReference, string uploadCompCode, int? uploadMemCode, string uploadVehCode, string ipAddr, string uploadServer, DateTime? tStartData, DateTime? tEndData, DateTime? tStartNewData, byte? generation, byte? memberState)
		{
			TgCardImgId = tgCardImgId;
			TgMicroliseId = tgMicroliseId;
			TgPostboxId = tgPostboxId;
			AtChartId = atChartId;
			TUpload = tUpload;
			TRead = tRead;
			ParseState = parseState;
			ImgType = imgType;
			ImgSize = imgSize;
			ImgEntityCode = imgEntityCode;
			TmInterface = tmInterface;
			DeviceType = deviceType;
			DeviceName = deviceName;
			DeviceSerial = deviceSerial;
			FileName = fileName;
			ClientId = clientId;
			KioskMode = kioskMode;
			ApiName = apiName;
			ApiVendor = apiVendor;
			ApiAccount = apiAccount;
			ApiReference = apiReference;
			UploadCompCode = uploadCompCode;
			UploadMemCode = uploadMemCode;
			UploadVehCode = uploadVehCode;
			IpAddr = ipAddr;
			UploadServer = uploadServer;
			TStartData = tStartData;
			TEndData = tEndData;
			TStartNewData = tStartNewData;
			Generation = generation;
			MemberState = memberState;
		}

		/// <summary>
		/// Used only by PopRec. Enum columns arrive as strings and are assigned through the
		/// underscore properties, which parse them into the enum properties.
		/// </summary>
		[DebuggerStepThrough]
		private TgImgMeta(long id, long? tgCardImgId, long? tgMicroliseId, long? tgPostboxId, long? atChartId, DateTime? tUpload, DateTime? tRead, string parseState, string imgType, int? imgSize, string imgEntityCode, string tmInterface, string deviceType, string deviceName, string deviceSerial, string fileName, int? clientId, bool? kioskMode, string apiName, string apiVendor, string apiAccount, string apiReference, string uploadCompCode, int? uploadMemCode, string uploadVehCode, string ipAddr, string uploadServer, DateTime? tStartData, DateTime? tEndData, DateTime? tStartNewData, byte? generation, byte? memberState, DateTime created)
		{
			Id = id;
			TgCardImgId = tgCardImgId;
			TgMicroliseId = tgMicroliseId;
			TgPostboxId = tgPostboxId;
			AtChartId = atChartId;
			TUpload = tUpload;
			TRead = tRead;
			_parseState = parseState;
			_imgType = imgType;
			ImgSize = imgSize;
			ImgEntityCode = imgEntityCode;
			_tmInterface = tmInterface;
			_deviceType = deviceType;
			DeviceName = deviceName;
			DeviceSerial = deviceSerial;
			FileName = fileName;
			ClientId = clientId;
			KioskMode = kioskMode;
			ApiName = apiName;
			ApiVendor = apiVendor;
			ApiAccount = apiAccount;
			ApiReference = apiReference;
			UploadCompCode = uploadCompCode;
			UploadMemCode = uploadMemCode;
			UploadVehCode = uploadVehCode;
			IpAddr = ipAddr;
			UploadServer = uploadServer;
			TStartData = tStartData;
			TEndData = tEndData;
			TStartNewData = tStartNewData;
			Generation = generation;
			MemberState = memberState;
			Created = created;
		}

		// object method
		[DebuggerStepThrough]
		public string Update(ISql sql)
		{
			// SqlAtt builds the UPDATE statement from this object's mapped properties. The text is
			// executed and then returned to the caller.
			string q = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(q);
			return q;
		}

		// object method
		[DebuggerStepThrough]
		public string Insert(ISql sql)
		{
			// Plain insert that passes EInsertOption.none.
			return Insert(sql, SqlAtt.EInsertOption.none);
		}

		// object method
		[DebuggerStepThrough]
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
		{
			string q = SqlAtt.GetInsertQuery(this, false, insertOption);
			sql.ExecNon(q);
			// LastInsertID is read right after ExecNon on the same ISql, so the key the server
			// assigned lands in Id before the query text is returned.
			Id = sql.LastInsertID;
			return q;
		}

		[DebuggerStepThrough]
		public static TgImgMeta Select(ISql sql, long id, bool useCache = false)
		{
			// With useCache, the key PK_{id} is tried first. On a miss, the method calls itself
			// with useCache false to query the table and stores the result. A missing row is
			// stored as a null Item, which Get returns as null, so the next cached call queries
			// the table again.
			if (useCache)
			{
				string key = string.Format("PK_{0}", id);
				TgImgMeta rec = _cache.Get(key);

				if (rec != null)
				{
					return rec;
				}
				else
				{
					rec = Select(sql, id, false);
					_cache.Set(key, rec);
					return rec;
				}
			}

			// Filtered on the primary key, with the escaped id appended after WHERE.
			string query = "SELECT `tg_img_meta`.`id`, `tg_img_meta`.`tg_card_img_id`, `tg_img_meta`.`tg_microlise_id`, `tg_img_meta`.`tg_postbox_id`, `tg_img_meta`.`at_chart_id`, `tg_img_meta`.`t_upload`, `tg_img_meta`.`t_read`, `tg_img_meta`.`parse_state`, `tg_img_meta`.`img_type`, `tg_img_meta`.`img_size`, `tg_img_meta`.`img_entity_code`, `tg_img_meta`.`tm_interface`, `tg_img_meta`.`device_type`, `tg_img_meta`.`device_name`, `tg_img_meta`.`device_serial`, `tg_img_meta`.`file_name`, `tg_img_meta`.`client_id`, `tg_img_meta`.`kiosk_mode`, `tg_img_meta`.`api_name`, `tg_img_meta`.`api_vendor`, `tg_img_meta`.`api_account`, `tg_img_meta`.`api_reference`, `tg_img_meta`.`upload_comp_code`, `tg_img_meta`.`upload_mem_code`, `tg_img_meta`.`upload_veh_code`, `tg_img_meta`.`ip_addr`, `tg_img_meta`.`upload_server`, `tg_img_meta`.`t_start_data`, `tg_img_meta`.`t_end_data`, `tg_img_meta`.`t_start_new_data`, `tg_img_meta`.`generation`, `tg_img_meta`.`member_state`, `tg_img_meta`.`created` FROM `tg_img_meta` WHERE `tg_img_meta`.`id` = " + sql.Esc(id) ;
			IRtMySqlDataReader r = null;

			try
			{
				// The finally block disposes the reader on every path, including the return inside
				// the try and an exception from Read or PopRec. The null check covers Exec
				// throwing before r is assigned.
				r = sql.Exec(query);

				// Only the first row is read, since the filter is on the key.
				if (r.Read())
				{
					return PopRec(r);
				}

				return null;
			}
			finally
			{
				r?.Dispose();
			}
		}

		[DebuggerStepThrough]
		public static List<TgImgMeta> SelectList(ISql sql, string where = null, bool addResultToCache = false)
		{
			// A null or empty where reads the whole table. Otherwise the text is appended
			// unchanged after WHERE, so callers escape any values themselves, as the Select_
			// methods do with sql.Esc.
			string query = SelectFieldList;

			if (!string.IsNullOrEmpty(where))
			{
				query += " WHERE " + where;
			}

			return SelectList_Int(sql, query, addResultToCache);
		}

		[DebuggerStepThrough]
		public static List<TgImgMeta> SelectList_WithJoin(ISql sql, string join, string where = null, bool addResultToCache = false)
		{
			// The caller's join text follows JOIN directly and must name the joined table and its
			// ON condition. Only tg_img_meta columns are selected, so PopRec's ordinals still line
			// up.
			string query = "SELECT `tg_img_meta`.`id`, `tg_img_meta`.`tg_card_img_id`, `tg_img_meta`.`tg_microlise_id`, `tg_img_meta`.`tg_postbox_id`, `tg_img_meta`.`at_chart_id`, `tg_img_meta`.`t_upload`, `tg_img_meta`.`t_read`, `tg_img_meta`.`parse_state`, `tg_img_meta`.`img_type`, `tg_img_meta`.`img_size`, `tg_img_meta`.`img_entity_code`, `tg_img_meta`.`tm_interface`, `tg_img_meta`.`device_type`, `tg_img_meta`.`device_name`, `tg_img_meta`.`device_serial`, `tg_img_meta`.`file_name`, `tg_img_meta`.`client_id`, `tg_img_meta`.`kiosk_mode`, `tg_img_meta`.`api_name`, `tg_img_meta`.`api_vendor`, `tg_img_meta`.`api_account`, `tg_img_meta`.`api_reference`, `tg_img_meta`.`upload_comp_code`, `tg_img_meta`.`upload_mem_code`, `tg_img_meta`.`upload_veh_code`, `tg_img_meta`.`ip_addr`, `tg_img_meta`.`upload_server`, `tg_img_meta`.`t_start_data`, `tg_img_meta`.`t_end_data`, `tg_img_meta`.`t_start_new_data`, `tg_img_meta`.`generation`, `tg_img_meta`.`member_state`, `tg_img_meta`.`created` FROM `tg_img_meta` JOIN " + join;

			if (!string.IsNullOrEmpty(where))
			{
				query += " WHERE " + where;
			}

			return SelectList_Int(sql, query, addResultToCache);
		}

		private static List<TgImgMeta> SelectList_Int(ISql sql, string query, bool addResultToCache)
		{
			// Rows are collected first and cached only after the reader is disposed, so taking the
			// cache lock never overlaps an open reader.
			List<TgImgMeta> recacheRecs = new List<TgImgMeta>();
			IRtMySqlDataReader r = null;

			try
			{
				r = sql.Exec(query);

				while (r.Read())
				{
					recacheRecs.Add(PopRec(r));
				}
			}
			finally
			{
				r?.Dispose();
			}

			if (addResultToCache)
			{
				foreach (TgImgMeta rec in recacheRecs)
				{
					// Uses the same PK_{id} key format as Select, so rows cached here serve later
					// Select calls with useCache. For example, a row with Id 42 is stored under
					// PK_42, replacing any older entry and restarting its age.
					string key = string.Format("PK_{0}", rec.Id);
					_cache.Set(key, rec);
				}
			}

			return recacheRecs;
		}

		/// <summary>
		/// One instance shared by all callers. It is created when the class is first used, and its
		/// constructor registers it with AutoCache.
		/// </summary>
		private static readonly Cache _cache = new Cache();

		private class Cache : IAutoCache
		{

			/// <summary>
			/// Maps each key to its entry. An expired entry is replaced by null rather than
			/// removed, so its key stays until Set or Flush.
			/// </summary>
			private readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();

			public Cache()
			{
				// RegisterCache takes this cache and returns the maximum age that Get compares
				// entries against.
				MaxCacheAge = AutoCache.RegisterCache(this);
			}

			public IEnumerable<ICacheRec> Items
			{
				get
				{
					// Copies the entries into a new list while holding the lock, so callers can
					// walk the snapshot without the lock. Null values left by expired entries are
					// copied as well.
					lock (_items)
					{
						List<ICacheRec> recs = new List<ICacheRec>(_items.Count);

						foreach (CacheRec ir in _items.Values)
						{
							recs.Add(ir);
						}

						return recs;
					}
				}
			}


			public TimeSpan MaxCacheAge { get; set; }

			/// <summary>
			/// Table name reported by this cache, without the backticks used in SqlTableName.
			/// </summary>
			public string CacheTableName
			{
				get { return "tg_img_meta"; }
			}


			public void Flush()
			{
				// Removes every entry under the lock. Later cached reads go back to the database.
				lock (_items)
				{
					_items.Clear();
				}
			}


			public int Count()
			{
				return _items.Count();
			}

			public TgImgMeta Get(string cacheKey)
			{
				lock (_items)
				{
					// An unknown key and a key nulled by an earlier expiry both come back as null,
					// which callers treat as a miss.
					if (!_items.ContainsKey(cacheKey)) return null;
					CacheRec res = _items[cacheKey];
					if (res == null) return null;
					// An entry is returned only while its Age is below MaxCacheAge. For example,
					// with a MaxCacheAge of 5 minutes, an entry stored 6 minutes ago is nulled out
					// and null is returned, so Select queries the table and stores a fresh entry.
					if (res.Age < MaxCacheAge)
					{
						return res.Item;
					}

					_items[cacheKey] = null;
					return null;
				}
			}


			public void Set(string cacheKey, TgImgMeta rec)
			{
				// The new entry is built outside the lock. Inside the lock it is either added
				// under a new key or written over the old entry, so its age starts over in both
				// cases.
				CacheRec res = new CacheRec(cacheKey, rec);

				lock (_items)
				{
					if (!_items.ContainsKey(cacheKey))
					{
						_items.Add(cacheKey, res);
					}
					else
					{
						_items[cacheKey] = res;
					}
				}
			}

			public override string ToString()
			{
				return $"[Cache tableName='{CacheTableName}' items='{_items.Count}']";
			}
		}

		/// <summary>
		/// Wraps one cached record with its key and the UTC time it was stored.
		/// </summary>
		private class CacheRec : ICacheRec
		{

			public string CacheKey { get; private set; }

			public TgImgMeta Item { get; private set; }

			/// <summary>
			/// Untyped view of Item for code that only knows ICacheRec.
			/// </summary>
			public object ItemAsObject {  get { return Item;  } }

			public DateTime Created { get; private set; }

			/// <summary>
			/// Created is stamped with UtcNow, so measuring against UtcNow keeps Age free of local
			/// time shifts.
			/// </summary>
			public TimeSpan Age { get { return DateTime.UtcNow - Created; } }

			public CacheRec(string cacheKey, TgImgMeta rec)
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

		[DebuggerStepThrough]
		public static void BulkInsert(ISql sql, IEnumerable<TgImgMeta> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.none)
		{
			// Null or empty input returns without touching the database. Count() walks the
			// sequence once before the main loop walks it again.
			if (items == null || items.Count() == 0)
			{
				return;
			}

			StringBuilder bld = new StringBuilder();

			foreach (TgImgMeta rec in items)
			{
				// An empty builder means either the first row or the first row after a flush, so
				// each statement sent starts with its own INSERT header and its rows are joined by
				// commas. For example, three small records become one statement of header, row1,
				// row2, row3, sent after the loop.
				if (bld.Length == 0)
				{
					bld.Append(SqlAtt.GetInsertHeader(rec, includePrimaryKey, insertOption));
				}
				else
				{
					bld.Append(", ");
				}

				bld.Append(SqlAtt.GetInsertRow(rec, includePrimaryKey));

				// Once the text exceeds 1047552 characters, the batch is executed and the builder
				// cleared, so the next record opens a new statement. The check runs after a row is
				// appended, so a sent batch can be larger than this size.
				if (bld.Length > 1047552)
				{
					sql.ExecNon(bld);
					bld.Length = 0;
				}
			}

			// Sends whatever rows remain. Unlike Insert, this method never updates the records' Id
			// values.
			if (bld.Length > 0)
			{
				sql.ExecNon(bld);
			}
		}
 
		/// <summary>
		/// Fully qualified, backticked column names for building the where and join text passed to
		/// SelectList and SelectList_WithJoin, for example by joining TgPostboxId with an escaped
		/// value.
		/// </summary>
		public static class SqlFieldNames
		{
			public static String Id
			{
				get { return "`tg_img_meta`.`id`"; }
			}
			public static String TgCardImgId
			{
				get { return "`tg_img_meta`.`tg_card_img_id`"; }
			}
			public static String TgMicroliseId
			{
				get { return "`tg_img_meta`.`tg_microlise_id`"; }
			}
			public static String TgPostboxId
			{
				get { return "`tg_img_meta`.`tg_postbox_id`"; }
			}
			public static String AtChartId
			{
				get { return "`tg_img_meta`.`at_chart_id`"; }
			}
			public static String TUpload
			{
				get { return "`tg_img_meta`.`t_upload`"; }
			}
			public static String TRead
			{
				get { return "`tg_img_meta`.`t_read`"; }
			}
			public static String ParseState
			{
				get { return "`tg_img_meta`.`parse_state`"; }
			}
			public static String ImgType
			{
				get { return "`tg_img_meta`.`img_type`"; }
			}
			public static String ImgSize
			{
				get { return "`tg_img_meta`.`img_size`"; }
			}
			public static String ImgEntityCode
			{
				get { return "`tg_img_meta`.`img_entity_code`"; }
			}
			public static String TmInterface
			{
				get { return "`tg_img_meta`.`tm_interface`"; }
			}
			public static String DeviceType
			{
				get { return "`tg_img_meta`.`device_type`"; }
			}
			public static String DeviceName
			{
				get { return "`tg_img_meta`.`device_name`"; }
			}
			public static String DeviceSerial
			{
				get { return "`tg_img_meta`.`device_serial`"; }
			}
			public static String FileName
			{
				get { return "`tg_img_meta`.`file_name`"; }
			}
			public static String ClientId
			{
				get { return "`tg_img_meta`.`client_id`"; }
			}
			public static String KioskMode
			{
				get { return "`tg_img_meta`.`kiosk_mode`"; }
			}
			public static String ApiName
			{
				get { return "`tg_img_meta`.`api_name`"; }
			}
			public static String ApiVendor
			{
				get { return "`tg_img_meta`.`api_vendor`"; }
			}
			public static String ApiAccount
			{
				get { return "`tg_img_meta`.`api_account`"; }
			}
			public static String ApiReference
			{
				get { return "`tg_img_meta`.`api_reference`"; }
			}
			public static String UploadCompCode
			{
				get { return "`tg_img_meta`.`upload_comp_code`"; }
			}
			public static String UploadMemCode
			{
				get { return "`tg_img_meta`.`upload_mem_code`"; }
			}
			public static String UploadVehCode
			{
				get { return "`tg_img_meta`.`upload_veh_code`"; }
			}
			public static String IpAddr
			{
				get { return "`tg_img_meta`.`ip_addr`"; }
			}
			public static String UploadServer
			{
				get { return "`tg_img_meta`.`upload_server`"; }
			}
			public static String TStartData
			{
				get { return "`tg_img_meta`.`t_start_data`"; }
			}
			public static String TEndData
			{
				get { return "`tg_img_meta`.`t_end_data`"; }
			}
			public static String TStartNewData
			{
				get { return "`tg_img_meta`.`t_start_new_data`"; }
			}
			public static String Generation
			{
				get { return "`tg_img_meta`.`generation`"; }
			}
			public static String MemberState
			{
				get { return "`tg_img_meta`.`member_state`"; }
			}
			public static String Created
			{
				get { return "`tg_img_meta`.`created`"; }
			}
		}
 
		/// <summary>
		/// Reads by ordinal in the order of the SELECT lists. Nullable columns use the N getters
		/// and map to nullable properties, while id, created and the four enum-backed strings use
		/// the plain getters.
		/// </summary>
		private static TgImgMeta PopRec(IRtMySqlDataReader r)
		{
			return new TgImgMeta(
				r.GetInt64(0), // 0 id
				r.GetInt64N(1), // 1 tg_card_img_id
				r.GetInt64N(2), // 2 tg_microlise_id
				r.GetInt64N(3), // 3 tg_postbox_id
				r.GetInt64N(4), // 4 at_chart_id
				r.GetDateTimeN(5), // 5 t_upload
				r.GetDateTimeN(6), // 6 t_read
				r.GetString(7), // 7 parse_state
				r.GetString(8), // 8 img_type
				r.GetInt32N(9), // 9 img_size
				r.GetStringN(10), // 10 img_entity_code
				r.GetString(11), // 11 tm_interface
				r.GetString(12), // 12 device_type
				r.GetStringN(13), // 13 device_name
				r.GetStringN(14), // 14 device_serial
				r.GetStringN(15), // 15 file_name
				r.GetInt32N(16), // 16 client_id
				r.GetBooleanN(17), // 17 kiosk_mode
				r.GetStringN(18), // 18 api_name
				r.GetStringN(19), // 19 api_vendor
				r.GetStringN(20), // 20 api_account
				r.GetStringN(21), // 21 api_reference
				r.GetStringN(22), // 22 upload_comp_code
				r.GetInt32N(23), // 23 upload_mem_code
				r.GetStringN(24), // 24 upload_veh_code
				r.GetStringN(25), // 25 ip_addr
				r.GetStringN(26), // 26 upload_server
				r.GetDateTimeN(27), // 27 t_start_data
				r.GetDateTimeN(28), // 28 t_end_data
				r.GetDateTimeN(29), // 29 t_start_new_data
				r.GetByteN(30), // 30 generation
				r.GetByteN(31), // 31 member_state
				r.GetDateTime(32) // 32 created
			);
		}

		public enum EDeviceType
		{
			[Description("scanner")]
			scanner,
			[Description("file")]
			file,
			[Description("rd_unit")]
			rdUnit,
			[Description("manual_reader")]
			manualReader,
			[Description("unknown")]
			unknown
		}

		public enum EImgType
		{
			[Description("card")]
			card,
			[Description("vu")]
			vu,
			[Description("chart")]
			chart
		}

		public enum EParseState
		{
			[Description("not")]
			not,
			[Description("ok")]
			ok,
			[Description("error")]
			error
		}

		/// <summary>
		/// Every member has its own Description, so tmClinet and tmClient are separate values with
		/// separate stored strings.
		/// </summary>
		public enum ETmInterface
		{
			[Description("tm_clinet")]
			tmClinet,
			[Description("rt_api")]
			rtApi,
			[Description("external_api")]
			externalApi,
			[Description("browser")]
			browser,
			[Description("other_device")]
			otherDevice,
			[Description("digiCentral")]
			digiCentral,
			[Description("tm_client")]
			tmClient,
			[Description("java_mac")]
			javaMac
		}

		/// <summary>
		/// Backticked table name for callers building their own SQL, matching the FROM clause used
		/// by the queries here.
		/// </summary>
		public static string SqlTableName
		{
			get { return "`tg_img_meta`"; }
		}

	}
}
