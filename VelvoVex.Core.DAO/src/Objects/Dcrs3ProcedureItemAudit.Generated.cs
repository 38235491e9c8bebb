using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
#nullable enable
namespace VelvoVex.Core.DAO.Objects
{
    using EOpenState = VelvoVex.Core.DAO.Objects.EDcrs3OpenState;
	/// <summary>
	/// Generated class that represents records in the "dcrs3_procedure_item_audit" SQL table
	/// </summary>
	[SqlName("dcrs3_procedure_item_audit")]
	public class Dcrs3ProcedureItemAudit : IDbCrud
	{
		/// <summary>
		/// The SQL table name, plus formatting appropriate for using directly in a SELECT Query
		/// </summary>
		public static string SqlTableName => "`dcrs3_procedure_item_audit`";
		/// <summary>
		/// A static list of strings that represent SQL field names with SQL formatting for use directly in SELECT queries
		/// </summary>
		public static class SqlFieldNames
		{
			/// <summary>
			/// SQL Field Name for "id" in "dcrs3_procedure_item_audit" Table
			/// </summary>
			public static string Id => "`dcrs3_procedure_item_audit`.`id`";

			/// <summary>
			/// SQL Field Name for "t" in "dcrs3_procedure_item_audit" Table
			/// </summary>
			public static string T => "`dcrs3_procedure_item_audit`.`t`";

			/// <summary>
			/// SQL Field Name for "dml" in "dcrs3_procedure_item_audit" Table
			/// </summary>
			public static string Dml => "`dcrs3_procedure_item_audit`.`dml`";

			/// <summary>
			/// SQL Field Name for "lnk_id" in "dcrs3_procedure_item_audit" Table
			/// </summary>
			public static string LnkId => "`dcrs3_procedure_item_audit`.`lnk_id`";

			/// <summary>
			/// SQL Field Name for "procedure_id" in "dcrs3_procedure_item_audit" Table
			/// </summary>
			public static string ProcedureId => "`dcrs3_procedure_item_audit`.`procedure_id`";

			/// <summary>
			/// SQL Field Name for "procedure_template_id" in "dcrs3_procedure_item_audit" Table
			/// </summary>
			public static string ProcedureTemplateId => "`dcrs3_procedure_item_audit`.`procedure_template_id`";

			/// <summary>
			/// SQL Field Name for "profile_id" in "dcrs3_procedure_item_audit" Table
			/// </summary>
			public static string ProfileId => "`dcrs3_procedure_item_audit`.`profile_id`";

			/// <summary>
			/// SQL Field Name for "mem_code" in "dcrs3_procedure_item_audit" Table
			/// </summary>
			public static string MemCode => "`dcrs3_procedure_item_audit`.`mem_code`";

			/// <summary>
			/// SQL Field Name for "comp_code" in "dcrs3_procedure_item_audit" Table
			/// </summary>
			public static string CompCode => "`dcrs3_procedure_item_audit`.`comp_code`";

			/// <summary>
			/// SQL Field Name for "site_no" in "dcrs3_procedure_item_audit" Table
			/// </summary>
			public static string SiteNo => "`dcrs3_procedure_item_audit`.`site_no`";

			/// <summary>
			/// SQL Field Name for "t_level_up" in "dcrs3_procedure_item_audit" Table
			/// </summary>
			public static string TLevelUp => "`dcrs3_procedure_item_audit`.`t_level_up`";

			/// <summary>
			/// SQL Field Name for "level_now" in "dcrs3_procedure_item_audit" Table
			/// </summary>
			public static string LevelNow => "`dcrs3_procedure_item_audit`.`level_now`";

			/// <summary>
			/// SQL Field Name for "descript" in "dcrs3_procedure_item_audit" Table
			/// </summary>
			public static string Descript => "`dcrs3_procedure_item_audit`.`descript`";

			/// <summary>
			/// SQL Field Name for "proc_type" in "dcrs3_procedure_item_audit" Table
			/// </summary>
			public static string ProcType => "`dcrs3_procedure_item_audit`.`proc_type`";

