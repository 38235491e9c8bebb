/*
 * Maps rows of rk_ledger_type, one set of ledger values per profile, member code, metric type and
 * time, to objects that are saved and loaded through ISql. Writes and the key lookup are built by
 * SqlAtt from the SqlName attributes, while SelectList and the four-field Select use a
 * hand-written SELECT read by ordinal. The not_used column is a uint bit field exposed as
 * EFlagNotUsed, and DoNotUse reports whether any bit is set.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using VelvoVex.Core.DAO.BI.Objects;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using Newtonsoft.Json;

namespace VelvoVex.Core.DAO.
    Objects
{
    /// <summary>
    /// Implements ILedgerByType; LedgerItems has no SqlName, so it is neither saved nor filled by
    /// any read in this class.
    /// </summary>
    [SqlName("rk_ledger_type")]
	public class RkLedgerType : ILedgerByType
	{

		/// <summary>
		/// Insert sets this from LastInsertID, and the private id constructor sets it so that
		/// Select can look up by key; otherwise it keeps 0.
		/// </summary>
		[SqlName("id", true, true)]
		public long Id { get; private set; }

		[SqlName("profile_id", false, true)]
		public int ProfileId { get; set; }

		[SqlName("mem_code", false, true)]
		public int MemCode { get; set; }

		[SqlName("t", false, true)]
		public DateTime T { get; set; }

        [SqlName("t_start", false, true)]
        public DateTime TStart { get; set; }

        [SqlName("t_end", false, true)]
        public DateTime TEnd { get; set; }

        [SqlName("t_write", false, true)]
        public DateTime TWrite { get; set; }

        [SqlName("metric_type", false, true)]
		public int MetricTypeId { get; set; }

		[SqlName("item_count", false, true)]
		public int ItemCount { get; set; }

		/// <summary>
		/// Still mapped and read, so it continues to be stored alongside PointsByT.
		/// </summary>
		[Obsolete]
		[SqlName("points", false, true)]
		public decimal Points { get; set; }

		[SqlName("points_by_t", false, true)]
		public string PointsByT { get; set; }

		[SqlName("weight", false, true)]
		public decimal Weight { get; set; }

		[Obsolete]
		[SqlName("risk_score", false, true)]
		public decimal RiskScore { get; set; }

		[SqlName("risk_score_by_t", false, true)]
		public string RiskScoreByT { get; set; }

		[SqlName("life_time", false, true)]
		public string LifeTime { get; set; }

		/// <summary>
		/// Stores the flag enum as its raw uint; the cast both ways keeps every bit, including
		/// combinations of flags.
		/// </summary>
		[SqlName("not_used", false, true)]
		public uint _notUsed { get { return (uint)NotUsed; } set { NotUsed = (EFlagNotUsed)value; } }
		public EFlagNotUsed NotUsed { get; set; }

		[SqlName("illegal", false, true)]
		public bool Illegal { get; set; }

		/// <summary>
		/// True when any flag is set, so an object with NotUsed equal to 0 is the only kind counted
		/// as usable.
		/// </summary>
		public bool DoNotUse => (uint)NotUsed != 0;

		public List<ILedgerByItem> LedgerItems { get; set; }

		//RISK SCORE interface used, just need to output what's expected
		[Obsolete]
		public RiskScore RSOut
		{ get { return new RiskScore(RiskScore, Illegal, false); } }

		/// <summary>
		/// Points and score are shown with one decimal place and weight with three, while TStart
		/// and TEnd use MyDate and T and TWrite use MyDt.
		/// </summary>
		[DebuggerStepThrough]
		public override string ToString()
		{ return string.Format("[RkLedgerType id='{0}' profile='{1}' mem='{2}' " +
							   "t='{3}' tStart='{4}' tEnd='{5}' " +
							   "type='{6}' count='{7}' " +
							   "points='{8:0.0}' pointsByT='{9}' " +
							   "weight='{10:0.000}' score='{11:0.0}' scoreByT='{12}' " +
							   "life='{13}' not='{14}' illegal='{15}' tWrite='{16}' " +
							   "]", Id, ProfileId, MemCode, T.MyDt(), TStart.MyDate(), TEnd.MyDate(), MetricTypeId, ItemCount, Points, PointsByT, Weight, RiskScore, RiskScoreByT, LifeTime, NotUsed, Illegal, TWrite.MyDt());
		}

		// proc constructor
		public RkLedgerType(int profileId, int memCode, DateTime t, DateTime tStart, DateTime tEnd, DateTime tWrite, int metricType, int itemCount, decimal points, string pointsByT, decimal weight, decimal riskScore, string riskScoreByT, string lifeTime, EFlagNotUsed notUsed, bool illegal)
		{
			// Id stays 0 until Insert runs.
			ProfileId = profileId;
			MemCode = memCode;
			T = t;
            TStart = tStart;
            TEnd = tEnd;
            TWrite = tWrite;
            MetricTypeId = metricType;
			ItemCount = itemCount;
			Points = points;
			PointsByT = pointsByT;
			Weight = weight;
			RiskScore = riskScore;
			RiskScoreByT = riskScoreByT;
			LifeTime = lifeTime;
			NotUsed = notUsed;
			Illegal = illegal;
		}
		// full constructor	
		private RkLedgerType(long id, int profileId, int memCode, DateTime t, DateTime tStart, DateTime tEnd, DateTime tWrite, int metricType, int itemCount, decimal points, string pointsByT, decimal weight, decimal riskScore, string riskScoreByT, string lifeTime, uint notUsed, bool illegal)
		{
			Id = id;
			ProfileId = profileId;
			MemCode = memCode;
			T = t;
            TStart = tStart;
            TEnd = tEnd;
            TWrite = tWrite;
            MetricTypeId = metricType;
			ItemCount = itemCount;
			Points = points;
			PointsByT = pointsByT;
			Weight = weight;
			RiskScore = riskScore;
			RiskScoreByT = riskScoreByT;
			LifeTime = lifeTime;
			// Sets the flags from the stored uint through the bridge, unlike the public
			// constructor, which takes the enum.
			_notUsed = notUsed;
			Illegal = illegal;
		}

		public RkLedgerType()
		{
		}

		/// <summary>
		/// Builds an object that holds only the key, so that GetSelectQuery can build the WHERE
		/// clause and PopulateSingle can then fill in the remaining properties.
		/// </summary>
		private RkLedgerType(long id)
		{
			this.Id = id;
		}

		// update/insert
		public void Update(ISql sqlPar)
		{
			// Unlike RkLedgerSummaryType, neither Update nor Insert returns the generated SQL.
			string sqlStr = SqlAtt.GetUpdateQuery(this);
			sqlPar.ExecNon(sqlStr);
		}

		public void Insert(ISql sqlPar)
		{
			String sqlStr = SqlAtt.GetInsertQuery(this, false, SqlAtt.EInsertOption.None);
			sqlPar.ExecNon(sqlStr);
			Id = sqlPar.LastInsertID;
		}


		// Select by primary key(s)
		public static RkLedgerType Select(ISql sqlPar, long id)
		{
			// Select by key goes through SqlAtt's select and populate path rather than SelectList,
			// so the columns it fills depend on the SqlName attributes.
			RkLedgerType x = new RkLedgerType(id);
			string sqlStr = SqlAtt.GetSelectQuery(x);
			using (var rdr = sqlPar.Exec(sqlStr))
			{
				// Returns null when the reader yields no row to populate from.
				if (SqlAtt.PopulateSingle(x, rdr))
					return x;
				else
					return null;
			}
		}

        public static RkLedgerType Select(ISql sqlPar, int profileId, int memCode, DateTime t, int typeId)
        {
            // The integer values are placed into the SQL directly and only the DateTime is passed
            // through Esc; when several rows match, only the first is returned.
            var where = $"profile_id = {profileId} AND mem_code = {memCode} AND t = {sqlPar.Esc(t)} AND metric_type = {typeId}";
            var colObject = SelectList(sqlPar, @where);
            if (colObject.Count == 0) return null;
            return colObject[0];
        }

        [DebuggerStepThrough]
        static public List<RkLedgerType> SelectList(ISql sql, string where = null)
		{
			var items = new List<RkLedgerType>();
			var sqlStr = "SELECT id, profile_id, mem_code, t, t_start, t_end, t_write, metric_type, item_count, points, points_by_t, weight, risk_score, risk_score_by_t, life_time, not_used, illegal, created, updated FROM rk_ledger_type";
			if (!string.IsNullOrEmpty(where)) sqlStr += " WHERE " + where;
			var i = 0;
			using (var reader = sql.Exec(sqlStr))
			{
				while (reader.Read())
				{
					// Resets the ordinal for each row; the reader order must match the private
					// full constructor's parameter order, including the uint read for not_used.
					i = 0;
					var a = new RkLedgerType(
						reader.GetInt64(i++),//Id, 
						reader.GetInt32(i++),//ProfileId, 
						reader.GetInt32(i++),//MemCode, 
						reader.GetDateTime(i++), //T, 
                        reader.GetDateTime(i++), //TStart, 
                        reader.GetDateTime(i++), //TEnd, 
                        reader.GetDateTime(i++), //TWrite, 
                        reader.GetInt32(i++),//MetricTypeId, 
						reader.GetInt32(i++),//ItemCount, 
						reader.GetDecimal(i++),//Points, 
						reader.GetString(i++),//PointsByT, 
						reader.GetDecimal(i++),//Weight, 
						reader.GetDecimal(i++),//RiskScore, 
						reader.GetString(i++),//RiskScoreByT, 
						reader.GetString(i++),//LifeTime, 
						reader.GetUInt32(i++),//_notUsed, 
						reader.GetBoolean(i++)//Illegal
						);
					items.Add(a);
				}
			}
			return items;
		}
	} // end class
} // end ns
