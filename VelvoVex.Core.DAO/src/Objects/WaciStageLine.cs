/*
 * Holds rows of waci_stage_line for one stage and loads them. GetLines selects every row with a
 * given stage_id, reads columns by position into the private constructor, and stamps each object
 * with the stage id and a company code supplied by the caller, since neither is read from the row.
 * The clean_policy text becomes ECleanPolicy through _cleanPolicy, and Insert hands the object to
 * SqlAtt to build the INSERT.
 */
using VelvoVex.Data.DataClients;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Foundation.BaseException;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("waci_stage_line")]
    public class WaciStageLine
    {

        [SqlName("stage_id", PrimaryKey: true)]
        public int     StageId { get; private set; }

        [SqlName("line")]
        public decimal     Line { get; private set; }

        [SqlName("points_to_next")]
        public decimal?     PointsToNext { get; private set; }

        [SqlName("free_points")]
        public decimal     FreePoints { get; private set; }

        [SqlName("clean_months_to_prev")]
        public int?     CleanMonthsToPrev { get; private set; }

        [SqlName("proc")]
        public int?     Proc { get; private set; }

        [SqlName("line_down")]
        public decimal?     LineDown { get; private set; }

        [SqlName("line_up")]
        public decimal?     LineUp { get; private set; }

        /// <summary>
        /// Has no SqlName attribute and is not in the SELECT of GetLines; its value only comes from
        /// the constructor argument.
        /// </summary>
        public string CompCode { get; private set; }

        /// <summary>
        /// True whenever proc has a value, whatever that value is; 0 still counts as a procedure.
        /// </summary>
        public bool HasProcedure
		{
            get
            {
                return Proc != null;
            }
        }

        /// <summary>
        /// The getter turns CleanPolicy into its description text and the setter parses text back;
        /// the private constructor assigns through this setter.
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
        public   ECleanPolicy CleanPolicy { get; set; }

		#region Constructors & Inialisers

        /// <summary>
        /// Takes the enum directly, so no text parsing happens here.
        /// </summary>
        public WaciStageLine( int id, decimal line, decimal? pointsToNext, decimal freePoints,
               int? cleanMonthsToPrev, int? proc, string compCode, 
                              decimal? lineDown, decimal? lineUp, ECleanPolicy cleanPolicy   )
        {
            this.StageId = id;
            this.Line = line;
            this.PointsToNext = pointsToNext;
            this.FreePoints = freePoints;
            this.CleanMonthsToPrev = cleanMonthsToPrev;
            this.Proc = proc;
            this.CompCode = compCode;
            this.LineDown = lineDown;
            this.LineUp = lineUp;
            this.CleanPolicy = cleanPolicy;
        }


        /// <summary>
        /// Same fields as the public constructor but takes clean_policy as text; GetLines passes
        /// reader.GetString(7), a string, so overload resolution picks this one.
        /// </summary>
        private WaciStageLine( int id, decimal line, decimal? pointsToNext, decimal freePoints,
               int? cleanMonthsToPrev, int? proc, string compCode, 
                              decimal? lineDown, decimal? lineUp, String cleanPolicy   )
        {
            this.StageId = id;
            this.Line = line;
            this.PointsToNext = pointsToNext;
            this.FreePoints = freePoints;
            this.CleanMonthsToPrev = cleanMonthsToPrev;
            this.Proc = proc;
            this.CompCode = compCode;
            this.LineDown = lineDown;
            this.LineUp = lineUp;
            this._cleanPolicy = cleanPolicy;
        }


        #endregion  // Constructors & Inialisers


        public override String ToString()
        {
            // Nullable numbers print as the word null instead of empty text; CompCode, LineDown
            // and LineUp are not included.
            return $"[StageLine id='{StageId}' line='{Line}' toNext='{(PointsToNext==null?"null":""+PointsToNext)}' " +
                   $"freeP='{FreePoints}' cleanM='{(CleanMonthsToPrev==null?"null":""+CleanMonthsToPrev)}' proc='{(Proc==null?"null":""+Proc)}' " + $"cleanPolicy='{CleanPolicy}' ]";
        }


        #region ORM Tools

        /// <summary>
        /// Does not read LastInsertID, since the key StageId comes from this object; the second
        /// argument is true here while the other classes' Insert calls pass false.
        /// </summary>
        public void Insert( ISql sqlPar  )
        {
            string query = SqlAtt.GetInsertQuery(this, true);
            sqlPar.ExecNon(query);
        }


        /// <summary>
        /// stage_id is not selected, so the stageId argument is set on each row, and several rows
        /// can come back for one stage. There is no ORDER BY, so list order is whatever the
        /// database returns; no rows gives an empty list.
        /// </summary>
        public static List<WaciStageLine> GetLines( ISql sqlPar, int stageId, string compCode )
        {
            var returnValue = new List<WaciStageLine>();
		    string query = "SELECT line, points_to_next, free_points, clean_months_to_prev, " +
		                          "proc, line_down, line_up, clean_policy " +
		                       "FROM waci_stage_line "+
		                       "WHERE stage_id = " + stageId.ToString();

		    using( var reader = sqlPar.Exec(query) )
		    {
		        while( reader.Read() )
		        {
		            // Column indexes 0 to 7 follow the SELECT list; compCode sits between proc and
		            // line_down only to match the constructor's parameter order.
		            returnValue.Add(new WaciStageLine(stageId,   reader.GetDecimal(0), reader.GetDecimalN(1), 
  reader.GetDecimal(2), reader.GetInt32N(3), reader.GetInt32N(4), compCode, reader.GetDecimalN(5), 
  reader.GetDecimalN(6), reader.GetString(7))    );
		        }
		    }

		    return returnValue;
        }


        #endregion // ORM Tools

    }
}