			/// <summary>
			/// SQL Field Name for "train_intent" in "dcrs3_procedure_item_audit" Table
			/// </summary>
			public static string TrainIntent => "`dcrs3_procedure_item_audit`.`train_intent`";

			/// <summary>
			/// SQL Field Name for "train_schedule" in "dcrs3_procedure_item_audit" Table
			/// </summary>
			public static string TrainSchedule => "`dcrs3_procedure_item_audit`.`train_schedule`";

			/// <summary>
			/// SQL Field Name for "proc_completed" in "dcrs3_procedure_item_audit" Table
			/// </summary>
			public static string ProcCompleted => "`dcrs3_procedure_item_audit`.`proc_completed`";

			/// <summary>
			/// SQL Field Name for "proc_completed_comment" in "dcrs3_procedure_item_audit" Table
			/// </summary>
			public static string ProcCompletedComment => "`dcrs3_procedure_item_audit`.`proc_completed_comment`";

			/// <summary>
			/// SQL Field Name for "proc_completed_member" in "dcrs3_procedure_item_audit" Table
			/// </summary>
			public static string ProcCompletedMember => "`dcrs3_procedure_item_audit`.`proc_completed_member`";

			/// <summary>
			/// SQL Field Name for "open_state" in "dcrs3_procedure_item_audit" Table
			/// </summary>
			public static string OpenState => "`dcrs3_procedure_item_audit`.`open_state`";

			/// <summary>
			/// SQL Field Name for "redundant" in "dcrs3_procedure_item_audit" Table
			/// </summary>
			public static string Redundant => "`dcrs3_procedure_item_audit`.`redundant`";

			/// <summary>
			/// SQL Field Name for "incident_ref" in "dcrs3_procedure_item_audit" Table
			/// </summary>
			public static string IncidentRef => "`dcrs3_procedure_item_audit`.`incident_ref`";

			/// <summary>
			/// SQL Field Name for "action_id" in "dcrs3_procedure_item_audit" Table
			/// </summary>
			public static string ActionId => "`dcrs3_procedure_item_audit`.`action_id`";
		}
		/// <summary>
		/// The column order here must match the ordinals read in PopRec (0 to 22) and the parameter
		/// order of the private constructor. The single-row query in Select repeats this list, so
		/// adding or moving a column means changing all four places together.
		/// </summary>
		const string SelectFieldList = "SELECT `dcrs3_procedure_item_audit`.`id`, `dcrs3_procedure_item_audit`.`t`, `dcrs3_procedure_item_audit`.`dml`, `dcrs3_procedure_item_audit`.`lnk_id`, `dcrs3_procedure_item_audit`.`procedure_id`, `dcrs3_procedure_item_audit`.`procedure_template_id`, `dcrs3_procedure_item_audit`.`profile_id`, `dcrs3_procedure_item_audit`.`mem_code`, `dcrs3_procedure_item_audit`.`comp_code`, `dcrs3_procedure_item_audit`.`site_no`, `dcrs3_procedure_item_audit`.`t_level_up`, `dcrs3_procedure_item_audit`.`level_now`, `dcrs3_procedure_item_audit`.`descript`, `dcrs3_procedure_item_audit`.`proc_type`, `dcrs3_procedure_item_audit`.`train_intent`, `dcrs3_procedure_item_audit`.`train_schedule`, `dcrs3_procedure_item_audit`.`proc_completed`, `dcrs3_procedure_item_audit`.`proc_completed_comment`, `dcrs3_procedure_item_audit`.`proc_completed_member`, `dcrs3_procedure_item_audit`.`open_state`, `dcrs3_procedure_item_audit`.`redundant`, `dcrs3_procedure_item_audit`.`incident_ref`, `dcrs3_procedure_item_audit`.`action_id` FROM `dcrs3_procedure_item_audit`";

		/// <summary>
		/// Precursor to DataClient that cashes records read from the database and responds to changes in cast of database updates for specific records.
		/// </summary>
		static readonly Cache _cache = new Cache();

