// ' Generated SqlAtt
//' 2023-04-30 09:34:24
//'


using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;

namespace VelvoVex.Core.DAO.Objects
{

  /// <summary>
  /// Maps one row of the tg_vu_reconcilliation table to an object, and each SqlName attribute ties
  /// a property to its column. RecId is the only property whose second attribute argument is true;
  /// Created and Updated are the only ones whose fourth is true. Rows are built by SelectList and
  /// written back through Insert and Update, so every mapped property takes part in the SQL round
  /// trip.
  /// </summary>
  [SqlName("tg_vu_reconcilliation", false, true, false, false, false)]
  public class TgVuReconcilliation
  {

  /// <summary>
  /// The setter is private, so RecId changes only in the constructors and in Insert. A record built
  /// with one of the new-record constructors keeps RecId at 0 until Insert assigns the database
  /// value.
  /// </summary>
  [SqlName("rec_id", true, true, false, false, false)]
    public int RecId {get; private set;}

    [SqlName("mem_code", false, true, false, false, false)]
    public int MemCode {get; set;}

    [SqlName("comp_code", false, true, false, false, false)]
    public string CompCode {get; set;}

    [SqlName("veh_code", false, true, false, false, false)]
    public string VehCode {get; set;}

    [SqlName("site", false, true, false, false, false)]
    public int Site { get; set; }

    [SqlName("duty_start", false, true, false, false, false)]
    public DateTime DutyStart {get; set;}

    [SqlName("duty_end", false, true, false, false, false)]
    public DateTime DutyEnd {get; set;}

    [SqlName("default_odo_start", false, true, false, false, false)]
    public long DefaultOdoStart {get; set;}

    [SqlName("default_odo_end", false, true, false, false, false)]
    public long DefaultOdoEnd {get; set;}

    [SqlName("reason", false, true, false, false, false)]
    public string Reason {get; set;}

    [SqlName("user_mem_code", false, true, false, false, false)]
    public int UserMemCode {get; set;}

    /// <summary>
    /// Nullable, so a row with no card image reads back as null rather than 0.
    /// </summary>
    [SqlName("tg_card_img", false, true, false, false, false)]
    public long? TgCardImg { get; set; }

    /// <summary>
    /// Bridges the text column and the nullable enum. Reading gives null when DataType is null, and
    /// otherwise the text from GetEnumDescription. Writing null clears DataType; any other string
    /// goes through EnumExtension.Parse and is cast to EDataType, so text that cannot be parsed
    /// fails here, including when SelectList builds an object.
    /// </summary>
    [SqlName("data_type", false, true, false, false, false)]
    public string _dataType { 
      get { return DataType?.GetEnumDescription(); } 
      set { DataType = value != null ? (EDataType) EnumExtension.Parse(typeof(EDataType), value): (EDataType?) null; }
    }

    /// <summary>
    /// Has no SqlName attribute, so the database sees it only through _dataType.
    /// </summary>
    public EDataType? DataType { get; set; }

    /// <summary>
    /// Nullable in the column mapping, but the short new-record constructor sets it to 0 rather
    /// than leaving it null.
    /// </summary>
    [SqlName("records_found", false, true, false, false, false)]
    public int? RecordsFound {get; set;}

    [SqlName("actual_odo_start", false, true, false, false, false)]
    public long? ActualOdoStart {get; set;}

    [SqlName("actual_odo_end", false, true, false, false, false)]
    public long? ActualOdoEnd {get; set;}

    [SqlName("in_error", false, true, false, false, false)]
    public bool InError {get; set;}

    [SqlName("undo_recon", false, true, false, false, false)]
    public bool UndoRecon {get; set;}

    [SqlName("in_error_message", false, true, false, false, false)]
    public string InErrorMessage {get; set;}

    [SqlName("in_error_trace", false, true, false, false, false)]
    public string InErrorTrace {get; set;}

    [SqlName("rec_id_start_act", false, true, false, false, false)]
    public long? RecIdStartAct {get; set;}

    [SqlName("rec_id_start_duty", false, true, false, false, false)]
    public long? RecIdStartDuty {get; set;}

    [SqlName("rec_id_end_duty", false, true, false, false, false)]
    public long? RecIdEndDuty {get; set;}

    [SqlName("created_start_act", false, true, false, false, false)]
    public bool CreatedStartAct {get; set;}

    [SqlName("created_start_duty", false, true, false, false, false)]
    public bool CreatedStartDuty {get; set;}

