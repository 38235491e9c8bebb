/*
 * Holds one row of er_i_tg_missing_odo_sum_operator, keyed by op_id and p_start, with a company
 * code and its tally, odometer and minute sums. Callers build new rows through the public
 * constructor, which leaves Created unset. SelectList uses the private constructor to fill every
 * column, created included. Tally, SumOdo and SumMinutes have public setters, so a loaded row can
 * be changed in place and then written with Update. Insert and Update both build their SQL through
 * SqlAtt, run it with ExecNon and return the text.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace VelvoVex.Core.DAO.Objects
{
  [SqlNameAttribute("er_i_tg_missing_odo_sum_operator")]
  public class ErITgMissingOdoSumOperator
  {
    [SqlNameAttribute("op_id", PrimaryKey: true)]
    public int OpId { get; private set; }
    [SqlNameAttribute("p_start", PrimaryKey: true)]
    public DateTime PStart { get; private set; }
    [SqlNameAttribute("comp_code")]
    public string CompCode { get; private set; }
    /// <summary>
    /// Unlike the key fields and CompCode, the three counts have public setters, so they can be
    /// changed on an existing object before Update is called.
    /// </summary>
    [SqlNameAttribute("tally")]
    public int Tally { get; set; }
    [SqlNameAttribute("sum_odo")]
    public int SumOdo { get; set; }
    [SqlNameAttribute("sum_minutes")]
    public int SumMinutes { get; set; }
    [SqlNameAttribute("created", ReadOnly: true)]
    public DateTime Created { get; private set; }

    [DebuggerStepThrough]
    public override string ToString()
    {
      return $"[ErITgMissingOdoSumOperator OpId='{OpId}' PStart='{PStart.MyDt()}' CompCode='{CompCode}' Tally='{Tally}' SumOdo='{SumOdo}' SumMinutes='{SumMinutes}' ]";
    }

    public ErITgMissingOdoSumOperator(int opId, DateTime pStart, string compCode, int tally, int sumOdo, int sumMinutes)
    {
      this.OpId = opId;
      this.PStart = pStart;
      this.CompCode = compCode;
      this.Tally = tally;
      this.SumOdo = sumOdo;
      this.SumMinutes = sumMinutes;
    }

    /// <summary>
    /// Only SelectList calls this, so Created is set only from a database read.
    /// </summary>
    private ErITgMissingOdoSumOperator(int opId, DateTime pStart, string compCode, int tally, int sumOdo, int sumMinutes, DateTime created)
    {
      this.OpId = opId;
      this.PStart = pStart;
      this.CompCode = compCode;
      this.Tally = tally;
      this.SumOdo = sumOdo;
      this.SumMinutes = sumMinutes;
      this.Created = created;
    }

    public string Update(ISql sql)
    {
      string query = SqlAtt.GetUpdateQuery(this);
      sql.ExecNon(query);
      return query;
    }

    public string Insert(ISql sql)
    {
      // Insert always uses EInsertOption.NoIgnore here. The site class instead takes the option
      // from its caller.
      string query = SqlAtt.GetInsertQuery(this, true, SqlAtt.EInsertOption.NoIgnore);
      sql.ExecNon(query);
      return query;
    }

    public static ErITgMissingOdoSumOperator? Select(ISql sql, int opId, DateTime pStart)
    {
      // opId is an int, so it is interpolated directly without Esc. Only the date goes through
      // EscDate.
      string where = $"op_id = {opId} AND p_start = {sql.EscDate(pStart)}";
      List<ErITgMissingOdoSumOperator> list = SelectList(sql, where);
      if (list.Count == 0)
      {
        return null;
      }
      return list[0];
    }

    public static List<ErITgMissingOdoSumOperator> SelectList(ISql sql, string? where = null)
    {
      List<ErITgMissingOdoSumOperator> list = new List<ErITgMissingOdoSumOperator>();
      string query =
"SELECT op_id, p_start, comp_code, tally, sum_odo, sum_minutes, created " +
"FROM er_i_tg_missing_odo_sum_operator";
      if (!string.IsNullOrEmpty(where))
      {
        query += $" WHERE {where}";
      }
      // The counter is reset for every row, so each row starts reading at column 0.
      int i = 0;
      using (IRtMySqlDataReader reader = sql.Exec(query))
      {
        while (reader.Read())
        {
          i = 0;

          // The SELECT order (op_id, p_start, comp_code, tally, sum_odo, sum_minutes, created)
          // must match this parameter order, because each value is read by position.
          ErITgMissingOdoSumOperator tmp
            = new ErITgMissingOdoSumOperator(
              reader.GetInt32(i++),
              reader.GetDateTime(i++),
              reader.GetString(i++),
              reader.GetInt32(i++),
              reader.GetInt32(i++),
              reader.GetInt32(i++),
              reader.GetDateTime(i++)
              );
          list.Add(tmp);
        }
      }
      return list;
    }
  }
}