		/// <summary>
		/// Precursor to DataClient that cashes records read from the database and responds to changes in cast of database updates for specific records.
		/// </summary>
		class Cache : IAutoCache
		{
			private readonly Dictionary<string, CacheRec?> _items = new Dictionary<string, CacheRec?>();
			public Cache()
			{
				// The age limit is whatever AutoCache.RegisterCache returns when this cache is
				// registered. The public setter allows it to be changed later.
				MaxCacheAge = AutoCache.RegisterCache(this);
			}
			/// <summary>
			/// The values are copied into a new list under the lock, so callers can enumerate the
			/// result without holding the lock. Null slots left by expiry are copied as they are.
			/// </summary>
			public IEnumerable<ICacheRec> Items { get { lock (_items) { List<ICacheRec> items = new List<ICacheRec>(_items.Count); foreach (var item in _items.Values) { items.Add(item!); } return items; } } }
			public TimeSpan MaxCacheAge { get; set; }
			public string CacheTableName => "dcrs3_procedure_item_audit";
			public void Flush() { lock (_items) { _items.Clear(); } }

			public int Count()
			{
				return _items.Count();
			}

			public Dcrs3ProcedureItemAudit? Get(string cacheKey)
			{
				lock (_items)
				{
					// A missing key, a slot already nulled, and an expired entry all return null,
					// so the caller sees every case as a miss. A record stored with a null item,
					// as Select does when no row matched, also comes back null, so that id is
					// queried again on each cached lookup.
					if (_items.ContainsKey(cacheKey) == false) return null;
					CacheRec? cachrRec = _items[cacheKey];
					if (cachrRec == null) return null;
					// Freshness is compared against MaxCacheAge at read time. Nothing evicts
					// entries in the background within this class.
					if (cachrRec.Age < MaxCacheAge)
					{
						return cachrRec.Item;
					}
					// An expired entry is set to null, not removed. The key stays in the
					// dictionary, Count still includes it, and Items returns a null for it until
					// Set stores a new record under that key.
					_items[cacheKey] = null;
				}
				return null;
			}

			public void Set(string cacheKey, Dcrs3ProcedureItemAudit? rec)
			{
				// The record's creation time is taken here, before the lock is acquired, so its
				// age starts counting from this point.
				CacheRec cachrRec = new CacheRec(cacheKey, rec);
				lock (_items)
				{
					if (_items.ContainsKey(cacheKey) == false)
					{
						_items.Add(cacheKey, cachrRec);
					}
					else
					{
						// Replacing an entry installs a new CacheRec, which restarts its age from
						// this moment.
						_items[cacheKey] = cachrRec;
					}
				}
			}

			public override string ToString()
			{
				return $"[Cache tableName='{CacheTableName}' items='{_items.Count}']";
			}
		}