    [SqlName("created_end_duty", false, true, false, false, false)]
    public bool CreatedEndDuty {get; set;}

    /// <summary>
    /// Nullable, so a record that has not yet been timed stores null.
    /// </summary>
    [SqlName("seconds_to_run", false, true, false, false, false)]
    public double? SecondsToRun {get; set;}

    /// <summary>
    /// Works the same way as _dataType, for EndRest. EEndRest.notNeeded has the description
    /// not_needed, which differs from the member name, so the two helpers must agree on which form
    /// they write and parse.
    /// </summary>
    [SqlName("end_rest", false, true, false, false, false)]
    public string _endRest {
      get { return EndRest?.GetEnumDescription(); } 
      set { EndRest = value != null ? (EEndRest) EnumExtension.Parse(typeof(EEndRest), value): (EEndRest?) null; }
    }

    /// <summary>
    /// Like DataType, it reaches the database only through _endRest.
    /// </summary>
    public EEndRest? EndRest { get; set; }

    [SqlName("end_rest_previous_act", false, true, false, false, false)]
    public string EndRestPreviousAct {get; set;}

    [SqlName("rec_id_end_rec", false, true, false, false, false)]
    public long? RecIdEndRec {get; set;}

    [SqlName("extend_before_other", false, true, false, false, false)]
    public bool ExtendBeforeOther {get; set;}

    [SqlName("extend_after_other", false, true, false, false, false)]
    public bool ExtendAfterOther {get; set;}

    [SqlName("ws_queue_id", false, true, false, false, false)]
    public long? WsQueueId { get; set; }

    [SqlName("server_add", false, true, false, false, false)]
    public string ServerAdd {get; set;}

    [SqlName("server_undo", false, true, false, false, false)]
    public string ServerUndo {get; set;}

    /// <summary>
    /// A byte, so values range from 0 to 255.
    /// </summary>
    [SqlName("slot", false, true, false, false, false)]
    public byte Slot {get; set;}

    /// <summary>
    /// Created and Updated are set only by the private constructor, from database rows. New-record
    /// constructors leave them at DateTime.MinValue.
    /// </summary>
    [SqlName("created", false, true, false, true, false)]
    public DateTime Created {get; set;}

    [SqlName("updated", false, true, false, true, false)]
    public DateTime Updated {get; set;}

    #region To String

    /// <summary>
    /// DebuggerStepThrough makes the debugger step over this method instead of into it.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    public override string ToString() 
		{
    			// Dates are formatted with MyDt, and nullable values that are null show as empty
    			// text between the quotes.
    			return $"[TgVuReconcilliation RecId='{RecId}' MemCode='{MemCode}' CompCode='{CompCode}' VehCode='{VehCode}' Site='{Site}' DutyStart='{DutyStart.MyDt()}' DutyEnd='{DutyEnd.MyDt()}' DefaultOdoStart='{DefaultOdoStart}' DefaultOdoEnd='{DefaultOdoEnd}' Reason='{Reason}' UserMemCode='{UserMemCode}' TgCardImg='{TgCardImg}' DataType='{DataType}' RecordsFound='{RecordsFound}' ActualOdoStart='{ActualOdoStart}' ActualOdoEnd='{ActualOdoEnd}' InError='{InError}' UndoRecon='{ UndoRecon}' InErrorMessage='{InErrorMessage}' InErrorTrace='{InErrorTrace}' RecIdStartDuty='{RecIdStartDuty}' RecIdEndDuty='{RecIdEndDuty}' CreatedStartDuty='{CreatedStartDuty}' CreatedEndDuty='{CreatedEndDuty}' SecondsToRun='{SecondsToRun}' EndRest='{EndRest}' EndRestPreviousAct='{EndRestPreviousAct}' RecIdEndRec='{RecIdEndRec}' ExtendBeforeOther='{ExtendBeforeOther}' ExtendAfterOther='{ExtendAfterOther}' WsQueueId='{WsQueueId}' ServerAdd='{ServerAdd}' ServerUndo='{ServerUndo}' Slot='{Slot}' RecIdStartAct='{RecIdStartAct}' CreatedStartAct='{CreatedStartAct}' ]";
    }
    #endregion To String



  #region Constructors

  /// <summary>
  /// Sets only the key, so every other property keeps its type default, for example false for
  /// InError and null for Reason.
  /// </summary>
  public TgVuReconcilliation(int recId)
  {
    this.RecId = recId;
  }


