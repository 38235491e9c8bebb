/*
 * Maps rows of dcrs3_level_audit, each holding a copy of the dcrs3_level columns plus a time T, a
 * change kind Dml and the level key LevelId. Through IDcrs3Level it answers LevelTableId with
 * LevelId and LevelAuditId with its own Id, so audit rows and live levels can be read alike. New
 * rows are built with the public constructor and written with Insert, which stores the new key in
 * Id. Select and SelectList query the table directly through ISql, reading columns by position
 * into the private constructor, so both orders must match; CompareTo orders rows by T.
 */
#nullable enable
using System;
using System.Collections.Generic;
using VelvoVex.Core.DAO.Helpers;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName ("dcrs3_level_audit")]
    public class Dcrs3LevelAudit:
        IComparable<Dcrs3LevelAudit>,
        IDcrs3Level
    {
        [SqlName ("id",                                     true, true)]
        public int      Id                                  { get; private set;}

        /// <summary>
        /// Returns this row's own key, where Dcrs3Level returns null, so a non-null value marks an
        /// audit row.
        /// </summary>
        public int?     LevelAuditId                        { get {return Id;}}

        /// <summary>
        /// T carries the same SqlName flags as Created and Updated in Dcrs3Level. The public
        /// constructor never sets it, so it is filled only from loaded rows and is exposed again as
        /// Created below.
        /// </summary>
        [SqlName ("t",                                      false, true, false, true)]
        public DateTime T                                   { get; private set;}

        /// <summary>
        /// Text form of the change kind: writing runs EnumExtension.Parse into Dml, and reading
        /// renders Dml through GetEnumDescription. Both constructors take dml as text and go
        /// through this setter.
        /// </summary>
        [SqlName ("dml")]
        public string           _dml                        { get { return Dml.GetEnumDescription(); } set { Dml = (EDml) EnumExtension.Parse( typeof(EDml), value ); } }
        public EDml              Dml                         { get; private set;}

        /// <summary>
        /// Key of the dcrs3_level row this audit row describes; LevelTableId returns it, so callers
        /// get the level key just as a live level gives its own Id.
        /// </summary>
        [SqlName ("level_id")]
            public int          LevelId                     { get; private set;}
            public int          LevelTableId                { get {return LevelId;}}

        [SqlName ("profile_id")]
            public int          ProfileId                   { get; private set;}

        [SqlName ("level")]
            public decimal      Level                       { get; private set;}
            public decimal      LevelDecimalId              { get { return Level; } }

        [SqlName ("level_name")]
            public string       LevelName                   { get; private set;}

        /// <summary>
        /// Same text-to-enum bridge as in Dcrs3Level, backing PointsToNextPolicy; the loader
        /// assigns through it.
        /// </summary>
        [SqlName ("points_to_next_policy")]
        public string _pointsToNextPolicy { get { return PointsToNextPolicy.GetEnumDescription(); } set { PointsToNextPolicy = (EDcrs3PointsToNextPolicy) EnumExtension.Parse( typeof(EDcrs3PointsToNextPolicy), value ); } }
            public EDcrs3PointsToNextPolicy   PointsToNextPolicy             { get; private set;}

        [SqlName ("points_to_next")]
            public decimal?      PointsToNext                   { get; private set;}

        /// <summary>
        /// Bridge backing CleanTimePolicy.
        /// </summary>
        [SqlName ("clean_time_policy")]
        public string _cleanTimePolicy { get { return CleanTimePolicy.GetEnumDescription(); } set { CleanTimePolicy = (EDcrs3CleanTimePolicy) EnumExtension.Parse( typeof(EDcrs3CleanTimePolicy), value ); } }
            public EDcrs3CleanTimePolicy    CleanTimePolicy                 { get; private set;}

        /// <summary>
        /// Bridge backing CleanPointsPolicy.
        /// </summary>
        [SqlName ("clean_points_policy")]
        public string _cleanPointsPolicy { get { return CleanPointsPolicy.GetEnumDescription(); } set { CleanPointsPolicy = (EDcrs3CleanPointsPolicy) EnumExtension.Parse( typeof(EDcrs3CleanPointsPolicy), value ); } }
            public EDcrs3CleanPointsPolicy  CleanPointsPolicy               { get; private set;}

        [SqlName ("clean_months_to_prev")]
            public int?       CleanMonthsToPrev                         { get; private set;}

        [SqlName ("clean_weeks_to_prev")]
            public int?       CleanWeeksToPrev                          { get; private set;}

        [SqlName ("clean_days_any_to_prev")]
            public int?       CleanDaysAnyToPrev                          { get; private set;}

        [SqlName ("clean_days_to_prev")]
            public int?       CleanDaysToPrev                          { get; private set;}

        /// <summary>
        /// LineDown, LineUp, PerformDropOnProcCompletePolicy and ProcTemplateList have private
        /// setters here, while the same properties on Dcrs3Level are publicly settable.
        /// </summary>
        [SqlName ("line_down")]
            public decimal?   LineDown                                      { get; private set;}

        [SqlName ("line_up")]
            public decimal?   LineUp                                        { get; private set;}

        [SqlName ("perform_drop_on_proc_complete_policy")]
            public bool             PerformDropOnProcCompletePolicy         { get; private set;}

        [SqlName ("proc_template_list")]
            public string           ProcTemplateList                        { get; private set;}

        /// <summary>
        /// Gives T under the Created name that Dcrs3Level uses; it is not tied to a column.
        /// </summary>
        public DateTime Created { get { return T; } }

        public override string ToString()
        {
            // Prints LevelTableId, which equals LevelId, under the LevelId label, and formats T
            // through MyDt.
            return string.Format("[Dcrs3LevelAudit T='{0}' Id='{1}' Dml='{2}' LevelId='{3}' ProfileId='{4}' Level='{5}' LevelName='{6}' PointsToNextPolicy='{7}' PointsToNext='{8}' CleanTimePolicy='{9}' CleanPointsPolicy='{10}' CleanMonthsToPrev='{11}' CleanDaysToPrev='{12}' LineDown='{13}' LineUp='{14}' PerformDropOnProcCompletePolicy='{15}' ProcTemplateList='{16}' CleanWeeksToPrev='{17}' CleanDaysAnyToPrev='{18}']", T.MyDt(), Id, Dml, LevelTableId, ProfileId, Level, LevelName, PointsToNextPolicy, PointsToNext, CleanTimePolicy, CleanPointsPolicy, CleanMonthsToPrev, CleanDaysToPrev, LineDown, LineUp, PerformDropOnProcCompletePolicy, ProcTemplateList, CleanWeeksToPrev, CleanDaysAnyToPrev);
        }

        /// <summary>
        /// Builds an audit row to insert. dml is text parsed through _dml, the policies are typed
        /// enums assigned directly, and pointsToNext is nullable here, unlike in the Dcrs3Level
        /// constructor. Id and T are left unset, and Insert later fills only Id.
        /// </summary>
        public Dcrs3LevelAudit
        (   
            string                          dml,
            int                             levelId,
            int                             profileId,
            decimal                         level,
            string                          levelName,
            EDcrs3PointsToNextPolicy        pointsToNextPolicy,
            decimal?                        pointsToNext,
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
            _dml                                            = dml;
            LevelId                                         = levelId;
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
        /// Target of the loader: its parameter order follows the SELECT in SelectList, with id and
        /// t first, then the level columns, and the week and any-day counts last.
        /// </summary>
        private Dcrs3LevelAudit
        (
            int                         id,
            DateTime                    t,
            string                      dml,
            int                         levelId,
            int                         profileId,
            decimal                     level,
            string                      levelName,
            string?                     pointsToNextPolicy,
            decimal?                    pointsToNext,
            string                      cleanTimePolicy,
            string                      cleanPointsPolicy,
            int?                        cleanMonthsToPrev,
            int?                        cleanDaysToPrev,
            decimal?                    lineDown,
            decimal?                    lineUp,
            bool                        performDropOnProcCompletePolicy,
            string                      procTemplateList,
            int?                        cleanWeeksToPrev,
            int?                        cleanDaysAnyToPrev
        )
        {
            Id                                              = id;
            T                                               = t;
            _dml                                            = dml;
            LevelId                                         = levelId;
            ProfileId                                       = profileId;
            Level                                           = level;
            LevelName                                       = levelName;
            // Assigning the text properties instead of the enums is what parses the stored text
            // into PointsToNextPolicy and, two lines down, CleanTimePolicy and CleanPointsPolicy.
            _pointsToNextPolicy                             = pointsToNextPolicy;
            PointsToNext                                    = pointsToNext;
            _cleanTimePolicy                                = cleanTimePolicy;
            _cleanPointsPolicy                              = cleanPointsPolicy ;
            CleanMonthsToPrev                               = cleanMonthsToPrev;
            CleanDaysToPrev                                 = cleanDaysToPrev;
            LineDown                                        = lineDown;
            LineUp                                          = lineUp;
            PerformDropOnProcCompletePolicy                 = performDropOnProcCompletePolicy;
            ProcTemplateList                                = procTemplateList;
            CleanWeeksToPrev                                = cleanWeeksToPrev;
            CleanDaysAnyToPrev                              = cleanDaysAnyToPrev;
        }
        
        /// <summary>
        /// Builds an escaped id filter and calls SelectList directly, with no RepoSingleton step.
        /// It returns null when no row matches and the first row otherwise.
        /// </summary>
        public static Dcrs3LevelAudit? Select(ISql sql, int id)
        {
            string where = "id = " + sql.Esc(id);
            List<Dcrs3LevelAudit> ret = SelectList(sql, where);
            if (ret.Count == 0)
                return null;
            return ret[0];
        }

        /// <summary>
        /// where is raw SQL appended after WHERE, so any values in it must already be escaped, as
        /// Select does with sql.Esc. A null or empty where loads the whole table. The query has no
        /// ORDER BY, so callers needing time order can sort the list, which uses CompareTo.
        /// </summary>
        public static List<Dcrs3LevelAudit> SelectList(ISql sql, string? where = null)
        {
            List<Dcrs3LevelAudit> ret = new List<Dcrs3LevelAudit>(); // reasonable for SelectAll

            // These 19 columns, in this order, must match the positional reads below and the
            // private constructor's parameters.
            string query = "SELECT id, t, dml, level_id, profile_id, level, level_name, points_to_next_policy, points_to_next, clean_time_policy, clean_points_policy, clean_months_to_prev, clean_days_to_prev, line_down, line_up, perform_drop_on_proc_complete_policy, proc_template_list, clean_weeks_to_prev, clean_days_any_to_prev FROM dcrs3_level_audit";
            if (!string.IsNullOrEmpty(where))
                query += " WHERE " + where;

            int i = 0;
            using (var dr = sql.Exec(query))
            {
                while (dr.Read())
                {
                    // Restarts the column index per row; the first row leaves i at 19, so without
                    // this reset the next row would read past the last column.
                    i = 0;
                    Dcrs3LevelAudit obj = 
                        new Dcrs3LevelAudit
                        (
                            dr.GetInt32(i++),
                            dr.GetDateTime(i++),
                            dr.GetString(i++),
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
                            dr.GetInt32N(i++),
                            dr.GetInt32N(i++)
                        );
                    ret.Add(obj);
                }
            }

            return ret;
        }

        /// <summary>
        /// Orders by T alone, so List.Sort puts rows oldest first, and two rows with equal T
        /// compare as 0 whatever their Id or Dml. other must not be null, since its T is read
        /// directly.
        /// </summary>
        public int CompareTo
        (
            Dcrs3LevelAudit         other
        )
        {
            return T.CompareTo(other.T);
        }
        
               
        /// <summary>
        /// Runs the INSERT that SqlAtt builds from the SqlName attributes, then reads LastInsertID
        /// from the same ISql into Id and returns the SQL text. T is not read back, so it stays
        /// default in this object.
        /// </summary>
        public string Insert(ISql sql)
        {
            string q = SqlAtt.GetInsertQuery(this);
            sql.ExecNon(q);
            Id = (int)sql.LastInsertID;
            return q;
        }

    }
}