		/// <summary>
		/// Internal class used to store an object of this class in the _cache (Precursor to DataClient)
		/// </summary>
		class CacheRec : ICacheRec
		{
			public string CacheKey { get; private set; }
			public Dcrs3ProcedureItemAudit? Item { get; private set; }
			public object? ItemAsObject => Item;
			public DateTime Created { get; private set; }
			/// <summary>
			/// Age is measured with UtcNow on both sides, so local time-zone or daylight-saving
			/// changes do not shift it.
			/// </summary>
			public TimeSpan Age => DateTime.UtcNow - Created;
			public CacheRec(string cacheKey, Dcrs3ProcedureItemAudit? rec)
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
		/// The proc_type column holds the enum's description text. The getter writes that text, and
		/// the setter parses it back into the enum. Both directions have to agree for a value to
		/// round-trip.
		/// </summary>
		[SqlName("proc_type")]
		public string _procType { get => ProcType.GetEnumDescription(); set => ProcType = (EDcrs3ProcType)EnumExtension.Parse(typeof(EDcrs3ProcType), value); }
		public EDcrs3ProcType ProcType { get; set; }
		/// <summary>
		/// Creates an new member of the Dcrs3ProcedureItemAudit class.
		/// </summary>
		/// <param name="dml">
		/// No format specified for dml
		/// </param>
		/// <param name="lnkId">
		/// No format specified for lnk_id
		/// </param>
		/// <param name="procedureId">
		/// No format specified for procedure_id
		/// </param>
		/// <param name="procedureTemplateId">
		/// No format specified for procedure_template_id
		/// </param>
		/// <param name="profileId">
		/// No format specified for profile_id
		/// </param>
		/// <param name="memCode">
		/// No format specified for mem_code
		/// </param>
		/// <param name="compCode">
		/// No format specified for comp_code
		/// </param>
		/// <param name="siteNo">
		/// No format specified for site_no
		/// </param>
		/// <param name="tLevelUp">
		/// No format specified for t_level_up
		/// </param>
		/// <param name="levelNow">
		/// No format specified for level_now
		/// </param>
		/// <param name="descript">
		/// No format specified for descript
		/// </param>
		/// <param name="procType">
		/// No format specified for proc_type
		/// </param>
		/// <param name="trainIntent">
		/// No format specified for train_intent
		/// </param>
		/// <param name="trainSchedule">
		/// No format specified for train_schedule
		/// </param>
		/// <param name="procCompleted">
		/// No format specified for proc_completed
		/// </param>
		/// <param name="procCompletedComment">
		/// No format specified for proc_completed_comment
		/// </param>
		/// <param name="procCompletedMember">
		/// No format specified for proc_completed_member
		/// </param>
		/// <param name="openState">
		/// No format specified for open_state
		/// </param>
		/// <param name="redundant">
		/// No format specified for redundant
		/// </param>
		/// <param name="incidentRef">
		/// No format specified for incident_ref
		/// </param>
		/// <param name="actionId">
		/// No format specified for action_id
		/// </param>
		public Dcrs3ProcedureItemAudit(EDml dml, int lnkId, int procedureId, int procedureTemplateId, int profileId, int memCode, string compCode, int siteNo, DateTime tLevelUp, decimal levelNow, string descript, EDcrs3ProcType procType, int? trainIntent, int? trainSchedule, DateTime? procCompleted, string? procCompletedComment, int? procCompletedMember, EOpenState openState, bool redundant, string incidentRef, int? actionId)
		{
			// This constructor sets neither Id nor T, so Id stays 0 until Insert assigns it from
			// the database.
			this.Dml = dml;
			this.LnkId = lnkId;
			this.ProcedureId = procedureId;
			this.ProcedureTemplateId = procedureTemplateId;
			this.ProfileId = profileId;
			this.MemCode = memCode;
			this.CompCode = compCode;
			this.SiteNo = siteNo;
			this.TLevelUp = tLevelUp;
			this.LevelNow = levelNow;
			this.Descript = descript;
			this.ProcType = procType;
			this.TrainIntent = trainIntent;
			this.TrainSchedule = trainSchedule;
			this.ProcCompleted = procCompleted;
			this.ProcCompletedComment = procCompletedComment;
			this.ProcCompletedMember = procCompletedMember;
			this.OpenState = openState;
			this.Redundant = redundant;
			this.IncidentRef = incidentRef;
			this.ActionId = actionId;
		}
		/// <summary>
		/// This is a private contructor, which is used internally to create an object of this class as the result of an SQL query on the underlying table.
		/// </summary>
		/// <param name="id">
		/// No format specified for id
		/// </param>
		/// <param name="t">
		/// No format specified for t
		/// </param>
		/// <param name="dml">
		/// No format specified for dml
		/// </param>
		/// <param name="lnkId">
		/// No format specified for lnk_id
		/// </param>
		/// <param name="procedureId">
		/// No format specified for procedure_id
		/// </param>
		/// <param name="procedureTemplateId">
		/// No format specified for procedure_template_id
		/// </param>
		/// <param name="profileId">
		/// No format specified for profile_id
		/// </param>
		/// <param name="memCode">
		/// No format specified for mem_code
		/// </param>
		/// <param name="compCode">
		/// No format specified for comp_code
		/// </param>
		/// <param name="siteNo">
		/// No format specified for site_no
		/// </param>
		/// <param name="tLevelUp">
		/// No format specified for t_level_up
		/// </param>
		/// <param name="levelNow">
		/// No format specified for level_now
		/// </param>
		/// <param name="descript">
		/// No format specified for descript
		/// </param>
		/// <param name="procType">
		/// No format specified for proc_type
		/// </param>
		/// <param name="trainIntent">
		/// No format specified for train_intent
		/// </param>
		/// <param name="trainSchedule">
		/// No format specified for train_schedule
		/// </param>
		/// <param name="procCompleted">
		/// No format specified for proc_completed
		/// </param>
		/// <param name="procCompletedComment">
		/// No format specified for proc_completed_comment
		/// </param>
		/// <param name="procCompletedMember">
		/// No format specified for proc_completed_member
		/// </param>
		/// <param name="openState">
		/// No format specified for open_state
		/// </param>
		/// <param name="redundant">
		/// No format specified for redundant
		/// </param>
		/// <param name="incidentRef">
		/// No format specified for incident_ref
		/// </param>
		/// <param name="actionId">
		/// No format specified for action_id
		/// </param>
		Dcrs3ProcedureItemAudit(int id, DateTime t, string dml, int lnkId, int procedureId, int procedureTemplateId, int profileId, int memCode, string compCode, int siteNo, DateTime tLevelUp, decimal levelNow, string descript, string procType, int? trainIntent, int? trainSchedule, DateTime? procCompleted, string? procCompletedComment, int? procCompletedMember, string openState, bool redundant, string incidentRef, int? actionId)
		{
			// Id and T are set only on this database-read path.
			this.Id = id;
			this.T = t;
			// Assigning through the string-backed property parses the stored text into the Dml
			// enum here, so a stored value that cannot be parsed surfaces during row loading.
			this._dml = dml;
			this.LnkId = lnkId;
			this.ProcedureId = procedureId;
			this.ProcedureTemplateId = procedureTemplateId;
			this.ProfileId = profileId;
			this.MemCode = memCode;
			this.CompCode = compCode;
			this.SiteNo = siteNo;
			this.TLevelUp = tLevelUp;
			this.LevelNow = levelNow;
			this.Descript = descript;
			this._procType = procType;
			this.TrainIntent = trainIntent;
			this.TrainSchedule = trainSchedule;
			this.ProcCompleted = procCompleted;
			this.ProcCompletedComment = procCompletedComment;
			this.ProcCompletedMember = procCompletedMember;
			this._openState = openState;
			this.Redundant = redundant;
			this.IncidentRef = incidentRef;
			this.ActionId = actionId;
		}
		/// <summary>
		/// No description in database schema for id
		/// </summary>
		[SqlName("id", true, true, false, false, true)]
		public int Id { get; private set; }

