/*
 * Maps one row of the dcrs3_level table to an object and back. Each column sits on a
 * SqlName-tagged property. The three policy columns are held as text on underscore-prefixed
 * properties, which parse into and render from the typed enum properties. Insert and Update hand
 * the whole object to SqlAtt to build the statement, run it through ISql and return the SQL text,
 * and Insert also stores the generated key in Id. Select and SelectList pass private loaders to
 * RepoSingleton. Those loaders read columns by position into the private constructor, so the
 * SELECT column order and that constructor's parameter order must stay aligned.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;
using VelvoVex.Core.DAO.Helpers;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName ("dcrs3_level")]
    public class Dcrs3Level:
        IDcrs3Level
    {
        /// <summary>
        /// A live level row has no audit id, so this reads null, while the audit class returns its
        /// own Id here; it carries no SqlName and is not a column.
        /// </summary>
        public int?     LevelAuditId                        { get {return null;}}
        [SqlName ("id",                                     true, true)]
        public int      Id                                  { get; private set;}
        /// <summary>
        /// Returns the level table key under the same name the audit class uses for its level_id,
        /// so code working through IDcrs3Level reads the level key the same way for both types.
        /// </summary>
        public int      LevelTableId                        { get {return Id;}}

        [SqlName ("profile_id")]
        public int ProfileId { get; private set; }

        [SqlName ("level")]
        public decimal Level { get; private set; }
        /// <summary>
        /// Exposes Level again under a second name; it has no SqlName and adds no column.
        /// </summary>
        public decimal LevelDecimalId { get { return Level; } }

        [SqlName ("level_name")]
        public string LevelName { get; private set; }

        /// <summary>
        /// Text form of PointsToNextPolicy that carries the column's SqlName. Reading it renders
        /// the enum through GetEnumDescription, and writing it runs EnumExtension.Parse and stores
        /// the result in PointsToNextPolicy, which is how the row loader turns stored text into the
        /// enum.
        /// </summary>
        [SqlName ("points_to_next_policy")]
        public string _pointsToNextPolicy { get { return PointsToNextPolicy.GetEnumDescription(); } set { PointsToNextPolicy = (EDcrs3PointsToNextPolicy) EnumExtension.Parse( typeof(EDcrs3PointsToNextPolicy), value ); } }
        public EDcrs3PointsToNextPolicy PointsToNextPolicy { get; private set; }

        [SqlName ("points_to_next")]
        public decimal? PointsToNext { get; private set; }

        /// <summary>
        /// Same text-to-enum bridge as _pointsToNextPolicy, here backing CleanTimePolicy.
        /// </summary>
        [SqlName ("clean_time_policy")]
        public string _cleanTimePolicy { get { return CleanTimePolicy.GetEnumDescription(); } set { CleanTimePolicy = (EDcrs3CleanTimePolicy) EnumExtension.Parse( typeof(EDcrs3CleanTimePolicy), value ); } }
        public EDcrs3CleanTimePolicy CleanTimePolicy { get; private set; }

        /// <summary>
        /// Same bridge again, backing CleanPointsPolicy.
        /// </summary>
        [SqlName ("clean_points_policy")]
        public string _cleanPointsPolicy { get { return CleanPointsPolicy.GetEnumDescription(); } set { CleanPointsPolicy = (EDcrs3CleanPointsPolicy) EnumExtension.Parse( typeof(EDcrs3CleanPointsPolicy), value ); } }
        public EDcrs3CleanPointsPolicy CleanPointsPolicy { get; private set; }

        [SqlName ("clean_months_to_prev")]
        public int? CleanMonthsToPrev { get; private set; }

        [SqlName ("clean_weeks_to_prev")]
        public int? CleanWeeksToPrev { get; private set; }

        [SqlName ("clean_days_any_to_prev")]
        public int? CleanDaysAnyToPrev { get; private set; }

        [SqlName ("clean_days_to_prev")]
        public int? CleanDaysToPrev { get; private set; }

        /// <summary>
        /// LineDown, LineUp, PerformDropOnProcCompletePolicy and ProcTemplateList have public
        /// setters, so callers can change them on a loaded object and then call Update.
        /// </summary>
        [SqlName ("line_down")]
        public decimal? LineDown { get; set; }

        [SqlName ("line_up")]
        public decimal? LineUp { get; set; }

        [SqlName ("perform_drop_on_proc_complete_policy")]
        public bool PerformDropOnProcCompletePolicy { get; set; }

        [SqlName ("proc_template_list")]
        public string ProcTemplateList { get; set; }

        /// <summary>
        /// Created and Updated are set only by the private constructor from loaded rows; an object
        /// built with the public constructor keeps default DateTime in both.
        /// </summary>
        [SqlName ("created",                                false, true, false, true)]
        public DateTime Created { get; private set; }

        [SqlName ("updated",                                false, true, false, true)]
        public DateTime Updated { get; private set; }

        /// <summary>
        /// Renders every mapped value except Created and Updated, with CleanWeeksToPrev and
        /// CleanDaysAnyToPrev placed last.
        /// </summary>
        public override string ToString()
        {
            return string.Format("[Dcrs3Level Id='{0}' ProfileId='{1}' Level='{2}' LevelName='{3}' PointsToNextPolicy='{4}' PointsToNext='{5}' CleanTimePolicy='{6}' CleanPointsPolicy='{7}' CleanMonthsToPrev='{8}' CleanDaysToPrev='{9}' LineDown='{10}' LineUp='{11}' PerformDropOnProcCompletePolicy='{12}' ProcTemplateList='{13}' CleanWeeksToPrev='{14}' CleanDaysAnyToPrev='{15}']", Id, ProfileId, Level, LevelName, PointsToNextPolicy, PointsToNext, CleanTimePolicy, CleanPointsPolicy, CleanMonthsToPrev, CleanDaysToPrev, LineDown, LineUp, PerformDropOnProcCompletePolicy, ProcTemplateList, CleanWeeksToPrev, CleanDaysAnyToPrev);
        }

        /// <summary>
        /// Leaves every property at its default, including the enum policies at their zero value.
        /// </summary>
        public Dcrs3Level()
        {           
        }

        /// <summary>
        /// Builds a new level for Insert. It sets every mapped value except Id, Created and
        /// Updated, so Id stays 0 until Insert reads back the generated key. Enum values are
        /// assigned directly, bypassing the text parsers. Because pointsToNext is non-nullable
        /// here, an object made this way always has a PointsToNext value.
        /// </summary>
        public Dcrs3Level
        (   
            int                             profileId,
            decimal                         level,
            string                          levelName,
            EDcrs3PointsToNextPolicy        pointsToNextPolicy,
            decimal                         pointsToNext,
            EDcrs3CleanTimePolicy           cleanTimePolicy,
            EDcrs3CleanPointsPolicy         cleanPointsPolicy,
            int?                            cleanMonthsToPrev,
            int?                            cleanWeeksToPrev,
            int?                            cleanDaysToPrev,
            int?                            cleanDaysAnyToPrev,
            decimal?                        lineDown,
            decimal?                        lineUp,
            bool                            performDropOnProcCompletePolicy,
            string                          procTemplateList
        )
        {
            ProfileId                                       = profileId;
            Level                                           = level;
            LevelName                                       = levelName;
            PointsToNextPolicy                              = pointsToNextPolicy;
            PointsToNext                                    = pointsToNext;
            CleanTimePolicy                                 = cleanTimePolicy;
            CleanPointsPolicy                               = cleanPointsPolicy;
            CleanMonthsToPrev                               = cleanMonthsToPrev;
            CleanWeeksToPrev                                = cleanWeeksToPrev;
            CleanDaysToPrev                                 = cleanDaysToPrev;
            CleanDaysAnyToPrev                              = cleanDaysAnyToPrev;
            LineDown                                        = lineDown;
            LineUp                                          = lineUp;
            PerformDropOnProcCompletePolicy                 = performDropOnProcCompletePolicy;
            ProcTemplateList                                = procTemplateList;
        }

        /// <summary>
        /// Target of the row loader: its parameter order matches the SELECT in SelectListInjected
        /// exactly, with created and updated after procTemplateList and the week and any-day counts
        /// last.
        /// </summary>
        private Dcrs3Level
        (
            int                         id,
            int                         profileId,
            decimal                     level,
            string                      levelName,
            string                      pointsToNextPolicy,
            decimal?                    pointsToNext,
            string                      cleanTimePolicy,
            string                      cleanPointsPolicy,
            int?                        cleanMonthsToPrev,
            int?                        cleanDaysToPrev,
            decimal?                    lineDown,
            decimal?                    lineUp,
            bool                        performDropOnProcCompletePolicy,
            string                      procTemplateList,
            DateTime                    created,
            DateTime                    updated,
            int?                        cleanWeeksToPrev,
            int?                        cleanDaysAnyToPrev
        )
        {
            Id                                              = id;
            ProfileId                                       = profileId;
            Level                                           = level;
            LevelName                                       = levelName;
            // Assigning the text property rather than PointsToNextPolicy is what parses the stored
            // column text into the enum; the two lines below do the same for the clean policies.
            _pointsToNextPolicy                             = pointsToNextPolicy;
            PointsToNext                                    = pointsToNext;
            _cleanTimePolicy                                = cleanTimePolicy;
            _cleanPointsPolicy                              = cleanPointsPolicy;
            CleanMonthsToPrev                               = cleanMonthsToPrev;
            CleanDaysToPrev                                 = cleanDaysToPrev;
            LineDown                                        = lineDown;
            LineUp                                          = lineUp;
            PerformDropOnProcCompletePolicy                 = performDropOnProcCompletePolicy;
            ProcTemplateList                                = procTemplateList;
            Created                                         = created;
            Updated                                         = updated;
            CleanWeeksToPrev                                = cleanWeeksToPrev;
            CleanDaysAnyToPrev                              = cleanDaysAnyToPrev;
        }

        /// <summary>
        /// Writes the current values back using the statement SqlAtt builds from the SqlName
        /// attributes, and returns the SQL text so the caller can see what was run.
        /// </summary>
        public string Update(ISql sql)
        {
            string q = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(q);
            return q;
        }

        /// <summary>
        /// LastInsertID is read from the same ISql right after ExecNon, so it reflects this insert
        /// and not an earlier one.
        /// </summary>
        public string Insert(ISql sql)
        {
            string q = SqlAtt.GetInsertQuery(this);
            sql.ExecNon(q);
            Id = (int)sql.LastInsertID;
            return q;
        }

        /// <summary>
        /// Fetches one level by key through RepoSingleton.InjectSelect, which receives
        /// SelectInjected as the loader and the id as an object.
        /// </summary>
        public static Dcrs3Level Select(ISql sql, int id)
        {            
            return RepoSingleton.Instance.InjectSelect(SelectInjected, sql, id);
        }

        /// <summary>
        /// idIn must be a boxed int, or the cast throws InvalidCastException. The id is escaped
        /// with sql.Esc into a WHERE clause, and the first match is returned, or null when no row
        /// has that id.
        /// </summary>
        private static Dcrs3Level SelectInjected(ISql sql, object idIn, bool useCache)
        {            
            int id = (int) idIn;
            string where = "id = " + sql.Esc(id);
            return SelectList(sql, where).FirstOrDefault();
        }

        /// <summary>
        /// Returns all levels, or those matching where, through RepoSingleton.InjectSelectList with
        /// SelectListInjected as the loader; ToList hands back a fresh list.
        /// </summary>
        public static List<Dcrs3Level> SelectList(ISql sql, string? where = null)
        {
            return RepoSingleton.Instance.InjectSelectList(SelectListInjected, sql, where).ToList();
        }

        /// <summary>
        /// where is raw SQL appended after WHERE without escaping here, so any values in it must
        /// already be escaped, as SelectInjected does with sql.Esc. A null or empty where loads
        /// every row.
        /// </summary>
        private static List<Dcrs3Level> SelectListInjected(ISql sql, string? where, bool addToCache)
        {
            List<Dcrs3Level> ret = new List<Dcrs3Level>(); // reasonable for SelectAll

            // This column order is the contract with the positional reads below and the private
            // constructor, so adding a column means changing all three together.
            string query = "SELECT id, profile_id, level, level_name, points_to_next_policy, points_to_next, clean_time_policy, clean_points_policy, clean_months_to_prev, clean_days_to_prev, line_down, line_up, perform_drop_on_proc_complete_policy, proc_template_list, created, updated, clean_weeks_to_prev, clean_days_any_to_prev FROM dcrs3_level";
            if (!string.IsNullOrEmpty(where))
                query += " WHERE " + where;

            int i = 0;
            // The using block disposes the reader when the loop ends, including when a read or
            // enum parse throws partway through.
            using (var dr = sql.Exec(query))
            {
                while (dr.Read())
                {
                    // Restarts the column index for each row. The 18 reads leave i at 18 after the
                    // first row, so without this reset the second row would start past the last
                    // column.
                    i = 0;
                    // Nullable columns, including points_to_next, are read with GetInt32N and
                    // GetDecimalN.
                    Dcrs3Level obj =
                    new Dcrs3Level
                    (
                        dr.GetInt32(i++),
                        dr.GetInt32(i++),
                        dr.GetDecimal(i++),
                        dr.GetString(i++),
                        dr.GetString(i++),
                        dr.GetDecimalN(i++),
                        dr.GetString(i++),
                        dr.GetString(i++),
                        dr.GetInt32N(i++),
                        dr.GetInt32N(i++),
                        dr.GetDecimalN(i++),
                        dr.GetDecimalN(i++),
                        dr.GetBoolean(i++),
                        dr.GetString(i++),
                        dr.GetDateTime(i++),
                        dr.GetDateTime(i++),
                        dr.GetInt32N(i++),
                        dr.GetInt32N(i++)
                    );
                    ret.Add(obj);
                }
            }

            return ret;
        }
    }            
}
