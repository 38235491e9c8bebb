/*
 * Holds one row of the er_i_tg_missing_odo_sum_comp table, keyed by comp_code and p_start, with a
 * tally, an odometer sum and a minute sum. Instances are built in two ways: by callers through the
 * five-argument constructor, or by SelectList from query results through the six-argument one.
 * Update and Insert pass the whole object to SqlAtt to build the statement, run it with
 * ISql.ExecNon and return the SQL text they ran. Select narrows SelectList to one key value.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace VelvoVex.Core.DAO.Objects
{
  [SqlNameAttribute("er_i_tg_missing_odo_sum_comp")]
  public class ErITgMissingOdoSumComp
  {
    [SqlNameAttribute("comp_code", PrimaryKey: true)]
    public string CompCode { get; private set; }
    [SqlNameAttribute("p_start", PrimaryKey: true)]
    public DateTime PStart { get; private set; }
    [SqlNameAttribute("tally")]
    public int Tally { get; private set; }
    [SqlNameAttribute("sum_odo")]
    public int SumOdo { get; private set; }
    [SqlNameAttribute("sum_minutes")]
    public int SumMinutes { get; private set; }
    [SqlNameAttribute("created", ReadOnly: true)]
    public DateTime Created { get; private set; }

    [DebuggerStepThrough]
    public override string ToString()
    {
      return $"[ErITgMissingOdoSumComp CompCode='{CompCode}' PStart='{PStart.MyDt()}' Tally='{Tally}' SumOdo='{SumOdo}' SumMinutes='{SumMinutes}' ]";
    }


    public ErITgMissingOdoSumComp(string compCode, DateTime pStart, int tally, int sumOdo, int sumMinutes, DateTime created)
    {
      this.CompCode = compCode;
      this.PStart = pStart;
      this.Tally = tally;
      this.SumOdo = sumOdo;
      this.SumMinutes = sumMinutes;
      this.Created = created;
    }

    /// <summary>
    /// Leaves Created at DateTime.MinValue. created is the only column here marked ReadOnly, so a
    /// row built this way only gets a real Created when it is read back through SelectList.
    /// </summary>
    public ErITgMissingOdoSumComp(string compCode, DateTime pStart, int tally, int sumOdo, int sumMinutes)
    {
      this.CompCode = compCode;
      this.PStart = pStart;
      this.Tally = tally;
      this.SumOdo = sumOdo;
      this.SumMinutes = sumMinutes;
    }

    public string Update(ISql sql)
    {
      string query = SqlAtt.GetUpdateQuery(this);
      sql.ExecNon(query);
      return query;
    }

    public string Insert(ISql sql)
    {
      string query = SqlAtt.GetInsertQuery(this, true, SqlAtt.EInsertOption.NoIgnore);
      sql.ExecNon(query);
      return query;
    }

    public static ErITgMissingOdoSumComp? Select(ISql sql, string compCode, DateTime pStart)
    {
      // compCode goes through Esc and pStart through EscDate before both are placed in the WHERE
      // text.
      string where = $"comp_code = {sql.Esc(compCode)} AND p_start = {sql.EscDate(pStart)}";
      List<ErITgMissingOdoSumComp> list = SelectList(sql, where);
      // No match gives null. If several rows matched, only the first one returned by the reader is
      // kept.
      if (list.Count == 0)
      {
        return null;
      }
      return list[0];
    }

    public static List<ErITgMissingOdoSumComp> SelectList(ISql sql, string? where = null)
    {
      List<ErITgMissingOdoSumComp> list = new List<ErITgMissingOdoSumComp>();
      string query =
"SELECT comp_code, p_start, tally, sum_odo, sum_minutes, created " +
"FROM er_i_tg_missing_odo_sum_comp";
      // A null or empty where reads the whole table. Otherwise where is appended verbatim as SQL
      // after WHERE, so callers must write it in column names, not property names.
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

          // Values are read by column index, so the SELECT list order must match this
          // constructor's parameter order. Adding or moving a column means changing both together.
          ErITgMissingOdoSumComp tmp
            = new ErITgMissingOdoSumComp(
              reader.GetString(i++),
              reader.GetDateTime(i++),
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