		/// <summary>
		/// No description in database schema for t
		/// </summary>
		[SqlName("t", false, true, false, true, false)]
		public DateTime T { get; set; }

		/// <summary>
		/// The dml column is stored as the enum's description text, in the same way as proc_type.
		/// </summary>
		[SqlName("dml")]
		public string _dml { get => Dml.GetEnumDescription(); set => Dml = (EDml)EnumExtension.Parse(typeof(EDml), value); }
		public EDml Dml { get; set; }
		/// <summary>
		/// No description in database schema for lnk_id
		/// </summary>
		[SqlName("lnk_id")]
		public int LnkId { get; set; }

		/// <summary>
		/// No description in database schema for procedure_id
		/// </summary>
		[SqlName("procedure_id")]
		public int ProcedureId { get; set; }

		/// <summary>
		/// No description in database schema for procedure_template_id
		/// </summary>
		[SqlName("procedure_template_id")]
		public int ProcedureTemplateId { get; set; }

		/// <summary>
		/// No description in database schema for profile_id
		/// </summary>
		[SqlName("profile_id")]
		public int ProfileId { get; set; }

		/// <summary>
		/// No description in database schema for mem_code
		/// </summary>
		[SqlName("mem_code")]
		public int MemCode { get; set; }

		/// <summary>
		/// No description in database schema for comp_code
		/// </summary>
		[SqlName("comp_code")]
		public string CompCode { get; set; }

		/// <summary>
		/// No description in database schema for site_no
		/// </summary>
		[SqlName("site_no")]
		public int SiteNo { get; set; }

		/// <summary>
		/// No description in database schema for t_level_up
		/// </summary>
		[SqlName("t_level_up")]
		public DateTime TLevelUp { get; set; }

