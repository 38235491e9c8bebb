/*
 * Maps rows of the cpc_training_course table to objects and back. The SqlName attributes on the
 * class and its properties feed the SqlAtt query builders that Update, Insert and BulkInsert use.
 * SelectList instead writes its own SELECT and reads the columns by position into the private
 * constructor. Course type and grade are stored as text: the underscore-prefixed string properties
 * convert between that text and the typed CourseType and CourseGrades properties. The public
 * constructor leaves Id, Created and Updated at their defaults, and Insert then fills in Id from
 * the connection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// Represents a record in the 'cpc_training_course' SQL table.
    /// </summary>
    [SqlName("cpc_training_course")]
    public class CpcTrainingCourse : IDbCrud
    {
        /// <summary>
        /// Courses used only by one customer's counting algorithm
        /// </summary>
        public static readonly string[] DravarioTrainingCourses = {
            "Ops34",
            "Ops35"
        };

        /// <summary>
        /// Unique identifier
        /// </summary>
        [SqlName("id", true, true, false, false, true)]
        public int Id { get; private set; }

        /// <summary>
        /// Company identifier
        /// </summary>
        [SqlName("comp_code", false, true, false, false, false)]
        public string CompCode { get; private set; }

        /// <summary>
        /// Course name i.e. PCV
        /// </summary>
        [SqlName("course_name", false, true, false, false, false)]
        public string CourseName { get; private set; }

        /// <summary>
        /// Course code i.e. Ops27
        /// </summary>
        [SqlName("course_code", false, true, false, false, false)]
        public string CourseCode { get; private set; }

        /// <summary>
        /// Course type
        /// </summary>        
        [SqlName("course_type", false, true, false, false, false)]
        public string _courseType
        {
            // The getter produces the text written to course_type. The setter parses the column
            // text back through EnumExtension.Parse, so any stored value must be one that Parse
            // maps to an ECourseType member.
            get { return CourseType.GetEnumDescription(); }
            set { CourseType = (ECourseType) EnumExtension.Parse(typeof (ECourseType), value); }
        }

        /// <summary>
        /// The typed value behind _courseType. Only the constructors and the _courseType setter
        /// assign it.
        /// </summary>
        public ECourseType CourseType { get; private set; }

        /// <summary>
        /// Is mark a numeric value to obtain a mark or is it an alpha G or NYC
        /// </summary>        
        [SqlName("course_grades", false, true, false, false, false)]
        public string _courseGrades
        {
            // Null maps to null in both directions, so course_grades is handled as a nullable
            // column. This is also why SelectList reads it with GetStringN.
            get { return CourseGrades == null ? null : CourseGrades.GetEnumDescription(); }
            set
            {
                if (value == null)
                    CourseGrades = null;
                else CourseGrades = (ECourseGrades) EnumExtension.Parse(typeof (ECourseGrades), value);
            }
        }

        /// <summary>
        /// Is mark a numeric value to obtain a mark or is it an alpha G or NYC
        /// </summary>        
        public ECourseGrades? CourseGrades { get; private set; }

        /// <summary>
        /// Default category for this course (3 = PCV)
        /// </summary>        
        [SqlName("periodic_category_default", false, true, false, false, false)]
        public int? PeriodicCategoryDefault { get; private set; }

        /// <summary>
        /// External Provider
        /// </summary>        
        [SqlName("external_provider", false, true, false, false, false)]
        public uint? ExternalProvider { get; private set; }

        /// <summary>
        /// Is this record deleted
        /// </summary>        
        [SqlName("deleted", false, true, false, false, false)]
        public int Deleted { get; private set; }

        /// <summary>
        /// Record created datetime
        /// </summary>
        [SqlName("created", false, true, false, true, false)]
        public DateTime Created { get; private set; }

        /// <summary>
        /// Record updated datetime
        /// </summary>
        [SqlName("updated", false, true, false, true, false)]
        public DateTime Updated { get; private set; }

        /// <summary>
        /// Lists every mapped column except Created and Updated. Null nullable values print as
        /// empty text between the quotes.
        /// </summary>
        public override string ToString()
        {
            return
                string.Format(
                    "[CpcTrainingCourse Id='{0}' CompCode='{1}' CourseName='{2}' CourseCode='{3}' CourseType='{4}' CourseGrades='{5}' PeriodicCategoryDefault='{6}' ExternalProvider='{7}' Deleted='{8}' ]",
                    Id, CompCode, CourseName, CourseCode, CourseType, CourseGrades, PeriodicCategoryDefault,
                    ExternalProvider, Deleted);
        }

        public string ToString_PrimaryKey() { return string.Format("[PK Id='{0}' ]", Id); }

        #region CONSTRUCTORS

        /// <summary>
        /// Builds a record that is not yet in the database. Id stays 0 until Insert sets it, and
        /// Created and Updated keep DateTime.MinValue because Insert does not reload them.
        /// </summary>
        public CpcTrainingCourse(string compCode, string courseName, string courseCode, ECourseType courseType,
                                 ECourseGrades? courseGrades, int? periodicCategoryDefault, uint? externalProvider,
                                 int deleted)
        {
            CompCode = compCode;
            CourseName = courseName;
            CourseCode = courseCode;
            CourseType = courseType;
            CourseGrades = courseGrades;
            PeriodicCategoryDefault = periodicCategoryDefault;
            ExternalProvider = externalProvider;
            Deleted = deleted;
        }

        /// <summary>
        /// Used by SelectList. It takes type and grade as raw column text so that the string
        /// property setters do the parsing.
        /// </summary>
        private CpcTrainingCourse(int id, string compCode, string courseName, string courseCode, string courseType,
                                  string courseGrades, int? periodicCategoryDefault, uint? externalProvider,
                                  int deleted, DateTime created, DateTime updated)
        {
            Id = id;
            CompCode = compCode;
            CourseName = courseName;
            CourseCode = courseCode;
            // Assigning through the string properties, rather than the typed ones, runs the
            // text-to-enum conversion.
            _courseType = courseType;
            _courseGrades = courseGrades;
            PeriodicCategoryDefault = periodicCategoryDefault;
            ExternalProvider = externalProvider;
            Deleted = deleted;
            Created = created;
            Updated = updated;
        }
        #endregion

        #region DB METHODS

        public string Update(ISql sql)
        {
            // The UPDATE text comes from the SqlName attributes on this instance. The same text is
            // returned to the caller after it has been executed.
            string query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }

        public string Insert(ISql sql)
        {
            return Insert(sql, SqlAtt.EInsertOption.Normal);
        }

        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            // After execution, the connection's last insert id is copied into Id. This means an
            // object inserted once can later be updated by that Id.
            string query = SqlAtt.GetInsertQuery(this, false, insertOption);
            sql.ExecNon(query);
            // LastInsertID is cast to int to match the type of Id.
            Id = (int)sql.LastInsertID;
            return query;
        }

        public static CpcTrainingCourse Select(ISql sql, int id)
        {
            // The id passes through sql.Esc before it is joined into the WHERE text.
            string where = "id = " + sql.Esc(id);
            List<CpcTrainingCourse> result = SelectList(sql, where);
            // Returns null when no row matches; otherwise the first row read is returned.
            if (result.Count == 0)
                return null;
            return result[0];
        }

        public static CpcTrainingCourse Select(ISql sql, string compCode, string courseCode)
        {
            // Both values are escaped. If several rows share the same company and course code,
            // result[0] is whichever row the database returns first, since the query has no ORDER
            // BY.
            string where = "comp_code = " + sql.Esc(compCode) + " AND course_code = " + sql.Esc(courseCode);
            List<CpcTrainingCourse> result = SelectList(sql, where);
            if (result.Count == 0)
                return null;
            return result[0];
        }

        /// <summary>
        /// where is raw SQL appended after WHERE, so callers must escape values themselves, as both
        /// Select overloads do with sql.Esc. A null or empty where returns every row.
        /// </summary>
        public static List<CpcTrainingCourse> SelectList(ISql sql, string where = null)
        {
            var result = new List<CpcTrainingCourse>();
            string query =
                @"SELECT id, comp_code, course_name, course_code, course_type, course_grades, periodic_category_default, external_provider, deleted, created, updated FROM cpc_training_course";
            if (!string.IsNullOrEmpty(where))
                query += " WHERE " + where;
            int i = 0;
            using (var r = sql.Exec(query))
                while (r.Read())
                {
                    // i is reset for each row so that indexes 0 to 10 follow the SELECT column
                    // order. Reordering that column list requires reordering these reader calls to
                    // match.
                    i = 0;
                    // The N-suffixed readers cover the nullable columns course_grades,
                    // periodic_category_default and external_provider; the other columns are read
                    // with non-null readers.
                    var item = new CpcTrainingCourse(r.GetInt32(i++), r.GetString(i++), r.GetString(i++),
                                                     r.GetString(i++), r.GetString(i++), r.GetStringN(i++),
                                                     r.GetInt32N(i++), r.GetUInt32N(i++), r.GetInt32(i++),
                                                     r.GetDateTime(i++), r.GetDateTime(i++));
                    result.Add(item);
                }
            return result;
        }

        public static void BulkInsert(ISql sql, IEnumerable<CpcTrainingCourse> items, bool includePrimaryKey = false,
                                      SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Normal)
        {
            // A null or empty sequence does nothing. Count() walks the sequence once here, and the
            // foreach walks it again.
            if (items == null || items.Count() == 0)
                return;
            var values = new StringBuilder();
            foreach (var item in items)
            {
                // The INSERT header is written when the buffer is empty, that is, for the first
                // item and for the first item after each flush. Every later row is preceded by a
                // comma.
                if (values.Length == 0)
                    values.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
                else values.Append(", ");
                values.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
                // The size check runs after a row has been appended, so a statement can exceed
                // 1047552 characters by up to one row. After a flush the buffer is empty, and the
                // next item starts a new statement with its own header.
                if (values.Length > 1047552)
                {
                    sql.ExecNon(values);
                    values.Length = 0;
                }
            }
            // Sends whatever rows remain after the last flush.
            if (values.Length > 0)
                sql.ExecNon(values);
        }

        #endregion

        #region EFfIELDS

        /// <summary>
        /// Describes the type of course this is.
        /// </summary>
        public enum ECourseType
        {
            [Description("cpc")]
            cpc,
            [Description("assessment")]
            /// <summary>
            /// Ops29
            /// </summary> 
            assessment,
            [Description("other")]
            /// <summary>
            /// Courses that don't count towards psoition
            /// </summary>
            other,
            [Description("noncpc")]
            /// <summary>
            /// Courses that don't count towards psoition but that appear on CPC reports
            /// </summary>
            noncpc,
            [Description("induction")]
            induction,
            [Description("annual")]
            annual
        }

        /// <summary>
        /// Careful of this construct - it is cached in Classes.xml - do not rename or add new enums
        /// </summary>
        public enum ECourseGrades
        {
            [Description("numeric")]
            numeric,
            [Description("alpha")]
            alpha,
            [Description("simple")]
            simple
        }
        #endregion

    }
}
