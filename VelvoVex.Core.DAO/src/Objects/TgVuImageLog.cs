/*
 * Maps one row of the tg_vu_image_log table to an object and back. Each column property carries a
 * SqlName attribute, which SqlAtt reads to build the UPDATE and INSERT statements. The public
 * constructor builds a new row, while the private one rebuilds a stored row, including t_now, from
 * a reader. SelectList reads columns by position, so the order of its SELECT list, of its reader
 * calls and of the private constructor's parameters must stay the same. Select narrows SelectList
 * to a single rec_id.
 */
using System;
using System.Collections.Generic;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;


namespace VelvoVex.Core.DAO.Objects
{
	/// <summary>
    /// Stores image hashes for the latest images downloaded from cards and vehicle units
	/// </summary>
	[SqlName("tg_vu_image_log")]
	public class TgVuImageLog
	{
		#region sql table properties

		/// <summary>
		/// (Primary Key)
		/// </summary>
		[SqlName("rec_id", true)]
		public long RecId { get; private set; }

		/// <summary>
		/// The company and vehicle codes are read with the non-null GetString in SelectList, so a
		/// stored NULL in either column is not mapped to null here.
		/// </summary>
		[SqlName("comp_code")]
		public string CompCode { get; private set; }

		[SqlName("veh_code")]
		public string VehCode { get; private set; }

		/// <summary>
		/// Workshop/Inspection Site at which the download took place
		/// </summary>
		[SqlName("site_no")]
		public int? SiteNo { get; private set; }

		[SqlName("t_tacho")]
		public DateTime? TTacho { get; private set; }

		/// <summary>
		/// Only the private constructor used by SelectList sets TNow. An object made with the
		/// public constructor keeps default(DateTime) until it is read back from the table.
		/// </summary>
		[SqlName("t_now", false, true)]
		public DateTime TNow { get; private set; }

		[SqlName("tg_file_control")]
		public bool? TgFileControl { get; private set; }

		[SqlName("tg_file_activity")]
		public bool? TgFileActivity { get; private set; }

		/// <summary>
		/// Unlike most columns, the activity range bounds have public setters, so a caller can
		/// change them after construction and before Update or Insert.
		/// </summary>
		[SqlName("tg_file_activity_max")]
		public DateTime? TgFileActivityMax { get; set; }

		[SqlName("tg_file_activity_min")]
		public DateTime? TgFileActivityMin { get; set; }

		[SqlName("tg_file_speed")]
		public bool? TgFileSpeed { get; private set; }

		[SqlName("tg_file_events")]
		public bool? TgFileEvents { get; private set; }

		[SqlName("tg_file_calibration")]
		public bool? TgFileCalibration { get; private set; }

		/// <summary>
		/// registration on the Control card (card in Slot 1)
		/// </summary>
		[SqlName("reg_control")]
		public string RegControl { get; private set; }

		/// <summary>
		/// registration on the Callibration (Workshop) card
		/// </summary>
		[SqlName("reg_calibration")]
		public string RegCalibration { get; private set; }

		/// <summary>
		/// Both slot columns and vin are read with GetString rather than GetStringN, unlike the
		/// registration columns.
		/// </summary>
		[SqlName("slot1_card")]
		public string Slot1Card { get; private set; }

		[SqlName("slot2_card")]
		public string Slot2Card { get; private set; }

		[SqlName("vin")]
		public string Vin { get; private set; }

		[SqlName("manufactuer_name")]
		public string ManufactuerName { get; private set; }

		[SqlName("manufactuer_code")]
		public int? ManufactuerCode { get; private set; }

		[SqlName("serial_no")]
		public string SerialNo { get; private set; }
	
		[SqlName("software_ver")]
		public string SoftwareVer { get; private set; }

		[SqlName("vu_part_no")]
		public string VuPartNo { get; private set; }

		[SqlName("t_manufactuer")]
		public DateTime? TManufactuer { get; private set; }

		[SqlName("t_install")]
		public DateTime? TInstall { get; private set; }
	
		[SqlName("vu_approval_number")]
		public string VuApprovalNumber { get; private set; }

		/// <summary>
		/// The company card number and name have public setters. Their lock counterparts below can
		/// only be set through a constructor.
		/// </summary>
		[SqlName("comp_card_no")]
		public string CompCardNo { get; set; }

		[SqlName("comp_card_name")]
		public string CompCardName { get; set; }


        [SqlName("comp_card_no_lock")]
        public string CompCardNoLock { get; private set; }