		/// <summary>
		/// No description in database schema for level_now
		/// </summary>
		[SqlName("level_now")]
		public decimal LevelNow { get; set; }

		/// <summary>
		/// No description in database schema for descript
		/// </summary>
		[SqlName("descript")]
		public string Descript { get; set; }

		/// <summary>
		/// No description in database schema for train_intent
		/// </summary>
		[SqlName("train_intent")]
		public int? TrainIntent { get; set; }

		/// <summary>
		/// No description in database schema for train_schedule
		/// </summary>
		[SqlName("train_schedule")]
		public int? TrainSchedule { get; set; }

		/// <summary>
		/// No description in database schema for proc_completed
		/// </summary>
		[SqlName("proc_completed")]
		public DateTime? ProcCompleted { get; set; }

		/// <summary>
		/// No description in database schema for proc_completed_comment
		/// </summary>
		[SqlName("proc_completed_comment")]
		public string? ProcCompletedComment { get; set; }

		/// <summary>
		/// No description in database schema for proc_completed_member
		/// </summary>
		[SqlName("proc_completed_member")]
		public int? ProcCompletedMember { get; set; }

		/// <summary>
		/// The open_state column is stored as the enum's description text, in the same way as
		/// proc_type.
		/// </summary>
		[SqlName("open_state")]
		public string _openState { get => OpenState.GetEnumDescription(); set => OpenState = (EOpenState)EnumExtension.Parse(typeof(EOpenState), value); }
		public EOpenState OpenState { get; set; }
		/// <summary>
		/// No description in database schema for redundant
		/// </summary>
		[SqlName("redundant")]
		public bool Redundant { get; set; }

		/// <summary>
		/// No description in database schema for incident_ref
		/// </summary>
		[SqlName("incident_ref")]
		public string IncidentRef { get; set; }

		/// <summary>
		/// No description in database schema for action_id
		/// </summary>
		[SqlName("action_id")]
		public int? ActionId { get; set; }

		/// <summary>
		/// This routine is used to create a formated string describing the members of this class. It is suitable for primary key RtCache Key
		/// </summary>
		public string ToString_PrimaryKey()
		{
			// The output here has a different format from the "PK_{id}" keys used by the record
			// cache. For example, Id 42 gives "[PK Id='42' ]".
			return $"[PK Id='{Id}' ]";
		}

		/// <summary>
		/// Routine to create a formated string of the contents of this object.
		/// </summary>
		public override string ToString()
		{
			return $"[Dcrs3ProcedureItemAudit Id='{Id}' Dml='{Dml}' LnkId='{LnkId}' ProcedureId='{ProcedureId}' ProcedureTemplateId='{ProcedureTemplateId}' ProfileId='{ProfileId}' MemCode='{MemCode}' CompCode='{CompCode}' SiteNo='{SiteNo}' TLevelUp='{TLevelUp.MyDt()}' LevelNow='{LevelNow}' Descript='{Descript}' ProcType='{ProcType}' TrainIntent='{TrainIntent}' TrainSchedule='{TrainSchedule}' ProcCompleted='{ProcCompleted.MyDt()}' ProcCompletedComment='{ProcCompletedComment}' ProcCompletedMember='{ProcCompletedMember}' OpenState='{OpenState}' Redundant='{Redundant}' IncidentRef='{IncidentRef}' ActionId='{ActionId}' ]";
		}

		/// <summary>
		/// Routine to implemntthe update in the graph 
		/// </summary>
		/// <returns>
		/// Sql Query that was used to implement the update
		/// </returns>
		public string Update(ISql sql)
		{
			// The query text is returned after it has run, so the caller can log exactly what was
			// executed.
			string q = this.GetUpdateQuery();
			sql.ExecNon(q);
			return q;
		}
		/// <summary>
		/// Routine to implemntthe insert in the graph 
		/// </summary>
		/// <returns>
		/// Sql Query that was used to implement the insert
		/// </returns>
		public string Insert(ISql sql)
		{
			// A plain Insert uses no insert option. The overload below lets the caller choose one.
			SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.None;
			return Insert(sql, insertOption: insertOption);
		}

		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
		{
			string q = this.GetInsertQuery(insertOption: insertOption);
			sql.ExecNon(q);
			// Id is taken from the connection's last insert id, so no other insert may run on this
			// sql between ExecNon and this line.
			this.Id = (int)sql.LastInsertID;
			return q;
		}

