/*
 * Maps one row of dcrs3_mem_sum_latest to an object and moves it to and from the database through
 * an ISql connection, with column names taken from SqlName attributes. New rows are built with the
 * public constructor and written by Insert or BulkInsert, both of which build their SQL from the
 * attributes through SqlAtt. SelectList reads rows back by column position into the private
 * constructor, and the two Select overloads narrow that to a single row. Period is held as an enum
 * but stored as a string through the _period property. TrendwatcherProcessed is the only mapped
 * property with a public setter, so on a loaded object it is the one value a caller can change
 * before calling Update.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace VelvoVex.Core.DAO.Objects
{
   /// <summary>
   /// ProfileId, period and MemCode are the three properties whose second SqlName argument is true,
   /// and they are the same three that ToString_PrimaryKey prints and the first Select overload
   /// filters on; Id has false in that position.
   /// </summary>
   [SqlName("dcrs3_mem_sum_latest", false, true, false)]
    public class Dcrs3MemSumLatest : IDbCrud
   {
      /// <summary>
      /// Id is assigned only by the private constructor, so an object made with the public
      /// constructor keeps 0 here, and Insert does not read a generated value back into it.
      /// </summary>
      [SqlName("id", false, true, true)]
      public int Id { get; private set; }

      [SqlName("profile_id", true, true)]
      public int ProfileId { get; private set; }

      /// <summary>
      /// _period is the string form of Period that faces the column: reading it returns the enum's
      /// description, and writing it parses the text back into the enum. The SQL helpers therefore
      /// see a string while code works with EDcrs3SummaryPeriod, which is why the private
      /// constructor assigns this property rather than Period.
      /// </summary>
      [SqlName("period", true, true)]
      public string _period { get { return Period.GetEnumDescription(); } set { Period = (EDcrs3SummaryPeriod)EnumExtension.Parse(typeof(EDcrs3SummaryPeriod), value); } }
      /// <summary>
      /// Period carries no SqlName of its own; its column is mapped through _period above.
      /// </summary>
      public EDcrs3SummaryPeriod Period { get; private set; }

      [SqlName("mem_code", true, true)]
      public int MemCode { get; private set; }

      [SqlName("t", false, true)]
      public DateTime T { get; private set; }

      [SqlName("comp_code", false, true, false)]
      public string CompCode { get; private set; }

      [SqlName("site_no", false, true)]
      public int SiteNo { get; private set; }

      [SqlName("employ_day_count", false, true)]
      public int EmployDayCount { get; private set; }

      /// <summary>
      /// LevelStart, LevelEnd and LevelDelta are stored as given, as are the points triple and the
      /// clean-period triples further down; nothing in this class derives a delta from its start
      /// and end or checks that the three agree.
      /// </summary>
      [SqlName("level_start", false, true)]
      public decimal LevelStart { get; private set; }

      [SqlName("level_end", false, true)]
      public decimal LevelEnd { get; private set; }

      [SqlName("level_delta", false, true)]
      public decimal LevelDelta { get; private set; }

      [SqlName("infringe_count", false, true)]
      public int InfringeCount { get; private set; }

      [SqlName("points_gross_start", false, true)]
      public decimal PointsGrossStart { get; private set; }

      [SqlName("points_gross_end", false, true)]
      public decimal PointsGrossEnd { get; private set; }

      [SqlName("points_gross_delta", false, true)]
      public decimal PointsGrossDelta { get; private set; }
      /// <summary>
      /// The 24 nullable columns from here to DaysCleanAnyDeltaSinceInf are read with GetInt32N in
      /// SelectList, so a NULL in the database arrives as null rather than 0.
      /// </summary>
      [SqlName("months_clean_start_since_level", false, true)]
      public int? MonthsCleanStartSinceLevel { get; private set; }


      [SqlName("months_clean_end_since_level", false, true)]
      public int? MonthsCleanEndSinceLevel { get; private set; }


      [SqlName("months_clean_delta_since_level", false, true)]
      public int? MonthsCleanDeltaSinceLevel { get; private set; }


      [SqlName("weeks_clean_start_since_level", false, true)]
      public int? WeeksCleanStartSinceLevel { get; private set; }


      [SqlName("weeks_clean_end_since_level", false, true)]
      public int? WeeksCleanEndSinceLevel { get; private set; }


      [SqlName("weeks_clean_delta_since_level", false, true)]
      public int? WeeksCleanDeltaSinceLevel { get; private set; }


      [SqlName("days_clean_start_since_level", false, true)]
      public int? DaysCleanStartSinceLevel { get; private set; }


      [SqlName("days_clean_end_since_level", false, true)]
      public int? DaysCleanEndSinceLevel { get; private set; }


      [SqlName("days_clean_delta_since_level", false, true)]
      public int? DaysCleanDeltaSinceLevel { get; private set; }


      [SqlName("days_clean_any_start_since_level", false, true)]
      public int? DaysCleanAnyStartSinceLevel { get; private set; }


      [SqlName("days_clean_any_end_since_level", false, true)]
      public int? DaysCleanAnyEndSinceLevel { get; private set; }


      [SqlName("days_clean_any_delta_since_level", false, true)]
      public int? DaysCleanAnyDeltaSinceLevel { get; private set; }

      /// <summary>
      /// This group of twelve mirrors the since_level group above, in the same month, week, day and
      /// day-any order, and that order is also the order of the constructor parameters and the
      /// SELECT columns.
      /// </summary>
      [SqlName("months_clean_start_since_inf", false, true)]
      public int? MonthsCleanStartSinceInf { get; private set; }


      [SqlName("months_clean_end_since_inf", false, true)]
      public int? MonthsCleanEndSinceInf { get; private set; }


      [SqlName("months_clean_delta_since_inf", false, true)]
      public int? MonthsCleanDeltaSinceInf { get; private set; }


      [SqlName("weeks_clean_start_since_inf", false, true)]
      public int? WeeksCleanStartSinceInf { get; private set; }


      [SqlName("weeks_clean_end_since_inf", false, true)]
      public int? WeeksCleanEndSinceInf { get; private set; }


      [SqlName("weeks_clean_delta_since_inf", false, true)]
      public int? WeeksCleanDeltaSinceInf { get; private set; }


      [SqlName("days_clean_start_since_inf", false, true)]
      public int? DaysCleanStartSinceInf { get; private set; }


      [SqlName("days_clean_end_since_inf", false, true)]
      public int? DaysCleanEndSinceInf { get; private set; }


      [SqlName("days_clean_delta_since_inf", false, true)]
      public int? DaysCleanDeltaSinceInf { get; private set; }


      [SqlName("days_clean_any_start_since_inf", false, true)]
      public int? DaysCleanAnyStartSinceInf { get; private set; }


      [SqlName("days_clean_any_end_since_inf", false, true)]
      public int? DaysCleanAnyEndSinceInf { get; private set; }


      [SqlName("days_clean_any_delta_since_inf", false, true)]
      public int? DaysCleanAnyDeltaSinceInf { get; private set; }

      /// <summary>
      /// SummaryProcessed has a private setter, so it only takes the value passed to a constructor.
      /// </summary>
      [SqlName("summary_processed", false, true)]
      public bool SummaryProcessed { get; private set; }

      [SqlName("trendwatcher_processed", false, true)]
      public bool TrendwatcherProcessed { get; set; }

      /// <summary>
      /// Created is set only by the private constructor from the database row; the public
      /// constructor leaves it at default(DateTime).
      /// </summary>
      [SqlName("created", false, true, false, true)]
      public DateTime Created { get; private set; }

      public override string ToString()
      {
         // Period prints as the enum member name through interpolation, not as the description
         // stored in the period column, and T goes through MyDt(). Created and the string form
         // _period are left out.
         return $"[Dcrs3MemSumLatest Id='{this.Id}' ProfileId='{this.ProfileId}' Period='{this.Period}' MemCode='{this.MemCode}' T='{this.T.MyDt()}' CompCode='{this.CompCode}' SiteNo='{this.SiteNo}' EmployDayCount='{this.EmployDayCount}' LevelStart='{this.LevelStart}' LevelEnd='{this.LevelEnd}' LevelDelta='{this.LevelDelta}' InfringeCount='{this.InfringeCount}' PointsGrossStart='{this.PointsGrossStart}' PointsGrossEnd='{this.PointsGrossEnd}' PointsGrossDelta='{this.PointsGrossDelta}'  MonthsCleanStartSinceLevel='{this.MonthsCleanStartSinceLevel}' MonthsCleanEndSinceLevel='{this.MonthsCleanEndSinceLevel}' MonthsCleanDeltaSinceLevel='{this.MonthsCleanDeltaSinceLevel}' WeeksCleanStartSinceLevel='{this.WeeksCleanStartSinceLevel}' WeeksCleanEndSinceLevel='{this.WeeksCleanEndSinceLevel}' WeeksCleanDeltaSinceLevel='{this.WeeksCleanDeltaSinceLevel}' DaysCleanStartSinceLevel='{this.DaysCleanStartSinceLevel}' DaysCleanEndSinceLevel='{this.DaysCleanEndSinceLevel}' DaysCleanDeltaSinceLevel='{this.DaysCleanDeltaSinceLevel}' DaysCleanAnyStartSinceLevel='{this.DaysCleanAnyStartSinceLevel}' DaysCleanAnyEndSinceLevel='{this.DaysCleanAnyEndSinceLevel}' DaysCleanAnyDeltaSinceLevel='{this.DaysCleanAnyDeltaSinceLevel}' MonthsCleanStartSinceInf='{this.MonthsCleanStartSinceInf}' MonthsCleanEndSinceInf='{this.MonthsCleanEndSinceInf}' MonthsCleanDeltaSinceInf='{this.MonthsCleanDeltaSinceInf}' WeeksCleanStartSinceInf='{this.WeeksCleanStartSinceInf}' WeeksCleanEndSinceInf='{this.WeeksCleanEndSinceInf}' WeeksCleanDeltaSinceInf='{this.WeeksCleanDeltaSinceInf}' DaysCleanStartSinceInf='{this.DaysCleanStartSinceInf}' DaysCleanEndSinceInf='{this.DaysCleanEndSinceInf}' DaysCleanDeltaSinceInf='{this.DaysCleanDeltaSinceInf}' DaysCleanAnyStartSinceInf='{this.DaysCleanAnyStartSinceInf}' DaysCleanAnyEndSinceInf='{this.DaysCleanAnyEndSinceInf}' DaysCleanAnyDeltaSinceInf='{this.DaysCleanAnyDeltaSinceInf}' SummaryProcessed='{this.SummaryProcessed}' TrendwatcherProcessed='{this.TrendwatcherProcessed}']";
      }

      /// <summary>
      /// Prints only the three values that the composite Select filters on.
      /// </summary>
      public string ToString_PrimaryKey()
      {
         return $"[PK ProfileId='{this.ProfileId}' Period='{this.Period}' MemCode='{this.MemCode}' ]";
      }

      /// <summary>
      /// Builds a row for insertion. Every column except id and created comes from the caller, in
      /// the same order as the SELECT list with those two removed.
      /// </summary>
      public Dcrs3MemSumLatest(int profileId, EDcrs3SummaryPeriod period, int memCode,
         DateTime t,
string compCode, int siteNo, int employDayCount, decimal levelStart, 
decimal levelEnd, decimal levelDelta, int infringeCount, 
decimal pointsGrossStart, decimal pointsGrossEnd, decimal pointsGrossDelta,
            int? monthsCleanStartSinceLevel, int? monthsCleanEndSinceLevel, int? monthsCleanDeltaSinceLevel, 
            int? weeksCleanStartSinceLevel, int? weeksCleanEndSinceLevel, int? weeksCleanDeltaSinceLevel, 
            int? daysCleanStartSinceLevel, int? daysCleanEndSinceLevel, int? daysCleanDeltaSinceLevel, 
            int? daysCleanAnyStartSinceLevel, int? daysCleanAnyEndSinceLevel, int? daysCleanAnyDeltaSinceLevel, 
            int? monthsCleanStartSinceInf, int? monthsCleanEndSinceInf, int? monthsCleanDeltaSinceInf, 
            int? weeksCleanStartSinceInf, int? weeksCleanEndSinceInf, int? weeksCleanDeltaSinceInf, 
            int? daysCleanStartSinceInf, int? daysCleanEndSinceInf, int? daysCleanDeltaSinceInf, 
            int? daysCleanAnyStartSinceInf, int? daysCleanAnyEndSinceInf, int? daysCleanAnyDeltaSinceInf, 
            bool summaryProcessed, bool trendwatcherProcessed
         )
      { 
               this.ProfileId=profileId;
               this.Period=period;
               this.MemCode=memCode;
               this.T=t;
               this.CompCode=compCode;
               this.SiteNo=siteNo;
               this.EmployDayCount=employDayCount;
               this.LevelStart = levelStart;
               this.LevelEnd = levelEnd;
               this.LevelDelta = levelDelta;
               this.InfringeCount=infringeCount;
               this.PointsGrossStart = pointsGrossStart;
               this.PointsGrossEnd = pointsGrossEnd;
               this.PointsGrossDelta = pointsGrossDelta;
               this.MonthsCleanStartSinceLevel=monthsCleanStartSinceLevel;
               this.MonthsCleanEndSinceLevel=monthsCleanEndSinceLevel;
               this.MonthsCleanDeltaSinceLevel=monthsCleanDeltaSinceLevel;
               this.WeeksCleanStartSinceLevel=weeksCleanStartSinceLevel;
               this.WeeksCleanEndSinceLevel=weeksCleanEndSinceLevel;
               this.WeeksCleanDeltaSinceLevel=weeksCleanDeltaSinceLevel;
               this.DaysCleanStartSinceLevel=daysCleanStartSinceLevel;
               this.DaysCleanEndSinceLevel=daysCleanEndSinceLevel;
               this.DaysCleanDeltaSinceLevel=daysCleanDeltaSinceLevel;
               this.DaysCleanAnyStartSinceLevel=daysCleanAnyStartSinceLevel;
               this.DaysCleanAnyEndSinceLevel=daysCleanAnyEndSinceLevel;
               this.DaysCleanAnyDeltaSinceLevel=daysCleanAnyDeltaSinceLevel;
               this.MonthsCleanStartSinceInf=monthsCleanStartSinceInf;
               this.MonthsCleanEndSinceInf=monthsCleanEndSinceInf;
               this.MonthsCleanDeltaSinceInf=monthsCleanDeltaSinceInf;
               this.WeeksCleanStartSinceInf=weeksCleanStartSinceInf;
               this.WeeksCleanEndSinceInf=weeksCleanEndSinceInf;
               this.WeeksCleanDeltaSinceInf=weeksCleanDeltaSinceInf;
               this.DaysCleanStartSinceInf=daysCleanStartSinceInf;
               this.DaysCleanEndSinceInf=daysCleanEndSinceInf;
               this.DaysCleanDeltaSinceInf=daysCleanDeltaSinceInf;
               this.DaysCleanAnyStartSinceInf=daysCleanAnyStartSinceInf;
               this.DaysCleanAnyEndSinceInf=daysCleanAnyEndSinceInf;
               this.DaysCleanAnyDeltaSinceInf=daysCleanAnyDeltaSinceInf;
               this.SummaryProcessed=summaryProcessed;
               this.TrendwatcherProcessed=trendwatcherProcessed;
         }
      /// <summary>
      /// Used by SelectList. Its parameter order must match the SELECT column order one for one,
      /// because values are passed purely by position. Taking period as a string and assigning
      /// _period makes the enum parse happen here.
      /// </summary>
      private Dcrs3MemSumLatest(int id, int profileId, string period, int memCode,
         DateTime t,
string compCode, int siteNo, int employDayCount, decimal levelStart, 
decimal levelEnd, decimal levelDelta, int infringeCount, 
decimal pointsGrossStart, decimal pointsGrossEnd, decimal pointsGrossDelta,
            int? monthsCleanStartSinceLevel, int? monthsCleanEndSinceLevel, int? monthsCleanDeltaSinceLevel, 
            int? weeksCleanStartSinceLevel, int? weeksCleanEndSinceLevel, int? weeksCleanDeltaSinceLevel, 
            int? daysCleanStartSinceLevel, int? daysCleanEndSinceLevel, int? daysCleanDeltaSinceLevel, 
            int? daysCleanAnyStartSinceLevel, int? daysCleanAnyEndSinceLevel, int? daysCleanAnyDeltaSinceLevel, 
            int? monthsCleanStartSinceInf, int? monthsCleanEndSinceInf, int? monthsCleanDeltaSinceInf, 
            int? weeksCleanStartSinceInf, int? weeksCleanEndSinceInf, int? weeksCleanDeltaSinceInf, 
            int? daysCleanStartSinceInf, int? daysCleanEndSinceInf, int? daysCleanDeltaSinceInf, 
            int? daysCleanAnyStartSinceInf, int? daysCleanAnyEndSinceInf, int? daysCleanAnyDeltaSinceInf, 
            bool summaryProcessed, bool trendwatcherProcessed, DateTime created)
      { 
               this.Id=id;
               this.ProfileId=profileId;
               this._period=period;
               this.MemCode=memCode;
               this.T=t;
               this.CompCode=compCode;
               this.SiteNo=siteNo;
               this.EmployDayCount=employDayCount;
               this.LevelStart = levelStart;
               this.LevelEnd = levelEnd;
               this.LevelDelta = levelDelta;
               this.InfringeCount=infringeCount;
               this.PointsGrossStart = pointsGrossStart;
               this.PointsGrossEnd = pointsGrossEnd;
               this.PointsGrossDelta = pointsGrossDelta;
               this.MonthsCleanStartSinceLevel=monthsCleanStartSinceLevel;
               this.MonthsCleanEndSinceLevel=monthsCleanEndSinceLevel;
               this.MonthsCleanDeltaSinceLevel=monthsCleanDeltaSinceLevel;
               this.WeeksCleanStartSinceLevel=weeksCleanStartSinceLevel;
               this.WeeksCleanEndSinceLevel=weeksCleanEndSinceLevel;
               this.WeeksCleanDeltaSinceLevel=weeksCleanDeltaSinceLevel;
               this.DaysCleanStartSinceLevel=daysCleanStartSinceLevel;
               this.DaysCleanEndSinceLevel=daysCleanEndSinceLevel;
               this.DaysCleanDeltaSinceLevel=daysCleanDeltaSinceLevel;
               this.DaysCleanAnyStartSinceLevel=daysCleanAnyStartSinceLevel;
               this.DaysCleanAnyEndSinceLevel=daysCleanAnyEndSinceLevel;
               this.DaysCleanAnyDeltaSinceLevel=daysCleanAnyDeltaSinceLevel;
               this.MonthsCleanStartSinceInf=monthsCleanStartSinceInf;
               this.MonthsCleanEndSinceInf=monthsCleanEndSinceInf;
               this.MonthsCleanDeltaSinceInf=monthsCleanDeltaSinceInf;
               this.WeeksCleanStartSinceInf=weeksCleanStartSinceInf;
               this.WeeksCleanEndSinceInf=weeksCleanEndSinceInf;
               this.WeeksCleanDeltaSinceInf=weeksCleanDeltaSinceInf;
               this.DaysCleanStartSinceInf=daysCleanStartSinceInf;
               this.DaysCleanEndSinceInf=daysCleanEndSinceInf;
               this.DaysCleanDeltaSinceInf=daysCleanDeltaSinceInf;
               this.DaysCleanAnyStartSinceInf=daysCleanAnyStartSinceInf;
               this.DaysCleanAnyEndSinceInf=daysCleanAnyEndSinceInf;
               this.DaysCleanAnyDeltaSinceInf=daysCleanAnyDeltaSinceInf;
               this.SummaryProcessed=summaryProcessed;
               this.TrendwatcherProcessed=trendwatcherProcessed;
               this.Created=created;
         }
      
      /// <summary>
      /// Builds the UPDATE statement from the current property values via SqlAtt, runs it, and
      /// returns the SQL text it ran; SqlAtt decides which columns form the WHERE clause.
      /// </summary>
      public string Update(ISql sql)
      {
         var query = SqlAtt.GetUpdateQuery(this);
         sql.ExecNon(query);
         return query;
      }

      public string Insert(ISql sql)
      {

         // Unlike Dcrs3Metric.Insert, nothing is read back after the statement runs, so Id on this
         // object is left unchanged; the SQL text is returned as with Update.
         var query = SqlAtt.GetInsertQuery(this, true, SqlAtt.EInsertOption.None);
         sql.ExecNon(query);
         return query;
      }

      /// <summary>
      /// Looks up a row by its three key columns, each passed through sql.Esc. Returns null when
      /// none match and the first row when several do; there is no ORDER BY to fix which row comes
      /// first.
      /// </summary>
      public static Dcrs3MemSumLatest Select(ISql sql, int profileId, EDcrs3SummaryPeriod period, int memCode)
      {
         var where = "profile_id = " + sql.Esc(profileId) + " AND period = " + sql.Esc(period) + " AND mem_code = " + sql.Esc(memCode);
         var items = Dcrs3MemSumLatest.SelectList(sql, where);
         if (items.Count == 0) return null;
         return (items[0]);
      }

      /// <summary>
      /// Follows the same null-or-first pattern as the composite lookup but filters on id alone,
      /// concatenating the integer directly into the condition.
      /// </summary>
      public static Dcrs3MemSumLatest Select(ISql sql, int id)
      {
         var where = "id = " + id;
         var items = Dcrs3MemSumLatest.SelectList(sql, where);
         if (items.Count == 0) return null;
         return (items[0]);
      }

      /// <summary>
      /// where is appended after WHERE as raw SQL text, so the caller must pass a complete
      /// condition with any values already escaped; null or empty reads the whole table.
      /// </summary>
      public static List<Dcrs3MemSumLatest> SelectList(ISql sql, string where = null)
      {
         var items = new List<Dcrs3MemSumLatest>();

         string query = "SELECT id, profile_id, period, mem_code, t, comp_code, site_no, employ_day_count, level_start, level_end, level_delta, infringe_count, points_gross_start, points_gross_end, points_gross_delta, months_clean_start_since_level, months_clean_end_since_level, months_clean_delta_since_level, weeks_clean_start_since_level, weeks_clean_end_since_level, weeks_clean_delta_since_level, days_clean_start_since_level, days_clean_end_since_level, days_clean_delta_since_level, days_clean_any_start_since_level, days_clean_any_end_since_level, days_clean_any_delta_since_level, months_clean_start_since_inf, months_clean_end_since_inf, months_clean_delta_since_inf, weeks_clean_start_since_inf, weeks_clean_end_since_inf, weeks_clean_delta_since_inf, days_clean_start_since_inf, days_clean_end_since_inf, days_clean_delta_since_inf, days_clean_any_start_since_inf, days_clean_any_end_since_inf, days_clean_any_delta_since_inf, summary_processed, trendwatcher_processed, created FROM dcrs3_mem_sum_latest";

         if (!string.IsNullOrEmpty(where))
            query += " WHERE " + where;
         int i = 0;
         using (var reader = sql.Exec(query))
         {
            while (reader.Read())
            {
               // i is reset for each row because the column index advances with each i++ inside
               // the argument list. C# evaluates arguments left to right, so column 0 (id) goes to
               // the first parameter, column 2 (period) to the string period parameter, columns 15
               // to 38 to the 24 nullable ints, and column 41 (created) to the last parameter.
               i = 0;
                   items.Add(new Dcrs3MemSumLatest(reader.GetInt32( i++), reader.GetInt32( i++), reader.GetString( i++), reader.GetInt32( i++), reader.GetDateTime( i++), reader.GetString( i++), reader.GetInt32( i++), reader.GetInt32( i++), reader.GetDecimal( i++), reader.GetDecimal( i++), reader.GetDecimal( i++), reader.GetInt32( i++), reader.GetDecimal( i++), reader.GetDecimal( i++), reader.GetDecimal( i++), reader.GetInt32N( i++), reader.GetInt32N( i++), reader.GetInt32N( i++), reader.GetInt32N( i++), reader.GetInt32N( i++), reader.GetInt32N( i++), reader.GetInt32N( i++), reader.GetInt32N( i++), reader.GetInt32N( i++), reader.GetInt32N( i++), reader.GetInt32N( i++), reader.GetInt32N( i++), reader.GetInt32N( i++), reader.GetInt32N( i++), reader.GetInt32N( i++), reader.GetInt32N( i++), reader.GetInt32N( i++), reader.GetInt32N( i++), reader.GetInt32N( i++), reader.GetInt32N( i++), reader.GetInt32N( i++), reader.GetInt32N( i++), reader.GetInt32N( i++), reader.GetInt32N( i++), reader.GetBoolean( i++), reader.GetBoolean( i++), reader.GetDateTime( i++) ));
            }
         }
         // Returns an empty list, never null, when no rows match.
         return items;
      }
      
      /// <summary>
      /// Sends the items as one or more multi-row INSERT statements. The header comes from the
      /// first item of each chunk, and each later item adds ", " followed by its row.
      /// includePrimaryKey is passed through to both the header and the row builders.
      /// </summary>
      public static void BulkInsert(ISql sqlPar, IEnumerable<Dcrs3MemSumLatest> items, bool includePrimaryKey = true){

         // items.Count() enumerates the sequence once and the foreach enumerates it again, so a
         // lazily built sequence is produced twice.
         if (items.Count() == 0) return;
         var query = new StringBuilder();
         foreach (var item in items)
         {
            if (query.Length == 0)
               query.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, SqlAtt.EInsertOption.None));
            else query.Append(", ");
            query.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

            // max allowed packet size check. if current cmd is > 1MB , then execnon and start next cmd.
            if (query.Length > SqlAtt.maxPacketSize - 1024)// 1 mb to 1023 kb
            {
               sqlPar.ExecNon(query);
               // Clearing the builder makes the next item take the header branch above, which
               // starts a fresh statement.
               query.Length = 0;
            }
         }
            
         // Sends the rows left after the last flush; this is skipped when the final row itself
         // triggered a flush and left the builder empty.
         if (query.Length > 0)
         {
            sqlPar.ExecNon(query);
         }
      }
   }
}