        [SqlName("comp_card_name_lock")]
        public string CompCardNameLock { get; private set; }

        /// <summary>
        /// Publicly settable, and nullable so that a row can hold no lock result at all.
        /// </summary>
        [SqlName("card_lock_error")]
        public bool? CardLockError { get; set; }

        /// <summary>
        /// rt_vehicle.rt_id to expedite access to previous_veh_download
        /// </summary>
        [SqlName("veh_rtid")]
		public int? VehRtid { get; private set; }

		/// <summary>
		/// Time of previous_veh_download
		/// </summary>
		[SqlName("t_prev_download")]
		public DateTime? TPrevDownload { get; private set; }

        /// <summary>
        /// id of previous_veh_download
        /// </summary>
        [SqlName("id_prev_download")]
        public long? IdPrevDownload { get; set; }

        /// <summary>
        /// Read with the non-null GetByte and assigned without any range check, so any byte value
        /// is accepted.
        /// </summary>
        [SqlName("generation")]
        public byte Generation { get; set; }

        /// <summary>
        /// This vehicle unit supports Generation 1 cards
        /// </summary>
        [SqlName("gen1_supported")]
        public bool Gen1Supported { get; set; }

        #endregion

        #region constructors

        /// <summary>
        /// Nullable DateTime values are formatted through MyDt. TNow is not part of the output, and
        /// the 35 placeholders follow the property order of the public constructor.
        /// </summary>
        public override string ToString()
		{
			// The format indexes and the argument list must stay aligned. For example, {4} is
			// TTacho and {33} is Generation, so inserting an argument shifts every later
			// placeholder.
			return string.Format("[TgVuImageLog RecId='{0}' CompCode='{1}' VehCode='{2}' SiteNo='{3}' " +
				"TTacho='{4}' TgFileControl='{5}' TgFileActivity='{6}' TgFileActivityMax='{7}' " +
				"TgFileActivityMin='{8}' TgFileSpeed='{9}' TgFileEvents='{10}' TgFileCalibration='{11}' " +
				"RegControl='{12}' RegCalibration='{13}' Slot1Card='{14}' Slot2Card='{15}' Vin='{16}' " +
				"ManufactuerName='{17}' ManufactuerCode='{18}' SerialNo='{19}' SoftwareVer='{20}' " +
				"VuPartNo='{21}' TManufactuer='{22}' TInstall='{23}' VuApprovalNumber='{24}' CompCardNo='{25}' " +
                "CompCardName='{26}' CompCardNoLock='{27}' CompCardNameLock='{28}' CardLockError='{29}' " +
                "VehRtid='{30}' TPrevDownload='{31}' IdPrevDownload='{32}' Generation='{33}' Gen1Supported='{34}' ]",
				RecId, CompCode, VehCode, SiteNo, TTacho.MyDt(), TgFileControl, TgFileActivity,
				TgFileActivityMax.MyDt(), TgFileActivityMin.MyDt(), TgFileSpeed, TgFileEvents, TgFileCalibration,
				RegControl, RegCalibration, Slot1Card, Slot2Card, Vin, ManufactuerName, ManufactuerCode, SerialNo,
				SoftwareVer, VuPartNo, TManufactuer.MyDt(), TInstall.MyDt(), VuApprovalNumber, CompCardNo, CompCardName,
                CompCardNoLock, CompCardNameLock, CardLockError, VehRtid, TPrevDownload.MyDt(), IdPrevDownload,
                Generation, Gen1Supported);
		}