  /// <summary>
  /// Used only by SelectList. Its parameter order is exactly the column order of that method's
  /// SELECT, with rec_id_start_act and created_start_act last, so any added column must be placed
  /// in the same position in all three.
  /// </summary>
  private TgVuReconcilliation(int recId, int memCode, string compCode, string vehCode, int Site, DateTime dutyStart, DateTime dutyEnd, long defaultOdoStart, long defaultOdoEnd, string reason, int userMemCode, long? tgCardImg, string dataType, int? recordsFound, long? actualOdoStart, long? actualOdoEnd, bool inError, bool undoRecon, string inErrorMessage, string inErrorTrace, long? recIdStartDuty, long? recIdEndDuty, bool createdStartDuty, bool createdEndDuty, double? secondsToRun, string endRest, string endRestPreviousAct, long? recIdEndRec, bool extendBeforeOther, bool extendAfterOther, long? wsQueueId, string serverAdd, string serverUndo, byte slot, DateTime created, DateTime updated, long? recIdStartAct, bool createdStartAct)
  {
        this.RecId = recId;
        this.MemCode = memCode;
        this.CompCode = compCode;
        this.VehCode = vehCode;
        this.Site = Site;
        this.DutyStart = dutyStart;
        this.DutyEnd = dutyEnd;
        this.DefaultOdoStart = defaultOdoStart;
        this.DefaultOdoEnd = defaultOdoEnd;
        this.Reason = reason;
        this.UserMemCode = userMemCode;
        this.TgCardImg = tgCardImg;
        // Assigns through _dataType so that the raw column text is parsed into DataType.
        this._dataType = dataType;
        this.RecordsFound = recordsFound;
        this.ActualOdoStart = actualOdoStart;
        this.ActualOdoEnd = actualOdoEnd;
        this.InError = inError;
        this.UndoRecon = undoRecon;
        this.InErrorMessage = inErrorMessage;
        this.InErrorTrace = inErrorTrace;
        this.RecIdStartDuty = recIdStartDuty;
        this.RecIdEndDuty = recIdEndDuty;
        this.CreatedStartDuty = createdStartDuty;
        this.CreatedEndDuty = createdEndDuty;
        this.SecondsToRun = secondsToRun;
        // Assigns through _endRest for the same reason, parsing the stored text into EndRest.
        this._endRest = endRest;
        this.EndRestPreviousAct = endRestPreviousAct;
        this.RecIdEndRec = recIdEndRec;
        this.ExtendBeforeOther = extendBeforeOther;
        this.ExtendAfterOther = extendAfterOther;
        this.WsQueueId = wsQueueId;
        this.ServerAdd = serverAdd;
        this.ServerUndo = serverUndo;
        this.Slot = slot;
        this.Created = created;
        this.Updated = updated;
        this.RecIdStartAct = recIdStartAct;
        this.CreatedStartAct = createdStartAct;
  }

  /// <summary>
  /// Constructor to be called before making a new record in SQL, pass in any extra variables as required.
  /// </summary>

  public TgVuReconcilliation(int memCode, string compCode, string vehCode, int Site, DateTime dutyStart, DateTime dutyEnd, long defaultOdoStart, long defaultOdoEnd, string reason, int userMemCode, long? tgCardImg, EDataType dataType, int? recordsFound, long? actualOdoStart, long? actualOdoEnd, bool inError, bool undoRecon, string inErrorMessage, string inErrorTrace, long? recIdStartDuty, long? recIdEndDuty, bool createdStartDuty, bool createdEndDuty, double? secondsToRun, EEndRest endRest, string endRestPreviousAct, long? recIdEndRec, bool extendBeforeOther, bool extendAfterOther, long? wsQueueId, string serverAdd, string serverUndo, byte slot, long? recIdStartAct, bool createdStartAct)
	{
        // RecId is not a parameter here, so it stays 0 until Insert fills it in.
        this.MemCode = memCode;
        this.CompCode = compCode;
        this.VehCode = vehCode;
        this.Site = Site;
        this.DutyStart = dutyStart;
        this.DutyEnd = dutyEnd;
        this.DefaultOdoStart = defaultOdoStart;
        this.DefaultOdoEnd = defaultOdoEnd;
        this.Reason = reason;
        this.UserMemCode = userMemCode;
        this.TgCardImg = tgCardImg;
        // Takes a non-nullable enum and assigns DataType directly, so a record built this way
        // always has a data type.
        this.DataType = dataType;
        this.RecordsFound = recordsFound;
        this.ActualOdoStart = actualOdoStart;
        this.ActualOdoEnd = actualOdoEnd;
        this.InError = inError;
        this.UndoRecon = undoRecon;
        this.InErrorMessage = inErrorMessage;
        this.InErrorTrace = inErrorTrace;
        this.RecIdStartDuty = recIdStartDuty;
        this.RecIdEndDuty = recIdEndDuty;
        this.CreatedStartDuty = createdStartDuty;
        this.CreatedEndDuty = createdEndDuty;
        this.SecondsToRun = secondsToRun;
        this.EndRest = endRest;
        this.EndRestPreviousAct = endRestPreviousAct;
        this.RecIdEndRec = recIdEndRec;
        this.ExtendBeforeOther = extendBeforeOther;
        this.ExtendAfterOther = extendAfterOther;
        this.WsQueueId = wsQueueId;
        this.ServerAdd = serverAdd;
        this.ServerUndo = serverUndo;
        this.Slot = slot;
        this.RecIdStartAct = recIdStartAct;
        this.CreatedStartAct = createdStartAct;
	}

