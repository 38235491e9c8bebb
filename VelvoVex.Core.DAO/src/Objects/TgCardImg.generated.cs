/*
 * Maps rows of the tg_card_img table to objects and back. The public constructor builds a new
 * record with typed enum values, and Insert then writes it through ISql and takes RecId from the
 * connection. SelectList reads rows with a fixed column list and passes each row, in column order,
 * to the private constructor. That constructor receives the three enum columns as text and assigns
 * them through the underscore-named string properties, which convert them to the typed enums.
 * Update writes the object's current values back, and Select fetches a single row by key.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using MySqlConnector;


/// <summary>
/// tg_card_img
/// </summary>
namespace VelvoVex.Core.DAO.Objects
{

	[SqlName("tg_card_img", false, true, false, false, false)]
	public class TgCardImg
	{

	/// <summary>
	/// RecId has no public setter and is not a public constructor parameter, so it changes only
	/// when Insert fills it after writing or when the private constructor fills it from a row.
	/// </summary>
	[SqlName("rec_id", true, true, false, false, false)]
		public long RecId { get; private set; }
	[SqlName("rrid", false, true, false, false, false)]
		public int Rrid { get; private set; }
	/// <summary>
	/// T is not set by the public constructor, so a new object keeps default(DateTime) here until
	/// it is loaded from the table.
	/// </summary>
	[SqlName("t", false, true, false, true, false)]
		public DateTime T { get; private set; }
	[SqlName("uploaded", false, true, false, false, false)]
		public DateTime? Uploaded { get; private set; }
	[SqlName("file_format", false, true, false, false, false)]
		public string FileFormat { get; private set; }
	[SqlName("data_size", false, true, false, false, false)]
		public uint DataSize { get; private set; }
	[SqlName("data_hash", false, true, false, false, false)]
		public string DataHash { get; private set; }
	/// <summary>
	/// The column attribute sits on this string property rather than on ParseState, so the column
	/// value passes through it: the getter turns the enum into its Description text and the setter
	/// parses text back through EnumExtension.Parse.
	/// </summary>
	[SqlName("parse_state", false, true, false, false, false)]
		public string _parseState { get => ParseState.GetEnumDescription(); set => ParseState = (EParseState) EnumExtension.Parse(typeof(EParseState), value); }
		public EParseState ParseState { get; private  set; }
	[SqlName("error_reported", false, true, false, false, false)]
		public bool? ErrorReported { get; private set; }
	[SqlName("client_version", false, true, false, false, false)]
		public string ClientVersion { get; private set; }
	/// <summary>
	/// Here some Description texts differ from the member names, for example cardReader against
	/// "card_reader", so the column text and the C# name are not always the same.
	/// </summary>
	[SqlName("data_source", false, true, false, false, false)]
		public string _dataSource { get => DataSource.GetEnumDescription(); set => DataSource = (EDataSource) EnumExtension.Parse(typeof(EDataSource), value); }
		public EDataSource DataSource { get; private  set; }
	[SqlName("data_source_name", false, true, false, false, false)]
		public string DataSourceName { get; private set; }
	[SqlName("server", false, true, false, false, false)]
		public string Server { get; private set; }
	[SqlName("at_chart_img_rec_id", false, true, false, false, false)]
		public long? AtChartImgRecId { get; private set; }
	/// <summary>
	/// Site is the only column property with a public setter, so it can be changed after
	/// construction and then saved with Update.
	/// </summary>
	[SqlName("site", false, true, false, false, false)]
		public int? Site { get; set; }
	/// <summary>
	/// Works like _parseState: ECardType values go in and out of the card_type column as their
	/// Description text.
	/// </summary>
	[SqlName("card_type", false, true, false, false, false)]
		public string _cardType { get => CardType.GetEnumDescription(); set => CardType = (ECardType) EnumExtension.Parse(typeof(ECardType), value); }
		public ECardType CardType { get; private  set; }
	[SqlName("upload_comp_code", false, true, false, false, false)]
		public string UploadCompCode { get; private set; }
	[SqlName("t_client_read", false, true, false, false, false)]
		public DateTime TClientRead { get; private set; }
	[SqlName("upload_mem_code", false, true, false, false, false)]
		public int? UploadMemCode { get; private set; }
	[SqlName("client_id", false, true, false, false, false)]
		public int? ClientId { get; private set; }
	[SqlName("upload_veh_code", false, true, false, false, false)]
		public string UploadVehCode { get; private set; }
	[SqlName("t_last_data", false, true, false, false, false)]
		public DateTime? TLastData { get; private set; }
	[SqlName("t_first_data", false, true, false, false, false)]
		public DateTime? TFirstData { get; private set; }
	[SqlName("t_first_new_data", false, true, false, false, false)]
		public DateTime? TFirstNewData { get; private set; }

		/// <summary>
		/// Member names and column texts differ only for vdoS, whose text is "vdo_s".
		/// </summary>
		public enum ECardType
		{
			[Description("chart")]
			chart=0 ,
			[Description("card")]
			card=1 ,
			[Description("vu")]
			vu=2 ,
			[Description("csv")]
			csv=3 ,
			[Description("vdo_s")]
			vdoS=4 ,
		}
		public enum EDataSource
		{
			[Description("card_reader")]
			cardReader=0 ,
			[Description("scanner")]
			scanner=1 ,
			[Description("file")]
			file=2 ,
			[Description("unknown")]
			unknown=3 ,
			[Description("microlise")]
			microlise=4 ,
			[Description("bureau")]
			bureau=5 ,
		}
		public enum EParseState
		{
			[Description("not")]
			not=0 ,
			[Description("ok")]
			ok=1 ,
			[Description("error")]
			error=2 ,
		}


	/// <summary>
	/// T is left out of this text, and the date values are formatted through MyDt.
	/// </summary>
	[DebuggerStepThrough]		
	public override string ToString()
	{return $"[TgCardImg RecId='{RecId}' Rrid='{Rrid}' Uploaded='{Uploaded.MyDt()}' FileFormat='{FileFormat}' DataSize='{DataSize}' DataHash='{DataHash}' ParseState='{ParseState}' ErrorReported='{ErrorReported}' ClientVersion='{ClientVersion}' DataSource='{DataSource}' DataSourceName='{DataSourceName}' Server='{Server}' AtChartImgRecId='{AtChartImgRecId}' Site='{Site}' CardType='{CardType}' UploadCompCode='{UploadCompCode}' TClientRead='{TClientRead.MyDt()}' UploadMemCode='{UploadMemCode}' ClientId='{ClientId}' UploadVehCode='{UploadVehCode}' TLastData='{TLastData.MyDt()}' TFirstData='{TFirstData.MyDt()}' TFirstNewData='{TFirstNewData.MyDt()}' ]";}
	
	/// <summary>
	/// Builds a record that is not yet stored. RecId stays 0 and T stays default until the row is
	/// read back.
	/// </summary>
	[DebuggerStepThrough]					
	public TgCardImg(int rrid, DateTime? uploaded, string fileFormat, uint dataSize, string dataHash, EParseState parseState, bool? errorReported, string clientVersion, EDataSource dataSource, string dataSourceName, string server, long? atChartImgRecId, int? site, ECardType cardType, string uploadCompCode, DateTime tClientRead, int? uploadMemCode, int? clientId, string uploadVehCode, DateTime? tLastData, DateTime? tFirstData, DateTime? tFirstNewData)
	{
		Rrid = rrid;
		Uploaded = uploaded;
		FileFormat = fileFormat;
		DataSize = dataSize;
		DataHash = dataHash;
		ParseState = parseState;
		ErrorReported = errorReported;
		ClientVersion = clientVersion;
		DataSource = dataSource;
		DataSourceName = dataSourceName;
		Server = server;
		AtChartImgRecId = atChartImgRecId;
		Site = site;
		CardType = cardType;
		UploadCompCode = uploadCompCode;
		TClientRead = tClientRead;
		UploadMemCode = uploadMemCode;
		ClientId = clientId;
		UploadVehCode = uploadVehCode;
		TLastData = tLastData;
		TFirstData = tFirstData;
		TFirstNewData = tFirstNewData;
	}
	
	/// <summary>
	/// Used only by SelectList. Assigning the three text columns through _parseState, _dataSource
	/// and _cardType makes the enum parsing happen here, so a value that fails to parse throws
	/// inside SelectList's try block.
	/// </summary>
	[DebuggerStepThrough]				
	private TgCardImg(long recId, int rrid, DateTime t, DateTime? uploaded, string fileFormat, uint dataSize, string dataHash, string parseState, bool? errorReported, string clientVersion, string dataSource, string dataSourceName, string server, long? atChartImgRecId, int? site, string cardType, string uploadCompCode, DateTime tClientRead, int? uploadMemCode, int? clientId, string uploadVehCode, DateTime? tLastData, DateTime? tFirstData, DateTime? tFirstNewData)
	{
		RecId = recId;
		Rrid = rrid;
		T = t;
		Uploaded = uploaded;
		FileFormat = fileFormat;
		DataSize = dataSize;
		DataHash = dataHash;
		_parseState = parseState;
		ErrorReported = errorReported;
		ClientVersion = clientVersion;
		_dataSource = dataSource;
		DataSourceName = dataSourceName;
		Server = server;
		AtChartImgRecId = atChartImgRecId;
		Site = site;
		_cardType = cardType;
		UploadCompCode = uploadCompCode;
		TClientRead = tClientRead;
		UploadMemCode = uploadMemCode;
		ClientId = clientId;
		UploadVehCode = uploadVehCode;
		TLastData = tLastData;
		TFirstData = tFirstData;
		TFirstNewData = tFirstNewData;
	}
	
		
		[DebuggerStepThrough]
		public string Update(ISql sql)
		{
			// The query is built by SqlAtt from the current property values, and its text is
			// returned after running.
			string q =SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(q);
			return q;
		}
					
		[DebuggerStepThrough]
		public string Insert(ISql sql)
		{
			string q =SqlAtt.GetInsertQuery(this);
			sql.ExecNon(q);
			// This must come after ExecNon on the same ISql instance, because LastInsertID is read
			// from that instance.
			RecId = sql.LastInsertID;
			return q;
		}
        
		[DebuggerStepThrough]
		public static TgCardImg Select(ISql sql, long recId)
		{
		  // Returns null when no row matches. If several rows match, only the first is returned.
		  string where = $"rec_id = {sql.Esc(recId)}";
			List<TgCardImg> l = SelectList(sql, where);
			if(l.Count==0)
				return null;
			return l[0];
		}
		
		[DebuggerStepThrough]				               
		public static List<TgCardImg> SelectList(ISql sql, string where=null)
		{
		    var result = new List<TgCardImg>();
			var q = "SELECT rec_id, rrid, t, uploaded, file_format, data_size, data_hash, parse_state, error_reported, client_version, data_source, data_source_name, server, at_chart_img_rec_id, site, card_type, upload_comp_code, t_client_read, upload_mem_code, client_id, upload_veh_code, t_last_data, t_first_data, t_first_new_data FROM tg_card_img";
			// A null or empty filter selects every row. Otherwise the text is appended after WHERE
			// as it is given.
			if(!string.IsNullOrEmpty(where)) q+= $" WHERE {where}";
			int jjj=0;
			long rec_id=0;
			using (IRtMySqlDataReader r = sql.Exec(q))
				while (r.Read())
				{
					// rec_id is read before the other columns and outside the try block, so the
					// error message below can name the row that failed.
					rec_id = r.GetInt64(0);
					// Column 0 is already read, so the counter restarts at 1 for each row.
					jjj=1;
					try
					{
					// C# evaluates arguments left to right, so each jjj++ reads the next column in
					// the SELECT order: rrid is 1, t is 2, and so on to t_first_new_data at 23.
					// The N getters are used for the nullable properties.
					result.Add(new TgCardImg(rec_id, r.GetInt32(jjj++), r.GetDateTime(jjj++), r.GetDateTimeN(jjj++), r.GetString(jjj++), r.GetUInt32(jjj++), r.GetString(jjj++), r.GetString(jjj++), r.GetBooleanN(jjj++), r.GetString(jjj++), r.GetString(jjj++), r.GetString(jjj++), r.GetString(jjj++), r.GetInt64N(jjj++), r.GetInt32N(jjj++), r.GetString(jjj++), r.GetStringN(jjj++), r.GetDateTime(jjj++), r.GetInt32N(jjj++), r.GetInt32N(jjj++), r.GetStringN(jjj++), r.GetDateTimeN(jjj++), r.GetDateTimeN(jjj++), r.GetDateTimeN(jjj++)));
					}
					catch(Exception ex)
					{
					// The new exception keeps only the original message, prefixed with the failing
					// rec_id. The rows read before it are dropped along with the list.
					throw new Exception($"rec_id='{rec_id}'\r\n" + ex.Message);
					}
				}
			// An empty list means no rows matched.
			return result;
		}
	}
}
