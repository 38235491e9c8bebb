/*
 * Read-only mapping of waci_stage_line_audit rows, which carry the waci_stage_line columns plus an
 * id, a time t and a dml kind. SelectList builds a SELECT, appends an optional raw WHERE text and
 * feeds each row by position into the private constructor; Select narrows that to one id. The only
 * constructor is private and there is no Insert or Update, so instances come only from these two
 * methods. The dml and clean_policy texts become the EDml and ECleanPolicy enums through the _dml
 * and _cleanPolicy setters.
 */
using System.ComponentModel;

using VelvoVex.Data.DataClients;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("waci_stage_line_audit")]
    public class WaciStageLineAudit
    {

        [SqlName("id", PrimaryKey: true)]
        public int     Id { get; private set; }

        [SqlName("t")]
        public DateTime     T { get; private set; }

        /// <summary>
        /// Null passes through in both directions: null text leaves Dml null, and a null Dml yields
        /// null text instead of calling GetEnumDescription.
        /// </summary>
        [SqlName("dml")]
        public string _dml
        {
            get
            {
                return Dml == null ? null : ((EDml)Dml).GetEnumDescription();
            }
            set
            {
                Dml = value == null ? null : (EDml?)EnumExtension.Parse(typeof(EDml), value);
            }
        }
        /// <summary>
        /// Nullable here, unlike the Dml of WaciStageInfringeAudit, matching SelectList reading dml
        /// with GetStringN.
        /// </summary>
        public   EDml? Dml { get; private set; }

        public enum EDml
        {
            [Description("insert")] insert,
            [Description("update")] update,
            [Description("delete")] delete,
        }


        [SqlName("stage_id")]
        public int     StageId { get; private set; }

        [SqlName("line")]
        public decimal     Line { get; private set; }

        [SqlName("points_to_next")]
        public decimal?     PointsToNext { get; private set; }

        [SqlName("free_points")]
        public decimal     FreePoints { get; private set; }

        [SqlName("clean_months_to_prev")]
        public int?     CleanMonthsToPrev { get; private set; }

        /// <summary>
        /// Unlike _dml there is no null check: the getter always calls GetEnumDescription and the
        /// setter always calls EnumExtension.Parse.
        /// </summary>
        [SqlName("clean_policy")]
        public string _cleanPolicy
        {
		    get
		    {
		        return CleanPolicy.GetEnumDescription();
		    }
            set
		    {
		        CleanPolicy  = (ECleanPolicy)EnumExtension.Parse( typeof(ECleanPolicy), value );
		    }
        }
        public   ECleanPolicy CleanPolicy { get; private set; }

        [SqlName("proc")]
        public int?     Proc { get; private set; }

        [SqlName("line_down")]
        public decimal?     LineDown { get; private set; }

        [SqlName("line_up")]
        public decimal?     LineUp { get; private set; }

        /// <summary>
        /// T is left out of the text, and null values print as empty.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public override string ToString()
        {
            return $"[WaciStageLineAudit Id='{Id}' Dml='{Dml}' StageId='{StageId}' " +
                   $"Line='{Line}' PointsToNext='{PointsToNext}' FreePoints='{FreePoints}' " +
                   $"CleanMonthsToPrev='{CleanMonthsToPrev}' CleanPolicy='{CleanPolicy}' " +
                   $"Proc='{Proc}' LineDown='{LineDown}' LineUp='{LineUp}' ]";
        }


		#region Constructors & Inialisers


        /// <summary>
        /// Parameter names repeat the property names, so each assignment needs this. to reach the
        /// property; the parameter order matches the column order in SelectList.
        /// </summary>
        private WaciStageLineAudit( int     Id,     DateTime     T,     string     _dml,     int     StageId,     decimal     Line, 
               decimal?     PointsToNext,     decimal     FreePoints,     int?     CleanMonthsToPrev,     string     _cleanPolicy, 
              int?     Proc,     decimal?     LineDown,     decimal?     LineUp)
        {
            this.Id = Id;
            this.T = T;
            this._dml = _dml;
            this.StageId = StageId;
            this.Line = Line;
            this.PointsToNext = PointsToNext;
            this.FreePoints = FreePoints;
            this.CleanMonthsToPrev = CleanMonthsToPrev;
            this._cleanPolicy = _cleanPolicy;
            this.Proc = Proc;
            this.LineDown = LineDown;
            this.LineUp = LineUp;
        }


        #endregion  // Constructors & Inialisers


        #region ORM Tools


        /// <summary>
        /// Builds the where text "id = N"; for id 12 the query ends "WHERE id = 12". Returns null
        /// when no row matches and the first row otherwise.
        /// </summary>
        public static WaciStageLineAudit Select(ISql sql, int id)
        {
            string query = "id = " + id.ToString();
            List<WaciStageLineAudit> list = SelectList(sql, query);
            if (list.Count == 0)
            {
                return null;
            }

            return list[0];
        }


        /// <summary>
        /// where is raw SQL appended after WHERE; null or empty selects the whole table, and no
        /// match yields an empty list.
        /// </summary>
        public static List<WaciStageLineAudit> SelectList(ISql sql, string where=null)
        {
            var returnValue = new List<WaciStageLineAudit>();


            string query = "SELECT id, t, dml, stage_id, line, points_to_next, free_points, "+
                          "clean_months_to_prev, clean_policy, proc, line_down, line_up FROM "+
                          "waci_stage_line_audit";

            if (!String.IsNullOrEmpty(where))
                query += " WHERE " + where;

            // Declared outside the loop and reset at the start of each row; without the reset the
            // second row would start reading at column 12, past the last of the twelve columns.
            int index = 0;
            using (var reader = sql.Exec(query))
            {
                while (reader.Read())
                {
                    index = 0;
                    // Twelve reads in SELECT order: the N readers serve dml, points_to_next,
                    // clean_months_to_prev, proc, line_down and line_up, the plain readers the
                    // rest.
                    var obj = new WaciStageLineAudit(    reader.GetInt32(index++),    reader.GetDateTime(index++),    reader.GetStringN(index++),
                        reader.GetInt32(index++),    reader.GetDecimal(index++),    reader.GetDecimalN(index++),    reader.GetDecimal(index++),
                        reader.GetInt32N(index++), reader.GetString(index++), reader.GetInt32N(index++),reader.GetDecimalN(index++),
                        reader.GetDecimalN(index++));
                    returnValue.Add(obj);
                }
            }

            return returnValue;
        }

        #endregion // ORM Tools

    }
}
