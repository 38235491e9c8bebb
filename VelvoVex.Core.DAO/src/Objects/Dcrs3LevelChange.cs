/*
 * Maps rows of the dcrs3_level_change table to Dcrs3LevelChange objects and writes them back.
 * Several columns hold enum values as text. Each such enum property has a string twin that carries
 * the column attribute and converts the value through EnumExtension on get and set. SelectList
 * builds the query, appends any WHERE text and fills each object through the private constructor
 * by column position, and Select narrows that to one id. New objects come from the public
 * constructor without Id or Created, receive their Id from the connection after Insert, and can be
 * written in batches by BulkInsert.
 */
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using VelvoVex.Core.DAO.Helpers;

namespace VelvoVex.Core.DAO.Objects
{
   /// <summary>
   /// Column names come from the SqlName attributes on the properties; the typed enum properties
   /// carry none and reach the table only through their string twins.
   /// </summary>
   [SqlName("dcrs3_level_change", false, true)]
   public class Dcrs3LevelChange : IDbCrud
   {
      #region Properties

      /// <summary>
      /// Primary key
      /// </summary>
      [SqlName("id", true)]
      public int Id { get; private set; }

      [SqlName("profile_id")]
      public int ProfileId { get; private set; }

      [SqlName("mem_code")]
      public int MemCode { get; private set; }

      [SqlName("t_level_change")]
      public DateTime TLevelChange { get; private set; }

      /// <summary>
      /// String twin of LevelChange for the level_change column; unlike the trigger columns it has
      /// no null branch, and the reader fills it with GetString rather than the nullable
      /// GetStringN.
      /// </summary>
      [SqlName("level_change")]
      public string _levelChange
      {

         get
         {
            return EnumExtension.GetEnumDescription(LevelChange);
         }

         set
         {
            // The text is parsed into ELevelChange by EnumExtension.Parse and then cast; how text
            // that matches no member is handled is decided by Parse.
            LevelChange = (ELevelChange)EnumExtension.Parse(typeof(ELevelChange), value);
         }
      }

      /// <summary>
      /// Typed value behind _levelChange; it has no column attribute of its own and is set directly
      /// only by the public constructor.
      /// </summary>
      public ELevelChange LevelChange { get; private set; }

      /// <summary>
      /// String twin of the nullable LevelUpTrigger: a null value stays null in either direction,
      /// and any other value is converted with EnumExtension.
      /// </summary>
      [SqlName("level_up_trigger")]
      public string _levelUpTrigger
      {

         get
         {
            // Checked first so that a missing trigger yields a null column value instead of
            // passing null to GetEnumDescription.
            if (LevelUpTrigger == null)
            {
               return null;
            }

            return EnumExtension.GetEnumDescription(LevelUpTrigger);
         }

         set
         {
            // A NULL column, read with GetStringN, clears the trigger instead of being parsed.
            if (value == null)
            {
               LevelUpTrigger = null;
            }
            else
            {
               LevelUpTrigger = (ELevelUpTrigger)EnumExtension.Parse(typeof(ELevelUpTrigger), value);
            }
         }
      }

      public ELevelUpTrigger? LevelUpTrigger { get; private set; }
      /// <summary>
      /// Same null-preserving conversion as _levelUpTrigger, applied to ELevelDownTrigger.
      /// </summary>
      [SqlName("level_down_trigger")]
      public string _levelDownTrigger
      {

         get
         {
            if (LevelDownTrigger == null)
            {
               return null;
            }

            return EnumExtension.GetEnumDescription(LevelDownTrigger);
         }

         set
         {
            if (value == null)
            {
               LevelDownTrigger = null;
            }
            else
            {
               LevelDownTrigger = (ELevelDownTrigger)EnumExtension.Parse(typeof(ELevelDownTrigger), value);
            }
         }
      }

      public ELevelDownTrigger? LevelDownTrigger { get; private set; }

      /// <summary>
      /// Same null-preserving pattern for the clean-points policy, using EDcrs3CleanPointsPolicy.
      /// </summary>
      [SqlName("level_down_clean_points_policy")]
      public string _levelDownCleanPointsPolicy
      {

         get
         {
            if (LevelDownCleanPointsPolicy == null)
            {
               return null;
            }

            return EnumExtension.GetEnumDescription(LevelDownCleanPointsPolicy);
         }

         set
         {
            if (value == null)
            {
               LevelDownCleanPointsPolicy = null;
            }
            else
            {
               LevelDownCleanPointsPolicy = (EDcrs3CleanPointsPolicy)EnumExtension.Parse(typeof(EDcrs3CleanPointsPolicy), value);
            }
         }
      }

