/*
 * Maps one row of dcrs3_ledger_edit, which ties an action to a profile, member code and ledger
 * time. The row holds optional points or level values, an optional inf link, user and
 * authorisation details, and a success state. The enum columns are stored as text. Underscore
 * string properties convert between each enum and its description text, and the reading
 * constructor assigns through them, so parsing happens once per row read. Writes go through
 * SqlAtt. Reads use a hand-written SELECT whose order must match the private constructor, and
 * BulkInsert batches rows into multi-row INSERTs.
 */
using VelvoVex.Core.DAO.Helpers;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace VelvoVex.Core.DAO.Objects
{
  [SqlName( "dcrs3_ledger_edit" )]
  public class Dcrs3LedgerEdit : IDbCrud
  {
    #region Fields

    /// <summary>
    /// Id stays 0 on a new object until Insert fills it from LastInsertID.
    /// </summary>
    [SqlName(   "id", true )]
    public int Id { get; private set; } 

    [SqlName( "profile_id", false, true )]
    public int ProfileId { get; private set; }

    [SqlName( "mem_code", false, true )]
    public int MemCode { get; private set; }

    [SqlName( "t_ledger", false, true )]
    public DateTime TLedger { get; private set; }

    [SqlName( "action", false, true )]
    public string _action
    {
      // The enum is written as its description text rather than its number. The setter parses text
      // back with EnumExtension.Parse, so reading a row depends on Parse accepting what
      // GetEnumDescription wrote.
      get { return Action.GetEnumDescription(); }
      set { Action = ( EAction ) EnumExtension.Parse( typeof( EAction ), value ); }
    }

    /// <summary />
    public EAction Action { get; private set; }

    /// <summary>
    /// The action values are nullable and read with GetDecimalN or GetBooleanN, so a NULL column
    /// stays null.
    /// </summary>
    [SqlName( "action_set_points", false, true )]
    public decimal? ActionSetPoints { get; private set; }

    [SqlName( "action_add_points", false, true )]
    public decimal? ActionAddPoints { get; private set; }
    
    [SqlName( "action_change_level", false, true )]
    public decimal? ActionChangeLevel { get; private set; }
    
    [SqlName( "action_change_level_create_procedure_items", false, true )]
    public bool? ActionChangeLevelCreateProcedureItems { get; private set; }

    [SqlName( "linked_to_inf_type", false, true )]
    public string _linkedToInfType
    {
      // Null stays null in both directions, so an edit with no link type round-trips; only
      // non-null text is parsed.
      get { return !LinkedToInfType.HasValue ? null : LinkedToInfType.Value.GetEnumDescription(); }
      set { LinkedToInfType = value == null ? null : ( ELinkedToInfType? ) EnumExtension.Parse( typeof( ELinkedToInfType ), value ); }
    }

    /// <summary />
    public ELinkedToInfType? LinkedToInfType { get; private set; }

    [SqlName( "linked_to_inf_code", false, true )]
    public string LinkedToInfCode { get; private set; }

    [SqlName( "user_code", false, true )]
    public int? UserCode { get; private set; }

    [SqlName( "user_code_comment", false, true )]
    public string UserCodeComment { get; private set; }

    [SqlName( "authorised", false, true )]
    public string _authorised
    {
      get { return Authorised.GetEnumDescription(); }
      // Same text-to-enum conversion as _action, but for EAuthorised.
      set { Authorised = ( EAuthorised ) EnumExtension.Parse( typeof( EAuthorised ), value ); }
    }

    /// <summary />
    public EAuthorised Authorised { get; private set; }

    [SqlName( "authorised_user_code", false, true )]
    public int? AuthorisedUserCode { get; private set; }

    [SqlName( "authorised_user_code_comment", false, true )]
    public string AuthorisedUserCodeComment { get; private set; }

    [SqlName( "success", false, true )]
    public string _success
    {
      get { return Success.GetEnumDescription(); }
      // Same conversion again, for EDcrs3LedgerEditSuccess.
      set { Success = ( EDcrs3LedgerEditSuccess ) EnumExtension.Parse( typeof( EDcrs3LedgerEditSuccess ), value ); }
    }

    /// <summary />
    public EDcrs3LedgerEditSuccess Success { get; set; }

    /// <summary>
    /// The public constructor sets neither Created nor Updated, so both hold DateTime.MinValue
    /// until the row is read back.
    /// </summary>
    [SqlName( "created", false, true, false, true )]
    public DateTime Created { get; private set; }

    [SqlName( "updated", false, true, false, true )]
    public DateTime Updated { get; private set; }

    #endregion Fields

    #region ToString

    /// <summary /> 
    [DebuggerStepThrough]
    public override string ToString()
    {
      // Created and Updated are left out of this text; TLedger is formatted with MyDt.
      return string.Format( "[Dcrs3LedgerEdit Id='{0}' ProfileId='{1}' MemCode='{2}' TLedger='{3}' Action='{4}' ActionSetPoints='{5}' ActionAddPoints='{6}' ActionChangeLevel='{7}' ActionChangeLevelCreateProcedureItems='{8}' LinkedToInfType='{9}' LinkedToInfCode='{10}' UserCode='{11}' UserCodeComment='{12}' Authorised='{13}' AuthorisedUserCode='{14}' AuthorisedUserCodeComment='{15}' Success='{16}' ]", Id, ProfileId, MemCode, TLedger.MyDt(), Action, ActionSetPoints, ActionAddPoints, ActionChangeLevel, ActionChangeLevelCreateProcedureItems, LinkedToInfType, LinkedToInfCode, UserCode, UserCodeComment, Authorised, AuthorisedUserCode, AuthorisedUserCodeComment, Success );
    }

    /// <summary /> 
    [DebuggerStepThrough]
    public string ToString_PrimaryKey()
    {
      // Only Id is printed, because it is the one key this class looks rows up by.
      return string.Format( "[PK Id='{0}' ]", Id );
    }

    #endregion ToString

    #region Constructors

    /// <summary />
    [DebuggerStepThrough]
    public Dcrs3LedgerEdit( int profileId, int memCode, DateTime tLedger, EAction action, decimal? actionSetPoints, decimal? actionAddPoints, decimal? actionChangeLevel, bool? actionChangeLevelCreateProcedureItems, ELinkedToInfType? linkedToInfType, string linkedToInfCode, int? userCode, string userCodeComment, EAuthorised authorised, int? authorisedUserCode, string authorisedUserCodeComment, EDcrs3LedgerEditSuccess success )
    {
      // Builds an unsaved edit from typed enum values; Id, Created and Updated keep their
      // defaults.
      ProfileId = profileId;
      MemCode = memCode;
      TLedger = tLedger;
      Action = action;
      ActionSetPoints = actionSetPoints;
      ActionAddPoints = actionAddPoints;
      ActionChangeLevel = actionChangeLevel;
      ActionChangeLevelCreateProcedureItems = actionChangeLevelCreateProcedureItems;
      LinkedToInfType = linkedToInfType;
      LinkedToInfCode = linkedToInfCode;
      UserCode = userCode;
      UserCodeComment = userCodeComment;
      Authorised = authorised;
      AuthorisedUserCode = authorisedUserCode;
      AuthorisedUserCodeComment = authorisedUserCodeComment;
      Success = success;
    }

    /// <summary />
    [DebuggerStepThrough]
    private Dcrs3LedgerEdit( int id, int profileId, int memCode, DateTime tLedger, string action, decimal? actionSetPoints, decimal? actionAddPoints, decimal? actionChangeLevel, bool? actionChangeLevelCreateProcedureItems, string linkedToInfType, string linkedToInfCode, int? userCode, string userCodeComment, string authorised, int? authorisedUserCode, string authorisedUserCodeComment, string success, DateTime created, DateTime updated )
    {
      // Receives the enum columns as raw text. It assigns them through _action, _linkedToInfType,
      // _authorised and _success so each is parsed into its enum.
      Id = id;
      ProfileId = profileId;
      MemCode = memCode;
      TLedger = tLedger;
      _action = action;
      ActionSetPoints = actionSetPoints;
      ActionAddPoints = actionAddPoints;
      ActionChangeLevel = actionChangeLevel;
      ActionChangeLevelCreateProcedureItems = actionChangeLevelCreateProcedureItems;
      _linkedToInfType = linkedToInfType;
      LinkedToInfCode = linkedToInfCode;
      UserCode = userCode;
      UserCodeComment = userCodeComment;
      _authorised = authorised;
      AuthorisedUserCode = authorisedUserCode;
      AuthorisedUserCodeComment = authorisedUserCodeComment;
      _success = success;
      Created = created;
      Updated = updated;
    }

    #endregion Constructors

    /// <summary /> 
    [DebuggerStepThrough]
    public string Update( ISql sql )
    {
      // Builds the query from the current property values, executes it and returns the text.
      var query = SqlAtt.GetUpdateQuery( this );
      sql.ExecNon( query );
      return query;
    }

    /// <summary /> 
    [DebuggerStepThrough]
    public string Insert( ISql sql )
    {
      var query = SqlAtt.GetInsertQuery( this );
      sql.ExecNon( query );
      // Reads LastInsertID right after ExecNon, so the id belongs to this insert as long as
      // nothing else runs on sql in between.
      Id = ( int ) sql.LastInsertID;
      return query;
    }

    /// <summary />
    [DebuggerStepThrough]
    public static Dcrs3LedgerEdit Select( ISql sql, int id )
    {
      // Goes straight to SelectList rather than through RepoSingleton.
      var where = "id = " + sql.Esc( id );
      var l = SelectList( sql, where );
      // Returns null when no row has this id; if several did, the first one read wins.
      if ( l.Count == 0 ) return null; // No need to log here; It is too spammy
      return l[ 0 ];
    }

    #region SelectList

    /// <summary /> 
    [DebuggerStepThrough]
    public static List<Dcrs3LedgerEdit> SelectList( ISql sql, string where = null )
    {
      List<Dcrs3LedgerEdit> l = new();

      var query = "SELECT id, profile_id, mem_code, t_ledger, action, action_set_points, action_add_points, action_change_level, action_change_level_create_procedure_items, linked_to_inf_type, linked_to_inf_code, user_code, user_code_comment, authorised, authorised_user_code, authorised_user_code_comment, success, created, updated FROM dcrs3_ledger_edit";
      // where is raw SQL appended after WHERE, and a null or empty value lists every row.
      if ( !string.IsNullOrEmpty( where ) ) query += " WHERE " + where;
      int i = 0;
      using ( var reader = sql.Exec( query ) )
        while ( reader.Read() )
        {
          // i is reset for every row, so ordinals 0 to 18 follow the 19 columns of the SELECT list
          // in order.
          i = 0;
          // action, authorised and success are read with GetString, while the other text columns
          // use GetStringN. Those three columns are therefore read as non-null.
          var k = new Dcrs3LedgerEdit( reader.GetInt32( i++ ), reader.GetInt32( i++ ), reader.GetInt32( i++ ), reader.GetDateTime( i++ ), reader.GetString( i++ ), reader.GetDecimalN( i++ ), reader.GetDecimalN( i++ ), reader.GetDecimalN( i++ ), reader.GetBooleanN( i++ ), reader.GetStringN( i++ ), reader.GetStringN( i++ ), reader.GetInt32N( i++ ), reader.GetStringN( i++ ), reader.GetString( i++ ), reader.GetInt32N( i++ ), reader.GetStringN( i++ ), reader.GetString( i++ ), reader.GetDateTime( i++ ), reader.GetDateTime( i++ ) );
          l.Add( k );
        }

      return l;
    }

    #endregion SelectList

    /// <summary /> 
    [DebuggerStepThrough]
    public static void BulkInsert( ISql sqlPar, IEnumerable<Dcrs3LedgerEdit> items, bool includePrimaryKey = false )
    {
      // Returns before building any text when items is empty.
      if ( items.Count() == 0 ) return;
      var sb = new StringBuilder();
      foreach ( var o in items )
      {
        // An empty buffer starts a new statement with the INSERT header. Later rows are joined
        // with ", ", and after a flush the next row opens a new header.
        if ( sb.Length == 0 )
          sb.Append( SqlAtt.GetInsertHeader( o, includePrimaryKey ) );
        else
          sb.Append( ", " );

        sb.Append( SqlAtt.GetInsertRow( o, includePrimaryKey ) );

        // The size is checked after each row is appended, so one statement can pass 1047552
        // characters by up to a single row before it is sent.
        if ( sb.Length > 1047552 )
        {
          sqlPar.ExecNon( sb );
          sb.Length = 0; // clear
        }
      }

      // Sends whatever remains below the limit; nothing is sent if the last row caused a flush.
      if ( sb.Length > 0 ) // last run
        sqlPar.ExecNon( sb );
    }
  }
}
