/*
 * Holds one row of er_i_tg_missing_odo_sum_site, keyed by comp_code, site_no and p_start, with
 * tally, odometer and minute sums and the SummarisedErIPeriodSite flag. The row also has an id
 * column marked AutoIncrement. The public constructor leaves id at 0, and only SelectList fills
 * it, through the private constructor. The flag has a public setter, so it can be changed on a
 * loaded row before Update. Insert lets the caller pick the SqlAtt.EInsertOption. Select looks up
 * one key through SelectList and returns the first row or null.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace VelvoVex.Core.DAO.Objects
{
  [SqlNameAttribute("er_i_tg_missing_odo_sum_site")]
  public class ErITgMissingOdoSumSite
  {
    /// <summary>
    /// Not one of the primary key columns. An object built by the public constructor holds 0 here
    /// until the row is read back from the table.
    /// </summary>
    [SqlNameAttribute("id", AutoIncrement: true)]
    public int Id { get; private set; }

    [SqlNameAttribute("comp_code", PrimaryKey: true)]
    public string CompCode { get; private set; }

    [SqlNameAttribute("site_no", PrimaryKey: true)]
    public int SiteNo { get; private set; }

    [SqlNameAttribute("p_start", PrimaryKey: true)]
    public DateTime PStart { get; private set; }

    [SqlNameAttribute("tally")]
    public int Tally { get; private set; }

    [SqlNameAttribute("sum_odo")]
    public int SumOdo { get; private set; }

    [SqlNameAttribute("sum_minutes")]
    public int SumMinutes { get; private set; }

    /// <summary>
    /// The only property with a public setter. It is therefore the one value that can be changed on
    /// an existing object before Update.
    /// </summary>
    [SqlNameAttribute("summarised_er_i_period_site")]
    public bool SummarisedErIPeriodSite { get; set; }

    [SqlNameAttribute("created", ReadOnly: true)]
    public DateTime Created { get; private set; }

    [DebuggerStepThrough]
    public override string ToString()
    {
      return $"[ErITgMissingOdoSumSite Id='{Id}' CompCode='{CompCode}' SiteNo='{SiteNo}' PStart='{PStart.MyDate()}' Tally='{Tally}' SumOdo='{SumOdo}' SumMinutes='{SumMinutes}' SummarisedErIPeriodSite='{SummarisedErIPeriodSite}']";
    }

    public ErITgMissingOdoSumSite(string compCode, int siteNo, DateTime pStart, int tally, int sumOdo, int sumMinutes, bool summarisedErIPeriodSite)
    {
      this.CompCode = compCode;
      this.SiteNo = siteNo;
      this.PStart = pStart;
      this.Tally = tally;
      this.SumOdo = sumOdo;
      this.SumMinutes = sumMinutes;
      this.SummarisedErIPeriodSite = summarisedErIPeriodSite;
    }

    /// <summary>
    /// Parameter order here puts created before the flag. This matches the SELECT column order
    /// rather than the order in which the properties are declared.
    /// </summary>
    private ErITgMissingOdoSumSite(int id, string compCode, int siteNo, DateTime pStart, int tally, int sumOdo, int sumMinutes, DateTime created, bool summarisedErIPeriodSite)
    {
      this.Id = id;
      this.CompCode = compCode;
      this.SiteNo = siteNo;
      this.PStart = pStart;
      this.Tally = tally;
      this.SumOdo = sumOdo;
      this.SumMinutes = sumMinutes;
      this.Created = created;
      this.SummarisedErIPeriodSite = summarisedErIPeriodSite;
    }

    public string Update(ISql sql)
    {
      string query = SqlAtt.GetUpdateQuery(this);
      sql.ExecNon(query);
      return query;
    }

    /// <summary>
    /// Unlike the comp and operator classes, the insert option comes from the caller instead of
    /// being fixed at NoIgnore.
    /// </summary>
    public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
    {
      string query = SqlAtt.GetInsertQuery(this, true, insertOption);
      sql.ExecNon(query);
      return query;
    }

    public static ErITgMissingOdoSumSite? Select(ISql sql, string compCode, int siteNo, DateTime pStart)
    {
      // siteNo is interpolated as an int, while compCode and pStart pass through Esc and EscDate.
      string where = $"comp_code = {sql.Esc(compCode)} AND site_no = {siteNo} AND p_start = {sql.EscDate(pStart)}";
      List<ErITgMissingOdoSumSite> list = SelectList(sql, where);
      if (list.Count == 0)
      {
        return null;
      }
      return list[0];
    }

    public static List<ErITgMissingOdoSumSite> SelectList(ISql sql, string? where = null)
    {
      List<ErITgMissingOdoSumSite> list = new List<ErITgMissingOdoSumSite>();
      string query =
"SELECT id, comp_code, site_no, p_start, tally, sum_odo, sum_minutes, created, summarised_er_i_period_site " +
"FROM er_i_tg_missing_odo_sum_site";
      // A null or empty where returns every row in the table. Otherwise the text is appended
      // verbatim after WHERE.
      if (!string.IsNullOrEmpty(where))
      {
        query += $" WHERE {where}";
      }
      int i = 0;
      using (IRtMySqlDataReader reader = sql.Exec(query))
      {
        while (reader.Read())
        {
          i = 0;

          // Nine columns are read by index: id, comp_code, site_no, p_start, tally, sum_odo,
          // sum_minutes, created, then the flag via GetBoolean. Reordering the SELECT without
          // changing this call shifts every value into the wrong parameter, or fails on a type
          // mismatch.
          ErITgMissingOdoSumSite tmp
            = new ErITgMissingOdoSumSite(
              reader.GetInt32(i++),
              reader.GetString(i++),
              reader.GetInt32(i++),
              reader.GetDateTime(i++),
              reader.GetInt32(i++),
              reader.GetInt32(i++),
              reader.GetInt32(i++),
              reader.GetDateTime(i++),
              reader.GetBoolean(i++)
              );
          list.Add(tmp);
        }
      }
      return list;
    }
  }
}