      public EDcrs3CleanPointsPolicy? LevelDownCleanPointsPolicy { get; private set; }

      [SqlName("level_prev")]
      public decimal LevelPrev { get; private set; }

      /// <summary>
      /// Unlike LevelPrev, LevelNow has a public setter, as do the four points values below and
      /// ProcCreated, so these can be changed after construction and written back with Update.
      /// </summary>
      [SqlName("level_now")]
      public decimal LevelNow { get; set; }

      [SqlName("points_gross_prev")]
      public decimal? PointsGrossPrev { get; set; }

      [SqlName("points_gross_now")]
      public decimal? PointsGrossNow { get; set; }

      [SqlName("points_level_prev")]
      public decimal? PointsLevelPrev { get; set; }

      [SqlName("points_level_now")]
      public decimal? PointsLevelNow { get; set; }

      /// <summary>
      /// Non-nullable, unlike Dcrs3LevelThisAuditId below, and therefore read with GetInt32 rather
      /// than GetInt32N.
      /// </summary>
      [SqlName("dcrs3_level_prev_audit_id")]
      public int Dcrs3LevelPrevAuditId { get; private set; }

      [SqlName("dcrs3_level_this_audit_id")]
      public int? Dcrs3LevelThisAuditId { get; private set; }

      /// <summary>
      /// Eight nullable counters in two groups of four (months, weeks, days, any days), one group
      /// suffixed SinceLevel and one SinceInf; each is read with GetInt32N, so a NULL column gives
      /// null.
      /// </summary>
      [SqlName("clean_months_before_since_level")]
      public int? CleanMonthsBeforeSinceLevel { get; private set; }

      [SqlName("clean_weeks_before_since_level")]
      public int? CleanWeeksBeforeSinceLevel { get; private set; }

      [SqlName("clean_days_before_since_level")]
      public int? CleanDaysBeforeSinceLevel { get; private set; }

      [SqlName("clean_days_any_before_since_level")]
      public int? CleanDaysAnyBeforeSinceLevel { get; private set; }

      [SqlName("clean_months_before_since_inf")]
      public int? CleanMonthsBeforeSinceInf { get; private set; }

      [SqlName("clean_weeks_before_since_inf")]
      public int? CleanWeeksBeforeSinceInf { get; private set; }

      [SqlName("clean_days_before_since_inf")]
      public int? CleanDaysBeforeSinceInf { get; private set; }

      [SqlName("clean_days_any_before_since_inf")]
      public int? CleanDaysAnyBeforeSinceInf { get; private set; }

      /// <summary>
      /// String twin of ProcCreated; like _levelChange it has no null handling, and its column is
      /// read with GetString.
      /// </summary>
      [SqlName("proc_created")]
      public string _procCreated
      {

         get
         {
            return EnumExtension.GetEnumDescription(ProcCreated);
         }

         set
         {
            ProcCreated = (EProcCreated)EnumExtension.Parse(typeof(EProcCreated), value);
         }
      }

      public EProcCreated ProcCreated { get; set; }

      /// <summary>
      /// creation date
      /// </summary>
      [SqlName("created", false, false, true)]
      public DateTime Created { get; private set; }
      #endregion

      #region overrides

      /// <summary>
      /// Provides a human readable string with all field values
      /// </summary>
      [DebuggerStepThrough]
      public override string ToString()
      {
         // Lists every property except Created and the string twins. Enums print by member name,
         // null nullable values print as empty text, and TLevelChange is formatted by the MyDt
         // extension.
         return $"[{nameof(Dcrs3LevelChange)} {nameof(Id)}='{Id}' {nameof(ProfileId)}='{ProfileId}' {nameof(MemCode)}='{MemCode}' {nameof(TLevelChange)}='{TLevelChange.MyDt()}' {nameof(LevelChange)}='{LevelChange}' {nameof(LevelUpTrigger)}='{LevelUpTrigger}' {nameof(LevelDownTrigger)}='{LevelDownTrigger}' {nameof(LevelDownCleanPointsPolicy)}='{LevelDownCleanPointsPolicy}' {nameof(LevelPrev)}='{LevelPrev}' {nameof(LevelNow)}='{LevelNow}' {nameof(PointsGrossPrev)}='{PointsGrossPrev}' {nameof(PointsGrossNow)}='{PointsGrossNow}' {nameof(PointsLevelPrev)}='{PointsLevelPrev}' {nameof(PointsLevelNow)}='{PointsLevelNow}' {nameof(Dcrs3LevelThisAuditId)}='{Dcrs3LevelThisAuditId}' {nameof(Dcrs3LevelPrevAuditId)}='{Dcrs3LevelPrevAuditId}' {nameof(CleanMonthsBeforeSinceLevel)}='{CleanMonthsBeforeSinceLevel}' {nameof(CleanWeeksBeforeSinceLevel)}='{CleanWeeksBeforeSinceLevel}' {nameof(CleanDaysBeforeSinceLevel)}='{CleanDaysBeforeSinceLevel}' {nameof(CleanDaysAnyBeforeSinceLevel)}='{CleanDaysAnyBeforeSinceLevel}' {nameof(CleanWeeksBeforeSinceInf)}='{CleanWeeksBeforeSinceInf}' {nameof(CleanDaysBeforeSinceInf)}='{CleanDaysBeforeSinceInf}' {nameof(CleanDaysAnyBeforeSinceInf)}='{CleanDaysAnyBeforeSinceInf}' {nameof(CleanMonthsBeforeSinceInf)}='{CleanMonthsBeforeSinceInf}' {nameof(ProcCreated)}='{ProcCreated}' ]";
      }

