/*
 * Maps one row of a per-vehicle quality summary, identified by company, vehicle, time and period,
 * and adds hit and miss counts into it. A caller creates an instance, calls AddStats as counts
 * arrive, and then writes the row with Replace. Select reads a row back for given key values and
 * returns null when no row is found.
 */
using System;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

using SqlAtt = VelvoVex.Data.DataClients.MySqlConnector.SqlAtt;
namespace VelvoVex.Core.DAO.Objects
{
	[SqlName("tg_tml_quality_summary_veh", ReadOnly: true)]
	public class TgTmlQualitySummaryVeh
	{
		[SqlName("comp_code", true, true)]
		public string			CompCode { get; private set; }

		[SqlName("veh_code", true, true)]
		public string			VehCode { get; private set; }

		[SqlName("t", true, true)]
		public DateTime			T { get; private set; }

		[SqlName("period", true, true)]
		public string			_period
		{
			get { return Period.ToString(); }
			set { Period	= (ESummaryPeriod) Enum.Parse(typeof(ESummaryPeriod), value); }
		}
		public ESummaryPeriod	Period { get; private set; }

		[SqlName("terminal_id", false, true)]
		public string			TerminalID { get; private set; }


		[SqlName("mode_tally", false, true)]
		public long			ModeTally { get; private set; }

		[SqlName("hit_count", false, true)]
		public long			HitCount { get; private set; }

		[SqlName("miss_count", false, true)]
		public long			MissCount { get; private set; }

		[SqlName("percent_hit", false, true)]
		public decimal?			PercentHit { get; private set; }

		
		[System.Diagnostics.DebuggerStepThrough]
		public override string ToString() => $"[QualityVeh comp='{CompCode}' veh='{VehCode}' t='{T.MyDt()}' period='{Period}' tally='{ModeTally}' hits='{HitCount}' miss='{MissCount}' percentHit='{(PercentHit.HasValue ? $"{PercentHit.Value:0.00}" : "null")}' ]";

		public TgTmlQualitySummaryVeh(string compCode, string vehCode, DateTime t, ESummaryPeriod period, string terminalId)
		{
			CompCode	= compCode;
			VehCode		= vehCode;
			T			= t;
			Period		= period;
			TerminalID	= terminalId;

			// A new row starts with zero counts and a null percentage, so the first AddStats works
			// from empty totals.
			ModeTally = MissCount = HitCount = 0L;
			PercentHit	= null;
		}

		public void AddStats(long hitCount, long missCount)
		{
			HitCount = HitCount + hitCount;
			MissCount = MissCount + missCount;
			// ModeTally grows by hits plus misses, keeping it equal to the sum of the counts added
			// here.
			ModeTally = ModeTally + hitCount + missCount;

			// With nothing counted the percentage is null; misses alone give zero.
			// Example: 3 hits and 1 miss give 100 * 3 / 4 = 75.
			if(ModeTally == 0L)
				PercentHit = null;
			else PercentHit	= (100M * (decimal) HitCount) / (decimal) ModeTally;
		}

		public void Replace(ISql sqlPar)
		{
			// Builds the insert statement from this instance's attribute-mapped columns with the
			// given option, then runs it as a non-query.
			string sql		= SqlAtt.GetInsertQuery(this, true, insertOption: SqlAtt.EInsertOption.SuRIUD);
			sqlPar.ExecNon(sql);

		}

		public static TgTmlQualitySummaryVeh Select(ISql sqlPar, string compCode, string vehCode, DateTime t, ESummaryPeriod period)
		{					
			// This instance carries the lookup values into GetSelectQuery and is then filled by
			// PopulateSingle. It is returned only when that call reports success.
			TgTmlQualitySummaryVeh	sa		= new TgTmlQualitySummaryVeh(compCode, vehCode, t, period, "");
			string					sql		= SqlAtt.GetSelectQuery(sa);
			
			using (IRtMySqlDataReader r = sqlPar.Exec(sql))
			{
				if(SqlAtt.PopulateSingle(sa, r))
					return sa;
				return null;
			}
		}
	}
}
