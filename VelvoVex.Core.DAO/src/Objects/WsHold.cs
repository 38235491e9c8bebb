using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
	/// <summary>
	/// 
	/// SQL TABLE NAME: ws_hold
	///
	/// <para>
	/// SQL Executable:
	/// <![CDATA[
	/// CREATE TABLE `ws_hold`
	/// (
	///   `id` int(10) unsigned NOT NULL AUTO_INCREMENT,
	///   `p` tinyint(4) NOT NULL DEFAULT '-1' COMMENT 'Timeline Priority -1: none, 0: speed, 1: rest, 2: work, 3: available',
	///   `dt_added` datetime NOT NULL COMMENT '[ws_at] tachograph PlaceOfBirth_timestamp/Date_of_birth time stamp.',
	///   `activities` mediumblob,
	///   `activities_length` int(11) NOT NULL DEFAULT '0' COMMENT 'The uncompacted length',
	///   `at_chart_rec_id` bigint(20) NOT NULL,
	///   `mem_code` int(11) NOT NULL,
	///   `site` int(11) NOT NULL DEFAULT '-1' COMMENT '[ws_ev_*] ',
	///   `infringements` mediumblob,
	///   `infringements_length` int(11) NOT NULL DEFAULT '0' COMMENT '[ws_at] The uncompacted length',
	///   `foc` tinyint(1) NOT NULL DEFAULT '0' COMMENT '[ws_at] Is this a fraud chart',
	///   `comp_code` varchar(12) NOT NULL,
	///   `rec_type` enum('chart_full','chart_pointer') NOT NULL,
	///   `dt_first_act` datetime DEFAULT NULL COMMENT 'The date of the firrst activity',
	///   `client_id` int(10) unsigned DEFAULT NULL,
	///   `fls_server` varchar(45) DEFAULT NULL COMMENT '[ws_fls] The FLS serial number',
	///   PRIMARY KEY (`id`),
	///   KEY `DtAdded` (`dt_added`),
	///   KEY `AtChartId` (`at_chart_rec_id`),
	///   KEY `P` (`p`),
	///   KEY `MemCode` (`mem_code`)
	/// ) ENGINE=InnoDB AUTO_INCREMENT=2208769 DEFAULT CHARSET=latin1;
	/// ]]>
	/// </para>
	/// </summary>
	///
	[SqlName("ws_hold",false,true,false,false,false)]
	public class WsHold: IDbCrud
	{

		/// <summary>
		/// Primary Key (10 is_autokey)Field m_Id, SQL Type:int(10) unsigned
		/// </summary>
		[SqlName("id",true,true,false,false,true)]
		public uint	Id {get;private set;}	// PK int(10) unsigned


		/// <summary>
		/// (8)Field m_p, SQL Type:tinyint(4)
		/// </summary>
		[SqlName("p",false,true,false,false,false)]
		public sbyte	P {get;set;}	// tinyint(4)


		/// <summary>
		/// (4)Field m_dtAdded, SQL Type:datetime
		/// </summary>
		[SqlName("dt_added",false,true,false,false,false)]
		public DateTime 	DtAdded {get;set;} 	// datetime


		/// <summary>
		/// (7)Field m_activities, SQL Type:mediumblob
		/// </summary>
		[SqlName("activities",false,true,false,false,false)]
		public byte[] Activities {get;set;}	// mediumblob


		/// <summary>
		/// (6)Field m_activitiesLength, SQL Type:int(11)
		/// </summary>
		[SqlName("activities_length",false,true,false,false,false)]
		public int 	ActivitiesLength {get;set;} 	// int(11)


		/// <summary>
		/// (4)Field m_atChartRecId, SQL Type:bigint(20)
		/// </summary>
		[SqlName("at_chart_rec_id",false,true,false,false,false)]
		public long	AtChartRecId {get;set;}	// bigint(20)


		/// <summary>
		/// (4)Field m_memCode, SQL Type:int(11)
		/// </summary>
		[SqlName("mem_code",false,true,false,false,false)]
		public int 	MemCode {get;set;} 	// int(11)


		/// <summary>
		/// (4)Field m_site, SQL Type:int(11)
		/// </summary>
		[SqlName("site",false,true,false,false,false)]
		public int 	Site {get;set;} 	// int(11)


		/// <summary>
		/// (14)Field m_infringements, SQL Type:mediumblob
		/// </summary>
		[SqlName("infringements",false,true,false,false,false)]
		public byte[] Infringements {get;set;}	// mediumblob


		/// <summary>
		/// (13)Field m_infringementsLength, SQL Type:int(11)
		/// </summary>
		[SqlName("infringements_length",false,true,false,false,false)]
		public int 	InfringementsLength {get;set;} 	// int(11)


		/// <summary>
		/// (9)Field m_foc, SQL Type:tinyint(1)
		/// </summary>
		[SqlName("foc",false,true,false,false,false)]
		public bool 	Foc {get;set;} 	// tinyint(1)


		/// <summary>
		/// (14)Field m_compCode, SQL Type:varchar(12)
		/// </summary>
		[SqlName("comp_code",false,true,false,false,false)]
		public string	CompCode {get;set;}	// varchar(12)


		/// <summary>
		/// (13)Field m_recType, SQL Type:enum('chart_full','chart_pointer') <para>The stored string value in enum is available by an alias"_recType"</para>
		/// </summary>
		[SqlName("rec_type",false,true,false,false,false)]
		public string 	_recType {
			get{
				return this.RecType.GetEnumDescription();
			}
			set{
				this.RecType=(ERecType)EnumExtension.Parse(typeof(ERecType), value);
			}
		}

		// Enum ERecType linked to field recType, so this is an enum version of the field:  recType <para>The SQL string value can be found by an alias"_recType"</para>
		public ERecType RecType { get; set; }

		public enum ERecType: int
		{
			/// <summary>
			/// These descriptions are the strings stored in the rec_type column and must match its
			/// enum literals exactly. The numeric values 0 and 1 are never written.
			/// </summary>
			[System.ComponentModel.Description("chart_full")]
			chartFull = 0,


			[System.ComponentModel.Description("chart_pointer")]
			chartPointer = 1,


		}



		/// <summary>
		/// (4)Field m_dtFirstAct, SQL Type:datetime
		/// </summary>
		[SqlName("dt_first_act",false,true,false,false,false)]
		public Nullable<DateTime> 	DtFirstAct {get;set;} 	// datetime


		/// <summary>
		/// (9)Field m_clientId, SQL Type:int(10) unsigned
		/// </summary>
		[SqlName("client_id",false,true,false,false,false)]
		public Nullable<uint>    	ClientId {get;set;}    // int(10) unsigned

		/// <summary>
		/// (8)Field m_flsServer, SQL Type:varchar(45)
		/// </summary>
		[SqlName("fls_server",false,true,false,false,false)]
		public string	FlsServer {get;set;}	// varchar(45)

		[DebuggerStepThrough]
		public string ToString_PrimaryKey()
		{
			return $"[PK Id='{Id}' ]";
		}
		[DebuggerStepThrough]
		public override string ToString()
		{
   			// Interpolating a byte array prints its type name rather than its contents, so the
   			// blobs show as System.Byte[].
   			return $"[WsHold Id='{Id}' P='{P}' DtAdded='{DtAdded.MyDt()}' Activities='{Activities}' ActivitiesLength='{ActivitiesLength}' AtChartRecId='{AtChartRecId}' MemCode='{MemCode}' Site='{Site}' Infringements='{Infringements}' InfringementsLength='{InfringementsLength}' Foc='{Foc}' CompCode='{CompCode}' RecType='{RecType}' DtFirstAct='{DtFirstAct.MyDt()}' ClientId='{ClientId}' FlsServer='{FlsServer}' ]";
		}

		[DebuggerStepThrough]
		public WsHold(
			sbyte				p,		// (8)
			DateTime 	dtAdded,		// (4)
			byte[]				activities,		// (7)
			int 			activitiesLength,		// (6)
			long				atChartRecId,		// (4)
			int 			memCode,		// (4)
			int 			site,		// (4)
			byte[]				infringements,		// (14)
			int 			infringementsLength,		// (13)
			bool 			foc,		// (9)
			string				compCode,		// (14)
			ERecType			recType,		// (13)
			Nullable<DateTime> 	dtFirstAct,		// (4)
			Nullable<uint>    	clientId,		// (9)
			string				flsServer		// (8)
			)
		{
			// Id is left at 0 here until Insert assigns it.
			this.P                    = p;
			this.DtAdded                       = dtAdded;
			this.Activities                    = activities;
			this.ActivitiesLength              = activitiesLength;
			this.AtChartRecId                  = atChartRecId;
			this.MemCode                       = memCode;
			this.Site                          = site;
			this.Infringements                 = infringements;
			this.InfringementsLength           = infringementsLength;
			this.Foc                           = foc;
			this.CompCode                      = compCode;
			this.RecType                       = recType;
			this.DtFirstAct                    = dtFirstAct;
			this.ClientId                      = clientId;
			this.FlsServer                     = flsServer;
		}

		/// <summary>
		/// Used only by PopRec, which supplies the stored id and the rec_type string read from the
		/// row.
		/// </summary>
		[DebuggerStepThrough]
		private WsHold(
			uint				id		,	// (10)
			sbyte				p	,		// (8)
			DateTime 	dtAdded	,		// (4)
			byte[]				activities	,		// (7)
			int 			activitiesLength	,		// (6)
			long				atChartRecId	,		// (4)
			int 			memCode	,		// (4)
			int 			site	,		// (4)
			byte[]				infringements	,		// (14)
			int 			infringementsLength	,		// (13)
			bool 			foc	,		// (9)
			string				compCode	,		// (14)
			string			recType,		// (13)
			Nullable<DateTime> 	dtFirstAct	,		// (4)
			Nullable<uint>    	clientId	,		// (9)
			string				flsServer		// (8)
			)
		{
			this.Id                    = id;
			this.P                     = p;
			this.DtAdded                        = dtAdded;
			this.Activities                     = activities;
			this.ActivitiesLength               = activitiesLength;
			this.AtChartRecId                   = atChartRecId;
			this.MemCode                        = memCode;
			this.Site                           = site;
			this.Infringements                  = infringements;
			this.InfringementsLength            = infringementsLength;
			this.Foc                            = foc;
			this.CompCode                       = compCode;
			// The database text is routed through _recType so that it is parsed into RecType.
			this._recType                       = recType;
			this.DtFirstAct                     = dtFirstAct;
			this.ClientId                       = clientId;
			this.FlsServer                      = flsServer;
		}
		[DebuggerStepThrough]
		public string Update(ISql sql)
		{
			string ret1 = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(ret1);
			// Returns the statement that was executed.
			return ret1;
		}
		[DebuggerStepThrough]
		public string Insert(ISql sql)
		{
			return Insert(sql, SqlAtt.EInsertOption.None);
		}

		[DebuggerStepThrough]
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
		{
			// The second argument leaves the primary key out, so the database assigns it.
			string ret1 = SqlAtt.GetInsertQuery(this, false, insertOption);

			sql.ExecNon(ret1);

			// This reads the id generated by the insert just run on this sql, and it is the only
			// place outside a select that sets Id.
			this.Id             = (uint)sql.LastInsertID;
			return ret1;
		}


		private static readonly Cache _cache=new Cache();
		private class Cache: IAutoCache
		{
			private readonly System.Collections.Generic.Dictionary<string, CacheRec>  _items=new System.Collections.Generic.Dictionary<string,CacheRec>();

			public Cache()
			{
				// Registering in the constructor supplies the age limit. The single static
				// instance means one registration per type.
				MaxCacheAge=AutoCache.RegisterCache(this);
			}
			public IEnumerable<ICacheRec> Items    // get/set value
			{
				get{
					lock(_items)
					{
						// Returns a copy taken under the lock, so callers can enumerate it while
						// other threads call Set or Flush. Expired entries appear in it as null.
						List<ICacheRec> ret1=new List<ICacheRec>(_items.Count);
						foreach (CacheRec rec in _items.Values) ret1.Add(rec);
						return ret1;
					}
				}
			}

			public TimeSpan MaxCacheAge    // get/set value
			{
				get; set;
			}

			public string CacheTableName    // get/set value
			{
				get{
					return "ws_hold";
				}
			}
			public void Flush()
			{
				lock(_items)
				{
					_items.Clear();
				}
			}

			public int Count()
			{
				return _items.Count();
			}
			public WsHold Get(string cacheKey)
			{
				lock(_items)
				{
					if (!_items.ContainsKey(cacheKey))
					{
						return null;
					}
					CacheRec rec=_items[cacheKey];
					if (rec==null) { return null; }
					if (rec.Age<MaxCacheAge) { return rec.Item; }

					// An expired entry is left in place as null instead of being removed, so the
					// key stays counted until the next Set or Flush, and later Gets return null
					// through the null check above.
					_items[cacheKey]=null;
					return null;
				}
			}
			public void Set(string cacheKey, WsHold rec)
			{
				CacheRec temp=new CacheRec(cacheKey, rec);
				lock(_items)
				{
					if (!_items.ContainsKey(cacheKey))
					{
						_items.Add(cacheKey, temp);
					}
					else
					{
						_items[cacheKey]=temp;
					}
				}
			}
			public override string ToString()
			{
				return $"[Cache tableName='{CacheTableName}' items='{_items.Count}']";
			}
		}
		private class CacheRec : ICacheRec
		{
			public string					CacheKey {get;private    set;}
			public WsHold Item {get;private    set;}
			public object ItemAsObject {get{return Item;}}
			public DateTime Created {get;private    set;}
			/// <summary>
			/// Created and now are both taken in UTC, so the age is unaffected by local clock
			/// changes.
			/// </summary>
			public TimeSpan Age{get{return (DateTime.UtcNow-Created);}}

			public CacheRec(string cacheKey, WsHold rec)
			{
				CacheKey	=cacheKey;
				Item		=rec;
				Created		=DateTime.UtcNow;
			}
			public override string ToString()
			{
				return $"[CacheItem created='{Created.MyDt()}' key='{CacheKey}']";
			}
		}
		[DebuggerStepThrough]
		public static WsHold Select(ISql sql, uint id, bool useCache=false)
		{
			if (useCache)
			{
				// The key format must match the one used when list results are cached, so both
				// fill the same entries. For example, id 42 gives "PK_42".
				string cacheKey=$"PK_{id}";
				WsHold ret=_cache.Get(cacheKey);
				if (ret!=null)
				{
					return ret;
				}

				ret=Select(sql, id, false);
				// When no row exists, a null item is cached under the key. Get returns that null
				// item, which callers cannot tell from a miss, so a missing id is queried again on
				// every call.
				_cache.Set(cacheKey, ret);
				return ret;
			}
			string query=SelectFieldList+$" WHERE `ws_hold`.`id` = {sql.Esc(id)}";
			using (IRtMySqlDataReader r=sql.Exec(query))
			{
				// id is the primary key, so at most one row is read.
				if (!r.Read())
				{
					return null;
				}
				return PopRec(r);
			}
		}


		[DebuggerStepThrough]
		public static List<WsHold>	SelectList(ISql sql, string where=null, bool addResultToCache=false)
		{
			string query=SelectFieldList;
			if(!string.IsNullOrEmpty(where))
			{
				// The where text is appended as given, so any values in it must already be escaped
				// by the caller.
				query+=" WHERE "+where;
			}

			return SelectList_Int(sql, query, addResultToCache);
		}
		[DebuggerStepThrough]
		public static List<WsHold>	SelectList_WithJoin(ISql sql, string join, string where=null, bool addResultToCache=false)
		{
			// The join text is appended as given, so it must carry its own table name and ON
			// condition.
			string query=SelectFieldList+" JOIN "+join;
			if(!string.IsNullOrEmpty(where))
			{
				query+=" WHERE "+where;
			}

			return SelectList_Int(sql, query, addResultToCache);
		}
		/// <summary>
		/// The column order here must match the ordinals read in PopRec (0 to 15) and the private
		/// constructor's parameter order. Reordering one without the others shifts every field.
		/// </summary>
		private const string SelectFieldList = "SELECT `ws_hold`.`id`, `ws_hold`.`p`, `ws_hold`.`dt_added`, `ws_hold`.`activities`, `ws_hold`.`activities_length`, `ws_hold`.`at_chart_rec_id`, `ws_hold`.`mem_code`, `ws_hold`.`site`, `ws_hold`.`infringements`, `ws_hold`.`infringements_length`, `ws_hold`.`foc`, `ws_hold`.`comp_code`, `ws_hold`.`rec_type`, `ws_hold`.`dt_first_act`, `ws_hold`.`client_id`, `ws_hold`.`fls_server` FROM `ws_hold`";
		private static List<WsHold>	SelectList_Int(ISql sql, string query, bool addResultToCache)
		{
			List<WsHold> ret=new List<WsHold>();

			using (IRtMySqlDataReader r=sql.Exec(query))
			{
				while (r.Read())
				{
					ret.Add(PopRec(r));
				}
			}
			if (addResultToCache)
			{
				foreach(var v in ret)
				{
					// Entries are added only after the reader is disposed, and each row replaces
					// any existing entry for its id.
					string cacheKey=$"PK_{v.Id}";
					_cache.Set(cacheKey, v);
				}
			}
			return ret;
		}

		private static WsHold PopRec(IRtMySqlDataReader r)
		{
			// Only ws_hold columns are selected, even in SelectList_WithJoin, so these ordinals
			// hold whatever table is joined.
			return new WsHold(
				r.GetUInt32(0),
				r.GetSByte(1),
				r.GetDateTime(2),
				r.GetBlob(3),
				r.GetInt32(4),
				r.GetInt64(5),
				r.GetInt32(6),
				r.GetInt32(7),
				r.GetBlob(8),
				r.GetInt32(9),
				r.GetBoolean(10),
				r.GetString(11),
				r.GetString(12),
				r.GetDateTimeN(13),
				r.GetUInt32N(14),
				r.GetString(15)
			);
		}

		[DebuggerStepThrough]
		public static void BulkInsert(ISql sql, IEnumerable<WsHold> items, bool includePrimaryKey=false, SqlAtt.EInsertOption insertOption=SqlAtt.EInsertOption.None)
		{
			// A null or empty sequence does nothing. Count() enumerates the items once before the
			// loop enumerates them again.
			if ((items==null)||(items.Count()==0))
			{
				return;
			}
			// (1 << 20) - 1024 = 1,047,552 characters. The length is checked after a row is
			// appended, so one statement can pass this by up to one row before it is sent.
			const int MaxInsertLength=SqlAtt.maxPacketSize-1024;
			System.Text.StringBuilder query=new System.Text.StringBuilder();
			foreach( var rec in items)
			{
				if (query.Length==0)
				{
					query.Append(SqlAtt.GetInsertHeader(rec, includePrimaryKey, insertOption));
				}
				else
				{
					query.Append(", ");
				}

				query.Append(SqlAtt.GetInsertRow(rec, includePrimaryKey));

				if (query.Length>MaxInsertLength)
				{
					sql.ExecNon(query);
					// Resetting the length makes the next row start a new statement with its own
					// insert header.
					query.Length=0;
				}
			}
			if (query.Length>0)
			{
				sql.ExecNon(query);
			}
		}

		/// <summary>
		/// Name of the Table as defined by the annotation in the object.
		/// </summary>
		public static string SqlTableName =>"`ws_hold`";

		/// <summary>
		/// The names are qualified with the table, so they stay unambiguous in where clauses passed
		/// to SelectList_WithJoin.
		/// </summary>
		public static class SqlFieldNames
		{

			/// <summary>
			/// Primary Key (10 is_autokey)Field m_Id, SQL Type:int(10) unsigned
			/// </summary>
			public static string Id => "`ws_hold`.`id`";	// PK int(10) unsigned


			/// <summary>
			/// (8)Field m_p, SQL Type:tinyint(4)
			/// </summary>
			public static string P => "`ws_hold`.`p`";	// tinyint(4)


			/// <summary>
			/// (4)Field m_dtAdded, SQL Type:datetime 
			/// </summary>
			public static string DtAdded => "`ws_hold`.`dt_added`"; 	// datetime


			/// <summary>
			/// (7)Field m_activities, SQL Type:mediumblob
			/// </summary>
			public static string Activities => "`ws_hold`.`activities`";	// mediumblob


			/// <summary>
			/// (6)Field m_activitiesLength, SQL Type:int(11)
			/// </summary>
			public static string ActivitiesLength => "`ws_hold`.`activities_length`"; 	// int(11)


			/// <summary>
			/// (4)Field m_atChartRecId, SQL Type:bigint(20)
			/// </summary>
			public static string AtChartRecId => "`ws_hold`.`at_chart_rec_id`";	// bigint(20)


			/// <summary>
			/// (4)Field m_memCode, SQL Type:int(11)
			/// </summary>
			public static string MemCode => "`ws_hold`.`mem_code`"; 	// int(11)


			/// <summary>
			/// (4)Field m_site, SQL Type:int(11) 
			/// </summary>
			public static string Site => "`ws_hold`.`site`"; 	// int(11)


			/// <summary>
			/// (14)Field m_infringements, SQL Type:mediumblob
			/// </summary>
			public static string Infringements => "`ws_hold`.`infringements`";	// mediumblob


			/// <summary>
			/// (13)Field m_infringementsLength, SQL Type:int(11) 
			/// </summary>
			public static string InfringementsLength => "`ws_hold`.`infringements_length`"; 	// int(11)


			/// <summary>
			/// (9)Field m_foc, SQL Type:tinyint(1)
			/// </summary>
			public static string Foc => "`ws_hold`.`foc`"; 	// tinyint(1)


			/// <summary>
			/// (14)Field m_compCode, SQL Type:varchar(12)
			/// </summary>
			public static string CompCode => "`ws_hold`.`comp_code`";	// varchar(12)


			/// <summary>
			/// (13)Field m_recType, SQL Type:enum('chart_full','chart_pointer') 
			/// </summary>
			public static string RecType => "`ws_hold`.`rec_type`";


			/// <summary>
			/// (4)Field m_dtFirstAct, SQL Type:datetime 
			/// </summary>
			public static string DtFirstAct => "`ws_hold`.`dt_first_act`"; 	// datetime


			/// <summary>
			/// (9)Field m_clientId, SQL Type:int(10) unsigned 
			/// </summary>
			public static string ClientId => "`ws_hold`.`client_id`";    // int(10) unsigned

			/// <summary>
			/// (8)Field m_flsServer, SQL Type:varchar(45) 
			/// </summary>
			public static string FlsServer => "`ws_hold`.`fls_server`";	// varchar(45)
		}

	}
}