      /// <summary>
      /// Provides a human readable string with the primary key values
      /// </summary>
      [DebuggerStepThrough]
      public string ToString_PrimaryKey()
      {
         // Holds only Id, which is 0 until Insert or a database read assigns it.
         return $"[PK {nameof(Id)}='{Id}' ]";
      }

      #endregion

      #region constructors

      /// <summary>
      /// Standard contructor creating a new record which is not, according to this software, stored in the database.
      /// </summary>
      public Dcrs3LevelChange()
      {

      }

      /// <summary>
      /// New instance without primary key
      /// </summary>
      [DebuggerStepThrough]
      public Dcrs3LevelChange(
         int profileId,
         int memCode,
         DateTime tLevelChange,
      ELevelChange levelChange, ELevelUpTrigger? levelUpTrigger, ELevelDownTrigger? levelDownTrigger, EDcrs3CleanPointsPolicy? levelDownCleanPointsPolicy,
         decimal levelPrev, decimal levelNow, decimal? pointsGrossPrev, decimal? pointsGrossNow, decimal? pointsLevelPrev, decimal? pointsLevelNow, int? dcrs3LevelThisAuditId, int dcrs3LevelPrevAuditId, int? cleanMonthsBeforeSinceLevel, int? cleanWeeksBeforeSinceLevel, int? cleanDaysBeforeSinceLevel, int? cleanDaysAnyBeforeSinceLevel, int? cleanMonthsBeforeSinceInf, int? cleanWeeksBeforeSinceInf, int? cleanDaysBeforeSinceInf, int? cleanDaysAnyBeforeSinceInf,
         EProcCreated procCreated
         )
      {
         // Id and Created keep their defaults (0 and DateTime.MinValue) here; Insert assigns Id
         // later, and Created is filled only when the row is read back.
         this.ProfileId = profileId;
         this.MemCode = memCode;
         this.TLevelChange = tLevelChange;
         // Typed enum values are assigned directly, so no string parsing happens on this path.
         this.LevelChange = levelChange; this.LevelUpTrigger = levelUpTrigger; this.LevelDownTrigger = levelDownTrigger; this.LevelDownCleanPointsPolicy = levelDownCleanPointsPolicy;
         this.LevelPrev = levelPrev; this.LevelNow = levelNow; this.PointsGrossPrev = pointsGrossPrev; this.PointsGrossNow = pointsGrossNow; this.PointsLevelPrev = pointsLevelPrev; this.PointsLevelNow = pointsLevelNow; this.Dcrs3LevelThisAuditId = dcrs3LevelThisAuditId; this.Dcrs3LevelPrevAuditId = dcrs3LevelPrevAuditId; this.CleanMonthsBeforeSinceLevel = cleanMonthsBeforeSinceLevel; this.CleanWeeksBeforeSinceLevel = cleanWeeksBeforeSinceLevel; this.CleanDaysBeforeSinceLevel = cleanDaysBeforeSinceLevel; this.CleanDaysAnyBeforeSinceLevel = cleanDaysAnyBeforeSinceLevel; this.CleanMonthsBeforeSinceInf = cleanMonthsBeforeSinceInf; this.CleanWeeksBeforeSinceInf = cleanWeeksBeforeSinceInf; this.CleanDaysBeforeSinceInf = cleanDaysBeforeSinceInf; this.CleanDaysAnyBeforeSinceInf = cleanDaysAnyBeforeSinceInf;
         this.ProcCreated = procCreated;
      }