    /// <summary>
    /// Short constructor for a new record. It takes only the identifying, duty and odometer values
    /// and gives every other field a fixed starting value.
    /// </summary>
    public TgVuReconcilliation(int memCode, string compCode, string vehCode, int site, DateTime dutyStart, DateTime dutyEnd, long defaultOdoStart, long defaultOdoEnd, string reason, int userMemCode, byte slot)
    {
      this.MemCode = memCode;
      this.CompCode = compCode;
      this.VehCode = vehCode;
      this.Site = site;
      this.DutyStart = dutyStart;
      this.DutyEnd = dutyEnd;
      this.DefaultOdoStart = defaultOdoStart;
      this.DefaultOdoEnd = defaultOdoEnd;
      this.Reason = reason;
      this.UserMemCode = userMemCode;
      this.Slot = slot;
      // Strings are set to empty rather than null, so the record starts with empty text in these
      // fields instead of no value.
      this.ServerAdd = string.Empty;
      this.ServerUndo = string.Empty;
      this.ExtendBeforeOther = false;
      this.ExtendAfterOther = false;
      this.RecIdEndRec = null;
      this.SecondsToRun = null;
      this.RecIdStartDuty = null;
      this.RecIdEndDuty = null;
      this.UndoRecon = false;
      this.InError = false;
      this.InErrorMessage = string.Empty;
      this.InErrorTrace = string.Empty;
      this.ActualOdoStart = null;
      this.ActualOdoEnd = null;
      this.TgCardImg = null;
      this.EndRest = null;
      this.EndRestPreviousAct = string.Empty;
      this.CreatedStartDuty = false;
      this.CreatedEndDuty = false;
      // RecordsFound starts at 0 rather than null.
      this.RecordsFound = 0;
      // For long? the default is null, so WsQueueId and RecIdStartAct start out null.
      this.WsQueueId = default;
      this.RecIdStartAct = default;
      this.CreatedStartAct = false;
    }


	#endregion Constructors


	#region SQL Methods

    /// <summary>
    ///  Sql Update
    /// </summary>
    /// <returns>query</returns>
    public string Update(ISql sql) 
    {
        // SqlAtt builds the statement from this object's current state, so properties must be set
        // before the call.
        string query = SqlAtt.GetUpdateQuery(this);
        sql.ExecNon(query);
        // Returns the statement text that was just executed.
        return query;
    }

    /// <summary>
    /// Insert TgVuReconcilliation returning Id.
    /// </summary>
    /// <returns>Query</returns>
    public string Insert(ISql sql)
    {
        // The statement is built while RecId is still 0.
        string query = SqlAtt.GetInsertQuery(this);
        sql.ExecNon(query);
				// Must come after ExecNon, because LastInsertID is read from the insert just run.
				// The value is cast to int, so an id above int.MaxValue overflows the cast. When
				// the cast is unchecked, which is the C# default, the value wraps around.
				RecId = (int)sql.LastInsertID;
        // Returns the insert text that was executed, not the new id.
        return query;
    }


