/*
 * Maps rows of dcrs3_trend_metric, keyed by an integer rec_id that the database assigns, to
 * objects read and written through ISql. Insert sends SQL built by SqlAtt, then copies the new id
 * from LastInsertID into RecId, so an object made with the public constructor has RecId 0 until it
 * is inserted. All reads go through SelectList, and Select narrows it to one rec_id.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System.Collections.Generic;
using System.Text;

namespace VelvoVex.Core.DAO.Objects;

[SqlName("dcrs3_trend_metric",false,true,false,false,false)]
public class Dcrs3TrendMetric:IDbCrud{
		
	#region Variables
	



	#endregion
	#region Properties

	[SqlName("rec_id",true,true,false,false,false)]
	public int RecId { get; private set; }
	[SqlName("profile_id",false,true,false,false,false)]
	public int ProfileId { get; private set; }
	[SqlName("metric_id",false,true,false,false,false)]
	public int MetricId { get; private set; }
	[SqlName("name",false,true,false,false,false)]
	public string Name { get; private set; }
	[SqlName("description",false,true,false,false,false)]
	public string Description { get; private set; }
	[SqlName("threshold",false,true,false,false,false)]
	public decimal Threshold { get; private set; }
	[SqlName("timespan",false,true,false,false,false)]
	public int Timespan { get; private set; }
	#endregion
	#region Methods

	public override string ToString(){
		return $"[Dcrs3TrendMetric RecId='{RecId}' ProfileId='{ProfileId}' MetricId='{MetricId}' Name='{Name}' Description='{Description}' Threshold='{Threshold}' Timespan='{Timespan}' ]";
	}

	public string ToString_PrimaryKey()
	{
		return $"[PK RecId='{RecId}' ]";
	}

	/// <summary>
	/// For new metrics; RecId stays 0 until Insert sets it.
	/// </summary>
	public Dcrs3TrendMetric(int profileId, int metricId, string name, string description, decimal threshold, int timespan){
		this.ProfileId = profileId;
		this.MetricId = metricId;
		this.Name = name;
		this.Description = description;
		this.Threshold = threshold;
		this.Timespan = timespan;
	}

	private Dcrs3TrendMetric(int recId, int profileId, int metricId, string name, string description, decimal threshold, int timespan){
		this.RecId = recId;
		this.ProfileId = profileId;
		this.MetricId = metricId;
		this.Name = name;
		this.Description = description;
		this.Threshold = threshold;
		this.Timespan = timespan;
	}

	public string Update(ISql sql)
	{
		string q = SqlAtt.GetUpdateQuery(this);
		sql.ExecNon(q);
		return q;
	}

	public string Insert(ISql sql)
	{
		// Passes false where BulkInsert in Dcrs3SiteSumLatest passes includePrimaryKey, and the
		// database-assigned id is read back afterwards.
		string q = SqlAtt.GetInsertQuery(this, false, SqlAtt.EInsertOption.Insert);
		sql.ExecNon(q);
		// LastInsertID is read right after ExecNon on the same ISql, so no other insert may run on
		// that connection in between.
		this.RecId = (int)sql.LastInsertID;
		return q;
	}
	public static Dcrs3TrendMetric Select(ISql sql,int recId)
	{
		string where = $"rec_id = {sql.Esc(recId)}";
		List<Dcrs3TrendMetric> recs = SelectList(sql, where);
		// Returns null when no row has this rec_id.
		if (recs.Count == 0) return null;
		return recs[0];
	}

	public static List<Dcrs3TrendMetric> SelectList(ISql sql, string where = null)
	{
		List<Dcrs3TrendMetric> recs = new List<Dcrs3TrendMetric>();
		string q = "SELECT rec_id, profile_id, metric_id, name, description, threshold, timespan FROM dcrs3_trend_metric";
		if (!string.IsNullOrEmpty(where))
		{
			q += $" WHERE {where}";
		}

		int x = 0;
		using (IRtMySqlDataReader r = sql.Exec(q))
		{
			while (r.Read())
			{
				// x restarts at 0 for each row. Arguments are evaluated left to right, so each x++
				// reads columns 0 to 6 in SELECT order, which must match the private constructor's
				// parameter order.
				x = 0;
				Dcrs3TrendMetric rec = new Dcrs3TrendMetric(r.GetInt32(x++), r.GetInt32(x++), r.GetInt32(x++), r.GetString(x++), r.GetString(x++), r.GetDecimal(x++), r.GetInt32(x++));
				recs.Add(rec);
			}
		}

		return recs;
	}

	#endregion
}