      /// <summary>
      /// Instance from database
      /// </summary>
      [DebuggerStepThrough]
      private Dcrs3LevelChange(
                  int id,
         int profileId,
         int memCode,
         DateTime tLevelChange,
      string? levelChange, string? levelUpTrigger, string? levelDownTrigger, string? levelDownCleanPointsPolicy,
         decimal levelPrev,
         decimal levelNow,
         decimal? pointsGrossPrev,
         decimal? pointsGrossNow,
         decimal? pointsLevelPrev,
         decimal? pointsLevelNow,
         int? dcrs3LevelThisAuditId,
         int dcrs3LevelPrevAuditId,
         int? cleanMonthsBeforeSinceLevel,
         int? cleanWeeksBeforeSinceLevel,
         int? cleanDaysBeforeSinceLevel,
         int? cleanDaysAnyBeforeSinceLevel,
         int? cleanWeeksBeforeSinceInf,
         int? cleanDaysBeforeSinceInf,
         int? cleanDaysAnyBeforeSinceInf,
         int? cleanMonthsBeforeSinceInf,
         string? procCreated, DateTime created
         )
      {
         // The parameter order of this database constructor must match the column order of the
         // SELECT in SelectListInjected, because the values are passed positionally.
         this.Id = id; this.ProfileId = profileId;
         this.MemCode = memCode;
         this.TLevelChange = tLevelChange;
         // Assigning through the string twins runs EnumExtension.Parse, which turns the stored
         // text into the typed enums; null trigger or policy text leaves those enums null.
         this._levelChange = levelChange; this._levelUpTrigger = levelUpTrigger; this._levelDownTrigger = levelDownTrigger; this._levelDownCleanPointsPolicy = levelDownCleanPointsPolicy;
         // The Inf counters arrive in weeks, days, any days, months order, the same order in which
         // they are selected.
         this.LevelPrev = levelPrev; this.LevelNow = levelNow; this.PointsGrossPrev = pointsGrossPrev; this.PointsGrossNow = pointsGrossNow; this.PointsLevelPrev = pointsLevelPrev; this.PointsLevelNow = pointsLevelNow; this.Dcrs3LevelThisAuditId = dcrs3LevelThisAuditId; this.Dcrs3LevelPrevAuditId = dcrs3LevelPrevAuditId; this.CleanMonthsBeforeSinceLevel = cleanMonthsBeforeSinceLevel; this.CleanWeeksBeforeSinceLevel = cleanWeeksBeforeSinceLevel; this.CleanDaysBeforeSinceLevel = cleanDaysBeforeSinceLevel; this.CleanDaysAnyBeforeSinceLevel = cleanDaysAnyBeforeSinceLevel; this.CleanWeeksBeforeSinceInf = cleanWeeksBeforeSinceInf; this.CleanDaysBeforeSinceInf = cleanDaysBeforeSinceInf; this.CleanDaysAnyBeforeSinceInf = cleanDaysAnyBeforeSinceInf; this.CleanMonthsBeforeSinceInf = cleanMonthsBeforeSinceInf;
         this._procCreated = procCreated;
         this.Created = created;

      }

      #endregion

      #region IDbCrud implementation

      [DebuggerStepThrough]
      public string Update(ISql sql)
      {
         // Builds the statement from this object's current values via SqlAtt, executes it without
         // reading results, and returns the SQL text to the caller.
         var query = SqlAtt.GetUpdateQuery(this);

         sql.ExecNon(query);

         return query;
      }

      [DebuggerStepThrough]
      public string Insert(ISql sql)
      {
         // The statement must run before LastInsertID is read, because that value comes from the
         // execution just done on the same ISql; Id is valid only after this call.
         var query = SqlAtt.GetInsertQuery(this);
         sql.ExecNon(query);

         //autoincrement key 
         this.Id = (int)sql.LastInsertID;
         return query;
      }

      #endregion

      #region static methods


      /// <summary>
      /// Performs a select by primary key.
      /// </summary>
      [DebuggerStepThrough]
      public static Dcrs3LevelChange? Select(ISql sql,
int id)
      => RepoSingleton.Instance.InjectSelect(SelectInjected, sql, id, useCache: false);

      /// <summary>
      /// Callback handed to RepoSingleton; the key arrives boxed as object and is unboxed to int,
      /// so it must be a boxed int such as the one Select passes.
      /// </summary>
      private static Dcrs3LevelChange? SelectInjected(ISql sql, object idIn, bool useCache)
      {
         var id = (int)idIn;
         // The escaped id forms the filter; SelectList then returns the matching rows, and
         // FirstOrDefault turns an empty list into null.
         string where = $"id = {sql.Esc(id)}";

         return SelectList(sql, where).FirstOrDefault();
      }