    /// <summary>
    /// Selects one result returns null if not found
    /// </summary>
    public static TgVuReconcilliation Select(ISql sql, int recId)
    {
        // recId is an int, so the filter holds only a number, for example rec_id = 42.
        string where = $"rec_id = {recId}";
        List<TgVuReconcilliation> res = SelectList(sql, where);
        // Any row past the first is ignored.
        if (res.Count == 0)
            return null;
        return res[0];
    }


    /// <summary>
    /// Returns a list of TgVuReconcilliations
    /// </summary>
    public static List<TgVuReconcilliation> SelectList(ISql sql, string where = null)
    {
        // Returns an empty list, never null, when no rows match.
        List<TgVuReconcilliation> ret = new List<TgVuReconcilliation>();
        // The column order here must match the private constructor's parameters and the reader
        // calls below, position by position.
        string query = $@"SELECT rec_id, mem_code, comp_code, veh_code, site, duty_start, duty_end, default_odo_start, default_odo_end, reason, user_mem_code, tg_card_img, data_type, records_found, actual_odo_start, actual_odo_end, in_error, undo_recon, in_error_message, in_error_trace, rec_id_start_duty, rec_id_end_duty, created_start_duty, created_end_duty, seconds_to_run, end_rest, end_rest_previous_act, rec_id_end_rec, extend_before_other, extend_after_other, ws_queue_id, server_add, server_undo, slot, created, updated, rec_id_start_act, created_start_act FROM tg_vu_reconcilliation";
        // The caller passes the condition without the WHERE keyword. Null or empty text returns
        // every row.
        if (!string.IsNullOrEmpty(where))
            query += $" WHERE {where}";
        // Reset to 0 at the start of each row, so each row's reads begin again at column 0.
        int pos = 0;
        // The using block disposes the reader once every row has been read, or when an exception
        // leaves the loop.
        using (var dr = sql.Exec(query))
            while(dr.Read())
            {
                pos = 0;
                // Each read moves pos forward by one. Reads whose names end in N accept a database
                // null for nullable columns, while the others expect a value. For example, pos 12
                // is data_type, read as nullable text and then parsed through _dataType.
                TgVuReconcilliation r = new TgVuReconcilliation(
                    dr.GetInt32(pos++), 
                    dr.GetInt32(pos++), 
                    dr.GetString(pos++), 
                    dr.GetString(pos++), 
                    dr.GetInt32(pos++), 
                    dr.GetDateTime(pos++), 
                    dr.GetDateTime(pos++), 
                    dr.GetInt64(pos++), 
                    dr.GetInt64(pos++), 
                    dr.GetString(pos++), 
                    dr.GetInt32(pos++), 
                    dr.GetInt64N(pos++), 
                    dr.GetStringN(pos++), 
                    dr.GetInt32N(pos++), 
                    dr.GetInt64N(pos++), 
                    dr.GetInt64N(pos++), 
                    dr.GetBoolean(pos++), 
                    dr.GetBoolean(pos++), 
                    dr.GetString(pos++), 
                    dr.GetStringN(pos++), 
                    dr.GetInt64N(pos++), 
                    dr.GetInt64N(pos++), 
                    dr.GetBoolean(pos++), 
                    dr.GetBoolean(pos++), 
                    dr.GetDoubleN(pos++), 
                    dr.GetStringN(pos++), 
                    dr.GetStringN(pos++), 
                    dr.GetInt64N(pos++), 
                    dr.GetBoolean(pos++), 
                    dr.GetBoolean(pos++), 
                    dr.GetInt64N(pos++), 
                    dr.GetStringN(pos++), 
                    dr.GetStringN(pos++), 
                    dr.GetByte(pos++), 
                    dr.GetDateTime(pos++), 
                    dr.GetDateTime(pos++), 
                    dr.GetInt64N(pos++), 
                    dr.GetBoolean(pos++)
                );
                ret.Add(r);
            }
        // Rows are added in the order the reader returns them. No ORDER BY is given, so that order
        // is left to the database.
        return ret;
    }
	#endregion SQL Methods




    /// <summary>
    /// Nested inside the class, so code outside refers to it as TgVuReconcilliation.EDataType.
    /// </summary>
    public enum EDataType
    {
        [Description("no_driver")]
        no_driver,
        [Description("known_driver_unmatched")]
        known_driver_unmatched,
    }

    public enum EEndRest
    {
        [Description("found")]
        found,
        [Description("converted")]
        converted,
        [Description("added")]
        added,
        /// <summary>
        /// This is the only member whose description differs from its name.
        /// </summary>
        [Description("not_needed")]
        notNeeded,
    }
  }
}
