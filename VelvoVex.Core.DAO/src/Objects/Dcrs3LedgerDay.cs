/*
 * Maps one row of the dcrs3_ledger_day table to an object and back. SqlAtt builds UPDATE and
 * INSERT text from the object's properties. Reads use a hand-written SELECT whose column list,
 * reader calls and private constructor parameters must stay in the same order. Both Select
 * overloads pass SelectInjected to RepoSingleton as a callback; it runs SelectList with the where
 * text and keeps the first row. BulkInsert joins many objects into multi-row INSERT statements and
 * sends them in chunks once the text passes a size limit.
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
  /// <summary>
  /// Gives the table name at class level; each column property below carries its own SqlName with
  /// its column name.
  /// </summary>
  [SqlName( "dcrs3_ledger_day" )]
  public class Dcrs3LedgerDay : IDbCrud
  {
    #region Fields

    /// <summary>
    /// Id has a private setter, so only the reading constructor or Insert assigns it. An object
    /// built with the public constructor holds 0 until Insert runs. Its SqlName passes true as the
    /// second argument, while the other columns pass false.
    /// </summary>
    [SqlName(   "id", true )]
    public int Id { get; private set; } 

    [SqlName( "profile_id", false, true )]
    public int ProfileId { get; set; }

    [SqlName( "mem_code", false, true )]
    public int MemCode { get; set; }

    /// <summary>
    /// Together with ProfileId and MemCode, this is the lookup key used by the second Select
    /// overload.
    /// </summary>
    [SqlName( "t", false, true )]
    public DateTime T { get; set; }

    /// <summary /> 
    public string ToString_PrimaryKey()
    {
      // Prints Id and the ProfileId, MemCode and T triple, so a log line shows both ways of
      // finding the row. T goes through MyDt here, while ToString uses MyDate.
      return string.Format( "[PK Id='{0}' ProfileId='{1}' MemCode='{2}' T='{3}']", Id, ProfileId, MemCode, T.MyDt() );
    }

    [SqlName( "site", false, true )]
    public int Site { get; set; }

    [SqlName( "employ_map", false, true )]
    public bool EmployMap { get; set; }

    [SqlName( "employ_map_week_count", false, true )]
    public int EmployMapWeekCount { get; set; }

    [SqlName( "employ_map_month_count", false, true )]
    public int EmployMapMonthCount { get; set; }
    
    [SqlName( "clean_months_since_level", false, true )]
    public int CleanMonthsSinceLevel { get; set; }

    [SqlName( "clean_weeks_since_level", false, true )]
    public int CleanWeeksSinceLevel { get; set; }

    [SqlName( "clean_days_since_level", false, true )]
    public int CleanDaysSinceLevel { get; set; }

    [SqlName( "clean_days_any_since_level", false, true )]
    public int CleanDaysAnySinceLevel { get; set; }

    [SqlName( "clean_weeks_since_inf", false, true )]
    public int CleanWeeksSinceInf { get; set; }

    [SqlName( "clean_days_since_inf", false, true )]
    public int CleanDaysSinceInf { get; set; }

    [SqlName( "clean_days_any_since_inf", false, true )]
    public int CleanDaysAnySinceInf { get; set; }

    [SqlName( "clean_months_since_inf", false, true )]
    public int CleanMonthsSinceInf { get; set; }

    [SqlName( "inf_count", false, true )]
    public int InfCount { get; set; }

    /// <summary>
    /// The four points values and two level values are nullable decimals read with GetDecimalN, so
    /// a NULL column stays null rather than becoming zero.
    /// </summary>
    [SqlName( "points_gross_start", false, true )]
    public decimal? PointsGrossStart { get; set; }

    [SqlName( "points_gross_end", false, true )]
    public decimal? PointsGrossEnd { get; set; }

    [SqlName( "points_level_start", false, true )]
    public decimal? PointsLevelStart { get; set; }

    [SqlName( "points_level_end", false, true )]
    public decimal? PointsLevelEnd { get; set; }
    
    [SqlName( "level_start", false, true )]
    public decimal? LevelStart { get; set; }

    [SqlName( "level_end", false, true )]
    public decimal? LevelEnd { get; set; }

    /// <summary>
    /// _flags holds no value of its own. It casts Flags to uint for the column and casts a uint
    /// back to EFlags, so the two properties always agree.
    /// </summary>
    [SqlName( "flags", false, true )]
    public uint _flags
    {
      get { return ( uint ) Flags; }
      set { Flags = ( EFlags ) value; }
    }

    /// <summary>Flags.</summary>
    public EFlags Flags { get; set; }

    /// <summary>
    /// The public constructor never assigns Created, so a new object holds DateTime.MinValue until
    /// the row is read back. Its SqlName takes more arguments than the other columns.
    /// </summary>
    [SqlName( "created", false, true, false, true )]
    public DateTime Created { get; set; }

    #endregion Fields

    #region ToString

    /// <summary /> 
    [DebuggerStepThrough]
    public override string ToString()
    {
      // Placeholders are numbered by argument position, not by printed order. For example,
      // ClMthInf prints argument 15 even though it appears before ClWkInf (12). When adding a
      // field, match each number to the argument list.
      return string.Format( "[Dcrs3LedgerDay Id='{0}' Prof='{1}' Mem='{2}' T='{3}' Site='{4}' EmMp='{5}' EmMpWks='{6}' EmMpMths='{7}' ClMthLev='{8}' ClWkLev='{9}' ClDayLev='{10}' ClDayAnyLev='{11}' ClMthInf='{15}' ClWkInf='{12}' ClDayInf='{13}' ClDayAnyInf='{14}' Infs='{16}' PsGr0='{17}' PsGr1='{18}' PsLev0='{19}' PsLev1='{20}' Lev0='{21}' Lev1='{22}' Flags='{23}']", Id, ProfileId, MemCode, T.MyDate(), Site, EmployMap, EmployMapWeekCount, EmployMapMonthCount, CleanMonthsSinceLevel, CleanWeeksSinceLevel, CleanDaysSinceLevel, CleanDaysAnySinceLevel, CleanWeeksSinceInf, CleanDaysSinceInf, CleanDaysAnySinceInf, CleanMonthsSinceInf, InfCount, PointsGrossStart, PointsGrossEnd, PointsLevelStart, PointsLevelEnd, LevelStart, LevelEnd, Flags );
    }

    #endregion ToString

    #region Constructors

    /// <summary />
    [DebuggerStepThrough]
    public Dcrs3LedgerDay( int profileId, int memCode, DateTime t, int site, bool employMap, int employMapWeekCount, int employMapMonthCount, int cleanMonthsSinceLevel, int cleanWeeksSinceLevel, int cleanDaysSinceLevel, int cleanDaysAnySinceLevel, int cleanWeeksSinceInf, int cleanDaysSinceInf, int cleanDaysAnySinceInf, int cleanMonthsSinceInf, int infCount, decimal? pointsGrossStart, decimal? pointsGrossEnd, decimal? pointsLevelStart, decimal? pointsLevelEnd, decimal? levelStart, decimal? levelEnd, EFlags flags )
    {
      // Builds an unsaved row: Id stays 0 and Created stays at its default, because neither is a
      // parameter.
      ProfileId = profileId;
      MemCode = memCode;
      T = t;
      Site = site;
      EmployMap = employMap;
      EmployMapWeekCount = employMapWeekCount;
      EmployMapMonthCount = employMapMonthCount;
      CleanMonthsSinceLevel = cleanMonthsSinceLevel;
      CleanWeeksSinceLevel = cleanWeeksSinceLevel;
      CleanDaysSinceLevel = cleanDaysSinceLevel;
      CleanDaysAnySinceLevel = cleanDaysAnySinceLevel;
      CleanWeeksSinceInf = cleanWeeksSinceInf;
      CleanDaysSinceInf = cleanDaysSinceInf;
      CleanDaysAnySinceInf = cleanDaysAnySinceInf;
      CleanMonthsSinceInf = cleanMonthsSinceInf;
      InfCount = infCount;
      PointsGrossStart = pointsGrossStart;
      PointsGrossEnd = pointsGrossEnd;
      PointsLevelStart = pointsLevelStart;
      PointsLevelEnd = pointsLevelEnd;
      LevelStart = levelStart;
      LevelEnd = levelEnd;
      Flags = flags;
    }

    /// <summary />
    [DebuggerStepThrough]
    private Dcrs3LedgerDay( int id, int profileId, int memCode, DateTime t, int site, bool employMap, int employMapWeekCount, int employMapMonthCount, int cleanMonthsSinceLevel, int cleanWeeksSinceLevel, int cleanDaysSinceLevel, int cleanDaysAnySinceLevel, int cleanWeeksSinceInf, int cleanDaysSinceInf, int cleanDaysAnySinceInf, int cleanMonthsSinceInf, int infCount, decimal? pointsGrossStart, decimal? pointsGrossEnd, decimal? pointsLevelStart, decimal? pointsLevelEnd, decimal? levelStart, decimal? levelEnd, DateTime created, uint flags )
    {
      // Called by SelectListInjected and Copy. It takes Id, Created and the raw uint flags, so a
      // row read from the table is reproduced in full.
      Id = id;
      ProfileId = profileId;
      MemCode = memCode;
      T = t;
      Site = site;
      EmployMap = employMap;
      EmployMapWeekCount = employMapWeekCount;
      EmployMapMonthCount = employMapMonthCount;
      CleanMonthsSinceLevel = cleanMonthsSinceLevel;
      CleanWeeksSinceLevel = cleanWeeksSinceLevel;
      CleanDaysSinceLevel = cleanDaysSinceLevel;
      CleanDaysAnySinceLevel = cleanDaysAnySinceLevel;
      CleanWeeksSinceInf = cleanWeeksSinceInf;
      CleanDaysSinceInf = cleanDaysSinceInf;
      CleanDaysAnySinceInf = cleanDaysAnySinceInf;
      CleanMonthsSinceInf = cleanMonthsSinceInf;
      InfCount = infCount;
      PointsGrossStart = pointsGrossStart;
      PointsGrossEnd = pointsGrossEnd;
      PointsLevelStart = pointsLevelStart;
      PointsLevelEnd = pointsLevelEnd;
      LevelStart = levelStart;
      LevelEnd = levelEnd;
      Created = created;
      // Goes through _flags, so the uint-to-EFlags cast lives in one place.
      _flags = flags;
    }

    #endregion Constructors

    /// <summary /> 
    [DebuggerStepThrough]
    public Dcrs3LedgerDay Copy()
    {
      // Uses the private constructor, so the copy keeps Id and Created, which the public
      // constructor cannot set. Every field is a value type, so the copy shares no state with the
      // original.
      return new Dcrs3LedgerDay( Id, ProfileId, MemCode, T, Site, EmployMap, EmployMapWeekCount, EmployMapMonthCount, CleanMonthsSinceLevel, CleanWeeksSinceLevel, CleanDaysSinceLevel, CleanDaysAnySinceLevel, CleanWeeksSinceInf, CleanDaysSinceInf, CleanDaysAnySinceInf, CleanMonthsSinceInf, InfCount, PointsGrossStart, PointsGrossEnd, PointsLevelStart, PointsLevelEnd, LevelStart, LevelEnd, Created, _flags );
    }

    /// <summary /> 
    [DebuggerStepThrough]
    public string Update( ISql sql )
    {
      // The query is built from the current property values, executed, and then returned as text.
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
      // Must run straight after ExecNon on the same sql, so that LastInsertID belongs to this
      // insert; the value is cast to int.
      Id = ( int ) sql.LastInsertID;
      return query;
    }

    /// <summary /> 
    [DebuggerStepThrough]
    public string GetInsertHeader()
    {
      return SqlAtt.GetInsertHeader( this );
    }

    /// <summary /> 
    [DebuggerStepThrough]
    public string GetInsertRow()
    {
      return SqlAtt.GetInsertRow( this );
    }

    #region Select

    /// <summary /> 
    [DebuggerStepThrough]
    public static Dcrs3LedgerDay Select( ISql sql, int id )
    {
      // Escapes the id through sql.Esc and hands SelectInjected, the where text and false to
      // InjectSelect.
      return RepoSingleton.Instance.InjectSelect<Dcrs3LedgerDay>( SelectInjected, sql, "id = " + sql.Esc( id ), false );
    }

    /// <summary /> 
    [DebuggerStepThrough]
    public static Dcrs3LedgerDay Select( ISql sql, int profileId, int memCode, DateTime t )
    {
      // The two ints are concatenated as-is, and only the date goes through EscDate. The result is
      // null when no row matches, by way of FirstOrDefault in SelectInjected.
      return RepoSingleton.Instance.InjectSelect<Dcrs3LedgerDay>( SelectInjected, sql, "mem_code = " + memCode + " AND profile_id = " + profileId + " AND t = " + sql.EscDate( t ), false );
    }

    /// <summary /> 
    private static Dcrs3LedgerDay SelectInjected( ISql sql, object where, bool useCache )
    {
      // where arrives as object and is cast to string. FirstOrDefault returns null on no match, or
      // the first row when several match; the query has no ORDER BY.
      return SelectList( sql, ( string ) where ).FirstOrDefault();
    }

    #endregion Select

    #region SelectList

    /// <summary /> 
    [DebuggerStepThrough]
    public static List<Dcrs3LedgerDay> SelectList( ISql sql, string where = null )
    {
      // Copies whatever InjectSelectList returns into a new List.
      return RepoSingleton.Instance.InjectSelectList<Dcrs3LedgerDay>( SelectListInjected, sql, where, false ).ToList();
    }

    /// <summary /> 
    private static List<Dcrs3LedgerDay> SelectListInjected( ISql sql, string where, bool addToCache )
    {
      List<Dcrs3LedgerDay> l = new();
      // This column order is a contract with the reader calls below and with the private
      // constructor: id comes first, and created and flags come last, with 25 columns in all.
      // Adding a column means changing all three places together.
      var query = "SELECT id, profile_id, mem_code, t, site, employ_map, employ_map_week_count, employ_map_month_count, clean_months_since_level, clean_weeks_since_level, clean_days_since_level, clean_days_any_since_level, clean_weeks_since_inf, clean_days_since_inf, clean_days_any_since_inf, clean_months_since_inf, inf_count, points_gross_start, points_gross_end, points_level_start, points_level_end, level_start, level_end, created, flags FROM dcrs3_ledger_day";
      // A null or empty where returns the whole table. Any other where is appended as raw SQL, so
      // callers must escape their own values.
      if ( !string.IsNullOrEmpty( where ) ) query += " WHERE " + where;

      int i = 0;
      // The using block disposes the reader when the loop ends or throws.
      using ( var reader = sql.Exec( query ) )
        while ( reader.Read() )
        {
          // i is reset for every row, so each row reads ordinals 0 to 24. C# evaluates arguments
          // left to right, so each i++ lines up with the next constructor parameter.
          i = 0;
          var k = new Dcrs3LedgerDay( reader.GetInt32( i++ ), reader.GetInt32( i++ ), reader.GetInt32( i++ ), reader.GetDateTime( i++ ), reader.GetInt32( i++ ), reader.GetBoolean( i++ ), reader.GetInt32( i++ ), reader.GetInt32( i++ ), reader.GetInt32( i++ ), reader.GetInt32( i++ ), reader.GetInt32( i++ ), reader.GetInt32( i++ ), reader.GetInt32( i++ ), reader.GetInt32( i++ ), reader.GetInt32( i++ ), reader.GetInt32( i++ ), reader.GetInt32( i++ ), reader.GetDecimalN( i++ ), reader.GetDecimalN( i++ ), reader.GetDecimalN( i++ ), reader.GetDecimalN( i++ ), reader.GetDecimalN( i++ ), reader.GetDecimalN( i++ ), reader.GetDateTime( i++ ), reader.GetUInt32( i++ ) );
          l.Add( k );
        }

      return l;
    }

    #endregion SelectList

    /// <summary /> 
    [DebuggerStepThrough]
    public static void BulkInsert( ISql sqlPar, IEnumerable<Dcrs3LedgerDay> items, bool includePrimaryKey = false )
    {
      // Returns before any text is built when items is empty. Count() and the foreach below each
      // enumerate items.
      if ( items.Count() == 0 ) return;
      var sb = new StringBuilder();
      foreach ( var o in items )
      {
        // An empty buffer means a new statement is starting, so it gets the INSERT header; later
        // rows are joined with a comma. After a flush the buffer is empty again, so the next row
        // opens a fresh statement with its own header.
        if ( sb.Length == 0 )
          sb.Append( SqlAtt.GetInsertHeader( o, includePrimaryKey ) );
        else
          sb.Append( "," );

        sb.Append( SqlAtt.GetInsertRow( o, includePrimaryKey ) );

        // The size is checked after appending a row, so a statement can pass 1047552 characters by
        // up to one row. For example, with 600-character rows the flush happens on the first row
        // that takes the buffer past that limit.
        if ( sb.Length > 1047552 )
        {
          sqlPar.ExecNon( sb );
          sb.Length = 0; // clear
        }
      }

      // Sends the rows left below the limit. Nothing is sent if the final row had just triggered a
      // flush.
      if ( sb.Length > 0 ) // last run
        sqlPar.ExecNon( sb );
    }

  }
}
