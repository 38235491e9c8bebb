/*
 * Maps one row of the tg_vu_calibration table to an object and moves it between that object and
 * the database through an ISql connection. Rows are read by SelectList, which reads thirty columns
 * in a fixed order and passes them to the private constructor. New rows start from the public
 * constructor, which leaves RecId, LastUpdate and Created unset; Insert then stores the new key.
 * Two columns hold enum values as text, converted through the _calibrationPurpose and
 * _workshopCardNoType wrapper properties. Update, Insert and BulkInsert pass the object to SqlAtt
 * to build their SQL and run it on the given ISql.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Diagnostics;

using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;

using VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Shared;

using System.ComponentModel;

using System.Linq;

namespace VelvoVex.Core.DAO.Objects
{

	/// <summary>
	/// [table:tg_vu_calibration]
	/// </summary>
	[SqlName("tg_vu_calibration", false)]
	public class TgVuCalibration : IDbCrud
	{



		#region Properties (public)

	

		/// <summary>
		/// [column:rec_id] [primary_key] [auto_increment] { PK }
		/// </summary>
		[SqlName("rec_id", true, true, false, false, true)]
		public long RecId { get; private set; }


		/// <summary>
		/// [column:veh_rtid]
		/// </summary>
		[SqlName("veh_rtid")]
		public int VehRtid { get; private set; }


		/// <summary>
		/// [column:comp_code]
		/// </summary>
		[SqlName("comp_code")]
		public string CompCode { get; private set; }


		/// <summary>
		/// [column:veh_code]
		/// </summary>
		[SqlName("veh_code")]
		public string VehCode { get; private set; }


		/// <summary>
		/// [column:odom_old]
		/// </summary>
		[SqlName("odom_old")]
		public uint OdomOld { get; private set; }



		/// <summary>
		/// Values of the calibration_purpose column. Each Description text equals its member name,
		/// so text produced from the description and text from ToString() look the same.
		/// </summary>
		public enum ECalibrationPurpose
		{
			/// <summary>
			/// [value:0x00] Reserved
			/// </summary>
			[Description("Reserved")]
			Reserved = 0x00,
			/// <summary>
			/// [value:0x01] Activation
			/// </summary>
			[Description("Activation")]
			Activation = 0x01,
			/// <summary>
			/// [value:0x02] First installation
			/// </summary>
			[Description("FirstInstallation")]
			FirstInstallation = 0x02,
			/// <summary>
			/// [value:0x03] Installation
			/// </summary>
			[Description("Installation")]
			Installation = 0x03,
			/// <summary>
			/// [value:0x04] Periodic inspection
			/// </summary>
			[Description("PeriodicInspection")]
			PeriodicInspection = 0x04,
			/// <summary>
			/// [value:0x05] Entry of VRN by company
			/// </summary>
			[Description("EntryOfVrnByCompany")]
			EntryOfVrnByCompany = 0x05,
			/// <summary>
			/// [value:0x06] Time adjustment without calibration
			/// </summary>
			[Description("TimeAdjustmentWithoutCalibration")]
			TimeAdjustmentWithoutCalibration = 0x06,
			/// <summary>
			/// [value:0x07] RFU
			/// </summary>
			[Description("RFU")]
			RFU = 0x07,
			/// <summary>
			/// [value:0x08] VRN entry by company
			/// </summary>
			[Description("VRNEntryByCompany")]
			VRNEntryByCompany = 0x08,
		}
		
		/// <summary>
		/// [column:calibration_purpose]
		/// </summary>
		[SqlName("calibration_purpose")]
		public string _calibrationPurpose
		{
			// Has no backing field of its own: it reads the enum held in CalibrationPurpose, so
			// the column text and the enum cannot drift apart.
			get
			{
				return CalibrationPurpose.GetEnumDescription();
			}
			set
			{
				// Turns the column text into the enum and stores it in CalibrationPurpose. Both
				// constructors set the purpose through this setter: the public one passes
				// calibrationPurpose.ToString(), and the private one passes the raw column text.
				CalibrationPurpose = (ECalibrationPurpose)EnumExtension.Parse(typeof(ECalibrationPurpose), value);
			}
		}

		/// <summary>
		/// Typed view of calibration_purpose. It has no SqlName attribute; the column is tied to
		/// _calibrationPurpose instead.
		/// </summary>
		public ECalibrationPurpose CalibrationPurpose { get; private set; }


		/// <summary>
		/// [column:workshop_name_code_page]
		/// </summary>
		[SqlName("workshop_name_code_page")]
		public byte WorkshopNameCodePage { get; private set; }


		/// <summary>
		/// [column:workshop_name]
		/// </summary>
		[SqlName("workshop_name")]
		public string WorkshopName { get; private set; }


		/// <summary>
		/// [column:workshop_address_code_page]
		/// </summary>
		[SqlName("workshop_address_code_page")]
		public byte WorkshopAddressCodePage { get; private set; }


		/// <summary>
		/// [column:workshop_address_address]
		/// </summary>
		[SqlName("workshop_address_address")]
		public string WorkshopAddressAddress { get; private set; }



		/// <summary>
		/// Values of the workshop_card_no_type column. As with ECalibrationPurpose, each
		/// Description text equals its member name.
		/// </summary>
		public enum EWorkshopCardNoType
		{
			/// <summary>
			/// [value:0x00] Reserved
			/// </summary>
			[Description("Reserved")]
			Reserved = 0x00,
			/// <summary>
			/// [value:0x01] Driver card
			/// </summary>
			[Description("DriverCard")]
			DriverCard = 0x01,
			/// <summary>
			/// [value:0x02] Workshop card
			/// </summary>
			[Description("WorkshopCard")]
			WorkshopCard = 0x02,
			/// <summary>
			/// [value:0x03] Control card
			/// </summary>
			[Description("ControlCard")]
			ControlCard = 0x03,
			/// <summary>
			/// [value:0x04] Company card
			/// </summary>
			[Description("CompanyCard")]
			CompanyCard = 0x04,
			/// <summary>
			/// [value:0x05] Manufacturing card
			/// </summary>
			[Description("ManufacturingCard")]
			ManufacturingCard = 0x05,
			/// <summary>
			/// [value:0x06] Vehicle unit
			/// </summary>
			[Description("VehicleUnit")]
			VehicleUnit = 0x06,
			/// <summary>
			/// [value:0x07] Motion sensor
			/// </summary>
			[Description("MotionSensor")]
			MotionSensor = 0x07,
		}
		
		/// <summary>
		/// [column:workshop_card_no_type]
		/// </summary>
		[SqlName("workshop_card_no_type")]
		public string _workshopCardNoType
		{
			get
			{
				// Derived from WorkshopCardNoType on every read, so the column text always follows
				// the enum.
				return WorkshopCardNoType.GetEnumDescription();
			}
			set
			{
				// The private constructor routes the column text through this setter to become the
				// enum.
				WorkshopCardNoType = (EWorkshopCardNoType)EnumExtension.Parse(typeof(EWorkshopCardNoType), value);
			}
		}

		/// <summary>
		/// Typed view of workshop_card_no_type. It has no SqlName attribute; the column is tied to
		/// _workshopCardNoType.
		/// </summary>
		public EWorkshopCardNoType WorkshopCardNoType { get; private set; }


		/// <summary>
		/// [column:workshop_card_no_nation]
		/// </summary>
		[SqlName("workshop_card_no_nation")]
		public byte WorkshopCardNoNation { get; private set; }


		/// <summary>
		/// [column:workshop_card_no_card_no]
		/// </summary>
		[SqlName("workshop_card_no_card_no")]
		public string WorkshopCardNoCardNo { get; private set; }


		/// <summary>
		/// [column:workshop_card_expiry_date] [nullable]
		/// </summary>
		[SqlName("workshop_card_expiry_date")]
		public DateTime? WorkshopCardExpiryDate { get; private set; }


		/// <summary>
		/// [column:veh_ident_no]
		/// </summary>
		[SqlName("veh_ident_no")]
		public string VehIdentNo { get; private set; }


		/// <summary>
		/// [column:veh_reg_ident_nation]
		/// </summary>
		[SqlName("veh_reg_ident_nation")]
		public byte VehRegIdentNation { get; private set; }


		/// <summary>
		/// [column:veh_reg_ident_no]
		/// </summary>
		[SqlName("veh_reg_ident_no")]
		public string VehRegIdentNo { get; private set; }


		/// <summary>
		/// [column:veh_character_constant]
		/// </summary>
		[SqlName("veh_character_constant")]
		public uint VehCharacterConstant { get; private set; }


		/// <summary>
		/// [column:const_rec_equip]
		/// </summary>
		[SqlName("const_rec_equip")]
		public uint ConstRecEquip { get; private set; }


		/// <summary>
		/// [column:type_circum]
		/// </summary>
		[SqlName("type_circum")]
		public uint TypeCircum { get; private set; }


		/// <summary>
		/// [column:type_size]
		/// </summary>
		[SqlName("type_size")]
		public string TypeSize { get; private set; }


		/// <summary>
		/// [column:author_speed]
		/// </summary>
		[SqlName("author_speed")]
		public short AuthorSpeed { get; private set; }


		/// <summary>
		/// [column:odom_new] [nullable]
		/// </summary>
		[SqlName("odom_new")]
		public uint? OdomNew { get; private set; }


		/// <summary>
		/// [column:odom_old_time] [nullable]
		/// </summary>
		[SqlName("odom_old_time")]
		public DateTime? OdomOldTime { get; private set; }


		/// <summary>
		/// [column:odom_new_time] [nullable]
		/// </summary>
		[SqlName("odom_new_time")]
		public DateTime? OdomNewTime { get; private set; }


		/// <summary>
		/// [column:next_calibration] [nullable]
		/// </summary>
		[SqlName("next_calibration")]
		public DateTime? NextCalibration { get; private set; }


		/// <summary>
		/// [column:tg_card_img] [nullable]
		/// </summary>
		[SqlName("tg_card_img")]
		public ulong? TgCardImg { get; private set; }


		/// <summary>
		/// [column:generation]
		/// </summary>
		[SqlName("generation")]
		public int Generation { get; private set; }


		/// <summary>
		/// [column:last_update] [auto_update] [ro]
		/// </summary>
		[SqlName("last_update", false, true, false, true)]
		public DateTime LastUpdate { get; private set; }


		/// <summary>
		/// [column:created] [auto_insert] [ro]
		/// </summary>
		[SqlName("created", false, true, false, true)]
		public DateTime Created { get; private set; }

		#endregion Properties

		#region ToString

		/// <summary>
		/// Prints the 28 data columns and leaves out LastUpdate and Created. Nullable dates go
		/// through MyDt, and both enums print as their member names.
		/// </summary>
		[DebuggerStepThrough]
		public override string ToString()
		{
			return string.Format(
				"[TgVuCalibration RecId='{0}' VehRtid='{1}' CompCode='{2}' VehCode='{3}' OdomOld='{4}' CalibrationPurpose='{5}' WorkshopNameCodePage='{6}' WorkshopName='{7}' WorkshopAddressCodePage='{8}' WorkshopAddressAddress='{9}' WorkshopCardNoType='{10}' WorkshopCardNoNation='{11}' WorkshopCardNoCardNo='{12}' WorkshopCardExpiryDate='{13}' VehIdentNo='{14}' VehRegIdentNation='{15}' VehRegIdentNo='{16}' VehCharacterConstant='{17}' ConstRecEquip='{18}' TypeCircum='{19}' TypeSize='{20}' AuthorSpeed='{21}' OdomNew='{22}' OdomOldTime='{23}' OdomNewTime='{24}' NextCalibration='{25}' TgCardImg='{26}' Generation='{27}']",
				RecId, VehRtid, CompCode, VehCode, OdomOld, CalibrationPurpose, WorkshopNameCodePage, WorkshopName, WorkshopAddressCodePage, WorkshopAddressAddress, WorkshopCardNoType, WorkshopCardNoNation, WorkshopCardNoCardNo, WorkshopCardExpiryDate.MyDt(), VehIdentNo, VehRegIdentNation, VehRegIdentNo, VehCharacterConstant, ConstRecEquip, TypeCircum, TypeSize, AuthorSpeed, OdomNew, OdomOldTime.MyDt(), OdomNewTime.MyDt(), NextCalibration.MyDt(), TgCardImg, Generation
				);
		}

		/// <summary>
		/// Identifies the row by RecId alone.
		/// </summary>
		[DebuggerStepThrough]
		public string ToString_PrimaryKey()
		{
			return string.Format(
				"[PK RecId='{0}' ]",
				RecId
				);
		}

		#endregion ToString

		#region Constructor (internal)

		/// <summary>
		/// constructor for internal use, use Select or Insert from other places
		/// </summary>
		[DebuggerStepThrough]
		public TgVuCalibration(
			int vehRtid,
			string compCode,
			string vehCode,
			uint odomOld,
			CalibrationPurposeCode calibrationPurpose,
			byte workshopNameCodePage,
			string workshopName,
			byte workshopAddressCodePage,
			string workshopAddressAddress,
			EWorkshopCardNoType workshopCardNoType,
			byte workshopCardNoNation,
			string workshopCardNoCardNo,
			DateTime? workshopCardExpiryDate,
			string vehIdentNo,
			byte vehRegIdentNation,
			string vehRegIdentNo,
			uint vehCharacterConstant,
			uint constRecEquip,
			uint typeCircum,
			string typeSize,
			short authorSpeed,
			uint? odomNew,
			DateTime? odomOldTime,
			DateTime? odomNewTime,
			DateTime? nextCalibration,
			ulong? tgCardImg,
			int generation
			)
		{
			// Builds a row that is not stored yet. RecId stays 0 until Insert fills it, and
			// LastUpdate and Created stay at their defaults.
			this.VehRtid = vehRtid;
			this.CompCode = compCode;
			this.VehCode = vehCode;
			this.OdomOld = odomOld;
			// The purpose arrives as a CalibrationPurposeCode and is carried over by name. Its
			// ToString() text is parsed by the _calibrationPurpose setter, so it must match a
			// member of ECalibrationPurpose.
			this._calibrationPurpose = calibrationPurpose.ToString();
			this.WorkshopNameCodePage = workshopNameCodePage;
			this.WorkshopName = workshopName;
			this.WorkshopAddressCodePage = workshopAddressCodePage;
			this.WorkshopAddressAddress = workshopAddressAddress;
			// The card type already arrives as the enum and is assigned directly. The private
			// constructor parses it from text instead.
			this.WorkshopCardNoType = workshopCardNoType;
			this.WorkshopCardNoNation = workshopCardNoNation;
			this.WorkshopCardNoCardNo = workshopCardNoCardNo;
			this.WorkshopCardExpiryDate = workshopCardExpiryDate;
			this.VehIdentNo = vehIdentNo;
			this.VehRegIdentNation = vehRegIdentNation;
			this.VehRegIdentNo = vehRegIdentNo;
			this.VehCharacterConstant = vehCharacterConstant;
			this.ConstRecEquip = constRecEquip;
			this.TypeCircum = typeCircum;
			this.TypeSize = typeSize;
			this.AuthorSpeed = authorSpeed;
			this.OdomNew = odomNew;
			this.OdomOldTime = odomOldTime;
			this.OdomNewTime = odomNewTime;
			this.NextCalibration = nextCalibration;
			this.TgCardImg = tgCardImg;
			this.Generation = generation;

		}

		/// <summary>
		/// constructor for internal use, use Select or Insert from other places
		/// </summary>
		[DebuggerStepThrough]
		private TgVuCalibration(
			long recId,
			int vehRtid,
			string compCode,
			string vehCode,
			uint odomOld,
			string calibrationPurpose,
			byte workshopNameCodePage,
			string workshopName,
			byte workshopAddressCodePage,
			string workshopAddressAddress,
			string workshopCardNoType,
			byte workshopCardNoNation,
			string workshopCardNoCardNo,
			DateTime? workshopCardExpiryDate,
			string vehIdentNo,
			byte vehRegIdentNation,
			string vehRegIdentNo,
			uint vehCharacterConstant,
			uint constRecEquip,
			uint typeCircum,
			string typeSize,
			short authorSpeed,
			uint? odomNew,
			DateTime? odomOldTime,
			DateTime? odomNewTime,
			DateTime? nextCalibration,
			ulong? tgCardImg,
			int generation,
			DateTime lastUpdate,
			DateTime created
			)
		{
			// Called only from SelectList, with arguments in the column order of its SELECT. It
			// also restores the key and both timestamps.
			this.RecId = recId;
			this.VehRtid = vehRtid;
			this.CompCode = compCode;
			this.VehCode = vehCode;
			this.OdomOld = odomOld;
			// Both enum columns arrive as text and go through the wrapper setters to become enums.
			this._calibrationPurpose = calibrationPurpose;
			this.WorkshopNameCodePage = workshopNameCodePage;
			this.WorkshopName = workshopName;
			this.WorkshopAddressCodePage = workshopAddressCodePage;
			this.WorkshopAddressAddress = workshopAddressAddress;
			this._workshopCardNoType = workshopCardNoType;
			this.WorkshopCardNoNation = workshopCardNoNation;
			this.WorkshopCardNoCardNo = workshopCardNoCardNo;
			this.WorkshopCardExpiryDate = workshopCardExpiryDate;
			this.VehIdentNo = vehIdentNo;
			this.VehRegIdentNation = vehRegIdentNation;
			this.VehRegIdentNo = vehRegIdentNo;
			this.VehCharacterConstant = vehCharacterConstant;
			this.ConstRecEquip = constRecEquip;
			this.TypeCircum = typeCircum;
			this.TypeSize = typeSize;
			this.AuthorSpeed = authorSpeed;
			this.OdomNew = odomNew;
			this.OdomOldTime = odomOldTime;
			this.OdomNewTime = odomNewTime;
			this.NextCalibration = nextCalibration;
			this.TgCardImg = tgCardImg;
			this.Generation = generation;
			this.LastUpdate = lastUpdate;
			this.Created = created;

		}

		#endregion Constructor (internal)

		#region CRUD (public)

		[DebuggerStepThrough]
		public string Update(ISql sql)
		{
			// Builds the UPDATE text from this object, runs it, and returns the same text that was
			// executed.
			var query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);
			return query;
		}

		/// <summary>
		/// Performs SQL INSERT.
		/// </summary>
		[DebuggerStepThrough]
		public string Insert(ISql sql)
		{
			// Same as the two-argument Insert with EInsertOption.None.
			return Insert(sql, SqlAtt.EInsertOption.None);
		}

		/// <summary>
		/// Performs SQL INSERT.
		/// </summary>
		[DebuggerStepThrough]
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
		{
			var query = SqlAtt.GetInsertQuery(this, false, insertOption);
			sql.ExecNon(query);
			// RecId is taken from sql.LastInsertID straight after the insert. Both calls must use
			// the same ISql, with no other statement run between them.
			this.RecId = sql.LastInsertID;
			return query;
		}

		[DebuggerStepThrough]
		public static TgVuCalibration Select(ISql sql, long recId)
		{
			// Looks up one row by key and returns null when none matches.
			string where = "rec_id = " + sql.Esc(recId);
			var items = SelectList(sql, where);
			if (items.Count == 0) { return null; }
			return items[0];
		}

		/// <summary>
		/// Select by index "PRIMARY".
		/// </summary>
		[DebuggerStepThrough]
		public static TgVuCalibration Select(ISql sql, int vehRtid, uint odomOld, ECalibrationPurpose calibrationPurpose)
		{
			// Filters on vehicle, old odometer and purpose. If several rows match, the first one
			// the reader returns is used; if none match, null comes back.
			string where = "veh_rtid = " + sql.Esc(vehRtid) + " AND odom_old = " + sql.Esc(odomOld) + " AND calibration_purpose = " + sql.Esc(calibrationPurpose);
			var items = SelectList(sql, where);
			if (items.Count == 0) { return null; }
			return items[0];
		}

		[DebuggerStepThrough]
		public static List<TgVuCalibration> SelectList(ISql sql, string where = null)
		{
			var items = new List<TgVuCalibration>();
			// This column order is the parameter order of the private constructor. Adding or
			// moving a column means changing both this list and the reader calls below.
			string query = @"SELECT rec_id, veh_rtid, comp_code, veh_code, odom_old, calibration_purpose, workshop_name_code_page, workshop_name, workshop_address_code_page, workshop_address_address, workshop_card_no_type, workshop_card_no_nation, workshop_card_no_card_no, workshop_card_expiry_date, veh_ident_no, veh_reg_ident_nation, veh_reg_ident_no, veh_character_constant, const_rec_equip, type_circum, type_size, author_speed, odom_new, odom_old_time, odom_new_time, next_calibration, tg_card_img, generation, last_update, created FROM tg_vu_calibration";
			// where is appended unchanged after WHERE, so callers pass a finished SQL condition.
			// Null or empty selects the whole table.
			if (!string.IsNullOrEmpty(where))
			{
				query += " WHERE " + where;
			}
			int idx = 0;
			using (var reader = sql.Exec(query))
			{
				while (reader.Read())
				{
					// idx restarts at 0 for each row. C# evaluates arguments left to right, so the
					// idx++ reads walk columns 0 to 29 in step with the constructor parameters.
					idx = 0;
					// The reader method for each column matches its parameter type. For example,
					// GetUInt32N feeds odom_new (uint?), GetUInt64N feeds tg_card_img (ulong?),
					// and GetDateTimeN feeds the nullable dates.
					var item = new TgVuCalibration(reader.GetInt64(idx++), reader.GetInt32(idx++), reader.GetStringN(idx++), reader.GetStringN(idx++), reader.GetUInt32(idx++), reader.GetString(idx++), reader.GetByte(idx++), reader.GetString(idx++), reader.GetByte(idx++), reader.GetString(idx++), reader.GetString(idx++), reader.GetByte(idx++), reader.GetString(idx++), reader.GetDateTimeN(idx++), reader.GetString(idx++), reader.GetByte(idx++), reader.GetString(idx++), reader.GetUInt32(idx++), reader.GetUInt32(idx++), reader.GetUInt32(idx++), reader.GetString(idx++), reader.GetInt16(idx++), reader.GetUInt32N(idx++), reader.GetDateTimeN(idx++), reader.GetDateTimeN(idx++), reader.GetDateTimeN(idx++), reader.GetUInt64N(idx++), reader.GetInt32(idx++), reader.GetDateTime(idx++), reader.GetDateTime(idx++));
					items.Add(item);
				}
			}
			// Returns an empty list, not null, when nothing matches; both Select overloads test
			// Count for that case.
			return items;
		}

		/// <summary>
		/// !!! if auto_increment or unique constraint fails, "CAST(NULL AS UNSIGNED)" will be inserted and it will deadlock the insert!
		/// </summary>
		[DebuggerStepThrough]
		public static void BulkInsert(ISql sql, IEnumerable<TgVuCalibration> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.None)
		{
			// Null or empty input sends nothing. items is enumerated here and again in the loop,
			// so a lazy sequence is evaluated twice.
			if (items == null || items.Count() == 0) { return; }
			var sb = new StringBuilder();
			foreach (var item in items)
			{
				// An empty builder marks the start of a statement. Each batch therefore opens with
				// the INSERT header, and later rows are joined with commas.
				if (sb.Length == 0)
				{
					sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
				}
				else
				{
					sb.Append(", ");
				}
				sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
				// The threshold is (1024 - 1) * 1024 = 1,047,552 characters. Once a row pushes the
				// text past it, the batch runs and the builder is cleared, so the next row opens a
				// new statement with its own header. The check runs after appending, so a batch
				// can exceed the threshold by one row.
				if (sb.Length > (1024 - 1) * 1024) // stay below 1 MB per statement
				{
					sql.ExecNon(sb);
					sb.Length = 0;
				}
			}
			// Sends the last partial batch. It is skipped when the loop has just flushed on the
			// final row.
			if (sb.Length > 0)
			{
				sql.ExecNon(sb);
			}
		}

		#endregion CRUD (public)

	}
}