		/// <summary>
		/// This routine reads all fields from this object's underlying table with a matching ID
		/// </summary>
		/// <param name="ID">
		/// The Primary Key ID to be searched for
		/// </param>
		/// <param name="useCache">
		/// This routine can retrieve records from RAM Cache.
		/// </param>
		/// <returns>
		/// An attached record object or null if there is no match.
		/// </returns>
		public static Dcrs3ProcedureItemAudit? Select(ISql sql, int id, bool useCache = false)
		{
			if (useCache)
			{
				// The key uses the same format as in SelectList_Int, for example id 42 gives
				// "PK_42". Because of this, list reads and single reads share cache slots.
				string cachKey = $"PK_{id}";
				Dcrs3ProcedureItemAudit? item = _cache.Get(cachKey);
				if (item != null) return item;
				// A cache miss reads from the database with caching turned off. The result is
				// stored even when it is null.
				item = Select(sql, id, false);
				_cache.Set(cachKey, item);
				return item;
			}
			// The filter is on the primary key, so only the first row is read. The id passes
			// through sql.Esc before it is concatenated into the query.
			string query = "SELECT `dcrs3_procedure_item_audit`.`id`, `dcrs3_procedure_item_audit`.`t`, `dcrs3_procedure_item_audit`.`dml`, `dcrs3_procedure_item_audit`.`lnk_id`, `dcrs3_procedure_item_audit`.`procedure_id`, `dcrs3_procedure_item_audit`.`procedure_template_id`, `dcrs3_procedure_item_audit`.`profile_id`, `dcrs3_procedure_item_audit`.`mem_code`, `dcrs3_procedure_item_audit`.`comp_code`, `dcrs3_procedure_item_audit`.`site_no`, `dcrs3_procedure_item_audit`.`t_level_up`, `dcrs3_procedure_item_audit`.`level_now`, `dcrs3_procedure_item_audit`.`descript`, `dcrs3_procedure_item_audit`.`proc_type`, `dcrs3_procedure_item_audit`.`train_intent`, `dcrs3_procedure_item_audit`.`train_schedule`, `dcrs3_procedure_item_audit`.`proc_completed`, `dcrs3_procedure_item_audit`.`proc_completed_comment`, `dcrs3_procedure_item_audit`.`proc_completed_member`, `dcrs3_procedure_item_audit`.`open_state`, `dcrs3_procedure_item_audit`.`redundant`, `dcrs3_procedure_item_audit`.`incident_ref`, `dcrs3_procedure_item_audit`.`action_id` FROM `dcrs3_procedure_item_audit` WHERE `dcrs3_procedure_item_audit`.`id` = " + sql.Esc(id);
			using (var reader = sql.Exec(query))
			{
				if (reader.Read())
				{
					return PopRec(reader);
				}
			}
			return null;
		}


		/// <summary>
		/// This routine reads all fields from this object's underlying table with a optional "WHERE" clause.
		/// </summary>
		/// <param name="where">
		/// The (optional) where clause they may be used to specify a subset of items from the table.
		/// </param>
		/// <returns>
		/// Returns a List object. May be empty if there are no records found.
		/// </returns>
		public static List<Dcrs3ProcedureItemAudit> SelectList(ISql sql, string? where = null, bool addResultToCache = false)
		{
			string query = SelectFieldList;
			// The where text is appended verbatim after " WHERE ", so any values inside it must
			// already be escaped by the caller. A null or empty where selects the whole table.
			if (string.IsNullOrEmpty(where) == false) query += " WHERE " + where;
			return SelectList_Int(sql, query, addResultToCache);
		}
		/// <summary>
		/// This routine is used as an SQL JOIN search. It reads all fields from this object's underlying table, but also allows a join with a second table.
		/// </summary>
		/// <param name="join">
		/// The JOIN clause that follows the word "JOIN", which is added by this routine.
		/// </param>
		/// <param name="where">
		/// The (optional) where clause they may be used to specify a subset of items from the table.
		/// </param>
		/// <returns>
		/// Returns a List object. May be empty if there are no records found.
		/// </returns>
		public static List<Dcrs3ProcedureItemAudit> SelectList_WithJoin(ISql sql, string join, string? where = null, bool addResultToCache = false)
		{
			// The join text is appended verbatim after " JOIN ". Every column in SelectFieldList
			// is qualified with this table's name, so a joined table with the same column names
			// does not make them ambiguous, and only this table's columns are returned.
			string query = SelectFieldList + " JOIN " + join;
			if (string.IsNullOrEmpty(where) == false) query += " WHERE " + where;
			return SelectList_Int(sql, query, addResultToCache);
		}