		/// <summary>
		/// Builds a row that has not been read from the table. TNow stays at its default, since
		/// this constructor takes no value for it.
		/// </summary>
		public TgVuImageLog(long recId, string compCode, string vehCode, int? siteNo, DateTime? tTacho, bool? tgFileControl,
			bool? tgFileActivity, DateTime? tgFileActivityMax, DateTime? tgFileActivityMin, bool? tgFileSpeed,
			bool? tgFileEvents, bool? tgFileCalibration, string regControl, string regCalibration, string slot1Card,
			string slot2Card, string vin, string manufactuerName, int? manufactuerCode, string serialNo,
			string softwareVer, string vuPartNo, DateTime? tManufactuer, DateTime? tInstall, string vuApprovalNumber,
			string compCardNo, string compCardName, string compCardNoLock, string compCardNameLock, bool? cardLockError,
			int? vehRtid, DateTime? tPrevDownload, long? idPrevDownload, byte generation, bool gen1Supported)
		{
			RecId = recId;
			CompCode = compCode;
			VehCode = vehCode;
			SiteNo = siteNo;
			TTacho = tTacho;
			TgFileControl = tgFileControl;
			TgFileActivity = tgFileActivity;
			TgFileActivityMax = tgFileActivityMax;
			TgFileActivityMin = tgFileActivityMin;
			TgFileSpeed = tgFileSpeed;
			TgFileEvents = tgFileEvents;
			TgFileCalibration = tgFileCalibration;
			RegControl = regControl;
			RegCalibration = regCalibration;
			Slot1Card = slot1Card;
			Slot2Card = slot2Card;
			Vin = vin;
			ManufactuerName = manufactuerName;
			ManufactuerCode = manufactuerCode;
			SerialNo = serialNo;
			SoftwareVer = softwareVer;
			VuPartNo = vuPartNo;
			TManufactuer = tManufactuer;
			TInstall = tInstall;
			VuApprovalNumber = vuApprovalNumber;
			CompCardNo = compCardNo;
			CompCardName = compCardName;
			CompCardNoLock = compCardNoLock;
			CompCardNameLock = compCardNameLock;
			CardLockError = cardLockError;
			VehRtid = vehRtid;
			TPrevDownload = tPrevDownload;
			IdPrevDownload = idPrevDownload;
			Generation = generation;
			Gen1Supported = gen1Supported;
		}

		/// <summary>
        /// Used by SelectList
		/// </summary>
		private TgVuImageLog(long recId, string compCode, string vehCode, int? siteNo, DateTime? tTacho,
			DateTime tNow, bool? tgFileControl, bool? tgFileActivity, DateTime? tgFileActivityMax,
			DateTime? tgFileActivityMin, bool? tgFileSpeed, bool? tgFileEvents, bool? tgFileCalibration,
			string regControl, string regCalibration, string slot1Card, string slot2Card, string vin,
			string manufactuerName, int? manufactuerCode, string serialNo, string softwareVer, string vuPartNo,
			DateTime? tManufactuer, DateTime? tInstall, string vuApprovalNumber, string compCardNo,
			string compCardName, string compCardNoLock, string compCardNameLock, bool? cardLockError, int? vehRtid,
			DateTime? tPrevDownload, long? idPrevDownload, byte generation, bool gen1Supported)
		{
			RecId = recId;
			CompCode = compCode;
			VehCode = vehCode;
			SiteNo = siteNo;
			TTacho = tTacho;
			TNow = tNow;
			TgFileControl = tgFileControl;
			TgFileActivity = tgFileActivity;
			TgFileActivityMax = tgFileActivityMax;
			TgFileActivityMin = tgFileActivityMin;
			TgFileSpeed = tgFileSpeed;
			TgFileEvents = tgFileEvents;
			TgFileCalibration = tgFileCalibration;
			RegControl = regControl;
			RegCalibration = regCalibration;
			Slot1Card = slot1Card;
			Slot2Card = slot2Card;
			Vin = vin;
			ManufactuerName = manufactuerName;
			ManufactuerCode = manufactuerCode;
			SerialNo = serialNo;
			SoftwareVer = softwareVer;
			VuPartNo = vuPartNo;
			TManufactuer = tManufactuer;
			TInstall = tInstall;
			VuApprovalNumber = vuApprovalNumber;
			CompCardNo = compCardNo;
			CompCardName = compCardName;
			CompCardNoLock = compCardNoLock;
			CompCardNameLock = compCardNameLock;
			CardLockError = cardLockError;
			VehRtid = vehRtid;
			TPrevDownload = tPrevDownload;
			IdPrevDownload = idPrevDownload;
			Generation = generation;
			Gen1Supported = gen1Supported;
		}


		#endregion

		#region sql methods
		/// <summary>
		/// The statement comes from SqlAtt, based on the attributed properties. It is executed on
		/// the given connection and then returned, so callers can log or inspect the exact SQL.
		/// </summary>
		public string Update(ISql sql)
		{
			string query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);
			return query;
		}

		/// <summary>
		/// Passes true as the second argument to GetInsertQuery. Unlike TgVuItcConsent.Insert,
		/// RecId is not read back from the connection afterwards, so it keeps the value given to
		/// the constructor.
		/// </summary>
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
		{
			string query = SqlAtt.GetInsertQuery(this, true, insertOption);
			sql.ExecNon(query);
			return query;
		}