      /// <summary>
      /// Peforms select returning all rows
      /// </summary>
      [DebuggerStepThrough]
      public static List<Dcrs3LevelChange> SelectList(ISql sql, string? where = null)
      => RepoSingleton.Instance.InjectSelectList(SelectListInjected, sql, where, false).ToList(); //Setting addToCache to false because we expect that all tables that have primary keys satisfy the constraints

      /// <summary>
      /// Reads every matching row into a new list; the using block disposes the reader even if
      /// mapping a row throws.
      /// </summary>
      private static IEnumerable<Dcrs3LevelChange> SelectListInjected(ISql sql, string? where, bool addToCache)
      {
         List<Dcrs3LevelChange> retVal = new List<Dcrs3LevelChange>();
         // This column order is the contract with the private constructor: the values are read by
         // index 0 to 25 and passed in exactly this order.
         string query = "SELECT id, profile_id, mem_code, t_level_change, level_change, level_up_trigger, level_down_trigger, level_down_clean_points_policy, level_prev, level_now, points_gross_prev, points_gross_now, points_level_prev, points_level_now, dcrs3_level_this_audit_id, dcrs3_level_prev_audit_id, clean_months_before_since_level, clean_weeks_before_since_level, clean_days_before_since_level, clean_days_any_before_since_level, clean_weeks_before_since_inf, clean_days_before_since_inf, clean_days_any_before_since_inf, clean_months_before_since_inf, proc_created, created FROM dcrs3_level_change";

         // A null or empty filter selects the whole table. Any other text is appended verbatim
         // after WHERE, so values inside it must already be escaped, as SelectInjected does with
         // sql.Esc.
         if (string.IsNullOrEmpty(where) == false)
         {
            query += " WHERE " + where;
         }

         int i = 0;
         using (var reader = sql.Exec(query))
            while (reader.Read())
            {
               // The index restarts for each row and each i++ advances one column, so the reader
               // calls must follow the SELECT list exactly, using the N variants for nullable
               // columns.
               i = 0;
               var o = new Dcrs3LevelChange(
                  reader.GetInt32(i++), reader.GetInt32(i++), reader.GetInt32(i++), reader.GetDateTime(i++), reader.GetString(i++), reader.GetStringN(i++), reader.GetStringN(i++), reader.GetStringN(i++), reader.GetDecimal(i++), reader.GetDecimal(i++), reader.GetDecimalN(i++), reader.GetDecimalN(i++), reader.GetDecimalN(i++), reader.GetDecimalN(i++), reader.GetInt32N(i++), reader.GetInt32(i++), reader.GetInt32N(i++), reader.GetInt32N(i++), reader.GetInt32N(i++), reader.GetInt32N(i++), reader.GetInt32N(i++), reader.GetInt32N(i++), reader.GetInt32N(i++), reader.GetInt32N(i++), reader.GetString(i++), reader.GetDateTime(i++)

               );

               retVal.Add(o);
            }

         return retVal;
      }

      /// <summary>
      /// Provides a fast method to bulk insert multiple records.
      /// </summary>
      /// <param name="items">The records to insert</param>
      /// <param name="includePrimaryKey">If true then records will be inserted with their respective primary key value specified as part of each record and not using the database's AUTO_INCREMENT feature</param>
      [DebuggerStepThrough]
      public static void BulkInsert(ISql sqlPar, IEnumerable<Dcrs3LevelChange> items, bool includePrimaryKey = false)
      {
         // Count() enumerates the sequence once before the loop enumerates it again; an empty
         // input sends nothing to the database.
         if (items.Count() == 0)
         {
            return;
         }

         var sb = new StringBuilder();
         foreach (var item in items)
         {
            // An empty builder means a new statement, either the first one or one just flushed, so
            // it starts with the insert header; every later row is appended to the same multi-row
            // statement.
            if (sb.Length == 0)
            {
               sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey));
            }
            else
            {
               sb.Append(", "); //all but the first record are separated by a ", "
            }

            sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

            // flush the statement before it grows past 1023 KB
            if (sb.Length > 1023 * 1024)
            {
               // The length is checked in characters after each row is appended. Once it exceeds
               // 1023 * 1024 = 1,047,552, the statement runs and the builder is cleared, so the
               // next row opens a new statement with its own header.
               sqlPar.ExecNon(sb);
               sb.Length = 0;
            }
         }

         // Runs whatever remains after the last flush; this is skipped when the final row
         // triggered a flush and left the builder empty.
         if (sb.Length > 0)
         {
            sqlPar.ExecNon(sb);
         }
      }


      #endregion
   }
}