		static List<Dcrs3ProcedureItemAudit> SelectList_Int(ISql sql, string query, bool addResultToCache)
		{
			List<Dcrs3ProcedureItemAudit> retVal = new List<Dcrs3ProcedureItemAudit>();
			using (var reader = sql.Exec(query))
			{
				while (reader.Read())
				{
					retVal.Add(PopRec(reader));
				}
			}
			// Caching runs only after the reader is disposed and every row has been read. Each row
			// overwrites any existing entry for its id and restarts that entry's age.
			if (addResultToCache)
			{
				foreach (var item in retVal)
				{
					string cachKey = $"PK_{item.Id}";
					_cache.Set(cachKey, item);
				}
			}
			return retVal;
		}

		private static Dcrs3ProcedureItemAudit PopRec(IRtMySqlDataReader r)
		{
			// Ordinals follow SelectFieldList. The N readers are used exactly for the nullable
			// columns (14, 15, 16, 17, 18, 22), matching the nullable properties. The enum columns
			// 2, 13 and 19 are read as raw strings and parsed by the constructor.
			return new Dcrs3ProcedureItemAudit(r.GetInt32(0), r.GetDateTime(1), r.GetString(2), r.GetInt32(3), r.GetInt32(4), r.GetInt32(5), r.GetInt32(6), r.GetInt32(7), r.GetString(8), r.GetInt32(9), r.GetDateTime(10), r.GetDecimal(11), r.GetString(12), r.GetString(13), r.GetInt32N(14), r.GetInt32N(15), r.GetDateTimeN(16), r.GetStringN(17), r.GetInt32N(18), r.GetString(19), r.GetBoolean(20), r.GetString(21), r.GetInt32N(22));
		}
		public static void BulkInsert(ISql sql, IEnumerable<Dcrs3ProcedureItemAudit> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.None)
		{
			// A null or empty sequence returns without running any query. Count() walks the
			// sequence once and the loop walks it again, so a lazily built sequence is evaluated
			// twice.
			if (items == null || items.Count() == 0) return;
			// Build query in batches of 1MB
			StringBuilder sb = new StringBuilder();
			foreach (var item in items)
			{
				// The header is written only at the start of each batch. Every later row in the
				// same batch is joined with ", " to form a multi-row VALUES list.
				if (sb.Length == 0)
				{
					sb.Append(item.GetInsertHeader(includePrimaryKey: includePrimaryKey, insertOption: insertOption));
				}
				else
				{
					sb.Append(", ");
				}
				sb.Append(item.GetInsertRow(includePrimaryKey: includePrimaryKey));
				// StringBuilder.Length counts characters, so the limit is 1024 * 1023 = 1,047,552
				// characters per statement. The check runs only after a whole row is appended, so
				// a batch can pass the limit by up to one row, and a row is never split across two
				// statements.
				if (sb.Length > 1024 * 1023)
				{
					sql.ExecNon(sb);
					// Emptying the builder makes the next item start a fresh statement. Because
					// sb.Length is then 0, the branch above writes a new insert header, so every
					// batch is a complete INSERT of its own.
					sb.Length = 0;
				}
			}
			// The last batch is usually below the limit, so it is sent here. If the final row
			// happened to trigger the send inside the loop, the builder is empty and nothing more
			// runs.
			if (sb.Length > 0)
			{
				sql.ExecNon(sb);
			}
		}
	}
}