		/// <summary>
		/// The key is escaped through sql.Esc before going into the WHERE text. If several rows
		/// match, the first one read is returned, and null is returned when none match.
		/// </summary>
		public static TgVuImageLog Select(ISql sql, long recId)
		{
			string where = "rec_id = " + sql.Esc(recId);
			List<TgVuImageLog> l = SelectList(sql, where);
			if (l.Count == 0)
				return null;
			return l[0];
		}

		/// <summary>
		/// The where text is appended unchanged after " WHERE ", so callers must pass valid SQL
		/// with any values already escaped. A null or empty string selects the whole table.
		/// </summary>
		public static List<TgVuImageLog> SelectList(ISql sql, string where = null)
		{
			List<TgVuImageLog> o = new List<TgVuImageLog>();
			string query = "SELECT rec_id, comp_code, veh_code, site_no, t_tacho, t_now, tg_file_control, " +
                 "tg_file_activity, tg_file_activity_max, tg_file_activity_min, tg_file_speed, tg_file_events, " +
                 "tg_file_calibration, reg_control, reg_calibration, slot1_card, slot2_card, vin, " +
				 "manufactuer_name, manufactuer_code, serial_no, software_ver, vu_part_no, t_manufactuer, t_install, " +
				 "vu_approval_number, comp_card_no, comp_card_name, comp_card_no_lock, comp_card_name_lock, " +
                 "card_lock_error, veh_rtid, t_prev_download, id_prev_download, generation, gen1_supported FROM tg_vu_image_log";
			// The WHERE clause is added only for non-empty text, so an empty string behaves like
			// null rather than producing a bare WHERE.
			if (!string.IsNullOrEmpty(where))
				query += " WHERE " + where;
			int iCol = 0;
			using (IRtMySqlDataReader reader = sql.Exec(query))
			{
				while (reader.Read())
				{
					// The column index is reset for every row, because each row is read again from
					// ordinal 0.
					iCol = 0;
					// Each argument reads the next ordinal in SELECT order: rec_id is 0, t_now is
					// 5 and gen1_supported is 35. The N-suffixed getters are used for nullable
					// columns and match the nullable constructor parameters, while the plain
					// getters are used for columns mapped to non-null types.
					TgVuImageLog item = new TgVuImageLog(reader.GetInt64(iCol++),	// rec_id
						reader.GetString(iCol++),	// comp_code
						reader.GetString(iCol++),	// veh_code
						reader.GetInt32N(iCol++),	// site_no
						reader.GetDateTimeN(iCol++),	// t_tacho
						reader.GetDateTime(iCol++),	// t_now
						reader.GetBooleanN(iCol++),	// tg_file_control
						reader.GetBooleanN(iCol++),	// tg_file_activity
						reader.GetDateTimeN(iCol++),	// tg_file_activity_max
						reader.GetDateTimeN(iCol++),	// tg_file_activity_min
						reader.GetBooleanN(iCol++),	// tg_file_speed
						reader.GetBooleanN(iCol++),	// tg_file_events
						reader.GetBooleanN(iCol++),	// tg_file_calibration
						reader.GetStringN(iCol++),	// reg_control
						reader.GetStringN(iCol++),	// reg_calibration
						reader.GetString(iCol++),	// slot1_card
						reader.GetString(iCol++),	// slot2_card
						reader.GetString(iCol++),	// vin
						reader.GetStringN(iCol++),	// manufactuer_name
						reader.GetInt32N(iCol++),	// manufactuer_code
						reader.GetStringN(iCol++),	// serial_no
						reader.GetStringN(iCol++),	// software_ver
						reader.GetStringN(iCol++),	// vu_part_no
						reader.GetDateTimeN(iCol++),	// t_manufactuer
						reader.GetDateTimeN(iCol++),	// t_install
						reader.GetStringN(iCol++),	// vu_approval_number
						reader.GetStringN(iCol++),	// comp_card_no
						reader.GetStringN(iCol++),	// comp_card_name
						reader.GetStringN(iCol++),	// comp_card_no_lock
						reader.GetStringN(iCol++),	// comp_card_name_lock
						reader.GetBooleanN(iCol++),	// card_lock_error
						reader.GetInt32N(iCol++),	// veh_rtid
						reader.GetDateTimeN(iCol++),	// t_prev_download
						reader.GetInt64N(iCol++),	// id_prev_download
						reader.GetByte(iCol++),	// generation
						reader.GetBoolean(iCol++));	// gen1_supported

					o.Add(item);
				}
			}
			// An empty list is returned when no rows match, which Select relies on through its
			// Count check.
			return o;
		}
		#endregion
    }
}
