/*
 * Maps rows of rk_manual_inf_enum, each holding a code, a comp code, a state, points, an illegal
 * flag and a description, to objects. SelectList reads rows in a fixed column order into the
 * private constructor, and Select narrows that by code and state and keeps the first match. Update
 * and Insert have SqlAtt build their SQL from the SqlName attributes, run it on the given ISql and
 * return the text. Unlike the link classes, it offers no bulk insert and no insert option.
 */
using System;
using System.Collections.Generic;
using System.Text;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Core.DAO.BI.Objects;
using MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
/// <summary>
/// Enumerates all possible inspection items codes.
/// </summary>
[SqlName ("rk_manual_inf_enum")]
public class RkManualInfEnum
{

	#region Properties

	[SqlName("manual_inf_code")]
	public string   ManualInfCode { get; set; }
	
	[SqlName("comp_code")]
	public string   CompCode { get; set; }
	
	[SqlName("state")]
	public int      State { get; set; }
	
	[SqlName("points")]
	public decimal  Points { get; set; }
	
	[SqlName("illegal")]
	public bool     Illegal { get; set; }
	
	[SqlName("descript")]
	public string   Descript { get; set; }
	
	/// <summary>
	/// Created and Updated are filled only when a row is read; the public constructor leaves both
	/// at default(DateTime).
	/// </summary>
	[SqlName("created", ReadOnly: true)]
	public DateTime Created { get; set; }
	
	[SqlName("updated", ReadOnly: true)]
	public DateTime Updated { get; set; }

	//non-deliniated properties  

	public RiskScore RSOut => new RiskScore(Points, Illegal, true);

	#endregion

	public override string ToString()
	{
		return $"[RkManualInfEnum ManualInfCode='{ManualInfCode}' CompCode='{CompCode}' State='{State}' Points='{Points:0.0}' Illegal='{Illegal}' Descript='{Descript}' ]";
	}

	/// <summary>
	/// Select
	/// </summary>
	RkManualInfEnum(string manualInfCode, string compCode, int state, decimal points, bool illegal, string descript, DateTime created, DateTime updated)
	{
		ManualInfCode = manualInfCode;
		CompCode = compCode;
		State = state;
		Points = points;
		Illegal = illegal;
		Descript = descript;
		Created = created;
		Updated = updated;
	}

	/// <summary>
	/// New
	/// </summary>
	public RkManualInfEnum(string manualInfCode, string compCode, int state, decimal points, bool illegal, string descript)
	{
		ManualInfCode = manualInfCode;
		CompCode = compCode;
		State = state;
		Points = points;
		Illegal = illegal;
		Descript = descript;
	}

	#region Command

	/// <summary>
	/// Update
	/// </summary>
	public string Update(ISql sql)
	{

		// The whole statement comes from SqlAtt reading this object's attributes.
		string updateQuery = SqlAtt.GetUpdateQuery(this);
		sql.ExecNon(updateQuery);
		return updateQuery;
	}

	/// <summary>
	/// Insert() 
	/// </summary>
	public string Insert(ISql sql)
	{
		// Calls GetInsertQuery with no insert option, so the choice of option is left to SqlAtt.
		string query = SqlAtt.GetInsertQuery(this, true);
		sql.ExecNon(query);
		
		return query;
	}

	#endregion

	#region Static

	/// <summary>
	/// Select
	/// </summary>
	public static RkManualInfEnum Select(ISql sql, string manualInfCode, int state)
	{
		// The code is escaped with sql.Esc, while state, an int, is concatenated directly.
		string where = "manual_inf_code = " + sql.Esc(manualInfCode);
				 where += " AND state = " + state;
		var list = SelectList(sql, where);
		// Null means no row has that code in that state; with several matches only the first row
		// read is kept.
		if (list.Count == 0) return null;
		return list[0];
	}

	const string ListQuery = @"SELECT manual_inf_code, comp_code, state, points, illegal, descript, created, updated FROM rk_manual_inf_enum";

	/// <summary>
	/// SelectList
	/// </summary>
	public static List<RkManualInfEnum> SelectList(ISql sql, string where = null)
	{
		var list = new List<RkManualInfEnum>();
		string query = ListQuery;
		if (!String.IsNullOrEmpty(where))
			query += " WHERE " + where;
		int count = 0;
		using (var rdr = sql.Exec(query))
			while (rdr.Read())
			{
				// count restarts at 0 for each row, so the eight reads must match ListQuery's
				// column order. The first column is read with GetStringN, while comp_code and
				// descript use GetString.
				count = 0;
				var r = new RkManualInfEnum(rdr.GetStringN(count++), rdr.GetString(count++), rdr.GetInt32(count++), rdr.GetDecimal(count++), rdr.GetBoolean(count++), rdr.GetString(count++), rdr.GetDateTime(count++), rdr.GetDateTime(count++));
				list.Add(r);
			}
		return list;
	}
	#endregion

}




} // Core.DAO.Objects
