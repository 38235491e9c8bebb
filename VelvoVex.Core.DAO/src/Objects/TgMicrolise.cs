/*
 * Maps rows of the tg_microlise table to TgMicrolise objects and back. AddNewImage builds a fresh
 * row for an uploaded image and inserts it through the main connection to get its RecId; for the
 * dbms05 location it then stores the bytes in the blob store under that id. Select, SelectList and
 * SelectList_WithJoin all read the same 41 columns in the same order and pass each row to PopRec,
 * whose ordinals depend on that order. Enum columns are held as enums in code and as their
 * Description text in the table, converted by string wrapper properties. A static cache keyed
 * "PK_" plus RecId is filled by Select and, on request, by the list methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MySqlConnector;
using VelvoVex.Core.DAO.BI;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
	/// <summary>
	/// One instance stands for one tg_microlise row. RecId can only be set from outside through
	/// Insert or by reading a row. Every other column is a public settable property, so a loaded
	/// object can be changed and written back with Update.
	/// </summary>
	[SqlName("tg_microlise", false, true, false, false, false)]
	public class TgMicrolise : IDbCrud
	{
        /// <summary>
        /// Column list used by SelectList. PopRec reads columns by position, so the order here must
        /// match PopRec and the private constructor. Select and SelectList_WithJoin repeat the same
        /// list inline, and the three copies must stay in step.
        /// </summary>
        private const string SelectFieldList = "SELECT `tg_microlise`.`rec_id`, `tg_microlise`.`tg_card_img_id`, `tg_microlise`.`terminal_id`, `tg_microlise`.`comp_code`, `tg_microlise`.`site_no`, `tg_microlise`.`card_data`, `tg_microlise`.`card_data_size`, `tg_microlise`.`time_upload`, `tg_microlise`.`time_read`, `tg_microlise`.`sequence`, `tg_microlise`.`retries`, `tg_microlise`.`c_name`, `tg_microlise`.`s_name`, `tg_microlise`.`driver_card`, `tg_microlise`.`driver_dob`, `tg_microlise`.`mem_code`, `tg_microlise`.`reg_nation`, `tg_microlise`.`reg_no`, `tg_microlise`.`vin`, `tg_microlise`.`veh_code`, `tg_microlise`.`parse_state`, `tg_microlise`.`last_update`, `tg_microlise`.`data_type`, `tg_microlise`.`error_string`, `tg_microlise`.`interface`, `tg_microlise`.`latitude`, `tg_microlise`.`longitude`, `tg_microlise`.`new_entiry_email_sent`, `tg_microlise`.`tachosys_task`, `tg_microlise`.`tg_remote_download_request`, `tg_microlise`.`parse_attempt`, `tg_microlise`.`file_name`, `tg_microlise`.`upload_server_name`, `tg_microlise`.`ip_addr`, `tg_microlise`.`extern_reference`, `tg_microlise`.`generation`, `tg_microlise`.`action_verb`, `tg_microlise`.`action_params`, `tg_microlise`.`action_to_ignore`, `tg_microlise`.`img_location`, `tg_microlise`.`created` FROM `tg_microlise`";

        #region AddNewImage method

        /// <summary>
        /// Records one uploaded image and returns its new RecId. The main row is always inserted
        /// first, because the blob row for dbms05 needs the RecId that Insert fills in. A null
        /// image throws on image.Length before anything is written. New rows start in parse state
        /// and data type "new", with zero sequence, retries and parse attempts, empty names and
        /// error text, "{}" for action parameters and "[]" for actions to ignore.
        /// </summary>
        public static ulong AddNewImage (
            ISql sqlMain,
            ISql sqlBlob,
            string terminalId,
            string compCode,
            DateTime readTime,
            byte[] image,
            EInterface @interface,
            string fileName = null,
            int? tachosysTask = null,
            int? tgRemoteDownloadRequest = null,
            string externReference = null,
            string ipAddr = null,
            int? siteNo = null)
        {
            #region Select where to save Image

            // The chosen location decides where the bytes go: into card_data for dbms04, or into a
            // separate blob row through sqlBlob for dbms05.
            var imgLocation = WriteImgLocationCache.GetImgLocation(sqlMain);

            #endregion

            // Uses the public constructor, so LastUpdate and Created stay at default(DateTime) in
            // this object even after Insert; only a fresh Select shows the stored values.
            var tgMicrolise = new TgMicrolise(
            	tgCardImgId: null,
				terminalId: terminalId,
				compCode: compCode,
				siteNo: siteNo,
				cardData: imgLocation == EImgLocation.dbms04 ? image : null,
				cardDataSize: image.Length,
				timeUpload: DateTime.UtcNow,
				timeRead: readTime,
				sequence: 0,
				retries: 0,
				cName: "",
				sName: "",
				driverCard: null,
				driverDob: null,
				memCode: null,
				regNation: null,
				regNo: null,
				vin: null,
				vehCode: null,
				parseState: EParseState.@new,
				dataType: EDataType.@new,
				errorString: "",
				@interface: @interface,
				latitude: null,
				longitude: null,
				newEntiryEmailSent: false,
				tachosysTask: tachosysTask,
				tgRemoteDownloadRequest: tgRemoteDownloadRequest,
				parseAttempt: 0,
				fileName: fileName,
				uploadServerName: Extensions.ShortServerName(),
				ipAddr: ipAddr,
				externReference: externReference,
				generation: null,
				actionVerb: null,
				actionParams: "{}",
				actionToIgnore: "[]",
                imgLocation: imgLocation);

            // After this call RecId holds the id taken from sqlMain.LastInsertID.
            tgMicrolise.Insert(sqlMain);

            // Only dbms05 writes the bytes to the blob store here. For every location other than
            // dbms04, card_data in the main row is null, but card_data_size still holds the full
            // length.
            if (imgLocation == EImgLocation.dbms05)
            {
                // The blob row reuses the main row's RecId, which links the two rows across the
                // two connections.
                var tgMicrolise05 = new TgMicrolise05(tgMicrolise.RecId, terminalId, compCode, image, image.Length);
                tgMicrolise05.Insert(sqlBlob);
            }

            // This is the id assigned by the main insert. For dbms05 the blob insert has already
            // run by this point.
            return tgMicrolise.RecId;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Stays 0 on a newly built object until Insert or a read sets it.
        /// </summary>
        [SqlName("rec_id", true, true, false, false, true)]
		public ulong RecId { get; private set; }
		[SqlName("tg_card_img_id", false, true, false, false, false)]
		public int? TgCardImgId { get; set; }
		[SqlName("terminal_id", false, true, false, false, false)]
		public string TerminalId { get; set; }
		[SqlName("comp_code", false, true, false, false, false)]
		public string CompCode { get; set; }
		[SqlName("site_no", false, true, false, false, false)]
		public int? SiteNo { get; set; }
		/// <summary>
		/// Null when the image is kept outside the main row. In that case CardDataSize is still the
		/// real length.
		/// </summary>
		[SqlName("card_data", false, true, false, false, false)]
		public byte[] CardData { get; set; }
		/// <summary>
		/// Byte length of the uploaded image, no matter where the bytes are stored.
		/// </summary>
		[SqlName("card_data_size", false, true, false, false, false)]
		public int CardDataSize { get; set; }
		[SqlName("time_upload", false, true, false, false, false)]
		public DateTime TimeUpload { get; set; }
		[SqlName("time_read", false, true, false, false, false)]
		public DateTime TimeRead { get; set; }
		[SqlName("sequence", false, true, false, false, false)]
		public byte Sequence { get; set; }
		[SqlName("retries", false, true, false, false, false)]
		public byte Retries { get; set; }
		[SqlName("c_name", false, true, false, false, false)]
		public string CName { get; set; }
		[SqlName("s_name", false, true, false, false, false)]
		public string SName { get; set; }
		[SqlName("driver_card", false, true, false, false, false)]
		public string DriverCard { get; set; }
		[SqlName("driver_dob", false, true, false, false, false)]
		public DateTime? DriverDob { get; set; }
		[SqlName("mem_code", false, true, false, false, false)]
		public int? MemCode { get; set; }
		[SqlName("reg_nation", false, true, false, false, false)]
		public byte? RegNation { get; set; }
		[SqlName("reg_no", false, true, false, false, false)]
		public string RegNo { get; set; }
		[SqlName("vin", false, true, false, false, false)]
		public string Vin { get; set; }
		[SqlName("veh_code", false, true, false, false, false)]
		public string VehCode { get; set; }
		/// <summary>
		/// Column-facing wrapper for ParseState. Reading gives the enum's Description text (for
		/// example unknownCompany becomes "unknown_company"). Writing parses column text back
		/// through EnumExtension.Parse into the enum.
		/// </summary>
		[SqlName("parse_state", false, true, false, false, false)]
		public string _parseState
        {
            get => ParseState.GetEnumDescription();
            set => ParseState = (EParseState) EnumExtension.Parse(typeof(EParseState), value);
        }

	    /// <summary>
	    /// The typed value callers use. It has no column attribute of its own, so only the
	    /// _parseState wrapper is bound to the column.
	    /// </summary>
	    public EParseState ParseState { get; set; }

		/// <summary>
		/// Filled only when a row is read; neither the public constructor nor AddNewImage sets it.
		/// </summary>
		[SqlName("last_update", false, true, false, true, false)]
		public DateTime LastUpdate { get; set; }
		[SqlName("data_type", false, true, false, false, false)]
		public string _dataType
        {
            get => DataType.GetEnumDescription();
            set => DataType = (EDataType) EnumExtension.Parse(typeof(EDataType), value);
        }

	    public EDataType DataType { get; set; }

		[SqlName("error_string", false, true, false, false, false)]
		public string ErrorString { get; set; }
		[SqlName("interface", false, true, false, false, false)]
		public string _interface
        {
            get => Interface.GetEnumDescription();
            set => Interface = (EInterface) EnumExtension.Parse(typeof(EInterface), value);
        }

	    public EInterface Interface { get; set; }

		[SqlName("latitude", false, true, false, false, false)]
		public float? Latitude { get; set; }
		[SqlName("longitude", false, true, false, false, false)]
		public float? Longitude { get; set; }
		[SqlName("new_entiry_email_sent", false, true, false, false, false)]
		public bool NewEntiryEmailSent { get; set; }
		[SqlName("tachosys_task", false, true, false, false, false)]
		public int? TachosysTask { get; set; }
		[SqlName("tg_remote_download_request", false, true, false, false, false)]
		public int? TgRemoteDownloadRequest { get; set; }
		[SqlName("parse_attempt", false, true, false, false, false)]
		public int ParseAttempt { get; set; }
		[SqlName("file_name", false, true, false, false, false)]
		public string FileName { get; set; }
		[SqlName("upload_server_name", false, true, false, false, false)]
		public string UploadServerName { get; set; }
		[SqlName("ip_addr", false, true, false, false, false)]
		public string IpAddr { get; set; }
		[SqlName("extern_reference", false, true, false, false, false)]
		public string ExternReference { get; set; }
		[SqlName("generation", false, true, false, false, false)]
		public byte? Generation { get; set; }
		/// <summary>
		/// The only nullable enum wrapper. A null column value gives a null ActionVerb, and a null
		/// ActionVerb gives a null column value, so Parse is never called with null.
		/// </summary>
		[SqlName("action_verb", false, true, false, false, false)]
		public string _actionVerb
        {
            get => ActionVerb == null ? null : ActionVerb.GetEnumDescription();
            set => ActionVerb = value == null ? (EActionVerb?) null : (EActionVerb?) EnumExtension.Parse(typeof(EActionVerb), value);
        }

	    public EActionVerb? ActionVerb { get; set; }

		[SqlName("action_params", false, true, false, false, false)]
		public string ActionParams { get; set; }
		[SqlName("action_to_ignore", false, true, false, false, false)]
		public string ActionToIgnore { get; set; }
		[SqlName("img_location", false, true, false, false, false)]
		public string _imgLocation
        {
            get => ImgLocation.GetEnumDescription();
            set => ImgLocation = (EImgLocation) EnumExtension.Parse(typeof(EImgLocation), value);
        }

	    public EImgLocation ImgLocation { get; set; }

		/// <summary>
		/// Like LastUpdate, this is set only from a read row.
		/// </summary>
		[SqlName("created", false, true, false, true, false)]
		public DateTime Created { get; set; }

		#endregion

		#region ToString overrides

		/// <summary>
		/// Short form holding only the key, for example "[PK RecId='42' ]".
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
 		public string ToString_PrimaryKey ()
 		{
			return string.Format ("[PK RecId='{0}' ]", RecId);
 		}

		/// <summary>
		/// Full dump for logs and debugging. CardData is passed as an array, so string.Format
		/// prints its type name rather than its bytes. Enum values print their member names, not
		/// the stored column text.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		public override string ToString ()
		{
			return string.Format ("[TgMicrolise RecId='{0}' TgCardImgId='{1}' TerminalId='{2}' " +
			                      "CompCode='{3}' SiteNo='{4}' CardData='{5}' CardDataSize='{6}' " +
			                      "TimeUpload='{7}' TimeRead='{8}' Sequence='{9}' Retries='{10}' " +
			                      "CName='{11}' SName='{12}' DriverCard='{13}' DriverDob='{14}' " +
			                      "MemCode='{15}' RegNation='{16}' RegNo='{17}' Vin='{18}' VehCode='{19}' " +
			                      "ParseState='{20}' DataType='{21}' ErrorString='{22}' Interface='{23}' " +
			                      "Latitude='{24}' Longitude='{25}' NewEntiryEmailSent='{26}' " +
			                      "TachosysTask='{27}' TgRemoteDownloadRequest='{28}' ParseAttempt='{29}' " +
			                      "FileName='{30}' UploadServerName='{31}' IpAddr='{32}' " +
			                      "ExternReference='{33}' Generation='{34}' ActionVerb='{35}' " +
			                      "ActionParams='{36}' ActionToIgnore='{37}' ImgLocation='{38}' ]", 
			                      RecId, TgCardImgId, TerminalId, CompCode, SiteNo, CardData, CardDataSize, 
			                      TimeUpload.MyDt(), TimeRead.MyDt(), Sequence, Retries, CName, SName,
			                      DriverCard, DriverDob.MyDate(), MemCode, RegNation, RegNo, Vin,
			                      VehCode, ParseState, DataType, ErrorString, Interface,
			                      Latitude, Longitude, NewEntiryEmailSent, 
			                      TachosysTask, TgRemoteDownloadRequest, ParseAttempt,
			                      FileName, UploadServerName, IpAddr,
			                      ExternReference, Generation, ActionVerb,
			                      ActionParams, ActionToIgnore, ImgLocation);
		}

		#endregion

		#region Constructors

        /// <summary>
        /// Builds a row that does not exist yet. It takes typed enums and has no RecId, LastUpdate
        /// or Created, so those keep their defaults until Insert or a read sets them.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public TgMicrolise (
            int? tgCardImgId,
            string terminalId,
            string compCode,
            int? siteNo,
            byte[] cardData,
            int cardDataSize,
            DateTime timeUpload,
            DateTime timeRead,
            byte sequence,
            byte retries,
            string cName,
            string sName,
            string driverCard,
            DateTime? driverDob,
            int? memCode,
            byte? regNation,
            string regNo,
            string vin,
            string vehCode,
            EParseState parseState,
            EDataType dataType,
            string errorString,
            EInterface @interface,
            float? latitude,
            float? longitude,
            bool newEntiryEmailSent,
            int? tachosysTask,
            int? tgRemoteDownloadRequest,
            int parseAttempt,
            string fileName,
            string uploadServerName,
            string ipAddr,
            string externReference,
            byte? generation,
            EActionVerb? actionVerb,
            string actionParams,
            string actionToIgnore,
            EImgLocation imgLocation)
        {
            TgCardImgId = tgCardImgId;
            TerminalId = terminalId;
            CompCode = compCode;
            SiteNo = siteNo;
            CardData = cardData;
            CardDataSize = cardDataSize;
            TimeUpload = timeUpload;
            TimeRead = timeRead;
            Sequence = sequence;
            Retries = retries;
            CName = cName;
            SName = sName;
            DriverCard = driverCard;
            DriverDob = driverDob;
            MemCode = memCode;
            RegNation = regNation;
            RegNo = regNo;
            Vin = vin;
            VehCode = vehCode;
            ParseState = parseState;
            DataType = dataType;
            ErrorString = errorString;
            Interface = @interface;
            Latitude = latitude;
            Longitude = longitude;
            NewEntiryEmailSent = newEntiryEmailSent;
            TachosysTask = tachosysTask;
            TgRemoteDownloadRequest = tgRemoteDownloadRequest;
            ParseAttempt = parseAttempt;
            FileName = fileName;
            UploadServerName = uploadServerName;
            IpAddr = ipAddr;
            ExternReference = externReference;
            Generation = generation;
            ActionVerb = actionVerb;
            ActionParams = actionParams;
            ActionToIgnore = actionToIgnore;
            ImgLocation = imgLocation;
		}

        /// <summary>
        /// Used only by PopRec. It takes enum columns as raw text and assigns them through the
        /// string wrappers, so parsing happens here. A value no enum member matches is handled by
        /// EnumExtension.Parse during this assignment.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        private TgMicrolise (
            ulong recId,
			int? tgCardImgId,
			string terminalId,
			string compCode,
			int? siteNo,
			byte[] cardData,
			int cardDataSize,
			DateTime timeUpload,
			DateTime timeRead,
			byte sequence,
			byte retries,
			string cName,
			string sName,
			string driverCard,
			DateTime? driverDob,
			int? memCode,
			byte? regNation,
			string regNo,
			string vin,
			string vehCode,
			string parseState,
			DateTime lastUpdate,
			string dataType,
			string errorString,
			string interface_,
			float? latitude,
			float? longitude,
			bool newEntiryEmailSent,
			int? tachosysTask,
			int? tgRemoteDownloadRequest,
			int parseAttempt,
			string fileName,
			string uploadServerName,
			string ipAddr,
			string externReference,
			byte? generation,
			string actionVerb,
			string actionParams,
			string actionToIgnore,
			string imgLocation,
			DateTime created)
		{
 			RecId = recId;
			TgCardImgId = tgCardImgId;
			TerminalId = terminalId;
			CompCode = compCode;
			SiteNo = siteNo;
			CardData = cardData;
			CardDataSize = cardDataSize;
			TimeUpload = timeUpload;
			TimeRead = timeRead;
			Sequence = sequence;
			Retries = retries;
			CName = cName;
			SName = sName;
			DriverCard = driverCard;
			DriverDob = driverDob;
			MemCode = memCode;
			RegNation = regNation;
			RegNo = regNo;
			Vin = vin;
			VehCode = vehCode;
			// The wrapper parses the stored text and sets ParseState. _dataType, _interface,
			// _actionVerb and _imgLocation below work the same way.
			_parseState = parseState;
			LastUpdate = lastUpdate;
			_dataType = dataType;
			ErrorString = errorString;
			_interface = interface_;
			Latitude = latitude;
			Longitude = longitude;
			NewEntiryEmailSent = newEntiryEmailSent;
			TachosysTask = tachosysTask;
			TgRemoteDownloadRequest = tgRemoteDownloadRequest;
			ParseAttempt = parseAttempt;
			FileName = fileName;
			UploadServerName = uploadServerName;
			IpAddr = ipAddr;
			ExternReference = externReference;
			Generation = generation;
			_actionVerb = actionVerb;
			ActionParams = actionParams;
			ActionToIgnore = actionToIgnore;
			_imgLocation = imgLocation;
			Created = created;
		}

		#endregion

		#region Update, Insert, Select, SelectList methods.

		#region Update method

		/// <summary>
		/// Builds the UPDATE text from this object's properties through SqlAtt, runs it, and
		/// returns the text that was run.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		public string Update (ISql sql)
		{
			var query = SqlAtt.GetUpdateQuery (this);
			sql.ExecNon (query);
			return query;
 		}

		#endregion


		#region Insert method

		/// <summary>
		/// Shorthand for an insert with the Normal option.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
 		public string Insert (ISql sql)
 		{
			return Insert(sql, SqlAtt.EInsertOption.Normal);
 		}


        /// <summary>
        /// Runs the generated INSERT and then reads LastInsertID from the same connection. Another
        /// insert on that ISql between these two calls would give the wrong id.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
			var query = SqlAtt.GetInsertQuery(this, false, insertOption);
            sql.ExecNon(query);

			// The cast assumes a non-negative id. AddNewImage relies on this assignment to link
			// the blob row.
			RecId = (ulong) sql.LastInsertID;
			
		    return query;
		}

		#endregion


		#region Select method

        /// <summary>
        /// Loads one row by primary key and returns null when no row matches. With useCache, a
        /// fresh cached copy is returned without a query. On a miss, the uncached path runs and its
        /// result is cached.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public static TgMicrolise Select (ISql sql, ulong recId, bool useCache = false)
        {
            if (useCache)
            {
                // Key format shared with SelectList_Int, for example RecId 42 gives "PK_42", so
                // both paths fill the same entries.
                var cacheKey = string.Format("PK_{0}", recId);
                var item = _cache.Get(cacheKey);
                if (item != null)
                {
                    return item;
                }
                // Recursing with useCache false makes sure this call queries the database instead
                // of looping. A null result is stored too, but Get then returns that null item, so
                // the next cached call queries again.
                item = Select(sql, recId, false);
                _cache.Set(cacheKey, item);
                return item;
            }

            var query = new
            {
                sql1 = @"SELECT `tg_microlise`.`rec_id`, `tg_microlise`.`tg_card_img_id`, " +
                       @"`tg_microlise`.`terminal_id`, `tg_microlise`.`comp_code`, `tg_microlise`.`site_no`, " +
                       @"`tg_microlise`.`card_data`, `tg_microlise`.`card_data_size`, `tg_microlise`.`time_upload`, " +
                       @"`tg_microlise`.`time_read`, `tg_microlise`.`sequence`, `tg_microlise`.`retries`, " +
                       @"`tg_microlise`.`c_name`, `tg_microlise`.`s_name`, `tg_microlise`.`driver_card`, " +
                       @"`tg_microlise`.`driver_dob`, `tg_microlise`.`mem_code`, `tg_microlise`.`reg_nation`, " +
                       @"`tg_microlise`.`reg_no`, `tg_microlise`.`vin`, `tg_microlise`.`veh_code`, " +
                       @"`tg_microlise`.`parse_state`, `tg_microlise`.`last_update`, `tg_microlise`.`data_type`, " +
                       @"`tg_microlise`.`error_string`, `tg_microlise`.`interface`, `tg_microlise`.`latitude`, " +
                       @"`tg_microlise`.`longitude`, `tg_microlise`.`new_entiry_email_sent`, `tg_microlise`.`tachosys_task`, " +
                       @"`tg_microlise`.`tg_remote_download_request`, `tg_microlise`.`parse_attempt`, `tg_microlise`.`file_name`, " +
                       @"`tg_microlise`.`upload_server_name`, `tg_microlise`.`ip_addr`, `tg_microlise`.`extern_reference`, " +
                       @"`tg_microlise`.`generation`, `tg_microlise`.`action_verb`, `tg_microlise`.`action_params`, " +
                       @"`tg_microlise`.`action_to_ignore`, `tg_microlise`.`img_location`, `tg_microlise`.`created` " +
                       @"FROM `tg_microlise`"

                ,
                sql2 = $" WHERE `tg_microlise`.`rec_id` = {sql.Esc(recId)}"
            };

            using (var r = sql.Exec(query.sql1 + query.sql2))
            {
                // Only the first row is read; since rec_id is the key, at most one row is
                // expected.
                return r.Read() ? PopRec(r) : null;
            }
		}

		#endregion

		#region SelectList methods

        /// <summary>
        /// Returns every row that matches. The where text is added after " WHERE " exactly as
        /// given, so the caller must pass complete, already escaped SQL; SqlFieldNames supplies the
        /// qualified column names. A null or empty where returns the whole table.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public static List<TgMicrolise> SelectList (ISql sql, string where = null, bool addResultToCache = false)
        {
			#region Build query

            var query = new
            {
                sql1 = SelectFieldList,
                sql2 = string.IsNullOrEmpty(where) ? "" : $" WHERE {where}"
            };

            return SelectList_Int(sql, query.sql1 + query.sql2, addResultToCache);
		
			#endregion
        }

        /// <summary>
        /// Like SelectList, but adds " JOIN " plus the caller's join text. Only tg_microlise
        /// columns are selected, so the joined table can filter rows but cannot add fields. A join
        /// that matches several rows returns the same tg_microlise row once per match.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public static List<TgMicrolise> SelectList_WithJoin
            (ISql sql, string join, string where = null, bool addResultToCache = false)
        {
			#region Build query

            var query = new
            {
                sql1 = @"SELECT `tg_microlise`.`rec_id`, `tg_microlise`.`tg_card_img_id`, `tg_microlise`.`terminal_id`, `tg_microlise`.`comp_code`, `tg_microlise`.`site_no`, `tg_microlise`.`card_data`, `tg_microlise`.`card_data_size`, `tg_microlise`.`time_upload`, `tg_microlise`.`time_read`, `tg_microlise`.`sequence`, `tg_microlise`.`retries`, `tg_microlise`.`c_name`, `tg_microlise`.`s_name`, `tg_microlise`.`driver_card`, `tg_microlise`.`driver_dob`, `tg_microlise`.`mem_code`, `tg_microlise`.`reg_nation`, `tg_microlise`.`reg_no`, `tg_microlise`.`vin`, `tg_microlise`.`veh_code`, `tg_microlise`.`parse_state`, `tg_microlise`.`last_update`, `tg_microlise`.`data_type`, `tg_microlise`.`error_string`, `tg_microlise`.`interface`, `tg_microlise`.`latitude`, `tg_microlise`.`longitude`, `tg_microlise`.`new_entiry_email_sent`, `tg_microlise`.`tachosys_task`, `tg_microlise`.`tg_remote_download_request`, `tg_microlise`.`parse_attempt`, `tg_microlise`.`file_name`, `tg_microlise`.`upload_server_name`, `tg_microlise`.`ip_addr`, `tg_microlise`.`extern_reference`, `tg_microlise`.`generation`, `tg_microlise`.`action_verb`, `tg_microlise`.`action_params`, `tg_microlise`.`action_to_ignore`, `tg_microlise`.`img_location`, `tg_microlise`.`created` FROM `tg_microlise` JOIN " + join,
                sql2 = string.IsNullOrEmpty(where) ? "" : $" WHERE {where}"
            };

			return SelectList_Int(sql, query.sql1 + query.sql2, addResultToCache);
		
			#endregion
        }

        /// <summary>
        /// Shared reader loop for both list methods. The reader is closed before any caching
        /// starts.
        /// </summary>
        private static List<TgMicrolise> SelectList_Int (ISql sql, string query, bool addResultToCache)
        {
			var list = new List<TgMicrolise>();

			using (var r = sql.Exec(query))
				while (r.Read())
					list.Add(PopRec(r));
        
			// Each row overwrites any cached entry with the same key, which also resets its age.
			if (addResultToCache)
				foreach (var rec in list)
				{
					var cacheKey = string.Format("PK_{0}", rec.RecId);
					_cache.Set(cacheKey, rec);
				}

			return list;
        }


        /// <summary>
        /// Turns the current reader row into an object through the private constructor. The
        /// ordinals 0 to 40 follow the column order of the SELECT lists. The getters ending in N
        /// are used where the constructor parameter takes a nullable type or a reference that may
        /// be null, for example comp_code and action_verb.
        /// </summary>
        private static TgMicrolise PopRec (IRtMySqlDataReader r)
        {
            return new TgMicrolise (
                r.GetUInt64(0),
                r.GetInt32N(1),
                r.GetString(2),
                r.GetStringN(3),
                r.GetInt32N(4),
                r.GetBlobN(5),
                r.GetInt32(6),
                r.GetDateTime(7),
                r.GetDateTime(8),
                r.GetByte(9),
                r.GetByte(10),
                r.GetString(11),
                r.GetString(12),
                r.GetStringN(13),
                r.GetDateTimeN(14),
                r.GetInt32N(15),
                r.GetByteN(16),
                r.GetStringN(17),
                r.GetStringN(18),
                r.GetStringN(19),
                r.GetString(20),
                r.GetDateTime(21),
                r.GetString(22),
                r.GetString(23),
                r.GetString(24),
                r.GetFloatN(25),
                r.GetFloatN(26),
                r.GetBoolean(27),
                r.GetInt32N(28),
                r.GetInt32N(29),
                r.GetInt32(30),
                r.GetStringN(31),
                r.GetStringN(32),
                r.GetStringN(33),
                r.GetStringN(34),
                r.GetByteN(35),
                r.GetStringN(36),
                r.GetString(37),
                r.GetString(38),
                r.GetString(39),
                r.GetDateTime(40)
            );
        }

		#endregion

		#endregion

        #region BulkInsert method

        /// <summary>
        /// Writes many rows as multi-row INSERT statements. Rows are added to one statement, and
        /// once its text grows past 1,047,552 characters it is run and a new statement is started.
        /// The check happens after a row is added, so a single statement can go past that limit by
        /// one row.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public static void BulkInsert
            (ISql sql, IEnumerable<TgMicrolise> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Normal)
        {
            // Count() enumerates items once before the loop enumerates them again. A null or empty
            // sequence sends nothing.
            if (items == null || items.Count() == 0) return;

            var query = new System.Text.StringBuilder();

            foreach (var rec in items)
            {
                // A zero length means a new statement, either the first one or the one after a
                // flush, so it needs the INSERT header again.
                if (query.Length == 0)
                    query.Append(SqlAtt.GetInsertHeader (rec, includePrimaryKey, insertOption));
                else
                    query.Append(", ");

                query.Append(SqlAtt.GetInsertRow (rec, includePrimaryKey));

                if (query.Length > 1047552)
                {
                    sql.ExecNon(query);
                    // Clearing the builder makes the next row start a new header.
                    query.Length = 0;
                }
            }

            // Sends the last statement if it has rows left over.
            if (query.Length > 0)
                sql.ExecNon(query);
        }

        #endregion

		#region SqlTableName property

		/// <summary>
		/// Backquoted table name for building join or where text for SelectList_WithJoin.
		/// </summary>
		public static string SqlTableName {get{return "`tg_microlise`";}}

		#endregion

		#region Field enums

            /// <summary>
            /// The Description on each member is the exact text stored in action_verb. Members are
            /// matched to the column by that text, not by their names or numbers.
            /// </summary>
            public enum EActionVerb
            {
                [System.ComponentModel.Description("emp_gap")]empGap,
                [System.ComponentModel.Description("reg_change")]regChange,
                [System.ComponentModel.Description("driver_left")]driverLeft,
                [System.ComponentModel.Description("veh_left")]vehLeft,
                [System.ComponentModel.Description("site_closed")]siteClosed
            }

            public enum EDataType
            {
                [System.ComponentModel.Description("card")]card,
                [System.ComponentModel.Description("vu")]vu,
                [System.ComponentModel.Description("new")]@new,
                [System.ComponentModel.Description("unsupported")]unsupported
            }

            public enum EInterface
            {
                [System.ComponentModel.Description("microlise")]microlise,
                [System.ComponentModel.Description("omnibridge")]omnibridge,
                [System.ComponentModel.Description("sdi1")]sdi1,
                [System.ComponentModel.Description("sdi2")]sdi2,
                [System.ComponentModel.Description("java-phone")]javaphone,
                [System.ComponentModel.Description("falcon")]falcon,
                [System.ComponentModel.Description("digiCentral")]digiCentral,
                [System.ComponentModel.Description("browser")]browser,
                [System.ComponentModel.Description("tm_client")]tmClient,
                [System.ComponentModel.Description("tmgw")]tmgw,
                [System.ComponentModel.Description("sdi3")]sdi3,
                [System.ComponentModel.Description("rrws_postbox")]rrwsPostbox,
                [System.ComponentModel.Description("scania_ws")]scaniaWs,
                [System.ComponentModel.Description("dynafleet_ftp")]dynafleetFtp,
                [System.ComponentModel.Description("acuc")]acuc,
                [System.ComponentModel.Description("dot")]dot,
                [System.ComponentModel.Description("generic_api")]genericApi,
                [System.ComponentModel.Description("fleetboard_api")]fleetboardApi,
                [System.ComponentModel.Description("java-mac")]javaMac
            }

            public enum EParseState
            {
                [System.ComponentModel.Description("new")]@new,
                [System.ComponentModel.Description("unknown_company")]unknownCompany,
                [System.ComponentModel.Description("known_company")]knownCompany,
                [System.ComponentModel.Description("new_card")]newCard,
                [System.ComponentModel.Description("new_vu")]newVu,
                [System.ComponentModel.Description("unknown_driver")]unknownDriver,
                [System.ComponentModel.Description("unknown_vehicle")]unknownVehicle,
                [System.ComponentModel.Description("ready")]ready,
                [System.ComponentModel.Description("complete")]complete,
                [System.ComponentModel.Description("in_error")]inError,
                [System.ComponentModel.Description("action_required")]actionRequired
            }

        #endregion

		#region SqlFieldNames class

		/// <summary>
		/// Table-qualified, backquoted column names. They let callers build where and join
		/// fragments that stay unambiguous when other tables are joined.
		/// </summary>
		public static class SqlFieldNames
		{
			public static string RecId {get{return "`tg_microlise`.`rec_id`";}}
			public static string TgCardImgId {get{return "`tg_microlise`.`tg_card_img_id`";}}
			public static string TerminalId {get{return "`tg_microlise`.`terminal_id`";}}
			public static string CompCode {get{return "`tg_microlise`.`comp_code`";}}
			public static string SiteNo {get{return "`tg_microlise`.`site_no`";}}
			public static string CardData {get{return "`tg_microlise`.`card_data`";}}
			public static string CardDataSize {get{return "`tg_microlise`.`card_data_size`";}}
			public static string TimeUpload {get{return "`tg_microlise`.`time_upload`";}}
			public static string TimeRead {get{return "`tg_microlise`.`time_read`";}}
			public static string Sequence {get{return "`tg_microlise`.`sequence`";}}
			public static string Retries {get{return "`tg_microlise`.`retries`";}}
			public static string CName {get{return "`tg_microlise`.`c_name`";}}
			public static string SName {get{return "`tg_microlise`.`s_name`";}}
			public static string DriverCard {get{return "`tg_microlise`.`driver_card`";}}
			public static string DriverDob {get{return "`tg_microlise`.`driver_dob`";}}
			public static string MemCode {get{return "`tg_microlise`.`mem_code`";}}
			public static string RegNation {get{return "`tg_microlise`.`reg_nation`";}}
			public static string RegNo {get{return "`tg_microlise`.`reg_no`";}}
			public static string Vin {get{return "`tg_microlise`.`vin`";}}
			public static string VehCode {get{return "`tg_microlise`.`veh_code`";}}
			public static string ParseState {get{return "`tg_microlise`.`parse_state`";}}
			public static string LastUpdate {get{return "`tg_microlise`.`last_update`";}}
			public static string DataType {get{return "`tg_microlise`.`data_type`";}}
			public static string ErrorString {get{return "`tg_microlise`.`error_string`";}}
			public static string Interface {get{return "`tg_microlise`.`interface`";}}
			public static string Latitude {get{return "`tg_microlise`.`latitude`";}}
			public static string Longitude {get{return "`tg_microlise`.`longitude`";}}
			public static string NewEntiryEmailSent {get{return "`tg_microlise`.`new_entiry_email_sent`";}}
			public static string TachosysTask {get{return "`tg_microlise`.`tachosys_task`";}}
			public static string TgRemoteDownloadRequest {get{return "`tg_microlise`.`tg_remote_download_request`";}}
			public static string ParseAttempt {get{return "`tg_microlise`.`parse_attempt`";}}
			public static string FileName {get{return "`tg_microlise`.`file_name`";}}
			public static string UploadServerName {get{return "`tg_microlise`.`upload_server_name`";}}
			public static string IpAddr {get{return "`tg_microlise`.`ip_addr`";}}
			public static string ExternReference {get{return "`tg_microlise`.`extern_reference`";}}
			public static string Generation {get{return "`tg_microlise`.`generation`";}}
			public static string ActionVerb {get{return "`tg_microlise`.`action_verb`";}}
			public static string ActionParams {get{return "`tg_microlise`.`action_params`";}}
			public static string ActionToIgnore {get{return "`tg_microlise`.`action_to_ignore`";}}
			public static string ImgLocation {get{return "`tg_microlise`.`img_location`";}}
			public static string Created {get{return "`tg_microlise`.`created`";}}
		}

		#endregion

		#region Cache

        /// <summary>
        /// Static, so one cache is shared by all callers in the process.
        /// </summary>
        private static readonly Cache _cache = new Cache();

		/// <summary>
		/// Entries map "PK_" plus RecId to a timestamped record. Access is serialized on _items.
		/// </summary>
		private class Cache : IAutoCache
		{
			private readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();

			public Cache()
			{
				// The lifetime of an entry comes from AutoCache at registration. Get compares each
				// entry's age against it.
				MaxCacheAge = AutoCache.RegisterCache(this);
			}

			/// <summary>
			/// Returns a copy made under the lock, so callers can iterate while the cache changes.
			/// Keys whose entry was expired show up as null elements.
			/// </summary>
			public IEnumerable<ICacheRec> Items
			{
				get
				{
					lock (_items)
					{
						var list = new List<ICacheRec>(_items.Count);
						foreach (var cr in _items.Values)
							list.Add(cr);
						return list;
					}
				}
			}

			public TimeSpan MaxCacheAge {get; set;}

			public string CacheTableName {get{return "tg_microlise";}}

			public void Flush()
			{
				lock (_items)
					_items.Clear();
			}

			/// <summary>
			/// Counts keys, including keys whose entry was expired and set to null.
			/// </summary>
			public int Count()
			{
				return _items.Count();
			}

			/// <summary>
			/// Returns null when the key is missing, was expired earlier, or holds a null item. An
			/// entry whose age has reached MaxCacheAge is replaced with null, and null is returned.
			/// </summary>
			public TgMicrolise Get(string cacheKey)
			{
				lock (_items)
				{
                    if (!_items.ContainsKey(cacheKey))
						return null;

                    var cr = _items[cacheKey];
					if (cr == null)
						return null;

					if (cr.Age < MaxCacheAge) return cr.Item;
					// The key is kept with a null value rather than removed. A later Set
					// overwrites it.
					_items[cacheKey] = null;
					return null;
				}
			}

			/// <summary>
			/// Adds a new entry or replaces an existing one. Either way the entry's age starts
			/// again from now.
			/// </summary>
			public void Set(string cacheKey, TgMicrolise rec)
			{
				var cr = new CacheRec(cacheKey, rec);

				lock (_items)
				{
                    if (!_items.ContainsKey(cacheKey))
					{
                        _items.Add(cacheKey, cr);
						return;
					}

					_items[cacheKey] = cr;
				}
			}

			public override string ToString()
			{
				return string.Format("[Cache tableName='{0}' items='{1}']", CacheTableName, _items.Count);
			}
		}


		/// <summary>
		/// Pairs a cached row with its key and the UTC time it was stored.
		/// </summary>
		private class CacheRec : ICacheRec
		{
			public string CacheKey {get; private set;}
			public TgMicrolise Item {get; private set;}
			public object ItemAsObject {get {return Item;}}

            public DateTime Created { get; private set; }
            /// <summary>
            /// Computed on each read, so an entry ages without any background work. Both times are
            /// UTC, so local clock changes do not affect it.
            /// </summary>
            public TimeSpan Age { get { return DateTime.UtcNow - Created; } }

            public CacheRec(string cacheKey, TgMicrolise rec)
            {
                CacheKey = cacheKey;
                Item = rec;
                Created = DateTime.UtcNow;
			}

			public override string ToString()
			{
                return string.Format("[CacheItem created='{0}' key='{1}']", Created.MyDt(), CacheKey);
			}
		}

		#endregion
    }
}
