/*
 * Maps rows of the tg_vu_event_fault table to objects and back. New records are built with the
 * public constructor and written by Insert, which then takes RecId from the connection's last
 * insert id; Update and BulkInsert also build their SQL through SqlAtt from the mapped properties.
 * SelectList runs a fixed-column SELECT and feeds each reader row, by position, into the private
 * full constructor. That constructor routes enum columns through string-backed wrapper properties,
 * which parse the stored description text. The Select overloads add a WHERE clause for the primary
 * key or for a six-column lookup, and return the first match or null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Core;
using System.ComponentModel;

namespace VelvoVex.Core.DAO.Objects
{
	///<summary>
	///VelvoVex.Core.DAO.Objects.TgVuEventFault
	///</summary>
	[SqlNameAttribute("tg_vu_event_fault", false, true, false, false, false)]
	public class TgVuEventFault : IDbCrud
	{
		#region enums
		public enum ERecType
		{
			[Description("fault")]
			fault,
			[Description("event")]
			@event
		}
		#endregion

		#region attributes
		/// <summary>
		/// Assigned only by the full constructor when a row is read, and by Insert after the
		/// statement runs. A record made with the public constructor holds 0 until it is inserted.
		/// </summary>
		[SqlNameAttribute("rec_id", true, true, false, false, false)]
		public uint RecId { get; private set; }	// PRIMARY KEY, NOT NULL

		[SqlNameAttribute("comp_code", false, true, false, false, false)]
		public string CompCode { get; private set; }	// CF_tg_vu_event_fault_ufk_1

		[SqlNameAttribute("veh_code", false, true, false, false, false)]
		public string VehCode { get; private set; }	// CF_tg_vu_event_fault_ufk_1

		/// <summary>
		/// The column attribute sits on this string wrapper, not on RecType, so the database sees
		/// the description text while code works with the enum; the setter parses the stored text
		/// back into RecType.
		/// </summary>
		[SqlNameAttribute("rec_type", false, true, false, false, false)]
		public string _recType
		{
			get { return RecType.GetEnumDescription(); }
			// Unlike the equipment-type wrappers, there is no null branch here, because RecType is
			// not nullable and SelectList reads rec_type with the non-nullable GetString.
			set { RecType = (ERecType)EnumExtension.Parse(typeof(ERecType), value); }
		}
		/// <summary>
		/// Carries no column attribute of its own; reads and writes of rec_type go through
		/// _recType.
		/// </summary>
		public ERecType RecType { get; private set; }	// CF_tg_vu_event_fault_ufk_1

		[SqlNameAttribute("event_fault_type_code", false, true, false, false, false)]
		public byte EventFaultTypeCode { get; private set; }	// CF_tg_vu_event_fault_ufk_1, NOT NULL

		[SqlNameAttribute("event_fault_purpose", false, true, false, false, false)]
		public byte EventFaultPurpose { get; private set; }	// CF_tg_vu_event_fault_ufk_1, NOT NULL

		/// <summary>
		/// One of the six columns, together with CompCode, VehCode, RecType, EventFaultTypeCode and
		/// EventFaultPurpose, that the second Select overload matches on; they are the same six
		/// columns tagged with the ufk_1 comment.
		/// </summary>
		[SqlNameAttribute("begin_time", false, true, false, false, false)]
		public DateTime? BeginTime { get; private set; }	// CF_tg_vu_event_fault_ufk_1

		[SqlNameAttribute("end_time", false, true, false, false, false)]
		public DateTime? EndTime { get; private set; }

		/// <summary>
		/// Null passes through in both directions, so a NULL column stays a null ECardType? and the
		/// reverse. Any other value goes through the ECardType description, in the same way as
		/// _recType.
		/// </summary>
		[SqlNameAttribute("drv_beg_equipment_type", false, true, false, false, false)]
		public string _drvBegEquipmentType
		{
			get { return DrvBegEquipmentType != null ? DrvBegEquipmentType.GetEnumDescription() : null; }
			set { DrvBegEquipmentType = value != null ? (ECardType?)EnumExtension.Parse(typeof(ECardType), value) : null; }
		}
		public ECardType? DrvBegEquipmentType { get; private set; }

		[SqlNameAttribute("drv_beg_nation", false, true, false, false, false)]
		public byte? DrvBegNation { get; private set; }

		[SqlNameAttribute("drv_beg_card_no_short", false, true, false, false, false)]
		public string DrvBegCardNoShort { get; private set; }

		[SqlNameAttribute("drv_beg_card_no_end", false, true, false, false, false)]
		public string DrvBegCardNoEnd { get; private set; }

		[SqlNameAttribute("drv_beg_mem_code", false, true, false, false, false)]
		public int? DrvBegMemCode { get; private set; }

		[SqlNameAttribute("drv_beg_generation", false, true, false, false, false)]
		public byte? DrvBegGeneration { get; private set; }

		/// <summary>
		/// Same null-preserving description mapping as _drvBegEquipmentType, for the co-driver's
		/// begin card.
		/// </summary>
		[SqlNameAttribute("co_drv_beg_equipment_type", false, true, false, false, false)]
		public string _coDrvBegEquipmentType
		{
			get { return CoDrvBegEquipmentType != null ? CoDrvBegEquipmentType.GetEnumDescription() : null; }
			set { CoDrvBegEquipmentType = value != null ? (ECardType?)EnumExtension.Parse(typeof(ECardType), value) : null; }
		}
		public ECardType? CoDrvBegEquipmentType { get; private set; }

		[SqlNameAttribute("co_drv_beg_nation", false, true, false, false, false)]
		public byte? CoDrvBegNation { get; private set; }

		[SqlNameAttribute("co_drv_beg_card_no_short", false, true, false, false, false)]
		public string CoDrvBegCardNoShort { get; private set; }

		[SqlNameAttribute("co_drv_beg_card_no_end", false, true, false, false, false)]
		public string CoDrvBegCardNoEnd { get; private set; }

		[SqlNameAttribute("co_drv_beg_mem_code", false, true, false, false, false)]
		public int? CoDrvBegMemCode { get; private set; }

		[SqlNameAttribute("co_drv_beg_generation", false, true, false, false, false)]
		public byte? CoDrvBegGeneration { get; private set; }

		/// <summary>
		/// Same null-preserving description mapping, for the driver's end card.
		/// </summary>
		[SqlNameAttribute("drv_end_equipment_type", false, true, false, false, false)]
		public string _drvEndEquipmentType
		{
			get { return DrvEndEquipmentType != null ? DrvEndEquipmentType.GetEnumDescription() : null; }
			set { DrvEndEquipmentType = value != null ? (ECardType?)EnumExtension.Parse(typeof(ECardType), value) : null; }
		}
		public ECardType? DrvEndEquipmentType { get; private set; }

		[SqlNameAttribute("drv_end_nation", false, true, false, false, false)]
		public byte? DrvEndNation { get; private set; }

		[SqlNameAttribute("drv_end_card_no_short", false, true, false, false, false)]
		public string DrvEndCardNoShort { get; private set; }

		[SqlNameAttribute("drv_end_card_no_end", false, true, false, false, false)]
		public string DrvEndCardNoEnd { get; private set; }

		[SqlNameAttribute("drv_end_mem_code", false, true, false, false, false)]
		public int? DrvEndMemCode { get; private set; }

		[SqlNameAttribute("drv_end_generation", false, true, false, false, false)]
		public byte? DrvEndGeneration { get; private set; }

		/// <summary>
		/// Same null-preserving description mapping, for the co-driver's end card.
		/// </summary>
		[SqlNameAttribute("co_drv_end_equipment_type", false, true, false, false, false)]
		public string _coDrvEndEquipmentType
		{
			get { return CoDrvEndEquipmentType != null ? CoDrvEndEquipmentType.GetEnumDescription() : null; }
			set { CoDrvEndEquipmentType = value != null ? (ECardType?)EnumExtension.Parse(typeof(ECardType), value) : null; }
		}
		public ECardType? CoDrvEndEquipmentType { get; private set; }

		[SqlNameAttribute("co_drv_end_nation", false, true, false, false, false)]
		public byte? CoDrvEndNation { get; private set; }

		[SqlNameAttribute("co_drv_end_card_no_short", false, true, false, false, false)]
		public string CoDrvEndCardNoShort { get; private set; }

		[SqlNameAttribute("co_drv_end_card_no_end", false, true, false, false, false)]
		public string CoDrvEndCardNoEnd { get; private set; }

		[SqlNameAttribute("co_drv_end_mem_code", false, true, false, false, false)]
		public int? CoDrvEndMemCode { get; private set; }

		[SqlNameAttribute("co_drv_end_generation", false, true, false, false, false)]
		public byte? CoDrvEndGeneration { get; private set; }

		[SqlNameAttribute("similar_events", false, true, false, false, false)]
		public byte SimilarEvents { get; private set; }	// NOT NULL

		[SqlNameAttribute("manufacturer_specific_event_fault_data_code", false, true, false, false, false)]
		public byte? ManufacturerSpecificEventFaultDataCode { get; private set; }

		[SqlNameAttribute("manufacturer_specific_event_fault_data_specific_error_code", false, true, false, false, false)]
		public string ManufacturerSpecificEventFaultDataSpecificErrorCode { get; private set; }

		/// <summary>
		/// Declared and passed last in both the SELECT column list and the full constructor, after
		/// created. Its position in those two lists must stay aligned, because SelectList reads by
		/// column index.
		/// </summary>
		[SqlNameAttribute("tg_card_img", false, true, false, false, false)]
		public ulong? TgCardImg { get; private set; }

		/// <summary>
		/// The public constructor has no parameter for this or for Created, so a new object holds
		/// default(DateTime) here. After Insert it still holds that value, because Insert refreshes
		/// only RecId.
		/// </summary>
		[SqlNameAttribute("last_update", false, true, false, true, false)]
		public DateTime LastUpdate { get; private set; }	// NOT NULL

		[SqlNameAttribute("created", false, true, false, true, false)]
		public DateTime Created { get; private set; }	// NOT NULL

		#endregion
		#region methods
		/// <summary>
		/// Prints 36 values, indexes 0 to 35; LastUpdate and Created are left out. Date values pass
		/// through MyDt(), and enum values print by member name rather than by their Description
		/// text.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		public override string ToString()
		{
			return String.Format("[TgVuEventFault RecId='{0}' CompCode='{1}' VehCode='{2}' RecType='{3}' EventFaultTypeCode='{4}' EventFaultPurpose='{5}' BeginTime='{6}' EndTime='{7}' DrvBegEquipmentType='{8}' DrvBegNation='{9}' DrvBegCardNoShort='{10}' DrvBegCardNoEnd='{11}' DrvBegMemCode='{12}' DrvBegGeneration='{13}' CoDrvBegEquipmentType='{14}' CoDrvBegNation='{15}' CoDrvBegCardNoShort='{16}' CoDrvBegCardNoEnd='{17}' CoDrvBegMemCode='{18}' CoDrvBegGeneration='{19}' DrvEndEquipmentType='{20}' DrvEndNation='{21}' DrvEndCardNoShort='{22}' DrvEndCardNoEnd='{23}' DrvEndMemCode='{24}' DrvEndGeneration='{25}' CoDrvEndEquipmentType='{26}' CoDrvEndNation='{27}' CoDrvEndCardNoShort='{28}' CoDrvEndCardNoEnd='{29}' CoDrvEndMemCode='{30}' CoDrvEndGeneration='{31}' SimilarEvents='{32}' ManufacturerSpecificEventFaultDataCode='{33}' ManufacturerSpecificEventFaultDataSpecificErrorCode='{34}' TgCardImg='{35}' ]", RecId, CompCode, VehCode, RecType, EventFaultTypeCode, EventFaultPurpose, BeginTime.MyDt(), EndTime.MyDt(), DrvBegEquipmentType, DrvBegNation, DrvBegCardNoShort, DrvBegCardNoEnd, DrvBegMemCode, DrvBegGeneration, CoDrvBegEquipmentType, CoDrvBegNation, CoDrvBegCardNoShort, CoDrvBegCardNoEnd, CoDrvBegMemCode, CoDrvBegGeneration, DrvEndEquipmentType, DrvEndNation, DrvEndCardNoShort, DrvEndCardNoEnd, DrvEndMemCode, DrvEndGeneration, CoDrvEndEquipmentType, CoDrvEndNation, CoDrvEndCardNoShort, CoDrvEndCardNoEnd, CoDrvEndMemCode, CoDrvEndGeneration, SimilarEvents, ManufacturerSpecificEventFaultDataCode, ManufacturerSpecificEventFaultDataSpecificErrorCode, TgCardImg);
		}
		/// <summary>
		/// For RecId 42 this returns "[PK RecId='42' ]".
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		public string ToString_PrimaryKey()
		{
			return String.Format("[PK RecId='{0}' ]", RecId);
		}
		/// <summary>
		/// Used for records not yet in the database. It takes typed enums and has no RecId,
		/// LastUpdate or Created parameter, so those keep their defaults until a row is read back.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		public TgVuEventFault(string compCode, string vehCode, ERecType recType, byte eventFaultTypeCode, byte eventFaultPurpose, DateTime? beginTime, DateTime? endTime, ECardType? drvBegEquipmentType, byte? drvBegNation, string drvBegCardNoShort, string drvBegCardNoEnd, int? drvBegMemCode, byte? drvBegGeneration, ECardType? coDrvBegEquipmentType, byte? coDrvBegNation, string coDrvBegCardNoShort, string coDrvBegCardNoEnd, int? coDrvBegMemCode, byte? coDrvBegGeneration, ECardType? drvEndEquipmentType, byte? drvEndNation, string drvEndCardNoShort, string drvEndCardNoEnd, int? drvEndMemCode, byte? drvEndGeneration, ECardType? coDrvEndEquipmentType, byte? coDrvEndNation, string coDrvEndCardNoShort, string coDrvEndCardNoEnd, int? coDrvEndMemCode, byte? coDrvEndGeneration, byte similarEvents, byte? manufacturerSpecificEventFaultDataCode, string manufacturerSpecificEventFaultDataSpecificErrorCode, ulong? tgCardImg)
		{
			CompCode = compCode;
			VehCode = vehCode;
			RecType = recType;
			EventFaultTypeCode = eventFaultTypeCode;
			EventFaultPurpose = eventFaultPurpose;
			BeginTime = beginTime;
			EndTime = endTime;
			DrvBegEquipmentType = drvBegEquipmentType;
			DrvBegNation = drvBegNation;
			DrvBegCardNoShort = drvBegCardNoShort;
			DrvBegCardNoEnd = drvBegCardNoEnd;
			DrvBegMemCode = drvBegMemCode;
			DrvBegGeneration = drvBegGeneration;
			CoDrvBegEquipmentType = coDrvBegEquipmentType;
			CoDrvBegNation = coDrvBegNation;
			CoDrvBegCardNoShort = coDrvBegCardNoShort;
			CoDrvBegCardNoEnd = coDrvBegCardNoEnd;
			CoDrvBegMemCode = coDrvBegMemCode;
			CoDrvBegGeneration = coDrvBegGeneration;
			DrvEndEquipmentType = drvEndEquipmentType;
			DrvEndNation = drvEndNation;
			DrvEndCardNoShort = drvEndCardNoShort;
			DrvEndCardNoEnd = drvEndCardNoEnd;
			DrvEndMemCode = drvEndMemCode;
			DrvEndGeneration = drvEndGeneration;
			CoDrvEndEquipmentType = coDrvEndEquipmentType;
			CoDrvEndNation = coDrvEndNation;
			CoDrvEndCardNoShort = coDrvEndCardNoShort;
			CoDrvEndCardNoEnd = coDrvEndCardNoEnd;
			CoDrvEndMemCode = coDrvEndMemCode;
			CoDrvEndGeneration = coDrvEndGeneration;
			SimilarEvents = similarEvents;
			ManufacturerSpecificEventFaultDataCode = manufacturerSpecificEventFaultDataCode;
			ManufacturerSpecificEventFaultDataSpecificErrorCode = manufacturerSpecificEventFaultDataSpecificErrorCode;
			TgCardImg = tgCardImg;
		}
		// full constructor
		[System.Diagnostics.DebuggerStepThrough]
		private TgVuEventFault(uint recId, string compCode, string vehCode, string recType, byte eventFaultTypeCode, byte eventFaultPurpose, DateTime? beginTime, DateTime? endTime, string drvBegEquipmentType, byte? drvBegNation, string drvBegCardNoShort, string drvBegCardNoEnd, int? drvBegMemCode, byte? drvBegGeneration, string coDrvBegEquipmentType, byte? coDrvBegNation, string coDrvBegCardNoShort, string coDrvBegCardNoEnd, int? coDrvBegMemCode, byte? coDrvBegGeneration, string drvEndEquipmentType, byte? drvEndNation, string drvEndCardNoShort, string drvEndCardNoEnd, int? drvEndMemCode, byte? drvEndGeneration, string coDrvEndEquipmentType, byte? coDrvEndNation, string coDrvEndCardNoShort, string coDrvEndCardNoEnd, int? coDrvEndMemCode, byte? coDrvEndGeneration, byte similarEvents, byte? manufacturerSpecificEventFaultDataCode, string manufacturerSpecificEventFaultDataSpecificErrorCode, DateTime lastUpdate, DateTime created, ulong? tgCardImg)
		{
			// Only SelectList calls this constructor, since it is private and the class is not
			// partial. The four equipment types and the record type arrive as the raw column
			// strings and are assigned through the underscore wrappers, so parsing happens in
			// their setters.
			RecId = recId;
			CompCode = compCode;
			VehCode = vehCode;
			// Assigning _recType, not RecType, runs EnumExtension.Parse on the stored text.
			_recType = recType;
			EventFaultTypeCode = eventFaultTypeCode;
			EventFaultPurpose = eventFaultPurpose;
			BeginTime = beginTime;
			EndTime = endTime;
			_drvBegEquipmentType = drvBegEquipmentType;
			DrvBegNation = drvBegNation;
			DrvBegCardNoShort = drvBegCardNoShort;
			DrvBegCardNoEnd = drvBegCardNoEnd;
			DrvBegMemCode = drvBegMemCode;
			DrvBegGeneration = drvBegGeneration;
			_coDrvBegEquipmentType = coDrvBegEquipmentType;
			CoDrvBegNation = coDrvBegNation;
			CoDrvBegCardNoShort = coDrvBegCardNoShort;
			CoDrvBegCardNoEnd = coDrvBegCardNoEnd;
			CoDrvBegMemCode = coDrvBegMemCode;
			CoDrvBegGeneration = coDrvBegGeneration;
			_drvEndEquipmentType = drvEndEquipmentType;
			DrvEndNation = drvEndNation;
			DrvEndCardNoShort = drvEndCardNoShort;
			DrvEndCardNoEnd = drvEndCardNoEnd;
			DrvEndMemCode = drvEndMemCode;
			DrvEndGeneration = drvEndGeneration;
			_coDrvEndEquipmentType = coDrvEndEquipmentType;
			CoDrvEndNation = coDrvEndNation;
			CoDrvEndCardNoShort = coDrvEndCardNoShort;
			CoDrvEndCardNoEnd = coDrvEndCardNoEnd;
			CoDrvEndMemCode = coDrvEndMemCode;
			CoDrvEndGeneration = coDrvEndGeneration;
			SimilarEvents = similarEvents;
			ManufacturerSpecificEventFaultDataCode = manufacturerSpecificEventFaultDataCode;
			ManufacturerSpecificEventFaultDataSpecificErrorCode = manufacturerSpecificEventFaultDataSpecificErrorCode;
			LastUpdate = lastUpdate;
			Created = created;
			TgCardImg = tgCardImg;
		}

		/// <summary>
		/// SqlAtt builds the UPDATE text from this object's mapped properties. The statement runs
		/// on sql, and the same text is returned to the caller.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		public string Update(ISql sql)
		{
			string qry = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(qry);
			return qry;
		}

		/// <summary>
		/// Passes default(SqlAtt.EInsertOption), the enum's zero value.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		public string Insert(ISql sql)
		{
			return Insert(sql, default(SqlAtt.EInsertOption));
		}

		[System.Diagnostics.DebuggerStepThrough]
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
		{
			// The query is built and executed before RecId is read, so the last insert id refers
			// to this statement.
			string qry = SqlAtt.GetInsertQuery(this, false, insertOption);
			sql.ExecNon(qry);
			// Reads LastInsertID from the same sql connection that just ran the INSERT. If another
			// statement runs on that connection in between, the id would belong to that statement.
			RecId = (uint)sql.LastInsertID;
			return qry;
		}

		[System.Diagnostics.DebuggerStepThrough]
		public static TgVuEventFault Select(ISql sql, uint recId)
		{
			// The key value goes through sql.Esc before it is joined into the WHERE text that
			// SelectList appends.
			string w = "rec_id = " + sql.Esc(recId);
			List<TgVuEventFault> l = SelectList(sql, w);
			// Returns null when no row matches.
			return l.Count > 0 ? l[0] : null;
		}
		[System.Diagnostics.DebuggerStepThrough]
		public static TgVuEventFault Select(ISql sql, string compCode, string vehCode, ERecType recType, DateTime? beginTime, byte eventFaultTypeCode, byte eventFaultPurpose)
		{
			// Each of the six values is escaped with sql.Esc, and the conditions are joined with
			// AND. There is no ORDER BY, so if more than one row matches, the first row the
			// database returns is the one handed back.
			string w = "comp_code = " + sql.Esc(compCode) + " AND veh_code = " + sql.Esc(vehCode) + " AND rec_type = " + sql.Esc(recType) + " AND begin_time = " + sql.Esc(beginTime) + " AND event_fault_type_code = " + sql.Esc(eventFaultTypeCode) + " AND event_fault_purpose = " + sql.Esc(eventFaultPurpose);
			List<TgVuEventFault> l = SelectList(sql, w);
			return l.Count > 0 ? l[0] : null;
		}

		[System.Diagnostics.DebuggerStepThrough]
		public static List<TgVuEventFault> SelectList(ISql sql, string where = null)
		{
			List<TgVuEventFault> retVal = new List<TgVuEventFault>();
			// The column order must match the full constructor's parameter order exactly: 38
			// columns, from rec_id to tg_card_img. Each value is read by position, not by name.
			string q = "SELECT rec_id, comp_code, veh_code, rec_type, event_fault_type_code, event_fault_purpose, begin_time, end_time, drv_beg_equipment_type, drv_beg_nation, drv_beg_card_no_short, drv_beg_card_no_end, drv_beg_mem_code, drv_beg_generation, co_drv_beg_equipment_type, co_drv_beg_nation, co_drv_beg_card_no_short, co_drv_beg_card_no_end, co_drv_beg_mem_code, co_drv_beg_generation, drv_end_equipment_type, drv_end_nation, drv_end_card_no_short, drv_end_card_no_end, drv_end_mem_code, drv_end_generation, co_drv_end_equipment_type, co_drv_end_nation, co_drv_end_card_no_short, co_drv_end_card_no_end, co_drv_end_mem_code, co_drv_end_generation, similar_events, manufacturer_specific_event_fault_data_code, manufacturer_specific_event_fault_data_specific_error_code, last_update, created, tg_card_img FROM tg_vu_event_fault";
			// A null or empty where selects every row of the table.
			if (!string.IsNullOrEmpty(where)) { q += " WHERE " + where; }
			int ti = 0;
			// The using block disposes the reader even if building an object throws.
			using (IRtMySqlDataReader r = sql.Exec(q))
			{
				while (r.Read())
				{
					// ti is reset for each row so that reading starts again at column 0.
					ti = 0;
					// C# evaluates arguments left to right, so each ti++ takes the next column in
					// the SELECT order. The getters ending in N are used for the columns whose
					// properties are nullable; the plain getters are used for the NOT NULL ones.
					TgVuEventFault o = new TgVuEventFault(r.GetUInt32(ti++), r.GetString(ti++), r.GetString(ti++), r.GetString(ti++), r.GetByte(ti++), r.GetByte(ti++), r.GetDateTimeN(ti++), r.GetDateTimeN(ti++), r.GetStringN(ti++), r.GetByteN(ti++), r.GetStringN(ti++), r.GetStringN(ti++), r.GetInt32N(ti++), r.GetByteN(ti++), r.GetStringN(ti++), r.GetByteN(ti++), r.GetStringN(ti++), r.GetStringN(ti++), r.GetInt32N(ti++), r.GetByteN(ti++), r.GetStringN(ti++), r.GetByteN(ti++), r.GetStringN(ti++), r.GetStringN(ti++), r.GetInt32N(ti++), r.GetByteN(ti++), r.GetStringN(ti++), r.GetByteN(ti++), r.GetStringN(ti++), r.GetStringN(ti++), r.GetInt32N(ti++), r.GetByteN(ti++), r.GetByte(ti++), r.GetByteN(ti++), r.GetStringN(ti++), r.GetDateTime(ti++), r.GetDateTime(ti++), r.GetUInt64N(ti++));
					retVal.Add(o);
				}
			}
			return retVal;
		}
		#endregion

		#region extensions
		/// <summary>
		/// Builds multi-row INSERT statements and splits them into batches by text length. RecId is
		/// never set on the items passed in, so they keep 0 unless includePrimaryKey makes the
		/// caller's values part of the insert.
		/// </summary>
		public static void BulkInsert(ISql sql, IEnumerable<TgVuEventFault> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = default(SqlAtt.EInsertOption))
		{
			// Returns without touching sql when items is null or empty. Count() and the foreach
			// each enumerate items, so a lazily built sequence is produced twice.
			if (items == null || items.Count() == 0)
			{
				return;
			}
			StringBuilder b = new StringBuilder();
			foreach (TgVuEventFault o in items)
			{
				// An empty buffer marks the start of a batch: either the first item, or the first
				// item after a flush. Each batch therefore begins with its own INSERT header, and
				// later rows are joined with ", ".
				if (b.Length == 0)
				{
					b.Append(SqlAtt.GetInsertHeader(o, includePrimaryKey, insertOption));
				}
				else
				{
					b.Append(", ");
				}
				b.Append(SqlAtt.GetInsertRow(o, includePrimaryKey));
				// The length check runs after a row is appended, so a batch can pass the threshold
				// by that one row. For example, with a maxPacketSize of 65536, the flush happens
				// once the text exceeds 64512 characters.
				if (b.Length > SqlAtt.maxPacketSize - 1024)
				{
					sql.ExecNon(b);
					// Setting the length to 0 empties the builder for reuse, which also tells the
					// next iteration to write a new header.
					b.Length = 0;
				}
			}
			// Sends the last partial batch, which is still in the buffer when the loop ends below
			// the threshold.
			if (b.Length > 0)
			{
				sql.ExecNon(b);
			}
		}
		#endregion
	}
	#region partial classes
	#endregion
}
